/*
 * Drives the hole-punch setting of the finishing tab. Initialization reads the kx private
 * HoleCount feature and the psk JobHolePunch feature from the print capabilities and print ticket.
 * It then marks the hole counts as device-constrained when no available output bin can punch, and
 * forces the choice back to None if no hole count is left selectable. Punch holds the chosen hole
 * count, PunchBool shows it as an on/off switch, and the FVMIs…Enabled flags computed by
 * UpdateState tell the view which counts can be picked. WriteToPrintTicket writes the hole count
 * and then a matching on or off value for JobHolePunch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Features.ViewModel.QuickPrintTab;

namespace Jalrovik.Driver.Core.Features.ViewModel.FinishingTab
{
    public class PunchViewModel : FeatureViewModelWithPTPCFeature, IQuickPrintable
    {
        /// <summary>
        /// Key passed to HandleValue and the restore helper to name the value that changed; Punch
        /// is its only member.
        /// </summary>
        public enum FVMValue
        {
            Punch
        }

        // option names of kx:HoleCount
        public enum PunchValue
        {
            /// <summary>
            /// The member names are written to the ticket through ToString, so renaming one changes
            /// the option name written; GetUri sends None under psk and every hole count under kx
            /// private.
            /// </summary>
            None,
            TwoHole,
            ThreeHole,
            FourHole
        }

        /// <summary>
        /// Has a single position, held in _PunchPosition and exposed read-only; nothing in this
        /// class changes it.
        /// </summary>
        public enum PunchPositionValue
        {
            Position1
        }

        #region constants
        protected const string viewModelName = "PunchViewModel";

        /// <summary>
        /// Every priority array stays null and is passed that way to the base constructor.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        /// <summary>
        /// Property names given to HandleValue for change notification and used as the storage key
        /// in SaveState and RestoreState; PunchPropProperty names the derived PunchBool, which is
        /// passed along with Punch.
        /// </summary>
        protected const string PunchProperty = "Punch";
        protected const string PunchPropProperty = "PunchBool";
        protected const string PunchListProperty = "PunchList";
        #endregion

        #region Punch vars
        /// <summary>
        /// _PunchDefault is the fallback given to RestoreState; _Punch and _PunchList stay null
        /// until InitializeDataFromPrintTicketPrintCapabilities succeeds, and the members that
        /// dereference them rely on that having happened.
        /// </summary>
        protected PunchValue _PunchDefault = PunchValue.None;
        protected FListElement<PunchValue> _Punch = null;
        protected List<FListElement<PunchValue>> _PunchList = null;
        protected FListElement<PunchPositionValue> _PunchPosition = new FListElement<PunchPositionValue>(PunchPositionValue.Position1);

        // psk:JobHolePunch, set on beside the hole count
        protected PSFeature featureHolePunchFromCap = null;
        /// <summary>
        /// Both JobHolePunch handles must be found, or initialization reports the whole feature as
        /// not available.
        /// </summary>
        protected PSFeature featureHolePunchFromTicket = null;
        #endregion

        /// <summary>
        /// Name and namespace pair, read as [0, 0] for the name and [0, 1] for the URI.
        /// </summary>
        protected string[,] vmPTPCHolePunchName =
        {
            { "JobHolePunch", UriString.psk }
        };

        protected string[,] vmPTPCFeatureName =
        {
            { "HoleCount", UriString.kxPrivate }
        };

        public PunchViewModel()
        {
        }

        public PunchViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // JobHolePunch is looked up first; if the capabilities or the ticket lack it, the
            // method returns STATUS_NOT_AVAILABLE before HoleCount is read.
            featureHolePunchFromCap = kxPTPCHelper.GetFeatureFromPrintCapabilities(vmPTPCHolePunchName[0, 0], vmPTPCHolePunchName[0, 1]);
            featureHolePunchFromTicket = kxPTPCHelper.GetFeatureFromPrintTicket(vmPTPCHolePunchName[0, 0], vmPTPCHolePunchName[0, 1]);
            if (featureHolePunchFromCap == null || featureHolePunchFromTicket == null)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Fills featureFromCap, featureFromTicket, the current _Punch and the option list
            // _PunchList from HoleCount; any status other than STATUS_OK makes the feature
            // unavailable.
            if (GetPTPCFeatureProperties<PunchValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Punch, out _PunchList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Must run after _PunchList exists, because it rewrites its entries and recomputes
            // FVMIsPunchEnabled from them.
            InitializeDeviceConstraintValues();

            // If no hole count is selectable but the ticket still asks for one, the selection is
            // replaced by None and IsModified is raised; e.g. ticket ThreeHole with no
            // punch-capable bin gives all counts DeviceSettings, FVMIsPunchEnabled false, and
            // _Punch becomes None.
            if (!FVMIsPunchEnabled && _Punch.enumType != PunchValue.None)
            {
                IsModified = true;
                _Punch = FListUtil.GetElementFromList(_PunchList, PunchValue.None);
            }
            // The base enable flag mirrors whether any hole count can be chosen.
            FVMIsEnabled = FVMIsPunchEnabled;

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Ignores every notification from other features and reports success.
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // Only the HoleCount status is returned; the result of the JobHolePunch write below is
            // not checked.
            ErrStatus status = SetPTPCFeatureOption(GetUri(Punch.enumType), Punch.enumType.ToString(), featureFromCap, featureFromTicket);

            // JobHolePunch is written only when it was found in the capabilities; e.g. Punch =
            // FourHole writes kx FourHole to HoleCount and kx On to JobHolePunch, while None
            // writes psk None to both.
            if (featureHolePunchFromCap != null)
            {
                if (PunchBool)
                {
                    SetPTPCFeatureOption(UriString.kxPrivate, "On", featureHolePunchFromCap, featureHolePunchFromTicket);
                }
                else
                {
                    SetPTPCFeatureOption(UriString.psk, "None", featureHolePunchFromCap, featureHolePunchFromTicket);
                }
            }
            return status;
        }

        /// <summary>
        /// Marks the hole counts as constrained by the device when no installed output bin of the model can punch,
        /// then updates which hole counts can be chosen.
        /// </summary>
        protected void InitializeDeviceConstraintValues()
        {
            // Acts only when the bin list is known and non-empty and none of its bins is both
            // available and punch-capable; with no bin information the list keeps its constraints.
            if (msoContainer != null && msoContainer.OutputBins != null && msoContainer.OutputBins.Count > 0 &&
                !msoContainer.OutputBins.Any(x => x.IsAvailable && x.IsSupportPunch))
            {
                for (int i = 0; i < _PunchList.Count; i++)
                {
                    if (_PunchList[i].enumType != PunchValue.None)
                    {
                        // Each hole count is replaced by a new element carrying the DeviceSettings
                        // constraint; the None entry is left as it was, so punching can still be
                        // switched off.
                        _PunchList[i] = new FListElement<PunchValue>(_PunchList[i].enumType, ConstraintType.DeviceSettings);
                    }
                }
                // Re-fetches the current choice so _Punch refers to the replaced element with its
                // new constraint rather than the old one.
                _Punch = FListUtil.GetElementFromList(_PunchList, _Punch.enumType);
            }
            // Runs whether or not constraints were changed, so the enable flags always reflect the
            // current list.
            UpdateState();
        }

        /// <summary>
        /// Each per-count flag is true only when that count is in _PunchList with no constraint,
        /// and FVMIsPunchEnabled is their OR; e.g. TwoHole unconstrained and ThreeHole
        /// DeviceSettings gives 2-hole true, 3- and 4-hole false, punch enabled true.
        /// </summary>
        protected virtual ErrStatus UpdateState()
        {
            FVMIs2HolePunchEnabled = _PunchList.Find(x => ((x.enumType == PunchValue.TwoHole) && (x.constraint == ConstraintType.None))) != null;
            FVMIs3HolePunchEnabled = _PunchList.Find(x => ((x.enumType == PunchValue.ThreeHole) && (x.constraint == ConstraintType.None))) != null;
            FVMIs4HolePunchEnabled = _PunchList.Find(x => ((x.enumType == PunchValue.FourHole) && (x.constraint == ConstraintType.None))) != null;
            FVMIsPunchEnabled = FVMIs2HolePunchEnabled || FVMIs3HolePunchEnabled || FVMIs4HolePunchEnabled;

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// None is the standard psk option; every hole count is a kx private option.
        /// </summary>
        protected string GetUri(PunchValue value)
        {
            if (value == PunchValue.None)
            {
                return UriString.psk;
            }
            return UriString.kxPrivate;
        }

        #region Properties
        public FListElement<PunchValue> Punch
        {
            get
            {
                return _Punch;
            }
            set
            {
                // A null value is ignored, so a failed Find in PunchBool leaves the selection
                // unchanged.
                if (value == null)
                    return;

                HandleValue(ref _Punch, ref _PunchList, PunchProperty, PunchListProperty, FVMValue.Punch, value, PunchPropProperty);
                if (_ToggleSettingsCommand != null)
                {
                    // The toggle command, if it has been created, is told to re-query whether it
                    // can run.
                    _ToggleSettingsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public List<FListElement<PunchValue>> PunchList
        {
            get
            {
                return _PunchList;
            }
        }

        public bool PunchBool
        {
            get
            {
                // Derived from _Punch, so it reads false before initialization and whenever None
                // is selected.
                return _Punch != null && _Punch.enumType != PunchValue.None;
            }
            set
            {
                if (value == PunchBool)
                    return;

                if (value)
                {
                    // Turning on picks the first unconstrained hole count in list order; if none
                    // exists, Find returns null, the Punch setter ignores it, and PunchBool stays
                    // false.
                    Punch = _PunchList.Find(x => x.enumType != PunchValue.None && x.constraint == ConstraintType.None);
                }
                else
                {
                    Punch = FListUtil.GetElementFromList(_PunchList, PunchValue.None);
                }
            }
        }

        public FListElement<PunchPositionValue> PunchPosition
        {
            get
            {
                return _PunchPosition;
            }
        }

        /// <summary>
        /// The flags are set only by UpdateState; SetProperty raises the change notification.
        /// </summary>
        private bool _FVMIs2HolePunchEnabled;
        public bool FVMIs2HolePunchEnabled
        {
            get { return _FVMIs2HolePunchEnabled; }
            protected set { SetProperty(ref _FVMIs2HolePunchEnabled, value, nameof(FVMIs2HolePunchEnabled)); }
        }

        private bool _FVMIs3HolePunchEnabled;
        public bool FVMIs3HolePunchEnabled
        {
            get { return _FVMIs3HolePunchEnabled; }
            protected set { SetProperty(ref _FVMIs3HolePunchEnabled, value, nameof(FVMIs3HolePunchEnabled)); }
        }

        private bool _FVMIs4HolePunchEnabled;
        public bool FVMIs4HolePunchEnabled
        {
            get { return _FVMIs4HolePunchEnabled; }
            protected set { SetProperty(ref _FVMIs4HolePunchEnabled, value, nameof(FVMIs4HolePunchEnabled)); }
        }

        private bool _FVMIsPunchEnabled;
        public bool FVMIsPunchEnabled
        {
            get { return _FVMIsPunchEnabled; }
            protected set { SetProperty(ref _FVMIsPunchEnabled, value, nameof(FVMIsPunchEnabled)); }
        }
        #endregion

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Only the hole count is saved; JobHolePunch is derived from it when the ticket is
            // written.
            HandleSaveStateFeatureType<PunchValue>(_Punch, _PunchList, PunchProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // Restores the hole count with None as the default and passes PunchPropProperty so the
            // derived PunchBool is included.
            HandleRestoreStateFeatureType<PunchValue, FVMValue>(ref _Punch, _PunchDefault, _PunchList, PunchProperty, FVMValue.Punch, type, propertyStorage, PunchPropProperty);
            return ErrStatus.STATUS_OK;
        }

        #region Quick Print
        public string QuickPrintName
        {
            get
            {
                return Properties.Resources.PunchNoColon;
            }
        }

        public string QuickPrintNameWithColon
        {
            get
            {
                return Properties.Resources.PunchLabel;
            }
        }

        private bool _IsMarkedForQuickPrint;
        public bool IsMarkedForQuickPrint
        {
            get
            {
                return _IsMarkedForQuickPrint;
            }
            set
            {
                if (value != _IsMarkedForQuickPrint)
                {
                    _IsMarkedForQuickPrint = value;
                    NotifyPropertyChange(nameof(IsMarkedForQuickPrint));
                }
            }
        }

        public int QuickSettingIndex
        {
            get
            {
                // 0 means off and 1 means on, matching the two states of QuickSettingToggleCount.
                return PunchBool ? 1 : 0;
            }
        }

        public int QuickSettingToggleCount
        {
            get
            {
                return 2;
            }
        }

        public bool IsDeviceConstrained
        {
            get
            {
                // True when no hole count can be chosen.
                return !FVMIsPunchEnabled;
            }
        }

        private Helpers.Command _ToggleSettingsCommand;
        public ICommand ToggleSettingsCommand
        {
            get
            {
                if (_ToggleSettingsCommand == null)
                {
                    // Built lazily on first access; executing flips PunchBool, and it can run only
                    // while the base feature and punching are both enabled.
                    _ToggleSettingsCommand = new Helpers.Command(
                        x =>
                        {
                            PunchBool = !PunchBool;
                        },
                        x =>
                        {
                            return FVMIsEnabled && FVMIsPunchEnabled;
                        });
                }
                return _ToggleSettingsCommand;
            }
        }
        #endregion
    }
}
