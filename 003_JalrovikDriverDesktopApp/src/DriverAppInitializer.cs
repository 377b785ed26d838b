/*
 * Prepares a desktop printer-driver UI session from the printer-extension event arguments: it sets
 * up logging, copies the print ticket, queue and property bags, and fills the shared
 * HelperContainer and GlobalSettings with desktop implementations. Most members read the same
 * eventArgs, and the ticket's JobOutputDocumentType option drives both the splash image choice and
 * IsPCLXL. The System.Printing queue, the NetManager check and the PCL check are computed on first
 * call and then reused. AnalyzeVMInitializeResult stores an accepted connection-type failure,
 * which callers read back through NeedToShowNetManagerConnectErrorMessage and res.
 */
using System;
using System.IO;
using System.Windows.Controls;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules.Logger;
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using Jalrovik.Driver.DesktopApp.Helpers.Tools;
using Jalrovik.Driver.DesktopApp.KXXmlDom;
using System.Windows;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.AppInitializer;
using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;


namespace Jalrovik.Driver.DesktopApp
{
    public class DriverAppInitializer : IDriverAppInitializer
    {
        #region Fields

        /// <summary>
        /// Cached System.Printing queue, built by GetDriverPrintQueue on first use and reused
        /// afterwards.
        /// </summary>
        private System.Printing.PrintQueue _DriverPrintQueue;
        /// <summary>
        /// Null until IsNetManagerAvailable first runs, then holds that first answer.
        /// </summary>
        private bool? isNetManagerAvailable;
        /// <summary>
        /// Stays COMM_NOT_CARRIED_OUT unless AnalyzeVMInitializeResult accepts one of its listed
        /// error statuses.
        /// </summary>
        private ErrStatus _res = ErrStatus.COMM_NOT_CARRIED_OUT;
        private IPrinterExtensionEventArgs eventArgs;
        private TabControl mainTabControl;
        private bool _NeedToShowNetManagerConnectErrorMessage;
        /// <summary>
        /// Null until IsPCLXL first runs, then holds that first answer.
        /// </summary>
        private bool? isPCLXL;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Every method reads eventArgs, while mainTabControl is used only by
        /// AnalyzeVMInitializeResult.
        /// </summary>
        public DriverAppInitializer(IPrinterExtensionEventArgs eventArgs, System.Windows.Controls.TabControl mainTabControl)
        {
            this.eventArgs = eventArgs;
            this.mainTabControl = mainTabControl;

        }
        #endregion Constructor

        #region Methods

        #region IDriverInitializer Members

