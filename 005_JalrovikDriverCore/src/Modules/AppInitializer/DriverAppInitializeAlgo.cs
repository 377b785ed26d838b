/*
 * Drives driver UI startup as one fixed sequence of steps over a shared IDriverAppInitializer,
 * whose properties each step fills in for later steps. The print ticket, queue and property bags
 * come first. A null check then aborts with an exception if a required piece is missing, and the
 * helper container and global settings are built from those pieces. A TabReset captures a
 * defaults-based view model state before the real view model container is initialized, and that
 * state is handed to it afterwards. Initialization is marked finished only at the very end.
 */
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Helpers.Storage;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using System.Linq;

namespace Jalrovik.Driver.Core.Modules.AppInitializer
{
    public class DriverAppInitializeAlgo
    {
        /// <summary>
        /// Shared state for all steps; each step reads properties that earlier steps set on it.
        /// </summary>
        private IDriverAppInitializer driverApp;
        /// <summary>
        /// Created in InitializeTabReset and read by InitializeVMContainer and FinalizeTabReset, so
        /// those two must run after it.
        /// </summary>
        private TabReset tabReset;

        public DriverAppInitializeAlgo(IDriverAppInitializer driverApp)
        {
            this.driverApp = driverApp;
        }

        /// <summary>
        /// Order matters. The container must exist before InitializeNetManagerSettings writes to
        /// it, the print ticket before the KXPTPCHelper that wraps it, and the helper container
        /// before global settings, which read its DriverPropertyBag.
        /// </summary>
        public void Run()
        {
            InitializeLogger();
            ShowSplashScreen();
            CreateViewModelContainer();
            InitializeNetManagerSettings();
            SetupPrintTicketAndPrintQueue();
            InitializeKXPTPCHelper();
            SetupPropertyBags();
            SetupKXSystemUserPropertyBag();
            CheckRequiredPropertiesAndPointers();
            InitializeHelperContainer();
            InitializeGlobalSettings();
            LoadIsAdminFunc();
            InitializeHelpProvider();
            InitializeTabReset();
            InitializeVMContainer();
            FinalizeTabReset();
            FinalizeProfileProcessing();
        }



        private void InitializeLogger()
        {
            driverApp.InitializeLogger();
        }

        private void ShowSplashScreen()
        {
            driverApp.ShowSplashScreen();
        }

        private void CreateViewModelContainer() 
        {
            driverApp.ViewModelContainer = new ViewModelContainer();
        }

        private void InitializeKXPTPCHelper()
        {
            // The third argument is null here, whereas TabReset passes the printing-defaults
            // ticket stream.
            driverApp.KXPTPCHelper = new KXPTPCHelper(driverApp.PrintTicket, driverApp.CreateNewKXDomFactory(), null);
        }

        private void SetupPrintTicketAndPrintQueue()
        {
            driverApp.AssignPrintTicket();
            driverApp.AssignPrintQueue();
        }

        private void SetupPropertyBags()
        {
            driverApp.SetupPropertyBags();
        }

        private void SetupKXSystemUserPropertyBag() 
        {
            // Stored globally in KXSystem and later placed in the helper container, so both share
            // one instance.
            KXSystem.UserPropertyBag = new PropertyBagHelperWithWriteAccess(driverApp.UserPropertyBag);
        }
        private void LoadIsAdminFunc()
        {
            driverApp.LoadIsAdminFunc();
        }
        private void CheckRequiredPropertiesAndPointers() 
        {
            // Any null among these aborts Run through the exception below; DriverPropertyBag is
            // not among them.
            if (driverApp.KXPTPCHelper == null || driverApp.UserPropertyBag == null || driverApp.QueuePropertyBag == null || driverApp.PrintQueue == null || driverApp.PrintTicket == null)
            {
                ShowErrorRequiredPropertiesNotInitialized();
            }
        }

        private void ShowErrorRequiredPropertiesNotInitialized() 
        {
            // Throws a plain Exception with no message, which ends Run; no dialog is shown here.
            throw new System.Exception();
        }

