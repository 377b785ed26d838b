/*
 * Manages printing several pages on one sheet: how many pages go on a sheet, the order they are
 * laid out in, and whether a border is drawn around each page. The pages per sheet come from the
 * psk JobNUpAllDocumentsContiguously feature, whose options have no names and are found by their
 * PagesPerSheet value; direction and border are looked up alongside it and may be absent. Turning
 * on the Poster feature turns N-up off, and a NetManager policy can fix the pages per sheet and
 * disable the feature. The view model also acts as a quick print toggle between one and two pages
 * per sheet. Changes between one page and several are announced to other features as NUpBool.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KNetManager;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Features.ViewModel.QuickPrintTab;

namespace Jalrovik.Driver.Core.Features.ViewModel.LayoutTab
{
    public class NUpViewModel : FeatureViewModelWithPTPCFeature, IKNetManagerFeature, IQuickPrintable
    {
        public enum FVMValue
        {
            NUp,
            NUpBool,
            NUpDirection,
            NUpBorderStyle
        }

        // psk:JobNUpAllDocumentsContiguously options are nameless: the value is their psk:PagesPerSheet
        public enum NUpValue
        {
            One = 1,
            Two = 2,
            Four = 4,
            Six = 6,
            Nine = 9,
            Twelve = 12,
            Sixteen = 16,
            TwentyFive = 25
        }

        public enum PresentationDirectionValue
        {
            Auto,
            BottomRight,
            BottomLeft,
            TopRight,
            TopLeft,
            RightBottom,
            RightTop,
            LeftBottom,
            LeftTop
        }

        public enum BorderStyleValue
        {
            None,
            Line
        }

        #region constants
        protected const string viewModelName = "NUpViewModel";
        protected const string PagesPerSheetName = "PagesPerSheet";

        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        /// <summary>
        /// Poster is the only subscription, in priority 3, and it is the case that
        /// FeatureChangeNotificationReceiver handles.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority3 = { FeatureType.Poster };
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        protected const string NUpProperty = "NUp";
        protected const string NUpListProperty = "NUpList";
        protected const string NUpBoolProperty = "NUpBool";
        protected const string NUpDirectionProperty = "NUpDirection";
        protected const string NUpDirectionListProperty = "NUpDirectionList";
        protected const string NUpBorderStyleProperty = "NUpBorderStyle";
        protected const string NUpBorderStyleBoolProperty = "NUpBorderStyleBool";
        protected const string NUpBorderStyleListProperty = "NUpBorderStyleList";
        #endregion

        #region NUp vars
        protected FListElement<NUpValue> _NUp = null;
        protected List<FListElement<NUpValue>> _NUpList = null;

        protected FListElement<PresentationDirectionValue> _NUpDirection = null;
        protected List<FListElement<PresentationDirectionValue>> _NUpDirectionList = null;
        protected PSFeature featureDirectionFromCap = null;
        protected PSFeature featureDirectionFromTicket = null;

        protected FListElement<BorderStyleValue> _NUpBorderStyle = null;
        protected List<FListElement<BorderStyleValue>> _NUpBorderStyleList = null;
        protected PSFeature featureBorderStyleFromCap = null;
        protected PSFeature featureBorderStyleFromTicket = null;
        #endregion

        protected string[,] vmPTPCFeatureName =
        {
            { "JobNUpAllDocumentsContiguously", UriString.psk }
        };

        protected string[,] vmPTPCDirectionName =
        {
            { "PresentationDirection", UriString.psk }
        };

        protected string[,] vmPTPCBorderStyleName =
        {
            { "BorderStyle", UriString.kxPrivate }
        };

        public NUpViewModel()
        {
        }

        public NUpViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Each nameless option is converted through GetNUpFromPagesPerSheet, so list entries
            // carry NUpValue names; a failure returns before direction and border are looked up.
            if (GetPTPCFeatureProperties<NUpValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _NUp, out _NUpList, PagesPerSheetName, UriString.psk, GetNUpFromPagesPerSheet) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            string nameUsed = null;
            string uriUsed = null;
            // The pages per sheet features are passed as the first two arguments of both lookups,
            // and neither status is checked. This is why writing, saving and restoring check the
            // direction and border fields or lists for null before using them.
            GetPTPCFeatureProperties<PresentationDirectionValue>(featureFromCap, featureFromTicket, vmPTPCDirectionName, ref nameUsed, ref uriUsed, ref featureDirectionFromCap, ref featureDirectionFromTicket, ref _NUpDirection, out _NUpDirectionList);
            GetPTPCFeatureProperties<BorderStyleValue>(featureFromCap, featureFromTicket, vmPTPCBorderStyleName, ref nameUsed, ref uriUsed, ref featureBorderStyleFromCap, ref featureBorderStyleFromTicket, ref _NUpBorderStyle, out _NUpBorderStyleList);

            return ErrStatus.STATUS_OK;
        }

        protected string GetNUpFromPagesPerSheet(string pagesPerSheet)
        {
            // Maps a PagesPerSheet value to an enum name: "4" gives "Four". A number not in the
            // enum, such as "3", comes back as "3" and matches no member, and text that is not a
            // number makes int.Parse throw.
            return ((NUpValue)int.Parse(pagesPerSheet)).ToString();
        }

        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            // Only Poster changes are handled; the arguments are passed on with PosterBool, the
            // value true and TurnOffNUp, so that turning the poster on can bring N-up back to one
            // page per sheet.
            if (featureType == FeatureType.Poster)
            {
                // N-up and poster exclude each other
                ProcessFeatureChange<PosterViewModel.FVMValue, bool>(args[0], PosterViewModel.FVMValue.PosterBool, args[1], true, TurnOffNUp, null);
            }
            return ErrStatus.STATUS_OK;
        }

        protected ErrStatus TurnOffNUp()
        {
            // Goes through NUpBool, so the NUp setter, its notification and the quick print
            // refresh all run.
            NUpBool = false;
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // The ticket option is chosen by its PagesPerSheet value, not by name; for example,
            // NUpValue.Four is looked up as "4".
            PSOption option = featureFromCap.GetNamelessOption(PagesPerSheetName, UriString.psk, ((int)NUp.enumType).ToString());
            if (option == null)
            {
                // Returns before direction and border are written, so when the pages per sheet
                // option is missing nothing is set in the ticket.
                return ErrStatus.STATUS_NG;
            }
            ErrStatus status = featureFromTicket.SetSelectedOption(option);

            if (_NUpDirection != null)
            {
                // Direction and border are written only if they were found at initialization, and
                // their results do not change the returned status.
                SetPTPCFeatureOption(GetUri(_NUpDirection.enumType), _NUpDirection.enumType.ToString(), featureDirectionFromCap, featureDirectionFromTicket);
            }
            if (_NUpBorderStyle != null)
            {
                SetPTPCFeatureOption(GetUri(_NUpBorderStyle.enumType), _NUpBorderStyle.enumType.ToString(), featureBorderStyleFromCap, featureBorderStyleFromTicket);
            }
            return status;
        }

        protected string GetUri(PresentationDirectionValue value)
        {
            // Auto is a private option; every other direction is a psk option.
            return (value == PresentationDirectionValue.Auto) ? UriString.kxPrivate : UriString.psk;
        }

        protected string GetUri(BorderStyleValue value)
        {
            // None is a psk option and Line is a private one.
            return (value == BorderStyleValue.None) ? UriString.psk : UriString.kxPrivate;
        }

        #region Properties
        public FListElement<NUpValue> NUp
        {
            get
            {
                return _NUp;
            }
            set
            {
                // A null value is ignored and changes nothing.
                if (value == null)
                    return;

                // The boolean view is captured before the change so that only crossings between
                // one page and several are announced: One to Two sends a notification, Two to Four
                // does not.
                bool oldBool = NUpBool;
                HandleValue(ref _NUp, ref _NUpList, NUpProperty, NUpListProperty, FVMValue.NUp, value, NUpBoolProperty);
                if (oldBool != NUpBool)
                {
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.NUpBool, NUpBool, oldBool);
                }
                if (_ToggleSettingsCommand != null)
                {
                    // Lets the quick print toggle re-check whether it can run; the command exists
                    // only once ToggleSettingsCommand has been read.
                    _ToggleSettingsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public List<FListElement<NUpValue>> NUpList
        {
            get
            {
                return _NUpList;
            }
        }

        public bool NUpBool
        {
            get
            {
                return _NUp != null && _NUp.enumType != NUpValue.One;
            }
            set
            {
                // Without this check, setting true while the layout is at Four would drop it back
                // to Two.
                if (value == NUpBool)
                    return;

                // True picks two pages per sheet and false picks one.
                NUp = FListUtil.GetElementFromList(_NUpList, value ? NUpValue.Two : NUpValue.One);
            }
        }

        public FListElement<PresentationDirectionValue> NUpDirection
        {
            get
            {
                return _NUpDirection;
            }
            set
            {
                if (value == null)
                    return;

                HandleValue(ref _NUpDirection, ref _NUpDirectionList, NUpDirectionProperty, NUpDirectionListProperty, FVMValue.NUpDirection, value);
            }
        }

        public List<FListElement<PresentationDirectionValue>> NUpDirectionList
        {
            get
            {
                return _NUpDirectionList;
            }
        }

        public bool NUpBorderStyleBool
        {
            get
            {
                return _NUpBorderStyle != null && _NUpBorderStyle.enumType == BorderStyleValue.Line;
            }
            set
            {
                // Does nothing when the border feature was not found or the value is unchanged.
                if (_NUpBorderStyleList == null || value == NUpBorderStyleBool)
                    return;

                // True selects Line and false selects None.
                HandleValue(ref _NUpBorderStyle, ref _NUpBorderStyleList, NUpBorderStyleProperty, NUpBorderStyleListProperty, FVMValue.NUpBorderStyle,
                    FListUtil.GetElementFromList(_NUpBorderStyleList, value ? BorderStyleValue.Line : BorderStyleValue.None), NUpBorderStyleBoolProperty);
            }
        }

        public bool IsLockNup { get; set; }
        #endregion

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            HandleSaveStateFeatureType(_NUp, _NUpList, NUpProperty, propertyStorage);
            if (_NUpDirectionList != null)
            {
                HandleSaveStateFeatureType(_NUpDirection, _NUpDirectionList, NUpDirectionProperty, propertyStorage);
            }
            if (_NUpBorderStyleList != null)
            {
                HandleSaveStateFeatureType(_NUpBorderStyle, _NUpBorderStyleList, NUpBorderStyleProperty, propertyStorage);
            }
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            bool oldBool = NUpBool;
            // Restore works on the field rather than through the NUp setter, so the before and
            // after NUpBool values are compared here instead.
            HandleRestoreStateFeatureType(ref _NUp, _NUpList, NUpProperty, FVMValue.NUp, type, propertyStorage, NUpBoolProperty);
            if (_NUpDirectionList != null)
            {
                HandleRestoreStateFeatureType(ref _NUpDirection, _NUpDirectionList, NUpDirectionProperty, FVMValue.NUpDirection, type, propertyStorage);
            }
            if (_NUpBorderStyleList != null)
            {
                HandleRestoreStateFeatureType(ref _NUpBorderStyle, _NUpBorderStyleList, NUpBorderStyleProperty, FVMValue.NUpBorderStyle, type, propertyStorage, NUpBorderStyleBoolProperty);
            }
            // Other features are told about a change between one page and several only on a tab
            // reset.
            if (oldBool != NUpBool && type == RestoreStateTypeEnum.TabReset)
            {
                FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.NUpBool, NUpBool, oldBool);
            }
            return ErrStatus.STATUS_OK;
        }

        #region IKNetManagerFeature
        private Dictionary<Policies, Object> kNetPolicies;

        // NetManager policy that fixes the pages per sheet
        public bool IsNUpPolicyEnabled
        {
            get
            {
                // True only when policies have been received, the pages per sheet restriction is
                // among them, and its value is not Off.
                return kNetPolicies != null && kNetPolicies.ContainsKey(Policies.DRMultiplePagePerSheetRestriction) &&
                    (NupEnum)kNetPolicies[Policies.DRMultiplePagePerSheetRestriction] != NupEnum.Off;
            }
        }

        public ErrStatus ProcessChangeWithNetManager()
        {
            if (IsNUpPolicyEnabled)
            {
                // Nup_2 .. Nup_25 name the pages per sheet
                NupEnum policy = (NupEnum)kNetPolicies[Policies.DRMultiplePagePerSheetRestriction];
                // The text after "Nup_" is parsed as the pages per sheet; for example, Nup_4 gives
                // "4" and then NUpValue.Four.
                NUpValue value = (NUpValue)int.Parse(policy.ToString().Substring("Nup_".Length));
                NUp = FListUtil.GetElementFromList(_NUpList, value);
                // Disabling the feature also makes the quick print toggle's CanExecute false,
                // which the refresh below reports.
                FVMIsEnabled = false;
            }
            if (_ToggleSettingsCommand != null)
            {
                _ToggleSettingsCommand.RaiseCanExecuteChanged();
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Constrained exactly when the pages per sheet policy is in force.
        /// </summary>
        public bool IsFeatureConstrained()
        {
            return IsNUpPolicyEnabled;
        }

        public void PoliciesChanged(Dictionary<Policies, Object> kNetPolicies)
        {
            // Only stores the dictionary: IsNUpPolicyEnabled reads it at once, but the pages per
            // sheet are forced only when ProcessChangeWithNetManager runs.
            this.kNetPolicies = kNetPolicies;
        }
        #endregion

        #region Quick Print
        public string QuickPrintName
        {
            get
            {
                return Properties.Resources.NUpNoColon;
            }
        }

        public string QuickPrintNameWithColon
        {
            get
            {
                return Properties.Resources.NUpLabel;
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
                // Notifies only on an actual change.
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
                // Index 0 means one page per sheet and 1 means any larger count, matching the two
                // states given by QuickSettingToggleCount.
                return NUpBool ? 1 : 0;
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
                return false;
            }
        }

        private Helpers.Command _ToggleSettingsCommand;
        public ICommand ToggleSettingsCommand
        {
            get
            {
                if (_ToggleSettingsCommand == null)
                {
                    // Created on first read. The execute action flips NUpBool, going from one page
                    // to two or from any larger count back to one, and the command can run only
                    // while the feature is enabled and IsLockNup is false.
                    _ToggleSettingsCommand = new Helpers.Command(
                        x =>
                        {
                            NUpBool = !NUpBool;
                        },
                        x =>
                        {
                            return FVMIsEnabled && !IsLockNup;
                        });
                }
                return _ToggleSettingsCommand;
            }
        }
        #endregion
    }
}
