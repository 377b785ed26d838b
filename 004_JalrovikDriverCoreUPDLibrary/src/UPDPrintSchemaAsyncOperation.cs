/*
 * Runs a print ticket commit in one of two modes and reports its end through Completed. When a
 * system ticket is given, the constructor at once asks that ticket for its own async commit, and
 * Start, Cancel and every Completed subscription are forwarded to it. Otherwise, with a data
 * stream, Start converts the committed ticket into that stream synchronously and raises Completed
 * before returning, so handlers must be attached before Start. With neither, Start does nothing
 * and subscriptions are dropped.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.IO;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    internal class UPDPrintSchemaAsyncOperation : IPrintSchemaAsyncOperation
    {
        private PTPCLibrary _PTPCLibrary;
        IPrintSchemaAsyncOperation _PrintSchemaAsyncOperation;
        private IPrintSchemaTicket _PrintTicketCommit;
        private Stream _Stream;

        public UPDPrintSchemaAsyncOperation(
            PTPCLibrary ptpcLibrary, 
            IPrintSchemaTicket systemPrintTicketCommit, 
            IPrintSchemaTicket printTicketCommit, 
            Stream stream = null)
        {
            _PTPCLibrary = ptpcLibrary;
            // The system ticket is committed onto itself here in the constructor, before Start is
            // ever called.
            _PrintSchemaAsyncOperation = systemPrintTicketCommit?.CommitAsync(systemPrintTicketCommit);
            _PrintTicketCommit = printTicketCommit;
            _Stream = stream;
        }

        private event EventHandler<PrintSchemaAsyncOperationEventArgs> _StreamCompleted;
        public event EventHandler<PrintSchemaAsyncOperationEventArgs> Completed
        {
            add { if (_PrintSchemaAsyncOperation != null) _PrintSchemaAsyncOperation.Completed += value; else if (_Stream != null) _StreamCompleted += value; }
            remove { if (_PrintSchemaAsyncOperation != null) _PrintSchemaAsyncOperation.Completed -= value; else if (_Stream != null) _StreamCompleted -= value; }
        }

        public void Cancel()
        {
            _PrintSchemaAsyncOperation?.Cancel();
        }

        public void Start()
        {
            if (_PrintSchemaAsyncOperation != null)
                _PrintSchemaAsyncOperation.Start();
            else if  (_Stream != null)
            {
                using (var stream = _PrintTicketCommit.GetReadStream())
                {
                    var pt = new KxPrintTicket();
                    pt.LoadFromPT(stream);

                    _PTPCLibrary.PrintTicketToData(pt, _Stream);
                    // Cuts off bytes left from older, longer data: writing 150 bytes over 200
                    // leaves the length at 150.
                    _Stream.SetLength(_Stream.Position);
                }

                _StreamCompleted?.Invoke(this, new PrintSchemaAsyncOperationEventArgs(_PrintTicketCommit, 0));
            }
        }
    }
}
