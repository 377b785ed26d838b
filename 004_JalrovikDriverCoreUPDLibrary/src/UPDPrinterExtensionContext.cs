/*
 * Wraps a platform printer extension context and exposes a queue, a ticket and property bags
 * resolved for a model through ModelMap. Each member is created on first use and cached. Reading
 * Ticket pulls in DriverVersion, DriverProperties, Queue and GpdData, and stores the PTPCLibrary
 * that ConvertUpdPTStream later reuses. The model map is built once in the constructor and is told
 * whether the queue's Region is JP.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.Data;
using Jalrovik.Driver.Core.UPDLibrary.GPD;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    public class UPDPrinterExtensionContext : IPrinterExtensionContext
    {
        private PrinterExtensionContext _context;
        private ModelMap _DriverModel;
        private Stream _PTDataStream;
        private UPDPrinterPropertyBag _StandAloneQPB;
        private bool _IsPCLDriver;

        public UPDPrinterExtensionContext(PrinterExtensionContext printContext, string model, bool isPCLXL)
        {
            _context = printContext;

            _DriverModel = new ModelMap(model, IsJpRegion(printContext?.Queue?.GetProperties()), isPCLXL);

            // This class never assigns these fields again, so they stay null and are passed as
            // null to UPDPrinterQueue and UPDPrintSchemaTicket.
            _PTDataStream = null;
            _StandAloneQPB = null;

            _IsPCLDriver = isPCLXL;
        }

        /// <summary>
        /// Compares Region with JP case-insensitively. A missing bag or value, or any exception
        /// from GetString, gives false.
        /// </summary>
        private bool IsJpRegion(IPrinterPropertyBag qpb)
        {
            try
            {
                return (qpb?.GetString("Region")?.ToUpper() == "JP");
            }
            catch
            {
                return false;
            }
        }

        private string _DriverVersion = null;
        public string DriverVersion
        {
            get
            {
                // A null result, caused by a missing JobDriverVersion property, is not cached, so
                // the capabilities are read again on the next call. Without a context the version
                // is fixed at 0.0.0.0.
                if (_DriverVersion == null)
                {
                    if (_context != null)
                    {
                        var caps = new KxPrintCapabilities();
                        using (var stream = _context?.Ticket?.GetCapabilities().GetReadStream())
                        {
                            caps.LoadFromPC(stream);
                            _DriverVersion = caps?.Properties?.FirstOrDefault(x => x.PropertyName == "JobDriverVersion")?.PropertyValue;
                        }
                    }
                    else
                    {
                        _DriverVersion = "0.0.0.0";
                    }
                }

                return _DriverVersion;
            }
        }

        private GpdData _GpdData = null;
        private GpdData GpdData
        {
            get
            {
                if (_GpdData == null)
                {
                    // GpdName comes from the model map, and the parsed data is shared by Queue and
                    // Ticket.
                    _GpdData = (new GpdReader(_DriverModel?.GpdName))?.GetGpdData();
                }
                return _GpdData;
            }
        }

        private IPrinterQueue _UPDPrinterQueue = null;
        public IPrinterQueue Queue
        {
            get
            {
                if (_UPDPrinterQueue == null)
                {
                    _UPDPrinterQueue = new UPDPrinterQueue(_context?.Queue, GpdData, _DriverModel, _StandAloneQPB);
                }
                return _UPDPrinterQueue;
            }
        }

        private PTPCLibrary _PTPCLibrary = null;
        private IPrintSchemaTicket _Ticket = null;
        public IPrintSchemaTicket Ticket
        {
            get
            {
                // Building the ticket evaluates DriverVersion, DriverProperties, Queue and GpdData
                // first, so all of them exist once Ticket has been read.
                if (_Ticket == null)
                {
                    var ticket = new UPDPrintSchemaTicket(_context?.Ticket, DriverVersion, DriverProperties, Queue.GetProperties(), GpdData, _PTDataStream, _IsPCLDriver);
                    _Ticket = ticket;
                    _PTPCLibrary = ticket?.PTPCLibrary;
                }
                return _Ticket;
            }
        }

        private IPrinterPropertyBag _DriverProperties = null;
        public IPrinterPropertyBag DriverProperties
        {
            get
            {
                if (_DriverProperties == null)
                {
                    _DriverProperties = new UPDDriverPropertyBag(_DriverModel?.DpbName);
                }
                return _DriverProperties;
            }
        }

        private IPrinterPropertyBag _UserProperties = null;
        public IPrinterPropertyBag UserProperties
        {
            get
            {
                if (_UserProperties == null)
                {
                    _UserProperties = _context?.UserProperties;
                }
                // Falls back to a new UPDPrinterPropertyBag when the context has none, and returns
                // that same instance on later reads.
                if (_UserProperties == null)
                {
                    _UserProperties = new UPDPrinterPropertyBag();
                }
                return _UserProperties;
            }
        }

        /// <summary>
        /// Reuses the ticket's PTPCLibrary only if Ticket was read earlier, and otherwise builds a
        /// separate one from the same inputs. The returned MemoryStream is rewound to position 0
        /// and belongs to the caller.
        /// </summary>
        public System.IO.Stream ConvertUpdPTStream(Stream ptStream)
        {
            var ptLibrary = _PTPCLibrary ?? new PTPCLibrary(DriverProperties, Queue?.GetProperties(), GpdData, DriverVersion, _IsPCLDriver);

            var printTicket = new KxPrintTicket();
            ptLibrary.DataToPrintTicket(printTicket, ptStream);

            var ret = new System.IO.MemoryStream();
            printTicket.WriteToPT(ret);
            ret.Seek(0, System.IO.SeekOrigin.Begin);
            return ret;
        }
    }
}