        private void InitializeHelperContainer()
        {
            driverApp.HelperContainer = new HelperContainer();
            driverApp.HelperContainer.kxPTPCHelper = driverApp.KXPTPCHelper;
            // The driver bag is read-only, while the queue and user bags get write access.
            driverApp.HelperContainer.DriverPropertyBag = new PropertyBagHelper(driverApp.DriverPropertyBag);
            driverApp.HelperContainer.QueuePropertyBag = new PropertyBagHelperWithWriteAccess(driverApp.QueuePropertyBag);
            driverApp.HelperContainer.UserPropertyBag = KXSystem.UserPropertyBag;

            driverApp.LoadHelperContainerSeltezoMessageBox();
            driverApp.LoadHelperContainerImageFile();
            driverApp.LoadHelperContainerLoadStatus();
            driverApp.LoadHelperContainerPMClient();
            driverApp.LoadHelperContainerProfileImportMessageBox();

            // Built after both bag helpers are assigned, since it takes them as arguments.
            driverApp.HelperContainer.MsoContainer = new MSOContainer(driverApp.HelperContainer.DriverPropertyBag, driverApp.HelperContainer.QueuePropertyBag);
            driverApp.HelperContainer.TabChangeMgr = new TabChangeManager();
            driverApp.HelperContainer.KxDataStorage = new KXDataStorage();
            driverApp.LoadHelperContainerWatermark();
            driverApp.LoadHelperContainerUACHelper();
            driverApp.LoadHelperContainerProgressMessage();
            driverApp.LoadHelperContainerUIThreadExecutionContext();

            driverApp.HelperContainer.IsPCLXL = driverApp.IsPCLXL();
            driverApp.HelperContainer.KyAes = driverApp.KyAes;
        }

        private void InitializeGlobalSettings()
        {
            // The print queue goes in first, before driver info and model settings read the helper
            // container and its driver bag.
            GlobalSettings.InitializePrinterQueue(driverApp.PrintQueue);
            driverApp.LoadGlobalSettingsSourceApplication();
            GlobalSettings.DriverInfo = new DriverInfo(driverApp.HelperContainer);
            driverApp.LoadGlobalSettingsApplicationInfo();
            GlobalSettings.InitializeModelSettings(driverApp.HelperContainer.DriverPropertyBag);
            // Reduces the feature-and-tab list to the features alone.
            GlobalSettings.FeatureList = GlobalFeatureToLoad.FeaturesToLoadWithTabInfo.Select(item => item.Feature).ToArray();
        }

        private void InitializeHelpProvider()
        {
            driverApp.InitializeUIHelp();
        }

        
        private void InitializeNetManagerSettings()
        {
            // Needs the container from CreateViewModelContainer; TabReset later copies this flag
            // into its temporary container.
            driverApp.ViewModelContainer.isPMClientAvailable = driverApp.IsNetManagerAvailable();
        }

        private void InitializeVMContainer()
        {
            var result = driverApp.ViewModelContainer.Initialize
            (
                GlobalFeatureToLoad.FeaturesToLoadWithTabInfo,
                new ConstraintManager(),
                driverApp.HelperContainer,
                true
            );

            // Receives the tab reset snapshot, which is null when TabReset.Initialize returned
            // early. This runs before the result check, so a failed result still throws
            // afterwards.
            driverApp.ViewModelContainer.LockUnlock.FinalInitializationLockSettings(tabReset.TabResetData);

            // A false analysis aborts startup with a plain Exception.
            if (driverApp.AnalyzeVMInitializeResult(result) == false)
            {
                throw new System.Exception();
            }
        }

        private void InitializeTabReset()
        {
            // Must follow the helper container and global settings, since TabReset swaps the
            // helper's KXPTPCHelper and reads GlobalSettings.SourceApplication.
            tabReset = new TabReset(driverApp);
            tabReset.Initialize();

        }

        private void FinalizeTabReset()
        {
            tabReset.FinalizeTabReset();
        }
        private void FinalizeProfileProcessing()
        {
            // The as cast yields null when the Profile feature is missing or of another type,
            // which simply skips default initialization.
            var pvm = driverApp.ViewModelContainer.GetFeatureViewModel(FeatureType.Profile) as ProfileViewModel;

            if (pvm != null && pvm.IsAvailable)
            {
                pvm.ProfileManagerInstance.InitializeDefaults();
            }
            // Set last, so any exception in an earlier step means it is never set here.
            driverApp.ViewModelContainer.IsInitializationFinished = true;
        }
    }
}
