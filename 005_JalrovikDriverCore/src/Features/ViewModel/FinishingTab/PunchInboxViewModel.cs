/*
 * Exposes the printer's punch options (none, two, three or four holes) to the finishing tab.
 * Initialization reads the options and the current choice from the print ticket and capabilities
 * into _Punch and _PunchList. UpdateState then derives which hole counts can be picked, and it
 * runs again whenever another feature changes. The selection is written back to the ticket and
 * saved or restored through property storage.
 */
using Jalrovik.Driver.Core;

using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Features.ViewModel;

namespace Jalrovik.Driver.Core.Features.ViewModel.FinishingTab
{
    public class PunchInboxViewModel : PunchViewModel
    {
        public PunchInboxViewModel() : base() { }

        public PunchInboxViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(featureType, constraintManager, viewModelContainer, helperContainer) { }

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Any status other than OK is reported as not available, so the enabled flag and
            // device constraint values are left unset.
            if (GetPTPCFeatureProperties<PunchValue>((PSFeature)null, (PSFeature)null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Punch, out _PunchList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // The feature is enabled when at least one option other than None exists and is not
            // blocked by a DeviceSettings constraint; for example, a list of None plus TwoHole
            // constrained by DeviceSettings leaves it disabled.
            FVMIsEnabled = _PunchList.Find(x => ((x.enumType != PunchValue.None) && (x.constraint != ConstraintType.DeviceSettings))) != null;

            InitializeDeviceConstraintValues();

            return ErrStatus.STATUS_OK;
        }

        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            // Every notification triggers a full re-evaluation, whichever feature changed and
            // whatever arguments came with it.
            UpdateState();
            return ErrStatus.STATUS_OK;
        }

        protected override ErrStatus UpdateState()
        {
            // A hole option is selectable only when it has no constraint at all, which is stricter
            // than the check used for FVMIsEnabled.
            FVMIs2HolePunchEnabled = _PunchList.Find(x => ((x.enumType == PunchValue.TwoHole) && (x.constraint == ConstraintType.None))) != null;
            FVMIs3HolePunchEnabled = _PunchList.Find(x => ((x.enumType == PunchValue.ThreeHole) && (x.constraint == ConstraintType.None))) != null;
            FVMIs4HolePunchEnabled = _PunchList.Find(x => ((x.enumType == PunchValue.FourHole) && (x.constraint == ConstraintType.None))) != null;
            FVMIsPunchEnabled = FVMIs2HolePunchEnabled || FVMIs3HolePunchEnabled || FVMIs4HolePunchEnabled;

            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // The option is written under its enum name, together with its URI.
            return SetPTPCFeatureOption(
                GetUri(Punch.enumType),
                Punch.enumType.ToString(),
                featureFromCap,
                featureFromTicket);
        }

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            HandleSaveStateFeatureType<PunchValue>(_Punch, _PunchList, PunchProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // PunchPropProperty is handed to the restore as a late dependency of the punch value.
            string[] lateDependencyName = { PunchPropProperty };
            HandleRestoreStateFeatureType<PunchValue, FVMValue>(ref _Punch, _PunchDefault, _PunchList, PunchProperty, FVMValue.Punch, type, propertyStorage, lateDependencyName);

            return ErrStatus.STATUS_OK;
        }
    }
}
