using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using System.Collections.Generic;
using System.Linq;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
    /// <summary>ViewModel Class for ColorCorrection Feature</summary>
    public class ColorCorrectionViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
    {
        protected const string viewModelName = "ColorCorrectionViewModel";
        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        // featureTypeSubscriptionPriority3 - Subscribing to FeatureColorReproduction so IsColorCorrectionAvailable must be updated first and COlorReproduction value matters.
        protected static FeatureType[] featureTypeSubscriptionPriority3 = { FeatureType.ColorReproduction };
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        #region Constants and Fields
        /// <summary>
        /// Member names are written to the print ticket as option names through ToString in
        /// WriteToPrintTicket, so renaming a member changes the option that is written.
        /// </summary>
        public enum ColorCorrectionValue { AbsoluteColorimetric, RelativeColorimetric, Photographs, BusinessGraphics }

        /// <summary>
        /// Each row pairs the print schema feature name with its namespace.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[1, 2] { { "PageICMRenderingIntent",
            UriString.psk } };

        protected const string viewModelPTPCFeatureName = "PageICMRenderingIntent";

        // Default Variable
        protected ColorCorrectionValue _ColorCorrectionDefault;

        // Current Element
        protected FListElement<ColorCorrectionValue> _ColorCorrection;
        protected const string ColorCorrectionProperty = "ColorCorrection";

        // The entire List of Elements
        protected List<FListElement<ColorCorrectionValue>> _ColorCorrectionList;
        protected const string ColorCorrectionListProperty = "ColorCorrectionList";

        protected const string ColorCorrectionPropProperty = "ColorCorrectionProp";
        protected bool _IsColorCorrectionAvailable;

        #endregion Constants and Fields

        #region Constructors

        /// <summary>CTOR for the Test class</summary>
        public ColorCorrectionViewModel() : base() { }

        /// <summary>CTOR for the View Model</summary>
        public ColorCorrectionViewModel(FeatureType featureType, ConstraintManager constraintManager,
            ViewModelContainer viewModelContainer, Helpers.HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
            featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5) { }

        #endregion Constructors 

        #region Overriden Methods

        /// <summary>Initialize Data from PrintTicket and Print Capabilities</summary>
        /// <returns>enums.ErrStatus</returns>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // If PageICMRenderingIntent cannot be resolved from the ticket and capabilities, the
            // feature reports not available and the filtered list is left unset.
            if (GetPTPCFeatureProperties<ColorCorrectionValue>((PSFeature)null, (PSFeature)null, vmPTPCFeatureName,
                ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
                ref _ColorCorrection, out _ColorCorrectionList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // The filtered list leaves out AbsoluteColorimetric, so the drop-down offers only the
            // other three intents. _ColorCorrectionList still holds all four for lookups, saving
            // and restoring.
            ColorCorrectionFilteredList = new List<FListElement<ColorCorrectionValue>>(_ColorCorrectionList.Where(x => x.enumType != ColorCorrectionValue.AbsoluteColorimetric));
            // The List constructor copies element references, and a field can only be assigned on
            // a Find result when the element is a class. So these display names also change in
            // _ColorCorrectionList.
            ColorCorrectionFilteredList.Find(x => x.enumType == ColorCorrectionValue.RelativeColorimetric).displayName =
                Core.Properties.Resources.ICM_ICM_Colorimetric;
            ColorCorrectionFilteredList.Find(x => x.enumType == ColorCorrectionValue.Photographs).displayName =
                Core.Properties.Resources.ICM_ICM_Contrast;
            ColorCorrectionFilteredList.Find(x => x.enumType == ColorCorrectionValue.BusinessGraphics).displayName =
                Core.Properties.Resources.ICM_ICM_Saturation;

            return ErrStatus.STATUS_OK;
        }

        /// <summary>Final intialization after all features have been Initialized.</summary>
        /// <returns>enumc.ErrStatus</returns>
        public override ErrStatus FinalInitialization()
        {
            ColorReproductionViewModel colorReproduction = null;
            // When no ColorReproduction view model exists, availability is left unchanged, which
            // is false unless it was set earlier.
            if (viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.ColorReproduction))
            {
                colorReproduction = viewModelContainer.GetFeatureViewModel(FeatureType.ColorReproduction) as ColorReproductionViewModel;
                if (colorReproduction.ColorRepNoneICM == ColorReproductionViewModel.ColorReproductionValue.ICM)
                {
                    IsColorCorrectionAvailable = true;
                }
                else
                {
                    IsColorCorrectionAvailable = false;
                }
            }
            // Availability is settled before the base finalization runs.
            return base.FinalInitialization();
        }

        /// <summary>We subscribe to receive featureType change notifications. We
        /// use this function to receive those notifications and to do any processing
        /// for those notifications</summary>
        /// <returns>enums.ErrStatus</returns>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType,
           FeatureViewModel feature, params object[] args)
        {
            // Only ColorReproduction is subscribed to, at priority 3, so that value has been
            // updated before this handler runs. Other feature types are acknowledged without any
            // work.
            if (featureType == FeatureType.ColorReproduction)
            {
                RestoreToDefaultIfNotICM(args);
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>Changes any changed values in this view model to the internal
        /// print ticket.</summary>
        /// <returns>enums.ErrStatus</returns>
        public override ErrStatus WriteToPrintTicket()
        {
            // The option is named after the enum member, e.g. "Photographs", and GetUri places
            // every value in the psk namespace.
            return SetPTPCFeatureOption(GetUri(ColorCorrection.enumType),
                ColorCorrection.enumType.ToString(),
                featureFromCap, featureFromTicket); ;
        }

        /// <summary>
        /// This method returns the appropriate Uri based on input
        /// </summary>
        /// <param name="value">Color Correction Value</param>
        /// <returns>Appropriate Uri</returns>
        protected string GetUri(ColorCorrectionValue value)
        {
            // The value is not consulted; every intent maps to the same namespace.
            return UriString.psk;
        }
        #endregion Overriden Methods

        #region ViewModel Properties

        /// <summary>Property for ColorCorrectionProp</summary>
        public ColorCorrectionValue ColorCorrectionProp
        {
            get { return _ColorCorrection.enumType; }
            set
            {
                // Assigning the current value does nothing, so no change notification fires.
                if (value != _ColorCorrection.enumType)
                {
                    // The lookup uses the full list, so AbsoluteColorimetric can still be selected
                    // here even though the filtered list hides it.
                    ColorCorrection = FListUtil.GetElementFromList(ColorCorrectionList, value);
                    NotifyPropertyChange(ColorCorrectionPropProperty);
                }
            }
        }

        /// <summary>Property for the FListElement</summary>
        /// <value>List of Values</value>
        public FListElement<ColorCorrectionValue> ColorCorrection
        {
            get { return _ColorCorrection; }
            set
            {
                // A null element is ignored and the current selection stays.
                if (value != null)
                    HandleValue(ref _ColorCorrection, ref _ColorCorrectionList,
                        ColorCorrectionProperty, ColorCorrectionListProperty, FVMValue.ColorCorrection, value);
            }
        }

        /// <summary>Property for the FListElement</summary>
        /// <value>List of Values</value>
        public List<FListElement<ColorCorrectionValue>> ColorCorrectionList
        {
            get { return _ColorCorrectionList; }
            protected set { HandleList(ref _ColorCorrection, ref _ColorCorrectionList,
                        ColorCorrectionProperty, ColorCorrectionListProperty, FVMValue.ColorCorrection, value); }
        }

        public List<FListElement<ColorCorrectionValue>> ColorCorrectionFilteredList
        {
            get;
            set;
        }
        #region Special Handlers

        #endregion Special Handlers

        #endregion ViewModel Properties

        #region ViewModel Feature Type Specific

        /// <summary>Restores Color Correction to RelativeColorimetric if Color Reproduction is not changed to ICM.</summary>
        /// <returns>enums.ErrStatus</returns>
        protected ErrStatus RestoreToDefaultIfNotICM(object[] args)
        {
            // args[0] names which ColorReproduction value changed and args[1] carries its new
            // value. Notifications about any other value are ignored.
            if (EnumUtil.Compare<ColorReproductionViewModel.FVMValue>(args[0], ColorReproductionViewModel.FVMValue.ColorReproduction))
            {
                // Worked cases: None keeps the current selection and disables the list. ICM keeps
                // the selection and enables it. Any other value forces RelativeColorimetric and
                // disables it.
                if ((EnumUtil.Compare<ColorReproductionViewModel.ColorReproductionValue>(args[1]) != ColorReproductionViewModel.ColorReproductionValue.None) &&
                    (EnumUtil.Compare<ColorReproductionViewModel.ColorReproductionValue>(args[1]) != ColorReproductionViewModel.ColorReproductionValue.ICM))
                {
                    // This assigns through the property so the change goes through HandleValue. If
                    // the element is not found, the null check in the setter leaves the selection
                    // as it was.
                    ColorCorrection =
            FListUtil.GetElementFromList<ColorCorrectionValue>(_ColorCorrectionList, ColorCorrectionValue.RelativeColorimetric);
                }
                if (EnumUtil.Compare<ColorReproductionViewModel.ColorReproductionValue>(args[1]) == ColorReproductionViewModel.ColorReproductionValue.ICM)
                {
                    IsColorCorrectionAvailable = true;
                }
                else
                {
                    IsColorCorrectionAvailable = false;
                }
            }

            return ErrStatus.STATUS_OK;
        }
        #endregion ViewModel Feature Type Specific

        //----------------------------V2 INTERFACE--------------------------------------------
        #region IFeatureBase Members

        public enum FVMValue { ColorCorrection }

        #region ITabStateSupport Members

        /// <summary>
        /// Save State to Profile
        /// </summary>
        /// <param name="propertyStorage">Storage to save the state into</param>
        /// <returns>Error Code</returns>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Only the current element is saved. Availability is recomputed from ColorReproduction
            // rather than stored.
            return HandleSaveStateFeatureType(_ColorCorrection,
                _ColorCorrectionList, ColorCorrectionProperty, propertyStorage);
        }

        /// <summary>
        /// Restore State to Profile
        /// </summary>
        /// <param name="propertyStorage">Storage to restore the state from</param>
        /// <param name="type">Kind of restore</param>
        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            HandleRestoreStateFeatureType
                (ref _ColorCorrection, _ColorCorrectionDefault,
                _ColorCorrectionList, ColorCorrectionProperty, FVMValue.ColorCorrection, type, propertyStorage,
                ColorCorrectionPropProperty);
            return ErrStatus.STATUS_OK;
        }

        #endregion ITabStateSupport Members

        /// <summary>
        /// This property controls whether or not the ColorCorrection drop down list is enabled.
        /// </summary>
        public bool IsColorCorrectionAvailable
        {
            get { return _IsColorCorrectionAvailable; }
            set
            {
                SetProperty<bool>(ref _IsColorCorrectionAvailable, value, "IsColorCorrectionAvailable");
            }
        }
        #endregion IFeatureBase Members

        #region IProfilesInteractionSupport Members

        /// <summary>
        /// Initialize Defaults of the Feature
        /// </summary>
        /// <returns>ErrStatus</returns>
        public ErrStatus InitializeDefaults()
        {
            // This feature keeps no profile-specific defaults, so every profile hook reports
            // STATUS_NOT_NEEDED.
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Restore Profile back to default
        /// </summary>
        public ErrStatus RestoreDefault()
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Change default settings
        /// </summary>
        public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Get the toString() of the default Profile Value
        /// </summary>
        /// <returns>default settings info</returns>
        public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Set difference from Default
        /// </summary>
        public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }
        /// <summary>
        /// Handles the event when Profile Cloud wants to import settings as well
        /// feature specific external import
        /// </summary>
        /// <returns>ErrStatus</returns>
        public ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }
        /// <summary>
        /// Handles the event when Profile Cloud wants to import settings as well
        /// feature specific external export
        /// </summary>
        /// <returns>ErrStatus</returns>
        public ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Handles the Profile request to this feature.
        /// Used typically for import/export button.
        /// </summary>
        public ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        #endregion IProfilesInteractionSupport Members

        #region ITabResetFeature members

        /// <summary>If this feature is reset, any tab that has this feature should be reset</summary>
        /// <param name="baseStorage">Already in use storage which is used for comparison</param>
        /// <param name="tab">tab enum</param>
        /// <returns>true if reset operation on this tab would be effective, false otherwise</returns>
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            ColorCorrectionValue baseColorCorrectionValue;
            // A reset is possible only when the stored value was read successfully and differs
            // from the current selection. A failed read reports false.
            if (HandleGetDiffFromDefaultFeatureType(out baseColorCorrectionValue, ColorCorrectionList,
                            ColorCorrectionProperty, baseStorage) == ErrStatus.STATUS_OK
                && ColorCorrection.enumType != baseColorCorrectionValue)
            {
                return true;
            }
            return false;
        }

        #endregion ITabResetFeature members
    }
}
