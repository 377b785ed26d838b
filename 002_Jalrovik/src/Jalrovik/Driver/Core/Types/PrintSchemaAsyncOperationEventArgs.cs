/*
 * Data for Completed on IPrintSchemaAsyncOperation: the ticket and an HRESULT status. The
 * constructor sets both, and their setters are private.
 */
using System;

namespace Jalrovik.Driver.Core.Types
{
    public class PrintSchemaAsyncOperationEventArgs : EventArgs
    {
        public PrintSchemaAsyncOperationEventArgs(IPrintSchemaTicket ticket, int statusHResult)
        {
            Ticket = ticket;
            StatusHResult = statusHResult;
        }

        public IPrintSchemaTicket Ticket { get; private set; }
        public int StatusHResult { get; private set; }
    }
}
