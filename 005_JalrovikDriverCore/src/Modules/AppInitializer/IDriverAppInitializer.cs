/*
 * Declares what a host must supply for start-up: steps that set up logging, the splash screen, the
 * print ticket and queue, the property bags and each HelperContainer service, plus queries such as
 * whether NetManager is available or whether the PDL is PCL XL. The steps return nothing, so what
 * they set up can only be seen through the properties.
 */
using System.IO;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Types;

namespace Jalrovik.Driver.Core.Modules.AppInitializer
{
    /// <summary>
    /// The host side of the start-up sequence (DriverAppInitializeAlgo): print ticket, queue, property bags and the UI services.
    /// </summary>
    public interface IDriverAppInitializer
    {
        #region Methods

        void InitializeLogger();

        void ShowSplashScreen();

        IKXDomFactory CreateNewKXDomFactory();

        void AssignPrintTicket();

        void AssignPrintQueue();

        void SetupPropertyBags();

        void LoadIsAdminFunc();

        void LoadHelperContainerSeltezoMessageBox();

        void LoadHelperContainerImageFile();

        void LoadHelperContainerLoadStatus();

        void LoadHelperContainerPMClient();

        void LoadHelperContainerProfileImportMessageBox();

        void LoadHelperContainerWatermark();

        void LoadHelperContainerUACHelper();

        void LoadHelperContainerProgressMessage();

        void LoadHelperContainerUIThreadExecutionContext();

        void LoadGlobalSettingsSourceApplication();

        void LoadGlobalSettingsApplicationInfo();

        void InitializeUIHelp();

        bool IsNetManagerAvailable();

        bool IsPCLXL();

        Stream GetPrintingDefaultsPrintTicketXMLStream();

        /// <summary>
        /// Turns the ErrStatus of view model initialisation into a yes or no answer for the
        /// start-up sequence.
        /// </summary>
        bool AnalyzeVMInitializeResult(ErrStatus ret);

        #endregion Methods

        #region Properties

        IPrintSchemaTicket PrintTicket { get; }

        IPrinterQueue PrintQueue { get; }

        IPrinterPropertyBag UserPropertyBag { get; }

        IPrinterPropertyBag QueuePropertyBag { get; }

        IPrinterPropertyBag DriverPropertyBag { get; }

        /// <summary>
        /// HelperContainer, KXPTPCHelper and ViewModelContainer have setters, unlike the other
        /// properties, so start-up code can hand them in or replace them.
        /// </summary>
        HelperContainer HelperContainer { get; set; }

        KXPTPCHelper KXPTPCHelper { get; set; }

        ViewModelContainer ViewModelContainer { get; set; }

        IKyAes KyAes { get; }

        #endregion Properties
    }
}
