/*
 * Presents a printer queue that may or may not have a system queue behind it. With a system queue,
 * handle, name, bidi events and queries are forwarded to it; without one, the handle is
 * IntPtr.Zero, the name comes from the model map, bidi subscriptions and queries are dropped, and
 * properties come from the stand-alone bag.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.Data;
using Jalrovik.Driver.Core.UPDLibrary.GPD;
using System;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    internal class UPDPrinterQueue : IPrinterQueue
    {
        private IPrinterQueue _PrinterQueue;
        private ModelMap _Model;
        private GpdData _GpdData;
        private IPrinterPropertyBag _StandAloneQPB;
        IPrinterPropertyBag _QueueProperties;

        public UPDPrinterQueue(
            IPrinterQueue printerQueue, 
            GpdData gpd, 
            ModelMap model, 
            UPDPrinterPropertyBag standAloneQPB)
        {
            _PrinterQueue = printerQueue;
            _GpdData = gpd;
            _Model = model;
            _StandAloneQPB = standAloneQPB;
        }

        public IntPtr Handle => _PrinterQueue?.Handle ?? IntPtr.Zero;

        public string Name => _PrinterQueue?.Name ?? _Model?.ModelName;

        public event EventHandler<PrinterQueueEventArgs> OnBidiResponseReceived { add { if (_PrinterQueue != null) _PrinterQueue.OnBidiResponseReceived += value; } remove { if (_PrinterQueue != null) _PrinterQueue.OnBidiResponseReceived -= value; } }

        public IPrinterPropertyBag GetProperties()
        {
            // Built on the first call and cached; the system queue's bag is preferred, and either
            // one is wrapped so the GPD-derived Config: entries are added.
            if (_QueueProperties == null)
                _QueueProperties = new UPDQueuePropertyBag(_PrinterQueue?.GetProperties() ?? _StandAloneQPB, _GpdData);

            return _QueueProperties;
        }

        public void SendBidiQuery(string bidiQuery)
        {
            _PrinterQueue?.SendBidiQuery(bidiQuery);
        }
    }
}
