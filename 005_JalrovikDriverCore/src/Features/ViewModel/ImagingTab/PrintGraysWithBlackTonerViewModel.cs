/*
 * Backs one on/off print option whose current value and allowed values come from the print ticket
 * and capabilities, and writes the chosen value back to the ticket. It subscribes to Color and
 * TwoColor changes: monochrome color or two-color on forces the option to Off and marks it
 * unavailable, and any other combination marks it available again. The enum, element and bool
 * setters all end in the PrintGraysWithBlackToner element setter, which also refreshes the summary
 * tree. Profile and tab-reset methods save, restore and compare the value against a stored
 * default, and restore is skipped while the color view model is in lock BW mode.
 */
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Properties;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
    public class PrintGraysWithBlackTonerViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
    {
        #region Definitions
        /// <summary>
        /// Single identifier this view model passes to HandleValue, HandleList and the restore
        /// helper to name the value being changed.
        /// </summary>
        public enum FVMValue
        {
            PrintGraysWithBlackToner = 0,
        }

        /// <summary>
        /// PrintGraysWithBlackTonerBool maps On to true and Off to false.
        /// </summary>
        public enum PrintGraysWithBlackTonerValue
        {
            Off = 0,
            On = 1,
        }
        #endregion //Definitions

        #region strings
        protected const string viewModelName = "PrintGraysWithBlackTonerViewModel";
        /// <summary>
        /// Feature name looked up in the print ticket and capabilities; it is paired with the
        /// kxPrivate namespace in vmPTPCFeatureName.
        /// </summary>
        protected const string viewModelPTPCFeatureName = "JobPrintGraysWithBlackToner";
        #endregion //strings

        #region Properties
        #region pp strings
        /// <summary>
        /// Change-notification name raised whenever the enum view PrintGraysWithBlackTonerProp may
        /// have changed.
        /// </summary>
        protected const string PrintGraysWithBlackTonerPropProperty = "PrintGraysWithBlackTonerProp";
        #endregion //pp strings

        #region pp members
        /// <summary>
        /// Default compared against by GetDiffFromDefault and used by restore helpers;
        /// ChangeDefaultSetting can overwrite it from storage.
        /// </summary>
        protected PrintGraysWithBlackTonerValue _PrintGraysWithBlackTonerDefault = PrintGraysWithBlackTonerValue.Off;
        #endregion //pp members

        #endregion //Properties

        #region Constraints
        #region Constraint strings
        protected const string PrintGraysWithBlackTonerProperty = "PrintGraysWithBlackToner";
        protected const string PrintGraysWithBlackTonerListProperty = "PrintGraysWithBlackTonerList";
        #endregion //Constraint strings

        #region Constraint members
        /// <summary>
        /// Null until InitializeDataFromPrintTicketPrintCapabilities succeeds; the getters of the
        /// enum and bool views guard against that.
        /// </summary>
        protected FListElement<PrintGraysWithBlackTonerValue> _PrintGraysWithBlackToner = null;
        protected List<FListElement<PrintGraysWithBlackTonerValue>> _PrintGraysWithBlackTonerList = null;
        #endregion //Constraint members
        #endregion //Constraints

        #region Local Properties
        #region lp strings
        /// <summary>
        /// Passed to HandleValue and the restore helpers so bindings on the bool view are notified
        /// together with the element.
        /// </summary>
        public const string PrintGraysWithBlackTonerBoolProperty = "PrintGraysWithBlackTonerBool";
        #endregion //lp strings
        #endregion //Local Properties

        #region Ticket strings
        /// <summary>
        /// One row per candidate feature name with its namespace; GetPTPCFeatureProperties reports
        /// the pair it matched through vmPTPCNameUsed and vmPTPCUriUsed.
        /// </summary>
        protected string[,] vmPTPCFeatureName =
        {
            { viewModelPTPCFeatureName, UriString.kxPrivate },
        };
        #endregion //Ticket strings

        #region Communications members
        /// <summary>
        /// Only the priority 3 array has entries, so Color and TwoColor are the only changes routed
        /// to FeatureChangeNotificationReceiver from these arrays.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;

        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;

        protected static FeatureType[] featureTypeSubscriptionPriority3 = {
            FeatureType.Color,
            FeatureType.TwoColor
        };

        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;

        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;
        #endregion //Communications members

        #region Instance Methods
        /// <summary>
        /// All setup happens in the base class, which receives the name and the five subscription
        /// arrays.
        /// </summary>
        public PrintGraysWithBlackTonerViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
                  featureTypeSubscriptionPriority1,
                  featureTypeSubscriptionPriority2,
                  featureTypeSubscriptionPriority3,
                  featureTypeSubscriptionPriority4,
                  featureTypeSubscriptionPriority5)
        {

        }

        #region Ticket Methods
        /// <summary>
        /// Fills the current element and the allowed list from capabilities and ticket, then
        /// registers the option in the summary tree.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            if ((ErrStatus)GetPTPCFeatureProperties<PrintGraysWithBlackTonerValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, 
                ref featureFromCap, ref featureFromTicket, ref _PrintGraysWithBlackToner, out _PrintGraysWithBlackTonerList) != ErrStatus.STATUS_OK)
            {
                // On a failed read the summary tree entry is not added and the current element
                // stays as it was.
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Starts false so a missing property bag or missing key still adds the summary tree
            // entry.
            bool hideOtherTabs = false;
            string hideOtherTabsEnumName = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
            helperContainer?.QueuePropertyBag?.GetBool(hideOtherTabsEnumName, out hideOtherTabs);
            if (!hideOtherTabs)
            {
                ViewModelContainer viewModelContainer = this.viewModelContainer;
                SummaryTreeViewModel summaryTreeViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                // Shown under the Imaging heading with the display name of the element just
                // loaded.
                summaryTreeViewModel.AddToSummaryTree(Resources.PrintGraysWithBlackToner, _PrintGraysWithBlackToner.displayName, Resources.Imaging);
            }

            return ErrStatus.STATUS_OK;
        }
        #endregion // Ticket Methods

        public override ErrStatus FinalInitialization()
        {
            // The setter ignores the assigned value and only raises a change, so this makes bound
            // controls re-read the computed getter once initialization is done.
            PrintGraysWithBlackTonerAvailable = true;

            return base.FinalInitialization();
        }

        /// <summary>
        /// Feature types other than Color and TwoColor are ignored; the result is OK in every case.
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, Object[] args)
        {
            switch (featureType)
            {
                case FeatureType.Color:
                    DisablePrintGraysWithBlackTonerWhenMonochrome(args);
                    break;
                case FeatureType.TwoColor:
                    DisablePrintGraysWithBlackTonerWhenTwoColor(args);
                    break;
            }
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // Writes the enum name of the current element as the option, using the namespace from
            // GetUri.
            return SetPTPCFeatureOption(GetUri(PrintGraysWithBlackToner.enumType), PrintGraysWithBlackToner.enumType.ToString(), featureFromCap, featureFromTicket);
        }

        #region Get uris
        /// <summary>
        /// The value is not used; every option maps to the same namespace.
        /// </summary>
        protected string GetUri(PrintGraysWithBlackTonerValue value)
        {
            return UriString.psk;
        }
        #endregion //Get uris

        #region Disable methods
        /// <summary>
        /// args[0] names which value of the Color view model changed and args[1] carries its new
        /// value; other changes are ignored.
        /// </summary>
        protected ErrStatus DisablePrintGraysWithBlackTonerWhenMonochrome(object[] args)
        {
            if (EnumUtil.Compare<ColorViewModel.FVMValue>(args[0], ColorViewModel.FVMValue.Color))
            {
                ColorViewModel.ColorValue changeValue = EnumUtil.Compare<ColorViewModel.ColorValue>(args[1]);
                if (changeValue == ColorViewModel.ColorValue.Monochrome)
                {
                    // Forced Off first, then the availability setter raises a change so the
                    // control re-reads the computed getter.
                    PrintGraysWithBlackToner = _PrintGraysWithBlackTonerList.GetElementFromList(PrintGraysWithBlackTonerValue.Off);
                    PrintGraysWithBlackTonerAvailable = false;
                }
                else
                {
                    // A non-monochrome color still keeps the option Off when two-color is on, e.g.
                    // switching to color while TwoColorBool is true leaves it Off and unavailable.
                    TwoColorViewModel twoColorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.TwoColor) as TwoColorViewModel;
                    if (twoColorViewModel != null && twoColorViewModel.TwoColorBool)
                    {
                        PrintGraysWithBlackToner = _PrintGraysWithBlackTonerList.GetElementFromList(PrintGraysWithBlackTonerValue.Off);
                        PrintGraysWithBlackTonerAvailable = false;
                    }
                    else
                    {
                        PrintGraysWithBlackTonerAvailable = true;
                    }
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Mirror of the Color handler: reacts only when args[0] names the TwoColor value, with
        /// args[1] as its new value.
        /// </summary>
        protected ErrStatus DisablePrintGraysWithBlackTonerWhenTwoColor(object[] args)
        {
            if (EnumUtil.Compare<TwoColorViewModel.FVMValue>(args[0], TwoColorViewModel.FVMValue.TwoColor))
            {
                TwoColorViewModel.TwoColorValue changeValue = EnumUtil.Compare<TwoColorViewModel.TwoColorValue>(args[1]);
                if (changeValue == TwoColorViewModel.TwoColorValue.On)
                {
                    PrintGraysWithBlackToner = _PrintGraysWithBlackTonerList.GetElementFromList(PrintGraysWithBlackTonerValue.Off);
                    PrintGraysWithBlackTonerAvailable = false;
                }
                else
                {
                    // Turning two-color off does not re-enable the option if the color setting is
                    // still monochrome.
                    ColorViewModel colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                    if (colorViewModel != null && colorViewModel.Color.enumType == ColorViewModel.ColorValue.Monochrome)
                    {
                        PrintGraysWithBlackToner = _PrintGraysWithBlackTonerList.GetElementFromList(PrintGraysWithBlackTonerValue.Off);
                        PrintGraysWithBlackTonerAvailable = false;
                    }
                    else
                    {
                        PrintGraysWithBlackTonerAvailable = true;
                    }
                }
            }
            return ErrStatus.STATUS_OK;
        }
        #endregion //Disable methods

        #region Properties
        #region Local Properties
        /// <summary>
        /// Enum view of the current element; reads Off while no element has been loaded.
        /// </summary>
        public PrintGraysWithBlackTonerValue PrintGraysWithBlackTonerProp
        {

            get
            {
                if (_PrintGraysWithBlackToner != null)
                {
                    return _PrintGraysWithBlackToner.enumType;
                }
                else
                {
                    return PrintGraysWithBlackTonerValue.Off;
                }
            }
            set
            {
                // Only a real change goes through HandleValue and raises notifications, avoiding
                // repeated summary tree updates.
                if (value != _PrintGraysWithBlackToner.enumType)
                {
                    PrintGraysWithBlackToner = PrintGraysWithBlackTonerList.GetElementFromList(value);
                    NotifyPropertyChange(PrintGraysWithBlackTonerPropProperty);
                }
            }
        }
        #endregion //Local Properties

        #region Constraints
        public FListElement<PrintGraysWithBlackTonerValue> PrintGraysWithBlackToner
        {

            get
            {
                return _PrintGraysWithBlackToner;
            }
            set
            {
                // HandleValue receives both the element and list property names plus the bool
                // property name so each bound form is told of the change.
                HandleValue(ref _PrintGraysWithBlackToner, ref _PrintGraysWithBlackTonerList, PrintGraysWithBlackTonerProperty, PrintGraysWithBlackTonerListProperty, FVMValue.PrintGraysWithBlackToner, value, PrintGraysWithBlackTonerBoolProperty );
                NotifyPropertyChange(PrintGraysWithBlackTonerPropProperty);
                // Every assignment, including forced Off from the disable handlers, refreshes the
                // summary tree text.
                UpdateSummaryTree();
            }
        }

        /// <summary>
        /// Set only from within the class hierarchy, through HandleList with the same property
        /// names as the element setter.
        /// </summary>
        public List<FListElement<PrintGraysWithBlackTonerValue>> PrintGraysWithBlackTonerList
        {

            get
            {
                return _PrintGraysWithBlackTonerList;
            }
            protected set
            {
                HandleList(ref _PrintGraysWithBlackToner, ref _PrintGraysWithBlackTonerList, PrintGraysWithBlackTonerProperty, PrintGraysWithBlackTonerListProperty, FVMValue.PrintGraysWithBlackToner, value);
            }
        }

        /// <summary>
        /// True only when an element is loaded and it is On; a null element reads as false.
        /// </summary>
        public bool PrintGraysWithBlackTonerBool
        {
            get
            {
                if (PrintGraysWithBlackToner != null && PrintGraysWithBlackToner.enumType == PrintGraysWithBlackTonerValue.On)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // Looks up the matching element in the allowed list by its enum value and assigns
                // it through the element setter.
                if (value)
                    PrintGraysWithBlackToner = PrintGraysWithBlackTonerList.Find(x => x.enumType == PrintGraysWithBlackTonerValue.On);
                else
                    PrintGraysWithBlackToner = PrintGraysWithBlackTonerList.Find(x => x.enumType == PrintGraysWithBlackTonerValue.Off);
                NotifyPropertyChange(PrintGraysWithBlackTonerBoolProperty);
            }
        }

        /// <summary>
        /// Computed on every read from the other view models: available only when color is Color,
        /// lock BW mode is off and two-color is not on, e.g. Color plus two-color on gives false.
        /// </summary>
        public bool PrintGraysWithBlackTonerAvailable
        {
            get
            {
                ColorViewModel colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                TwoColorViewModel twoColorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.TwoColor) as TwoColorViewModel;
                if (colorViewModel != null && colorViewModel.Color != null && colorViewModel.Color.enumType == ColorViewModel.ColorValue.Color && !colorViewModel.IsLockBWMode)
                {
                    if (twoColorViewModel != null && twoColorViewModel.TwoColorBool)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else return false;
            }
            // The assigned value is discarded; assigning any value just prompts bindings to
            // re-read the getter.
            set
            {
                NotifyPropertyChange("PrintGraysWithBlackTonerAvailable");
            }
        }
        #endregion //Constraints
        #endregion //Properties

        #region Profile Methods
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Stores the current element under the PrintGraysWithBlackToner property name.
            return HandleSaveStateFeatureType(_PrintGraysWithBlackToner, _PrintGraysWithBlackTonerList, PrintGraysWithBlackTonerProperty, propertyStorage);
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            ColorViewModel colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
            // In lock BW mode the stored value is ignored and the current value is kept.
            if (colorViewModel.IsLockBWMode)
                return ErrStatus.STATUS_OK;

            // Restores the element from storage or the default according to type, notifying the
            // enum and bool views.
            HandleRestoreStateFeatureType(ref _PrintGraysWithBlackToner, _PrintGraysWithBlackTonerDefault, _PrintGraysWithBlackTonerList,
                PrintGraysWithBlackTonerProperty, FVMValue.PrintGraysWithBlackToner, type, propertyStorage, PrintGraysWithBlackTonerPropProperty, PrintGraysWithBlackTonerBoolProperty);

            // Keeps the summary tree text in step with the restored value.
            UpdateSummaryTree();
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Nothing to prepare; the default is already set in its field.
        /// </summary>
        public ErrStatus InitializeDefaults()
        {
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus RestoreDefault()
        {
            ColorViewModel colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
            // Same lock BW check as RestoreState, so defaults are not applied while that mode is
            // on.
            if (colorViewModel.IsLockBWMode)
                return ErrStatus.STATUS_OK;

            // Applies _PrintGraysWithBlackTonerDefault and raises the enum and bool notifications;
            // its status is returned after the summary tree refresh.
            ErrStatus returnStatus = HandleRestoreDefaultFeatureType(ref _PrintGraysWithBlackToner, _PrintGraysWithBlackTonerDefault, _PrintGraysWithBlackTonerList, 
                PrintGraysWithBlackTonerProperty, PrintGraysWithBlackTonerPropProperty, PrintGraysWithBlackTonerBoolProperty);
            UpdateSummaryTree();

            return returnStatus;
        }

        public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            // Replaces the default in place with the value read from storage, checked against the
            // allowed list.
            return HandleChangeDefaultSettingFeatureType(ref _PrintGraysWithBlackTonerDefault, PrintGraysWithBlackTonerList, PrintGraysWithBlackTonerProperty, propertyStorage);
        }

        public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            // This option reports no default settings info.
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Reads the stored value and adds a profile detail only when it differs from the default.
        /// </summary>
        public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            PrintGraysWithBlackTonerValue currValue;
            if (HandleGetDiffFromDefaultFeatureType(out currValue, PrintGraysWithBlackTonerList, PrintGraysWithBlackTonerProperty, propertyStorage) == ErrStatus.STATUS_OK)
            {
                if (currValue != _PrintGraysWithBlackTonerDefault)
                {
                    // With the default Off, a stored On differs and is listed as Yes; a stored Off
                    // matches and adds nothing.
                    if (currValue == PrintGraysWithBlackTonerValue.Off)
                    {
                        profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.PrintGraysWithBlackToner, ProfileDetailType.Enum, ProfileItemDetailValue.No);
                    }
                    else
                    {
                        profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.PrintGraysWithBlackToner, ProfileDetailType.Enum, ProfileItemDetailValue.Yes);
                    }
                }
            }
            // OK is returned even when the stored value could not be read.
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
        {
            // Import needs no extra handling for this option.
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        public ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
        {
            // Export needs no extra handling for this option.
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        public ErrStatus ProfileRequest(ProfileRequestType request, params Object[] obj)
        {
            // No profile requests are handled by this option.
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        #endregion //Profile Methods

        #region Reset Methods
        /// <summary>
        /// A reset is possible when the stored base value differs from the current one, except that
        /// a base value other than On is not offered while the queue reports lock BW mode.
        /// </summary>
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            PrintGraysWithBlackTonerValue currValue;
            if (HandleGetDiffFromDefaultFeatureType(out currValue, PrintGraysWithBlackTonerList, PrintGraysWithBlackTonerProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                if (currValue != PrintGraysWithBlackTonerValue.On)
                {
                    bool lockBWMode = false;
                    string lockBWModeEnumName = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.LockBWMode);
                    // lockBWMode stays false if the property bag or key is missing, so the check
                    // then does not block the reset.
                    helperContainer?.QueuePropertyBag?.GetBool(lockBWModeEnumName, out lockBWMode);

                    if (lockBWMode)
                        return false;
                }
                // E.g. base Off, current On and no lock BW mode gives true; base On and current On
                // gives false.
                if (PrintGraysWithBlackToner.enumType != currValue)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion //Reset Methods

        /// <summary>
        /// Updates the option text with the current display name and sets the NameWithColon entry
        /// to Off.
        /// </summary>
        private void UpdateSummaryTree()
        {
            ViewModelContainer viewModelContainer = this.viewModelContainer;
            SummaryTreeViewModel summaryTreeViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;

            summaryTreeViewModel.EditItemInSummaryTree(Resources.PrintGraysWithBlackToner, _PrintGraysWithBlackToner.displayName);
            summaryTreeViewModel.EditItemInSummaryTree(Resources.NameWithColon, Resources.Off);
        }

        #endregion //Instance Methods
    }
}
