/*
 * A printer queue: its handle and name, its property bag, a bidi query sender, and an event for
 * bidi responses.
 */
using System;

namespace Jalrovik.Driver.Core.Types
{
    public interface IPrinterQueue
    {
        IntPtr Handle { get; }
        string Name { get; }
        event EventHandler<PrinterQueueEventArgs> OnBidiResponseReceived;
        IPrinterPropertyBag GetProperties();
        void SendBidiQuery(string bidiQuery);
    }
}