        /// <summary>
        /// The desktop log writer factory is always installed, but logging is switched on and
        /// routed to OutputDebugString only when the marker file exists; otherwise LogSettings keep
        /// their current values.
        /// </summary>
        public void InitializeLogger()
        {
            LogTools.LogWriterFactory = new Jalrovik.Driver.DesktopApp.Helpers.Logger.LogWriterFactory();
            // The path is built from the directory of the host process's main module, so the
            // marker file must sit beside the running executable, not in the working directory.
            if (File.Exists(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\" + "kyv4Debug_DebugView"))
            {
                LogSettings.LogEnabled = true;
                LogSettings.WriterType = LogWriterType.OUTPUTDEBUGSTRING;
            }
        }

        public IKXDomFactory CreateNewKXDomFactory()
        {
            return new KXDomFactory();
        }

        public void AssignPrintTicket()
        {
            this.PrintTicket = eventArgs.Ticket;
        }

        public void AssignPrintQueue()
        {
            this.PrintQueue = eventArgs.Queue;
        }

        /// <summary>
        /// Chooses one of eight images from three flags: OEM, XPS versus PCL, and right-to-left;
        /// for example OEMID true, an option name containing "PCL" and parent culture "he" give "KX
        /// PCL6 DRIVER OEM RTL.png".
        /// </summary>
        public void ShowSplashScreen()
        {
            bool isOEM = false;
            bool isXPS = true;
            bool IsRtl = false;

            var DriverProperties = eventArgs.DriverProperties;
            // OEMID is read only when a driver property bag is present; without one the non-OEM
            // images are used.
            if (DriverProperties != null && DriverProperties.GetBool("OEMID"))
            {
                isOEM = true;
            }

            // Any option name containing "PCL" (case-sensitive) selects the PCL6 images; every
            // other name counts as XPS.
            if (!GetJobOutputDocumentTypeValue().Contains("PCL"))
            {
                isXPS = true;
            }
            else
            {
                isXPS = false;
            }
            string UICultureParentName = GlobalSettings.CurrentUICultureParentName;
            // Only Arabic and Hebrew parent cultures switch to the RTL image variants.
            if (UICultureParentName == "ar" || UICultureParentName == "he")
            {
                IsRtl = true;
            }
            else
            {
                IsRtl = false;
            }


            string path = null;
            if (isOEM)
            {
                if (isXPS)
                {
                    path = "/Resources/Images/SplashScreen/KX XPS DRIVER OEM.png";
                    if (IsRtl)
                    {
                        path = "/Resources/Images/SplashScreen/KX XPS DRIVER OEM RTL.png";
                    }
                }
                else
                {
                    path = "/Resources/Images/SplashScreen/KX PCL6 DRIVER OEM.png";
                    if (IsRtl)
                    {
                        path = "/Resources/Images/SplashScreen/KX PCL6 DRIVER OEM RTL.png";
                    }
                }
            }
            else
            {
                if (isXPS)
                {
                    path = "/Resources/Images/SplashScreen/KX XPS DRIVER.png";
                    if (IsRtl)
                    {
                        path = "/Resources/Images/SplashScreen/KX XPS DRIVER RTL.png";
                    }
                }
                else
                {
                    path = "/Resources/Images/SplashScreen/KX PCL6 DRIVER.png";
                    if (IsRtl)
                    {
                        path = "/Resources/Images/SplashScreen/KX PCL6 DRIVER RTL.png";
                    }

                }
            }


            System.Windows.SplashScreen SplashScreen = new System.Windows.SplashScreen(path);
            // WPF's Show(autoClose, topMost) keeps the splash above other windows and closes it on
            // its own once the application has loaded.
            SplashScreen.Show(true, true);
        }


        /// <summary>
        /// Builds the queue once: it starts from the local print server, and when the queue name is
        /// a UNC path such as \\srv01\LaserQ it opens a PrintServer on \\srv01 instead, then opens
        /// the queue by its full name.
        /// </summary>
        private System.Printing.PrintQueue GetDriverPrintQueue()
        {
            if (this._DriverPrintQueue == null)
            {
                System.Printing.PrintServer printServer = new System.Printing.LocalPrintServer();
                IPrinterQueue printerQueue = eventArgs.Queue;
                string serverName = null;
                if (((printerQueue) != null) &&
                    (((printerQueue).Name) != null) &&
                    ((printerQueue).Name).StartsWith(@"\\"))
                {
                    // TrimStart strips all leading backslashes, so "\\srv01\LaserQ" becomes
                    // "srv01\LaserQ" and its first segment "srv01" is the server name.
                    serverName = (printerQueue).Name.TrimStart('\\').Split('\\')[0];
                }

                if (serverName != null)
                {
                    printServer = new System.Printing.PrintServer(@"\\" + serverName);
                }
                this._DriverPrintQueue = new System.Printing.PrintQueue(printServer, eventArgs.Queue.Name);
            }
            return (this._DriverPrintQueue);
        }

        /// <summary>
        /// Not cached, so each call reflects the ticket's selection at that moment.
        /// </summary>
        private string GetJobOutputDocumentTypeValue()
        {
            string ret = eventArgs.Ticket.GetFeature("JobOutputDocumentType", "http://schemas.jalrovik.com/printers/KxDriver/v_1_0_").SelectedOption.Name;
            return ret;
        }


        /// <summary>
        /// The queue bag is fetched through GetProperties at call time, while the user and driver
        /// bags are taken directly from eventArgs.
        /// </summary>
        public void SetupPropertyBags()
        {
            this.UserPropertyBag = eventArgs.UserProperties;
            this.QueuePropertyBag = eventArgs.Queue.GetProperties();
            this.DriverPropertyBag = eventArgs.DriverProperties;
        }

        /// <summary>
        /// Reads HelperContainer.UACHelper, so LoadHelperContainerUACHelper has to run before this.
        /// </summary>
        public void LoadIsAdminFunc()
        {
            HelperContainer.IsAdmin = HelperContainer.UACHelper.IsUserAdmin;
        }

        public void LoadHelperContainerSeltezoMessageBox()
        {
            HelperContainer.MessageBox = new Jalrovik.Driver.DesktopApp.Helpers.SeltezoMessageBox();
        }

        public void LoadHelperContainerImageFile()
        {
            HelperContainer.ImageFile = new Jalrovik.Driver.DesktopApp.Helpers.Tools.ImageFileImpl();
        }

        public void LoadHelperContainerLoadStatus()
        {
            HelperContainer.LoadStatus = new LoadStatusImplGeneric();
        }

        public void LoadHelperContainerPMClient()
        {
            HelperContainer.PMClient = new Jalrovik.Driver.DesktopApp.Helpers.PMClientDesktopImpl();
        }

        public void LoadHelperContainerProfileImportMessageBox()
        {
            HelperContainer.ProfileImportMessageBox = new Jalrovik.Driver.DesktopApp.Helpers.Tools.ProfileImportMessageBox();
        }

        public void LoadHelperContainerWatermark()
        {
            HelperContainer.Watermark = new Jalrovik.Driver.DesktopApp.Helpers.WatermarkHelper();
        }

        public void LoadHelperContainerUACHelper()
        {
            HelperContainer.UACHelper = new Jalrovik.Driver.DesktopApp.Helpers.UACHelper();
        }

        public void LoadHelperContainerProgressMessage()
        {
            // One ProgressWindow instance is stored both in HelperContainer and in this class's
            // ProgressWindow property, so both refer to the same window.
            HelperContainer.ProgressMessage = ProgressWindow = new Jalrovik.Driver.DesktopApp.Features.View.Common.ProgressWindow();
        }

        public void LoadHelperContainerUIThreadExecutionContext()
        {
            HelperContainer.UIThreadExecutionContext = new Jalrovik.Driver.DesktopApp.Helpers.Tools.UIThreadExecutionContext();
        }

        public void LoadGlobalSettingsSourceApplication()
        {
            Jalrovik.Driver.Core.Helpers.GlobalSettings.SourceApplication = eventArgs.SourceApplication;
        }

        public void LoadGlobalSettingsApplicationInfo()
        {
            GlobalSettings.ApplicationInfo = new Jalrovik.Driver.DesktopApp.Helpers.ApplicationInfo();
        }

        /// <summary>
        /// Takes the driver bag from HelperContainer rather than the DriverPropertyBag set by
        /// SetupPropertyBags, so HelperContainer must already hold it.
        /// </summary>
        public void InitializeUIHelp()
        {
            HelpProvider.Intialize(HelperContainer.DriverPropertyBag);
        }

        /// <summary>
        /// The check runs once per instance, so a DLL added or removed later in the session is not
        /// noticed.
        /// </summary>
        public bool IsNetManagerAvailable()
        {
            if (!(isNetManagerAvailable.HasValue))
            {
                isNetManagerAvailable = false;
                //NetManagerは、DLLの有無でチェック
                if (File.Exists(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\" + "PmClient2Wrapper.dll"))
                {
                    isNetManagerAvailable = true;
                }
            }
            return isNetManagerAvailable.Value;
        }

        /// <summary>
        /// Returns the queue's user print ticket as XML; UPD event args get a converted stream,
        /// every other kind gets the raw stream, and in both cases the caller receives the stream
        /// that is returned.
        /// </summary>
        public Stream GetPrintingDefaultsPrintTicketXMLStream()
        {
            Stream ret = null;
            var queue = this.GetDriverPrintQueue();
            if (eventArgs is UPDPrinterExtensionEventArgs)
            {
                // The using block disposes the source stream right after conversion, so
                // ConvertUpdPTStream has to finish reading it before it returns.
                using (Stream stream = queue.UserPrintTicket.GetXmlStream())
                {
                    ret = ((UPDPrinterExtensionEventArgs)eventArgs).ConvertUpdPTStream(stream);
                }
            }
            else
            {
                return queue.UserPrintTicket.GetXmlStream();
            }
            return ret;
        }

        /// <summary>
        /// Returns true for OK and for the eight listed statuses, and false for any other status;
        /// for a listed status it also selects the last tab and records the code. For example,
        /// COMM_TIMEOUT_ERROR selects the last tab, sets res to COMM_TIMEOUT_ERROR and returns
        /// true.
        /// </summary>
        public bool AnalyzeVMInitializeResult(ErrStatus ret)
        {
            if (ret == ErrStatus.OK)
                return true;
            // COMM_NOT_CARRIED_OUT is in this list, so passing the initial status still raises the
            // error-message flag.
            if (ret != ErrStatus.COMM_NOT_CARRIED_OUT &&
                ret != ErrStatus.COMM_ERROR &&
                ret != ErrStatus.AUTH_ERROR &&
                ret != ErrStatus.COMM_TIMEOUT_ERROR &&
                ret != ErrStatus.ESSENTIAL_APP_NOT_FOUND &&
                ret != ErrStatus.PRINTER_MODEL_NOT_SUPPORTED &&
                ret != ErrStatus.INVALID_CONFIGURATION &&
                ret != ErrStatus.PRINTER_NOT_FOUND)
            {
                return false;
            }
            else
            {
                // With no tab items this sets -1, which WPF selectors treat as no selection.
                mainTabControl.SelectedIndex = mainTabControl.Items.Count - 1;
                this._NeedToShowNetManagerConnectErrorMessage = true;
                this._res = ret;
                return true;
            }


        }
        #endregion

        #endregion Methods

        #region Properties
        public IPrintSchemaTicket PrintTicket { get; set; }

        public HelperContainer HelperContainer { get; set; }

        public KXPTPCHelper KXPTPCHelper { get; set; }

        public IPrinterPropertyBag UserPropertyBag { get; set; }

        public IPrinterPropertyBag QueuePropertyBag { get; set; }

        public IPrinterPropertyBag DriverPropertyBag { get; set; }

        public IPrinterQueue PrintQueue { get; set; }

        public ConstraintManager ConstraintManager { get; set; }

        public ViewModelContainer ViewModelContainer { get; set; }

        public string SourceApplication { get; set; }

        /// <summary>
        /// True only after AnalyzeVMInitializeResult has accepted a listed status, and nothing in
        /// this class resets it.
        /// </summary>
        public bool NeedToShowNetManagerConnectErrorMessage
        {
            get { return _NeedToShowNetManagerConnectErrorMessage; }
        }

        /// <summary>
        /// Reads COMM_NOT_CARRIED_OUT until AnalyzeVMInitializeResult records a status.
        /// </summary>
        public ErrStatus res
        {
            get { return _res; }
        }
        public Features.View.Common.ProgressWindow ProgressWindow { get; set; }

        #region IDriverInitializer Members
        /// <summary>
        /// Uses the same "PCL" substring test as ShowSplashScreen, but caches the first result, so
        /// later ticket changes do not affect the answer.
        /// </summary>
        public bool IsPCLXL()
        {
            if (!(isPCLXL.HasValue))
            {
                isPCLXL = false;

                if (GetJobOutputDocumentTypeValue().Contains("PCL"))
                {
                    isPCLXL = true;
                }

            }
            return isPCLXL.Value;
        }

        public IKyAes KyAes { get; set; }
        #endregion

        #endregion Properties
    }
}
