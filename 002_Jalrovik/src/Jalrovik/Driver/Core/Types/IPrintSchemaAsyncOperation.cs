/*
 * An operation the caller starts or cancels, which reports through its Completed event.
 */
using System;

namespace Jalrovik.Driver.Core.Types
{
    public interface IPrintSchemaAsyncOperation
    {
        event EventHandler<PrintSchemaAsyncOperationEventArgs> Completed;
        void Start();
        void Cancel();
    }
}
