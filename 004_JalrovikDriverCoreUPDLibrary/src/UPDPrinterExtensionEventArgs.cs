/*
 * Adapts printer extension event arguments for a model, or stands in for them when there are none.
 * Queue, ticket and property bags are exposed through lazy, cached properties like those of
 * UPDPrinterExtensionContext. ConvertEventArgs builds the wrapping form from live event args by
 * reading the queue's ModelName, checking whether the selected output document type is PCL, and
 * mapping both to a driver model. The public constructor builds the stand-alone form from a model
 * name, a print ticket data stream and a queue property bag, and in that form the pass-through
 * members return fixed defaults.
 */
using System;
using System.IO;
using System.Linq;
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.Data;
using Jalrovik.Driver.Core.UPDLibrary.GPD;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    public class UPDPrinterExtensionEventArgs : EventArgs, IPrinterExtensionEventArgs, IPrinterExtensionContext
    {
        private IPrinterExtensionEventArgs _EventArgs;
        private bool _IsPCLDriver;
        private ModelMap _DriverModel;
        private Stream _PTDataStream;
        private UPDPrinterPropertyBag _StandAloneQPB;

        /// <summary>
        /// Called only from ConvertEventArgs, which supplies the resolved driver model and the PCL
        /// flag.
        /// </summary>
        private UPDPrinterExtensionEventArgs(IPrinterExtensionEventArgs eventArgs, string model, bool isPCLDriver)
        {
            _EventArgs = eventArgs;

            _DriverModel = new ModelMap(model, IsJpRegion(eventArgs?.Queue?.GetProperties()), isPCLDriver);

            _PTDataStream = null;
            _StandAloneQPB = null;

            _IsPCLDriver = isPCLDriver;
        }

        /// <summary>
        /// Stand-alone form: with no event args, the region comes from standAloneQPB. ptData and
        /// the bag are handed to the ticket and queue when those are first built.
        /// </summary>
        public UPDPrinterExtensionEventArgs(string model, Stream ptData, UPDPrinterPropertyBag standAloneQPB, bool isPCLDriver)
        {
            _EventArgs = null;

            _DriverModel = new ModelMap(model, IsJpRegion(standAloneQPB), isPCLDriver);

            _PTDataStream = ptData;

            _StandAloneQPB = standAloneQPB;

            _IsPCLDriver = isPCLDriver;
        }

        /// <summary>
        /// Compares Region with JP case-insensitively, giving false on null or on any exception.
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
                // The stand-alone form reports 0.0.0.0. A wrapped form whose capabilities lack
                // JobDriverVersion returns null and tries again on the next read.
                if (_DriverVersion == null)
                {
                    if (_EventArgs != null)
                    {
                        var caps = new KxPrintCapabilities();
                        using (var stream = _EventArgs?.Ticket?.GetCapabilities().GetReadStream())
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

        public static UPDPrinterExtensionEventArgs ConvertEventArgs(IPrinterExtensionEventArgs eventArgs, out int err)
        {
            string modelName = null;

            // A missing queue or a failing lookup leaves modelName null instead of stopping the
            // conversion.
            try
            {
                modelName = eventArgs?.Queue?.GetProperties()?.GetString("ModelName");
            }
            catch (Exception)
            {
            }

            string driverModel = null;
            // eventArgs, its Ticket, this feature and its SelectedOption must all be non-null
            // here, because each one is dereferenced directly.
            IPrintSchemaOption option = eventArgs.Ticket.GetFeature("JobOutputDocumentType", "http://schemas.jalrovik.com/printers/KxDriver/v_1_0_").SelectedOption;
            bool isPcl = false;

            // The test is a case-sensitive substring match. isPcl both picks the driver name and
            // is stored as _IsPCLDriver.
            if(option.Name.Contains("PCL"))
            {
                isPcl = true;
            }

            driverModel = ModelMap.GetDriverName(modelName, isPcl);

            // err is 1 and the result is null when no driver name maps to the model; otherwise err
            // is 0.
            if (String.IsNullOrEmpty(driverModel))
            {
                err = 1;
                return null;
            }
            else
            {
                err = 0;
                return new UPDPrinterExtensionEventArgs(eventArgs, driverModel, isPcl);
            }
        }

        /// <summary>
        /// Without wrapped args the defaults are BidiNotification null, DetailedReasonId
        /// Guid.Empty, ReasonId PrintPreferences, SourceApplication explorer.exe, WindowModal true
        /// and WindowParent zero.
        /// </summary>
        public string BidiNotification
        {
            get
            {
                return _EventArgs?.BidiNotification;
            }
        }

        public Guid DetailedReasonId
        {
            get
            {
                return (_EventArgs?.DetailedReasonId ?? Guid.Empty);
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

        private IPrinterQueue _UPDPrinterQueue = null;
        public IPrinterQueue Queue
        {
            get
            {
                if (_UPDPrinterQueue == null)
                {
                    // Passes the wrapped queue, which is null in the stand-alone form, together
                    // with the stand-alone bag, which is null in the wrapping form.
                    _UPDPrinterQueue = new UPDPrinterQueue(_EventArgs?.Queue, GpdData, _DriverModel, _StandAloneQPB);
                }
                return _UPDPrinterQueue;
            }
        }

        public Guid ReasonId
        {
            get
            {
                return (_EventArgs?.ReasonId ?? PrinterExtensionReason.PrintPreferences);
            }
        }

        private IPrinterExtensionRequest _Request = null;
        public IPrinterExtensionRequest Request
        {
            get
            {
                if (_Request == null)
                {
                    _Request = _EventArgs?.Request;
                }
                // The stand-alone form gets a new UPDPrinterExtensionRequest, cached like the
                // other members.
                if (_Request == null)
                {
                    _Request = new UPDPrinterExtensionRequest();
                }
                return _Request;
            }
        }

        public string SourceApplication
        {
            get
            {
                return (_EventArgs?.SourceApplication ?? "explorer.exe");
            }
        }

        private PTPCLibrary _PTPCLibrary;
        private IPrintSchemaTicket _Ticket = null;
        public IPrintSchemaTicket Ticket
        {
            get
            {
                if (_Ticket == null)
                {
                    // In the stand-alone form the wrapped ticket is null and _PTDataStream is
                    // passed along. Building the ticket also evaluates DriverVersion,
                    // DriverProperties, Queue and GpdData.
                    var ticket = new UPDPrintSchemaTicket(_EventArgs?.Ticket, DriverVersion, DriverProperties, Queue.GetProperties(), GpdData, _PTDataStream, _IsPCLDriver);
                    _Ticket = ticket;
                    _PTPCLibrary = ticket?.PTPCLibrary;
                }
                return _Ticket;
            }
        }

        private IPrinterPropertyBag _UserProperties = null;
        public IPrinterPropertyBag UserProperties
        {
            get
            {
                if (_UserProperties == null)
                {
                    _UserProperties = _EventArgs?.UserProperties;
                }
                if (_UserProperties == null)
                {
                    // When there are no wrapped user properties, a new bag is created and returned
                    // on every later read.
                    _UserProperties = new UPDPrinterPropertyBag();
                }
                return _UserProperties;
            }
        }

        public bool WindowModal
        {
            get
            {
                return (_EventArgs?.WindowModal ?? true);
            }
        }

        public IntPtr WindowParent
        {
            get
            {
                return _EventArgs?.WindowParent ?? IntPtr.Zero;
            }
        }

        private GpdData _GpdData = null;
        private GpdData GpdData
        {
            get
            {
                if (_GpdData == null)
                {
                    _GpdData = (new GpdReader(_DriverModel?.GpdName))?.GetGpdData();
                }
                return _GpdData;
            }
        }

        /// <summary>
        /// Reuses the ticket's PTPCLibrary only after Ticket has been read. The returned
        /// MemoryStream is rewound and owned by the caller.
        /// </summary>
        public Stream ConvertUpdPTStream(Stream ptStream)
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
