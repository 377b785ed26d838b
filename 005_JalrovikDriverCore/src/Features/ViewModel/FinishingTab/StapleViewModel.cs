/*
 * Drives the staple setting of the finishing tab. The position comes from psk
 * JobStapleAllDocuments and an optional count from the kx private JobStapleCount parameter.
 * Initialization reads both, marks every position device-constrained when no available output bin
 * can staple, turns the feature off and resets to None with count 0 when no position stays
 * selectable, and publishes the non-None positions as StapleFilteredList. Staple holds the
 * position, StapleBool shows it as on or off, StapleCount is bounded by the maximum read from the
 * capabilities, and WriteToPrintTicket writes the position and, when the parameter exists, the
 * count.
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
    public class StapleViewModel : FeatureViewModelWithPTPCFeature, IQuickPrintable
    {
        /// <summary>
        /// Keys naming the changed value in notifications from HandleValue, the StapleCount setter
        /// and the restore helpers.
        /// </summary>
        public enum FVMValue
        {
            Staple,
            StapleCount
        }

        // option names of psk:JobStapleAllDocuments (StapleDual is kx private)
        public enum StapleValue
        {
            /// <summary>
            /// The member names are written through ToString as option names; GetUri sends
            /// StapleDual under kx private and every other value, None included, under psk.
            /// </summary>
            None,
            StapleTopLeft,
            StapleTopRight,
            StapleBottomLeft,
            StapleBottomRight,
            StapleDualLeft,
            StapleDualRight,
            StapleDualTop,
            StapleDualBottom,
            StapleDual,
            SaddleStitch
        }

        #region constants
        protected const string viewModelName = "StapleViewModel";

        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        /// <summary>
        /// Property names used for change notification and as storage keys in SaveState and
        /// RestoreState.
        /// </summary>
        protected const string StapleProperty = "Staple";
        protected const string StapleBoolProperty = "StapleBool";
        protected const string StapleFilteredProperty = "StapleFilteredList";
        protected const string StapleCountProperty = "StapleCount";
        #endregion

        #region Staple vars
        protected FListElement<StapleValue> _Staple = null;
        /// <summary>
        /// _CompleteStapleList holds every option with its constraint, None included;
        /// _StapleFilteredList holds the non-None subset offered as choices.
        /// </summary>
        protected List<FListElement<StapleValue>> _CompleteStapleList = null;
        protected List<FListElement<StapleValue>> _StapleFilteredList = null;
        protected int _StapleCount = 0;

        /// <summary>
        /// Stays null when the capabilities lack JobStapleCount, and WriteToPrintTicket then writes
        /// no count.
        /// </summary>
        protected PSParameterDef paramStapleCountFromCap = null;
        protected PSParameterInit paramStapleCountFromTicket = null;
        /// <summary>
        /// Name and URI actually matched, filled by GetPTPCParameterInitInt and reused when the
        /// count is written.
        /// </summary>
        protected string vmPTPCStapleCountNameUsed;
        protected string vmPTPCStapleCountUriUsed;
        #endregion

        protected string[,] vmPTPCFeatureName =
        {
            { "JobStapleAllDocuments", UriString.psk }
        };

        /// <summary>
        /// Name and namespace pair for the staple count parameter.
        /// </summary>
        protected string[,] vmPTPCStapleCountname =
        {
            { "JobStapleCount", UriString.kxPrivate }
        };

        public StapleViewModel()
        {
        }

        public StapleViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // On failure the count is not read at all and the feature reports
            // STATUS_NOT_AVAILABLE.
            if (GetPTPCFeatureProperties<StapleValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Staple, out _CompleteStapleList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Staple count (JobStapleCount, 0 = not specified)
            int minCount = 0;
            int maxCount = 0;
            // When the parameter is read, maxCount bounds StapleCount; otherwise
            // CurrentStapleCountMaxValue keeps its default 0, so no nonzero count can be set.
            if (GetPTPCParameterInitInt(null, vmPTPCStapleCountname, ref vmPTPCStapleCountNameUsed, ref vmPTPCStapleCountUriUsed, ref paramStapleCountFromCap, ref paramStapleCountFromTicket, ref _StapleCount, ref minCount, ref maxCount) == ErrStatus.STATUS_OK)
            {
                CurrentStapleCountMaxValue = maxCount;
            }

            // Initialize constraint values based on properties set in the printer device settings
            InitializeStapleOnDeviceConstraintValues();

            // Looks for an unconstrained position other than None; e.g. with no staple-capable bin
            // every position becomes DeviceSettings, so a ticket StapleTopLeft is replaced by
            // None, the count becomes 0 and IsModified is raised.
            if (_CompleteStapleList.FindAll(x => x.constraint == ConstraintType.None).Find(x => x.enumType != StapleValue.None) == null)
            {
                FVMIsStapleEnabled = FVMIsEnabled = false;

                if (_Staple.enumType != StapleValue.None)
                {
                    IsModified = true;
                    _Staple = FListUtil.GetElementFromList(_CompleteStapleList, StapleValue.None);
                    _StapleCount = 0;
                }
            }
            else
            {
                // At least one position is selectable, so both the staple flag and the base
                // feature are enabled.
                FVMIsStapleEnabled = FVMIsEnabled = true;
            }

            // Published in every successful case; constrained positions stay in the list with
            // their constraint.
            UpdateAvailableStapleList(_CompleteStapleList.FindAll(x => x.enumType != StapleValue.None));

            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            ErrStatus status = SetPTPCFeatureOption(GetUri(Staple.enumType), Staple.enumType.ToString(), featureFromCap, featureFromTicket);

            if (paramStapleCountFromCap != null)
            {
                // The count goes out only while a position is chosen, otherwise 0; the status of
                // this write is not returned.
                SetPTPCParameterInt(vmPTPCStapleCountNameUsed, vmPTPCStapleCountUriUsed, paramStapleCountFromTicket, StapleBool ? _StapleCount : 0);
            }
            return status;
        }

        /// <summary>
        /// Marks the staple positions as constrained by the device when no installed output bin of the model can staple.
        /// </summary>
        protected void InitializeStapleOnDeviceConstraintValues()
        {
            // Without bin information the positions keep the constraints read from the
            // capabilities.
            if (msoContainer == null || msoContainer.OutputBins == null || msoContainer.OutputBins.Count == 0)
            {
                return;
            }

            // One available staple-capable bin is enough to leave every position as it is.
            if (msoContainer.OutputBins.Any(x => x.IsAvailable && x.IsSupportStaple))
            {
                return;
            }

            for (int i = 0; i < _CompleteStapleList.Count; i++)
            {
                if (_CompleteStapleList[i].enumType != StapleValue.None)
                {
                    // Each position is replaced by a new element carrying DeviceSettings; None is
                    // left as it was so stapling can still be turned off.
                    _CompleteStapleList[i] = new FListElement<StapleValue>(_CompleteStapleList[i].enumType, ConstraintType.DeviceSettings);
                }
            }
            // Re-fetches the current choice so _Staple refers to the replaced element.
            _Staple = FListUtil.GetElementFromList(_CompleteStapleList, _Staple.enumType);
        }

        protected void UpdateAvailableStapleList(List<FListElement<StapleValue>> list)
        {
            // Stores the given list reference as is and raises the change notification for
            // StapleFilteredList.
            _StapleFilteredList = list;
            NotifyPropertyChange(StapleFilteredProperty);
        }

        protected string GetUri(StapleValue value)
        {
            // Only StapleDual is a kx private option; every other value is written under psk.
            if (value == StapleValue.StapleDual)
            {
                return UriString.kxPrivate;
            }
            return UriString.psk;
        }

        #region Properties
        public FListElement<StapleValue> Staple
        {
            get
            {
                return _Staple;
            }
            set
            {
                // A null value is ignored, so turning StapleBool on with no unconstrained position
                // leaves stapling off.
                if (value == null)
                    return;

                HandleValue(ref _Staple, ref _CompleteStapleList, StapleProperty, StapleFilteredProperty, FVMValue.Staple, value, StapleBoolProperty);
            }
        }

        public List<FListElement<StapleValue>> StapleFilteredList
        {
            get
            {
                return _StapleFilteredList;
            }
        }

        public bool StapleBool
        {
            get
            {
                return _Staple != null && _Staple.enumType != StapleValue.None;
            }
            set
            {
                if (value == StapleBool)
                    return;

                if (value)
                {
                    // Picks the first unconstrained position in the filtered list, which holds no
                    // None entry; needs initialization to have filled that list.
                    Staple = _StapleFilteredList.Find(x => x.constraint == ConstraintType.None);
                }
                else
                {
                    Staple = FListUtil.GetElementFromList(_CompleteStapleList, StapleValue.None);
                }
                // The toggle command is re-queried here, so setting Staple directly does not
                // re-query it.
                if (_ToggleSettingsCommand != null)
                {
                    _ToggleSettingsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public int StapleCount
        {
            get
            {
                return _StapleCount;
            }
            set
            {
                // Accepts only a new value from 0 to CurrentStapleCountMaxValue inclusive; e.g.
                // with a maximum of 3, 4 and -1 are dropped silently and 2 is stored, marked
                // modified and sent with its old value.
                if (value != _StapleCount && value >= 0 && value <= CurrentStapleCountMaxValue)
                {
                    int oldValue = _StapleCount;
                    IsModified = true;
                    _StapleCount = value;
                    NotifyPropertyChange(StapleCountProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.StapleCount, _StapleCount, oldValue);
                }
            }
        }

        /// <summary>
        /// Set during initialization from the maximum of JobStapleCount.
        /// </summary>
        public int CurrentStapleCountMaxValue { get; protected set; }

        /// <summary>
        /// Starts true and is recomputed during initialization.
        /// </summary>
        private bool _FVMIsStapleEnabled = true;
        public bool FVMIsStapleEnabled
        {
            get
            {
                return _FVMIsStapleEnabled;
            }
            protected set
            {
                if (value != _FVMIsStapleEnabled)
                {
                    _FVMIsStapleEnabled = value;
                    NotifyPropertyChange("FVMIsStapleEnabled");
                }
            }
        }
        #endregion

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Position and count are saved under separate keys.
            HandleSaveStateFeatureType(_Staple, _CompleteStapleList, StapleProperty, propertyStorage);
            HandleSaveProperty(_StapleCount, StapleCountProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            HandleRestoreStateFeatureType(ref _Staple, _CompleteStapleList, StapleProperty, FVMValue.Staple, type, propertyStorage, StapleBoolProperty);
            // The count is restored after the position, with its own key and FVMValue.
            HandleRestoreProperty(ref _StapleCount, StapleCountProperty, FVMValue.StapleCount, type, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        #region Quick Print
        public string QuickPrintName
        {
            get
            {
                return Properties.Resources.StapleNoColon;
            }
        }

        public string QuickPrintNameWithColon
        {
            get
            {
                return Properties.Resources.StapleLabel;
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
                return StapleBool ? 1 : 0;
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
                // True when no staple position can be chosen.
                return !FVMIsStapleEnabled;
            }
        }

        private Helpers.Command _ToggleSettingsCommand;
        public ICommand ToggleSettingsCommand
        {
            get
            {
                if (_ToggleSettingsCommand == null)
                {
                    // Built lazily on first access; executing flips StapleBool, and it can run
                    // only while the base feature and stapling are both enabled.
                    _ToggleSettingsCommand = new Helpers.Command(
                        x =>
                        {
                            StapleBool = !StapleBool;
                        },
                        x =>
                        {
                            return FVMIsEnabled && FVMIsStapleEnabled;
                        });
                }
                return _ToggleSettingsCommand;
            }
        }
        #endregion
    }
}
