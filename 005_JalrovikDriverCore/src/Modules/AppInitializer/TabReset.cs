/*
 * Builds a snapshot of feature view model state based on the printing-defaults print ticket, which
 * serves as the target for a tab reset. Initialize temporarily swaps the shared helper container's
 * KXPTPCHelper for one built with the defaults stream. It then initializes a throwaway
 * ViewModelContainer, saves that container's state and puts the original helper back.
 * FinalizeTabReset, called after the real container is initialized, hands the snapshot to the real
 * container when tab reset is available.
 */
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;

namespace Jalrovik.Driver.Core.Modules.AppInitializer
{
    public class TabReset
    {
        private KXPTPCHelper origKXPTPCHelper;
        private KXPTPCHelper ptTabResetPTPCHelper;
        private ViewModelContainer vmcTabReset;
        private IDriverAppInitializer driverApp;

        private VMCPropertyStorage tabResetData;
        public TabReset(IDriverAppInitializer driverApp)
        {
            this.driverApp = driverApp;
        }

        public void Initialize()
        {

            bool isSowApp = KXSystem.IsFromApplication(GlobalSettings.SourceApplication);

            // For other sources nothing is captured, so TabResetData stays null, and that null is
            // what FinalizeTabReset and the lock settings receive.
            if (isSowApp == false) return;

            SaveOriginalKXPTPCHelper();
            CreateTemporaryKXPTPCHelperForTabReset();
            // The swap comes first, so the temporary container, initialized with the shared helper
            // container, is built against the defaults ticket.
            ReplaceOriginalWithTemporaryKXPTPCHelper();
            CreateAndInitializeTemporaryViewModelContainer();
            CaptureViewModelStateForTabResetFeature();
            // Puts the real helper back before the caller initializes the real container.
            RestoreOriginalKXPTPCHelper();
        }

        private void SaveOriginalKXPTPCHelper()
        {
            origKXPTPCHelper = driverApp.HelperContainer.kxPTPCHelper;
        }

        private void CreateTemporaryKXPTPCHelperForTabReset()
        {
            ptTabResetPTPCHelper = new KXPTPCHelper(driverApp.PrintTicket, driverApp.CreateNewKXDomFactory(), driverApp.GetPrintingDefaultsPrintTicketXMLStream());
        }

        private void ReplaceOriginalWithTemporaryKXPTPCHelper()
        {
            driverApp.HelperContainer.kxPTPCHelper = ptTabResetPTPCHelper;
        }

        private void CreateAndInitializeTemporaryViewModelContainer()
        {
            vmcTabReset = new ViewModelContainer();
            vmcTabReset.isPMClientAvailable = driverApp.ViewModelContainer.isPMClientAvailable;
            // Uses the same feature list as the real container, but with no constraint manager and
            // false for the final flag.
            vmcTabReset.Initialize(Features.GlobalFeatureToLoad.FeaturesToLoadWithTabInfo, null, driverApp.HelperContainer, false);
        }

        private void CaptureViewModelStateForTabResetFeature()
        {
            vmcTabReset.SaveState(out tabResetData);
        }

        private void RestoreOriginalKXPTPCHelper()
        {
            driverApp.HelperContainer.kxPTPCHelper = origKXPTPCHelper;
        }

        public void FinalizeTabReset()
        {
            // The snapshot is applied only when the real container's tab view model reports that
            // tab reset is available.
            if (driverApp.ViewModelContainer.TabVM.IsTabResetAvailable)
            {
                driverApp.ViewModelContainer.TabReset.ChangeResetData(tabResetData);
                driverApp.ViewModelContainer.TabVM.InitializeCommandState();
            }
        }

        public VMCPropertyStorage TabResetData { get { return tabResetData; } }
    }
}
