/*
 * Exposes a printer job's color-adjustment setting to the UI: a mode (None, Monochrome, RGB or
 * HSL) plus its numeric parameters, read from the print capabilities and ticket at initialization
 * and written back by WriteToPrintTicket with only the chosen mode's parameters. Three custom
 * color slots live in _CustomColorList and are loaded from and saved to a key-value store as XML.
 * The RGB, HSL, hue-channel and preview setters copy each accepted edit into the slot picked by
 * ColorAdjustmentID (1 to 3). The UI picks through ColorAdjustmentOption, whose setter calls
 * UpdateColorAdjustmentProperties to switch the mode or load a slot, while Color, TwoColor and
 * ColorReproduction notifications enable, disable or reselect it.
 */
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Helpers.Storage;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Xml.Serialization;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
    ///<summary>
    /// This FeatureViewModel enables the UI to display/change the 'ColorAdjustment' Feature Element.
    ///</summary>
    public class ColorAdjustmentViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
    {
        /// <summary>
        /// Name handed to the base constructor together with this feature's type and its five
        /// subscription arrays.
        /// </summary>
        protected const string viewModelName = "ColorAdjustmentViewModel";

        /// <summary>
        /// This enumeration defines the levels of the FeatureViewModel value.
        /// </summary>
        public enum ColorAdjustmentOptionValue
        {
            /// <summary>
            /// The numeric values matter: Custom1 to Custom3 are 1, 2 and 3, and the code casts
            /// them to int to compare with or assign ColorAdjustmentID. Reordering or inserting
            /// members would make an option select a different slot. None is 0, which matches no
            /// slot index.
            /// </summary>
            ColorAdjOptionNone = 0,
            ColorAdjOptionColorCustom1,
            ColorAdjOptionColorCustom2,
            ColorAdjOptionColorCustom3,
            ColorAdjOptionMonochromeEdit
        }

        /// <summary>
        /// This enumeration defines the levels of the FeatureViewModel value.
        /// </summary>
        public enum ColorAdjustmentValue
        {
            /// <summary>
            /// Member names are written into the print ticket through ToString() in
            /// WriteToPrintTicket, so renaming one changes the option name that is sent. None is
            /// written under the psk namespace and the other three under kxPrivate.
            /// </summary>
            None = 0,
            Monochrome,
            RGB,
            HSL
        }

        /// <summary>
        /// Chooses which hue value the single HSLHueSelected slider edits. When HueMaster is
        /// chosen, the six per-color hues are forced to zero in the ticket and in saved slots, so
        /// only the master hue carries a non-zero hue. The member names are also written to the
        /// ticket through ToString().
        /// </summary>
        public enum HSLHueAdjModifyValue
        {
            HueMaster = 0,
            Red,
            Yellow,
            Green,
            Cyan,
            Blue,
            Magenta,
        }

        /// <summary>
        /// Identifies which value is meant when a value is handed to HandleValue,
        /// HandleRestoreStateFeatureType, HandleRestoreProperty or FeatureChangeNotificationSend.
        /// </summary>
        public enum FVMValue
        {
            ColorAdjustment = 0,
            MonochromeBrightness,
            MonochromeContrast,
            ColorAdjustmentID,
            RGBRedLevel,
            RGBGreenLevel,
            RGBBlueLevel,
            HSLHueMaster,
            HSLHueRed,
            HSLHueGreen,
            HSLHueBlue,
            HSLHueCyan,
            HSLHueMagenta,
            HSLHueYellow,
            HSLSaturation,
            HSLLightness,
            HSLContrast,
            HSLHueAdjModify
        }

        // delegate subscriptions priorities.
        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        /// <summary>
        /// Only this priority level carries feature types. They are the three that
        /// FeatureChangeNotificationReceiver reacts to: Color, TwoColor and ColorReproduction. The
        /// other four levels are null.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority3 = { FeatureType.Color, FeatureType.TwoColor, FeatureType.ColorReproduction };
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        /// <summary>
        /// Shared scratch references. Every GetPTPCParameterInit call during initialization passes
        /// these same two fields, so each lookup overwrites them, and afterwards they hold whatever
        /// the last parameter lookup left.
        /// </summary>
        protected PSParameterDef paramFromCap;
        protected PSParameterInit paramFromTicket;
        /// <summary>
        /// Kept apart from featureFromCap and featureFromTicket, which hold the main adjustment
        /// feature, so that WriteToPrintTicket can set the hue-channel option in its own feature.
        /// </summary>
        protected PSFeature hueSettingFeatureFromCap;
        protected PSFeature hueSettingFeatureFromTicket;

        // ViewModel members (for 'ColorAdjustment' Feature Element)
        private bool _IsAdjustmentConstraint;
        /// <summary>
        /// IsColor and IsMonochrome have no backing field. Their names are raised by hand after any
        /// change that may switch the Color mode.
        /// </summary>
        protected const string IsAdjustmentConstraintProperty = "IsAdjustmentConstraint";
        protected const string IsColorProperty = "IsColor";
        protected const string IsMonochromeProperty = "IsMonochrome";

        /// <summary> _ColorAdjustmentOption.
        /// </summary>
        private FListElement<ColorAdjustmentOptionValue> _ColorAdjustmentOption;
        /// <summary>
        /// Each of these strings equals the name of the public property whose change it announces
        /// through NotifyPropertyChange.
        /// </summary>
        protected const string ColorAdjustmentOptionProperty = "ColorAdjustmentOption";
        protected const string ColorAdjustmentMonochromeOptionProperty = "ColorAdjustmentMonochromeOption";
        protected const string IsColorAdjustmentMonochromeCustomizableProperty = "IsColorAdjustmentMonochromeCustomizable";
        protected const string ColorAdjustmentColorOptionProperty = "ColorAdjustmentColorOption";
        protected const string IsColorAdjustmentColorCustomizableProperty = "IsColorAdjustmentColorCustomizable";

        /// <summary>
        /// Holds one entry per custom slot, at index ColorAdjustmentID - 1. The list is empty after
        /// the constructor. LoadDefinedColorAdjustmentOptions then appends one entry per slot in
        /// slot order, and leaves out a slot whose deserialized object is null or of another type.
        /// </summary>
        private List<ColorAdjustmentSettingSerializable> _CustomColorList;

        /// <summary>
        /// _ColorAdjustmentMonochromeOptionList.
        /// </summary>
        private List<FListElement<ColorAdjustmentOptionValue>> _ColorAdjustmentMonochromeOptionList;

        /// <summary>
        /// _ColorAdjustmentColorOptionList.
        /// </summary>
        private List<FListElement<ColorAdjustmentOptionValue>> _ColorAdjustmentColorOptionList;

        /// <summary> _ColorAdjustmentOption Allowed Values List.
        /// </summary>
        private List<FListElement<ColorAdjustmentOptionValue>> _ColorAdjustmentColorOptionFilteredList;
        protected const string ColorAdjustmentOptionListProperty = "ColorAdjustmentOptionList";
        protected const string CustomColorListProperty = "CustomColorList";
        protected const string ColorAdjustmentOptionFilteredListProperty = "ColorAdjustmentOptionFilteredList";
        protected const string ColorAdjustmentMonochromeOptionListProperty = "ColorAdjustmentMonochromeOptionList";
        protected const string ColorAdjustmentColorOptionListProperty = "ColorAdjustmentColorOptionList";

        /// <summary>
        /// Holds the current hue-channel selection and the options offered for it. Both are taken
        /// from the hue-setting feature during initialization.
        /// </summary>
        private FListElement<HSLHueAdjModifyValue> _HSLHueAdjModify;
        private List<FListElement<HSLHueAdjModifyValue>> _HSLHueAdjModifyList;
        protected const string HSLHueAdjModifyProperty = "HSLHueAdjModify";
        protected const string HSLHueAdjModifyListProperty = "HSLHueAdjModifyList";
        /// <summary>
        /// These names are raised whenever the hue channel or a hue value changes, so a view bound
        /// to HSLHueSelected re-reads the value and the range for the current channel.
        /// </summary>
        protected const string HSLHueSelectedProperty = "HSLHueSelected";
        protected const string HSLHueSelectedMinValueProperty = "HSLHueSelectedMinValue";
        protected const string HSLHueSelectedMaxValueProperty = "HSLHueSelectedMaxValue";

        /// <summary>
        /// ColorAdjustmentEnum exposes the mode as a bare enum value beside the ColorAdjustment
        /// element; the ColorAdjustment setter raises this name on every non-null assignment.
        /// </summary>
        protected const string ColorAdjustmentEnumProperty = "ColorAdjustmentEnum";
        protected ColorAdjustmentValue _ColorAdjustmentDefault = ColorAdjustmentValue.None;
        private FListElement<ColorAdjustmentValue> _ColorAdjustment;
        protected const string ColorAdjustmentProperty = "ColorAdjustment";
        /// <summary>
        /// _ColorAdjustmentList holds every mode the capabilities offer.
        /// _ColorAdjustmentColorFilteredList holds only its HSL and RGB elements, HSL first, as the
        /// same object instances.
        /// </summary>
        private List<FListElement<ColorAdjustmentValue>> _ColorAdjustmentList;
        protected const string ColorAdjustmentListProperty = "ColorAdjustmentList";
        private List<FListElement<ColorAdjustmentValue>> _ColorAdjustmentColorFilteredList;
        protected const string ColorAdjustmentColorFilteredListProperty = "ColorAdjustmentColorFilteredList";

        /// <summary>
        /// Each numeric value has an allowed range that initialization fills by reference. The
        /// setter rejects values outside that range, so before initialization, when min and max are
        /// both 0, no non-zero value is accepted.
        /// </summary>
        private int _MonochromeBrightness;
        private int _MonochromeBrightnessMinValue;
        private int _MonochromeBrightnessMaxValue;
        protected const string MonochromeBrightnessProperty = "MonochromeBrightness";
        protected const string MonochromeBrightnessMinValueProperty = "MonochromeBrightnessMinValue";
        protected const string MonochromeBrightnessMaxValueProperty = "MonochromeBrightnessMaxValue";

        private int _MonochromeContrast;
        private int _MonochromeContrastMinValue;
        private int _MonochromeContrastMaxValue;
        protected const string MonochromeContrastProperty = "MonochromeContrast";
        protected const string MonochromeContrastMinValueProperty = "MonochromeContrastMinValue";
        protected const string MonochromeContrastMaxValueProperty = "MonochromeContrastMaxValue";

        /// <summary>
        /// Selects the custom slot: 1 to 3 map to _CustomColorList indexes 0 to 2. Any other value,
        /// 0 included, turns off the slot mirroring done by the value setters.
        /// </summary>
        private int _ColorAdjustmentID;
        private int _ColorAdjustmentIDMinValue;
        private int _ColorAdjustmentIDMaxValue;
        protected const string ColorAdjustmentIDProperty = "ColorAdjustmentID";
        protected const string ColorAdjustmentIDMinValueProperty = "ColorAdjustmentIDMinValue";
        protected const string ColorAdjustmentIDMaxValueProperty = "ColorAdjustmentIDMaxValue";

        /// <summary>
        /// This value is not read from the ticket. It is only kept per slot, saved and restored
        /// with the tab state, and cycled by IteratePreviewimageIndex.
        /// </summary>
        private int _PreviewImageIndex = 0;
        protected const string PreviewImageIndexProperty = "PreviewImageIndex";

        /// <summary>
        /// RGB levels are decimals and are written to the ticket with two decimal places.
        /// </summary>
        private decimal _RGBRedLevel;
        private decimal _RGBRedLevelMinValue;
        private decimal _RGBRedLevelMaxValue;
        protected const string RGBRedLevelProperty = "RGBRedLevel";
        protected const string RGBRedLevelMinValueProperty = "RGBRedLevelMinValue";
        protected const string RGBRedLevelMaxValueProperty = "RGBRedLevelMaxValue";

        private decimal _RGBGreenLevel;
        private decimal _RGBGreenLevelMinValue;
        private decimal _RGBGreenLevelMaxValue;
        protected const string RGBGreenLevelProperty = "RGBGreenLevel";
        protected const string RGBGreenLevelMinValueProperty = "RGBGreenLevelMinValue";
        protected const string RGBGreenLevelMaxValueProperty = "RGBGreenLevelMaxValue";

        private decimal _RGBBlueLevel;
        private decimal _RGBBlueLevelMinValue;
        private decimal _RGBBlueLevelMaxValue;
        protected const string RGBBlueLevelProperty = "RGBBlueLevel";
        protected const string RGBBlueLevelMinValueProperty = "RGBBlueLevelMinValue";
        protected const string RGBBlueLevelMaxValueProperty = "RGBBlueLevelMaxValue";

        /// <summary>
        /// The master hue is an int, unlike the per-color hues, which are decimals. HSLHueSelected
        /// casts it to decimal so one slider can show either kind.
        /// </summary>
        private int _HSLHueMaster;
        private int _HSLHueMasterMinValue;
        private int _HSLHueMasterMaxValue;
        protected const string HSLHueMasterProperty = "HSLHueMaster";
        protected const string HSLHueMasterMinValueProperty = "HSLHueMasterMinValue";
        protected const string HSLHueMasterMaxValueProperty = "HSLHueMasterMaxValue";

        private decimal _HSLHueRed;
        private decimal _HSLHueRedMinValue;
        private decimal _HSLHueRedMaxValue;
        protected const string HSLHueRedProperty = "HSLHueRed";
        protected const string HSLHueRedMinValueProperty = "HSLHueRedMinValue";
        protected const string HSLHueRedMaxValueProperty = "HSLHueRedMaxValue";

        private decimal _HSLHueGreen;
        private decimal _HSLHueGreenMinValue;
        private decimal _HSLHueGreenMaxValue;
        protected const string HSLHueGreenProperty = "HSLHueGreen";
        protected const string HSLHueGreenMinValueProperty = "HSLHueGreenMinValue";
        protected const string HSLHueGreenMaxValueProperty = "HSLHueGreenMaxValue";

        private decimal _HSLHueBlue;
        private decimal _HSLHueBlueMinValue;
        private decimal _HSLHueBlueMaxValue;
        protected const string HSLHueBlueProperty = "HSLHueBlue";
        protected const string HSLHueBlueMinValueProperty = "HSLHueBlueMinValue";
        protected const string HSLHueBlueMaxValueProperty = "HSLHueBlueMaxValue";

        private decimal _HSLHueCyan;
        private decimal _HSLHueCyanMinValue;
        private decimal _HSLHueCyanMaxValue;
        protected const string HSLHueCyanProperty = "HSLHueCyan";
        protected const string HSLHueCyanMinValueProperty = "HSLHueCyanMinValue";
        protected const string HSLHueCyanMaxValueProperty = "HSLHueCyanMaxValue";

        private decimal _HSLHueMagenta;
        private decimal _HSLHueMagentaMinValue;
        private decimal _HSLHueMagentaMaxValue;
        protected const string HSLHueMagentaProperty = "HSLHueMagenta";
        protected const string HSLHueMagentaMinValueProperty = "HSLHueMagentaMinValue";
        protected const string HSLHueMagentaMaxValueProperty = "HSLHueMagentaMaxValue";

        private decimal _HSLHueYellow;
        private decimal _HSLHueYellowMinValue;
        private decimal _HSLHueYellowMaxValue;
        protected const string HSLHueYellowProperty = "HSLHueYellow";
        protected const string HSLHueYellowMinValueProperty = "HSLHueYellowMinValue";
        protected const string HSLHueYellowMaxValueProperty = "HSLHueYellowMaxValue";

        private decimal _HSLSaturation;
        private decimal _HSLSaturationMinValue;
        private decimal _HSLSaturationMaxValue;
        protected const string HSLSaturationProperty = "HSLSaturation";
        protected const string HSLSaturationMinValueProperty = "HSLSaturationMinValue";
        protected const string HSLSaturationMaxValueProperty = "HSLSaturationMaxValue";

        private decimal _HSLLightness;
        private decimal _HSLLightnessMinValue;
        private decimal _HSLLightnessMaxValue;
        protected const string HSLLightnessProperty = "HSLLightness";
        protected const string HSLLightnessMinValueProperty = "HSLLightnessMinValue";
        protected const string HSLLightnessMaxValueProperty = "HSLLightnessMaxValue";

        private decimal _HSLContrast;
        private decimal _HSLContrastMinValue;
        private decimal _HSLContrastMaxValue;
        protected const string HSLContrastProperty = "HSLContrast";
        protected const string HSLContrastMinValueProperty = "HSLContrastMinValue";
        protected const string HSLContrastMaxValueProperty = "HSLContrastMaxValue";

        /// <summary>
        /// Each array is one row of two strings. [0, 0] is the parameter or feature name and [0, 1]
        /// is its namespace URI, as used when ticket entries are removed, created and looked up.
        /// </summary>
        protected string[,] vmPTPCFeatureName = { { "JobColorAdjustment", UriString.kxPrivate } };
        protected string[,] vmPTPCHueSettingFeatureName = { { "JobColorAdjustmentHueSetting", UriString.kxPrivate } };
        protected string[,] vmPTPCMonochromeBrightnessParameterName = { { "JobMonochromeBrightness", UriString.kxPrivate } };
        protected string[,] vmPTPCMonochromeContrastParameterName = { { "JobMonochromeContrast", UriString.kxPrivate } };
        protected string[,] vmPTPCColorAdjustmentIDParameterName = { { "JobColorAdjustmentID", UriString.kxPrivate } };
        protected string[,] vmPTPCRedLevelParameterName = { { "JobRedLevel", UriString.kxPrivate } };
        protected string[,] vmPTPCGreenLevelParameterName = { { "JobGreenLevel", UriString.kxPrivate } };
        protected string[,] vmPTPCBlueLevelParameterName = { { "JobBlueLevel", UriString.kxPrivate } };
        protected string[,] vmPTPCHueMasterParameterName = { { "JobHueMaster", UriString.kxPrivate } };
        protected string[,] vmPTPCHueRedParameterName = { { "JobHueRed", UriString.kxPrivate } };
        protected string[,] vmPTPCHueGreenParameterName = { { "JobHueGreen", UriString.kxPrivate } };
        protected string[,] vmPTPCHueBlueParameterName = { { "JobHueBlue", UriString.kxPrivate } };
        protected string[,] vmPTPCHueCyanParameterName = { { "JobHueCyan", UriString.kxPrivate } };
        protected string[,] vmPTPCHueMagentaParameterName = { { "JobHueMagenta", UriString.kxPrivate } };
        protected string[,] vmPTPCHueYellowParameterName = { { "JobHueYellow", UriString.kxPrivate } };
        protected string[,] vmPTPCSaturationParameterName = { { "JobSaturation", UriString.kxPrivate } };
        protected string[,] vmPTPCLightnessParameterName = { { "JobLightness", UriString.kxPrivate } };
        protected string[,] vmPTPCContrastParameterName = { { "JobContrast", UriString.kxPrivate } };

        #region constructors

        /// <summary>
        /// Builds the fixed option lists and the commands. The capability-driven lists, ranges and
        /// values stay unset until InitializeDataFromPrintTicketPrintCapabilities runs.
        /// </summary>
        public ColorAdjustmentViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
            _ColorAdjustmentMonochromeOptionList = new List<FListElement<ColorAdjustmentOptionValue>>();
            // The monochrome choices are only None and MonochromeEdit, in that order.
            // ColorAdjustmentMonochromeOption falls back to the first of them.
            _ColorAdjustmentMonochromeOptionList.Add(new FListElement<ColorAdjustmentOptionValue>(ColorAdjustmentOptionValue.ColorAdjOptionNone, ConstraintType.None));
            _ColorAdjustmentMonochromeOptionList.Add(new FListElement<ColorAdjustmentOptionValue>(ColorAdjustmentOptionValue.ColorAdjOptionMonochromeEdit, ConstraintType.None));
            _ColorAdjustmentColorOptionList = new List<FListElement<ColorAdjustmentOptionValue>>();
            // Takes the None element from the monochrome list instead of creating a new one, so
            // both lists hold the same instance. A None chosen through either list is then found
            // by Contains in the other, and DisableColorAdjustment finds it whichever list is
            // active.
            _ColorAdjustmentColorOptionList.Add(_ColorAdjustmentMonochromeOptionList.Find(x => x.enumType == ColorAdjustmentOptionValue.ColorAdjOptionNone));
            _ColorAdjustmentColorOptionList.Add(new FListElement<ColorAdjustmentOptionValue>(ColorAdjustmentOptionValue.ColorAdjOptionColorCustom1, ConstraintType.None));
            _ColorAdjustmentColorOptionList.Add(new FListElement<ColorAdjustmentOptionValue>(ColorAdjustmentOptionValue.ColorAdjOptionColorCustom2, ConstraintType.None));
            _ColorAdjustmentColorOptionList.Add(new FListElement<ColorAdjustmentOptionValue>(ColorAdjustmentOptionValue.ColorAdjOptionColorCustom3, ConstraintType.None));

            // The same color options without None, giving Custom1, Custom2 and Custom3, as the
            // same element instances the full color list holds.
            _ColorAdjustmentColorOptionFilteredList = new List<FListElement<ColorAdjustmentOptionValue>>(_ColorAdjustmentColorOptionList.Where(x => x.enumType != ColorAdjustmentOptionValue.ColorAdjOptionNone));

            _CustomColorList = new List<ColorAdjustmentSettingSerializable>();

            // The can-execute callback of every command returns true, so CanExecute never disables
            // these commands.
            ResetColorAdjustmentMonochromeOptionsCommand = new Command(x => { ResetColorAdjustmentMonochromeOptions(); }, x => { return true; });
            SetColorAdjustmentMonochromeOptionCommand = new Command(x => { SetColorAdjustmentMonochromeOption(); }, x => { return true; });
            ResetColorAdjustmentColorOptionsCommand = new Command(x => { ResetColorAdjustmentColorOptions(); }, x => { return true; });
            SaveColorAdjustmentColorOptionsCommand = new Command(x => { SaveDefinedColorAdjustmentOptions(); }, x => { return true; });
            // The command parameter is unboxed with (Int32)x, so it must be a boxed int. Any other
            // type throws InvalidCastException, and null throws NullReferenceException.
            IteratePreviewimageIndexCommand = new Command(x => { IteratePreviewimageIndex((Int32)x); }, x => { return true; });
            CancelColorAdjustmentColorOptionsCommand = new Command(x => { CancelDefinedColorAdjustmentOptions(); }, x => { return true; });
            PreviewImageIndex = 0;

            bColorModeSwitched = false;
        }
        #endregion

        #region ViewModel Accessor methods (overridables by subclasses)

        /// <summary>
        /// Reads the mode, all sixteen numeric parameters and the hue-setting feature, in that
        /// order, and returns STATUS_NOT_AVAILABLE at the first lookup that fails, leaving the
        /// later fields untouched. On success it loads the three custom slots, merges a slot into
        /// the current values when the ticket selects one, adds the summary-tree row unless other
        /// tabs are hidden, and syncs IsAdjustmentConstraint.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            if (GetPTPCFeatureProperties<ColorAdjustmentValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _ColorAdjustment, out _ColorAdjustmentList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // The null check inside the predicates skips null entries in the list. The filtered
            // list is built HSL first and then RGB, whatever order the capabilities use. The
            // display names are overwritten on the same objects _ColorAdjustmentList holds, so
            // both lists show the resource names.
            var colorAdjustmentHSL = _ColorAdjustmentList.FirstOrDefault(x => (x != null) && (x.enumType == ColorAdjustmentValue.HSL));
            var colorAdjustmentRGB = _ColorAdjustmentList.FirstOrDefault(x => (x != null) && (x.enumType == ColorAdjustmentValue.RGB));

            _ColorAdjustmentColorFilteredList = new List<FListElement<ColorAdjustmentValue>>();

            if (colorAdjustmentHSL != null)
            {
                colorAdjustmentHSL.displayName = Resources.ColorAdjHSL;
                _ColorAdjustmentColorFilteredList.Add(colorAdjustmentHSL);
            }
            if (colorAdjustmentRGB != null)
            {
                colorAdjustmentRGB.displayName = Resources.ColorAdjColorBalance;
                _ColorAdjustmentColorFilteredList.Add(colorAdjustmentRGB);
            }

            //Monochrome
            if (GetPTPCParameterInitInt(null, vmPTPCMonochromeBrightnessParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _MonochromeBrightness, ref _MonochromeBrightnessMinValue, ref _MonochromeBrightnessMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Integer parameters are read with GetPTPCParameterInitInt and decimal ones with
            // GetPTPCParameterInitDecimal. Each call fills the value and its min and max by
            // reference.
            if (GetPTPCParameterInitInt(null, vmPTPCMonochromeContrastParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _MonochromeContrast, ref _MonochromeContrastMinValue, ref _MonochromeContrastMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            //Color
            if (GetPTPCParameterInitInt(null, vmPTPCColorAdjustmentIDParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _ColorAdjustmentID, ref _ColorAdjustmentIDMinValue, ref _ColorAdjustmentIDMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // ColorAdjustmentID was read just above as an integer with its own range. The RGB
            // levels follow as decimals.
            if (GetPTPCParameterInitDecimal(null, vmPTPCRedLevelParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _RGBRedLevel, ref _RGBRedLevelMinValue, ref _RGBRedLevelMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            if (GetPTPCParameterInitDecimal(null, vmPTPCGreenLevelParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _RGBGreenLevel, ref _RGBGreenLevelMinValue, ref _RGBGreenLevelMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            if (GetPTPCParameterInitDecimal(null, vmPTPCBlueLevelParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _RGBBlueLevel, ref _RGBBlueLevelMinValue, ref _RGBBlueLevelMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // The master hue is read as an integer. The six per-color hues, saturation, lightness
            // and contrast below are decimals.
            if (GetPTPCParameterInitInt(null, vmPTPCHueMasterParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _HSLHueMaster, ref _HSLHueMasterMinValue, ref _HSLHueMasterMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            if (GetPTPCParameterInitDecimal(null, vmPTPCHueRedParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _HSLHueRed, ref _HSLHueRedMinValue, ref _HSLHueRedMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            if (GetPTPCParameterInitDecimal(null, vmPTPCHueGreenParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _HSLHueGreen, ref _HSLHueGreenMinValue, ref _HSLHueGreenMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            if (GetPTPCParameterInitDecimal(null, vmPTPCHueBlueParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _HSLHueBlue, ref _HSLHueBlueMinValue, ref _HSLHueBlueMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            if (GetPTPCParameterInitDecimal(null, vmPTPCHueCyanParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _HSLHueCyan, ref _HSLHueCyanMinValue, ref _HSLHueCyanMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            if (GetPTPCParameterInitDecimal(null, vmPTPCHueMagentaParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _HSLHueMagenta, ref _HSLHueMagentaMinValue, ref _HSLHueMagentaMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            if (GetPTPCParameterInitDecimal(null, vmPTPCHueYellowParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _HSLHueYellow, ref _HSLHueYellowMinValue, ref _HSLHueYellowMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            if (GetPTPCParameterInitDecimal(null, vmPTPCSaturationParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _HSLSaturation, ref _HSLSaturationMinValue, ref _HSLSaturationMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            if (GetPTPCParameterInitDecimal(null, vmPTPCLightnessParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _HSLLightness, ref _HSLLightnessMinValue, ref _HSLLightnessMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            if (GetPTPCParameterInitDecimal(null, vmPTPCContrastParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _HSLContrast, ref _HSLContrastMinValue, ref _HSLContrastMaxValue) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // The hue-setting feature is read last, into its own pair of feature references. It
            // supplies the hue-channel selection and its option list.
            if (GetPTPCFeatureProperties<HSLHueAdjModifyValue>(null, null, vmPTPCHueSettingFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref hueSettingFeatureFromCap, ref hueSettingFeatureFromTicket, ref _HSLHueAdjModify, out _HSLHueAdjModifyList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Appends the three slots to _CustomColorList without clearing it first.
            // CancelDefinedColorAdjustmentOptions clears the list before it calls this.
            LoadDefinedColorAdjustmentOptions();

            // When the ticket selects a color mode with a slot ID of 1 to 3, the stored slot
            // replaces the ticket's values for that mode, and all slots are written back. For
            // example, HSL with ID 2 in the ticket loads _CustomColorList[1]: its mode, preview
            // index, hue channel and HSL values go through the setters. Any value outside the
            // capability ranges is dropped, so the ticket's value stays.
            if (_ColorAdjustment != null)
            {
                if ((_ColorAdjustment.enumType == ColorAdjustmentValue.RGB) || (_ColorAdjustment.enumType == ColorAdjustmentValue.HSL))
                {
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        MergeAndSaveDefinedColorAdjustmentOptions();
                    }
                }
            }

            // Defaults to false. If helperContainer or its QueuePropertyBag is null, the
            // null-conditional call is skipped, hideOtherTabs stays false, and the summary row is
            // added.
            bool hideOtherTabs = false;
            string hideOtherTabsPropertyName = System.Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
            helperContainer?.QueuePropertyBag?.GetBool(hideOtherTabsPropertyName, out hideOtherTabs);

            if (!hideOtherTabs)
            {
                var tmpViewModelContainer = viewModelContainer;
                var summaryTreeViewModel = tmpViewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;

                var colorReproductionViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.ColorReproduction) as ColorReproductionViewModel;
                var tmpColorReproductionEnumType = colorReproductionViewModel?.ColorReproduction?.enumType;

                // Picks the summary label in priority order. ColorReproduction ChinaRed shows Off,
                // mode None shows the none label and Monochrome shows Custom. A color mode shows
                // the label of slot 1, 2 or 3 from ColorAdjustmentID and otherwise falls back to
                // the none label. For example, HSL with ID 2 gives ColorAdjOptionColorCustom2,
                // while RGB with ID 0 gives ColorAdjOptionNone.
                var value = tmpColorReproductionEnumType == ColorReproductionViewModel.ColorReproductionValue.ChinaRed ? Resources.Off :
                    ColorAdjustmentEnum == ColorAdjustmentValue.None ? Resources.ColorAdjOptionNone :
                    ColorAdjustmentEnum == ColorAdjustmentValue.Monochrome ? Resources.Custom :
                    ColorAdjustmentID == (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom1 ? Resources.ColorAdjOptionColorCustom1 :
                    ColorAdjustmentID == (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom2 ? Resources.ColorAdjOptionColorCustom2 :
                    ColorAdjustmentID == (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom3 ? Resources.ColorAdjOptionColorCustom3 :
                    Resources.ColorAdjOptionNone;
                // Initialization adds the row. Later refreshes in UpdateSummaryTree edit the same
                // row through its ColorAdjustment key.
                summaryTreeViewModel.AddToSummaryTree(Resources.ColorAdjustment, value, Resources.Imaging);
            }
            // Keeps IsAdjustmentConstraint as the inverse of FVMIsEnabled, the same pairing that
            // DisableColorAdjustment and EnableColorAdjustment maintain.
            IsAdjustmentConstraint = !FVMIsEnabled;

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// First derives the option from the Color mode, then lets TwoColor and ColorReproduction
        /// decide enablement: if either is active, the feature is disabled and None is forced,
        /// otherwise it is enabled. The second step wins. A Color mode of TwoColor that
        /// UpdateColorAdjustmentOption disabled is therefore re-enabled here when TwoColorBool is
        /// false and ChinaRed isn't chosen.
        /// </summary>
        public override ErrStatus FinalInitialization()
        {
            UpdateColorAdjustmentOption();

            var twoColorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.TwoColor) as TwoColorViewModel;
            var colorReproductionViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.ColorReproduction) as ColorReproductionViewModel;

            // The == true comparison and the null-conditional chain treat a missing view model as
            // not active.
            if ((twoColorViewModel?.TwoColorBool == true) || (colorReproductionViewModel?.ColorReproduction?.enumType == ColorReproductionViewModel.ColorReproductionValue.ChinaRed))
            {
                DisableColorAdjustment();

                NotifyPropertyChange(IsColorProperty);
                NotifyPropertyChange(IsMonochromeProperty);
            }
            else
            {
                EnableColorAdjustment();
                NotifyPropertyChange(IsColorProperty);
                NotifyPropertyChange(IsMonochromeProperty);
            }
            return base.FinalInitialization();
        }

        /// <summary>
        /// Reacts to changes in the subscribed features. After the switch it refreshes the
        /// summary-tree row for every feature type, including ones the switch doesn't handle.
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            TwoColorViewModel twoColorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.TwoColor) as TwoColorViewModel;
            ColorViewModel colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;

            switch (featureType)
            {
                // Re-derives the option for the new Color mode. bColorModeSwitched is set only
                // after UpdateColorAdjustmentOption because assigning ColorAdjustmentOption clears
                // it. Set before the call, it would be lost whenever the option changes.
                case FeatureType.Color:
                    UpdateColorAdjustmentOption();
                    bColorModeSwitched = true;
                    NotifyPropertyChange(IsColorProperty);
                    NotifyPropertyChange(IsMonochromeProperty);
                    break;
                case FeatureType.TwoColor:
                    // Turning TwoColor on disables the feature and forces None. Turning it off
                    // re-derives the option from the Color mode, which also re-enables the feature
                    // for Color or Monochrome.
                    if (twoColorViewModel != null && twoColorViewModel.TwoColorBool)
                    {
                        DisableColorAdjustment();
                    }
                    else
                    {
                        UpdateColorAdjustmentOption();
                    }
                    NotifyPropertyChange(IsColorProperty);
                    NotifyPropertyChange(IsMonochromeProperty);
                    break;
                case FeatureType.ColorReproduction:
                    var colorReproductionViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.ColorReproduction) as ColorReproductionViewModel;
                    // ChinaRed disables the feature, and any other non-null reproduction
                    // re-derives the option. A null reproduction value changes nothing here,
                    // though the summary row is still refreshed below.
                    if (colorReproductionViewModel?.ColorReproduction?.enumType == ColorReproductionViewModel.ColorReproductionValue.ChinaRed)
                    {
                        DisableColorAdjustment();

                        NotifyPropertyChange(IsColorProperty);
                        NotifyPropertyChange(IsMonochromeProperty);
                    }
                    else if (colorReproductionViewModel?.ColorReproduction != null)
                    {
                        UpdateColorAdjustmentOption();
                    }
                    break;
                default:
                    break;
            }

            UpdateSummaryTree();

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Turns the feature off and selects None from the list for the current Color mode. When
        /// that list is null, as for a Color mode other than Color or Monochrome, the option setter
        /// receives null. The setter then keeps the previous option and only raises notifications.
        /// </summary>
        protected virtual ErrStatus DisableColorAdjustment()
        {
            FVMIsEnabled = false;
            IsAdjustmentConstraint = !FVMIsEnabled;
            ColorAdjustmentOption = ColorAdjustmentOptionList?.Find(x => x.enumType == ColorAdjustmentOptionValue.ColorAdjOptionNone);
            UpdateSummaryTree();
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Only flips the enabled flags. The selected option and the values are left as they are.
        /// </summary>
        protected virtual ErrStatus EnableColorAdjustment()
        {
            FVMIsEnabled = true;
            IsAdjustmentConstraint = !FVMIsEnabled;
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Removes all sixteen adjustment parameters from the ticket first, then writes the mode
        /// option and only that mode's parameters. Each step runs only while the previous ones
        /// returned STATUS_OK, so the first failure stops the rest and its status is returned. The
        /// method reads _ColorAdjustment.enumType directly, so a mode must be set.
        /// </summary>
        public override ErrStatus WriteToPrintTicket()
        {
            ErrStatus errStatus = ErrStatus.STATUS_OK;

            // The removal runs for every mode, None included. A ticket switched from RGB to None
            // therefore carries no leftover levels.
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCMonochromeBrightnessParameterName[0, 0], vmPTPCMonochromeBrightnessParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCMonochromeContrastParameterName[0, 0], vmPTPCMonochromeContrastParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCColorAdjustmentIDParameterName[0, 0], vmPTPCColorAdjustmentIDParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCRedLevelParameterName[0, 0], vmPTPCRedLevelParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCGreenLevelParameterName[0, 0], vmPTPCGreenLevelParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCBlueLevelParameterName[0, 0], vmPTPCBlueLevelParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCHueMasterParameterName[0, 0], vmPTPCHueMasterParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCHueRedParameterName[0, 0], vmPTPCHueRedParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCHueGreenParameterName[0, 0], vmPTPCHueGreenParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCHueBlueParameterName[0, 0], vmPTPCHueBlueParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCHueCyanParameterName[0, 0], vmPTPCHueCyanParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCHueMagentaParameterName[0, 0], vmPTPCHueMagentaParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCHueYellowParameterName[0, 0], vmPTPCHueYellowParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCSaturationParameterName[0, 0], vmPTPCSaturationParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCLightnessParameterName[0, 0], vmPTPCLightnessParameterName[0, 1]);
            kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCContrastParameterName[0, 0], vmPTPCContrastParameterName[0, 1]);

            switch (_ColorAdjustment.enumType)
            {
                // None has no parameters. Its option is written under the psk namespace, while the
                // other modes use kxPrivate.
                case ColorAdjustmentValue.None:
                    {
                        errStatus = SetPTPCFeatureOption(UriString.psk, _ColorAdjustment.enumType.ToString(), featureFromCap, featureFromTicket);
                        break;

                    }
                // Monochrome writes brightness and then contrast. Contrast is attempted only after
                // brightness was added.
                case ColorAdjustmentValue.Monochrome:
                    {
                        errStatus = SetPTPCFeatureOption(UriString.kxPrivate, _ColorAdjustment.enumType.ToString(), featureFromCap, featureFromTicket);

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            // Integer parameters are created with the integer value type and
                            // filled with the plain ToString() of the field.
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCMonochromeBrightnessParameterName[0, 0], vmPTPCMonochromeBrightnessParameterName[0, 1], ValueString.integerVal);
                            ptpcParameter.Value = _MonochromeBrightness.ToString();

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCMonochromeContrastParameterName[0, 0], vmPTPCMonochromeContrastParameterName[0, 1], ValueString.integerVal);
                            ptpcParameter.Value = _MonochromeContrast.ToString();

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }
                        break;
                    }
                // RGB writes the slot ID and then the three levels.
                case ColorAdjustmentValue.RGB:
                    {
                        errStatus = SetPTPCFeatureOption(UriString.kxPrivate, _ColorAdjustment.enumType.ToString(), featureFromCap, featureFromTicket);

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCColorAdjustmentIDParameterName[0, 0], vmPTPCColorAdjustmentIDParameterName[0, 1], ValueString.integerVal);
                            ptpcParameter.Value = _ColorAdjustmentID.ToString();

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCRedLevelParameterName[0, 0], vmPTPCRedLevelParameterName[0, 1], ValueString.decimalVal);
                            // Decimals are formatted with two decimal places using
                            // GlobalSettings.PTNumberFormatInfo as the format provider, so 12.5 is
                            // written as "12.50".
                            ptpcParameter.Value = _RGBRedLevel.ToString("0.00", GlobalSettings.PTNumberFormatInfo);

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCGreenLevelParameterName[0, 0], vmPTPCGreenLevelParameterName[0, 1], ValueString.decimalVal);
                            ptpcParameter.Value = _RGBGreenLevel.ToString("0.00", GlobalSettings.PTNumberFormatInfo);

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCBlueLevelParameterName[0, 0], vmPTPCBlueLevelParameterName[0, 1], ValueString.decimalVal);
                            ptpcParameter.Value = _RGBBlueLevel.ToString("0.00", GlobalSettings.PTNumberFormatInfo);

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }
                        break;
                    }
                case ColorAdjustmentValue.HSL:
                    {
                        // HSL writes two options, the mode and then the hue channel in its own
                        // feature, before the slot ID and ten values.
                        errStatus = SetPTPCFeatureOption(UriString.kxPrivate, _ColorAdjustment.enumType.ToString(), featureFromCap, featureFromTicket);

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            // Uses _HSLHueAdjModify.enumType directly, so HSL output needs a
                            // hue-channel selection.
                            errStatus = SetPTPCFeatureOption(UriString.kxPrivate, _HSLHueAdjModify.enumType.ToString(), hueSettingFeatureFromCap, hueSettingFeatureFromTicket);
                        }

                        // The ID follows both options, so a failing hue-channel option stops the
                        // method before any HSL parameter is added.
                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCColorAdjustmentIDParameterName[0, 0], vmPTPCColorAdjustmentIDParameterName[0, 1], ValueString.integerVal);
                            ptpcParameter.Value = _ColorAdjustmentID.ToString();

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            // The master hue is an integer parameter and is written whichever hue
                            // channel is selected.
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCHueMasterParameterName[0, 0], vmPTPCHueMasterParameterName[0, 1], ValueString.integerVal);
                            ptpcParameter.Value = _HSLHueMaster.ToString();

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCHueRedParameterName[0, 0], vmPTPCHueRedParameterName[0, 1], ValueString.decimalVal);
                            // With HueMaster selected, the six per-color hues are written as
                            // "0.00" whatever the fields hold, so only the master hue carries a
                            // non-zero hue. Any other channel writes the stored per-color values.
                            if (HSLHueAdjModify != null && HSLHueAdjModify.enumType == ColorAdjustmentViewModel.HSLHueAdjModifyValue.HueMaster)
                            {
                                ptpcParameter.Value = "0.00";
                            }
                            else
                            {
                                ptpcParameter.Value = _HSLHueRed.ToString("0.00", GlobalSettings.PTNumberFormatInfo);
                            }

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCHueGreenParameterName[0, 0], vmPTPCHueGreenParameterName[0, 1], ValueString.decimalVal);
                            if (HSLHueAdjModify != null && HSLHueAdjModify.enumType == ColorAdjustmentViewModel.HSLHueAdjModifyValue.HueMaster)
                            {
                                ptpcParameter.Value = "0.00";
                            }
                            else
                            {
                                ptpcParameter.Value = _HSLHueGreen.ToString("0.00", GlobalSettings.PTNumberFormatInfo);
                            }

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCHueBlueParameterName[0, 0], vmPTPCHueBlueParameterName[0, 1], ValueString.decimalVal);
                            if (HSLHueAdjModify != null && HSLHueAdjModify.enumType == ColorAdjustmentViewModel.HSLHueAdjModifyValue.HueMaster)
                            {
                                ptpcParameter.Value = "0.00";
                            }
                            else
                            {
                                ptpcParameter.Value = _HSLHueBlue.ToString("0.00", GlobalSettings.PTNumberFormatInfo);
                            }

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCHueCyanParameterName[0, 0], vmPTPCHueCyanParameterName[0, 1], ValueString.decimalVal);
                            if (HSLHueAdjModify != null && HSLHueAdjModify.enumType == ColorAdjustmentViewModel.HSLHueAdjModifyValue.HueMaster)
                            {
                                ptpcParameter.Value = "0.00";
                            }
                            else
                            {
                                ptpcParameter.Value = _HSLHueCyan.ToString("0.00", GlobalSettings.PTNumberFormatInfo);
                            }

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCHueMagentaParameterName[0, 0], vmPTPCHueMagentaParameterName[0, 1], ValueString.decimalVal);
                            if (HSLHueAdjModify != null && HSLHueAdjModify.enumType == ColorAdjustmentViewModel.HSLHueAdjModifyValue.HueMaster)
                            {
                                ptpcParameter.Value = "0.00";
                            }
                            else
                            {
                                ptpcParameter.Value = _HSLHueMagenta.ToString("0.00", GlobalSettings.PTNumberFormatInfo);
                            }

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCHueYellowParameterName[0, 0], vmPTPCHueYellowParameterName[0, 1], ValueString.decimalVal);
                            if (HSLHueAdjModify != null && HSLHueAdjModify.enumType == ColorAdjustmentViewModel.HSLHueAdjModifyValue.HueMaster)
                            {
                                ptpcParameter.Value = "0.00";
                            }
                            else
                            {
                                ptpcParameter.Value = _HSLHueYellow.ToString("0.00", GlobalSettings.PTNumberFormatInfo);
                            }

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            // Saturation, lightness and contrast are written in every hue mode.
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCSaturationParameterName[0, 0], vmPTPCSaturationParameterName[0, 1], ValueString.decimalVal);
                            ptpcParameter.Value = _HSLSaturation.ToString("0.00", GlobalSettings.PTNumberFormatInfo);

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCLightnessParameterName[0, 0], vmPTPCLightnessParameterName[0, 1], ValueString.decimalVal);
                            ptpcParameter.Value = _HSLLightness.ToString("0.00", GlobalSettings.PTNumberFormatInfo);

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }

                        if (errStatus == ErrStatus.STATUS_OK)
                        {
                            PSParameterInit ptpcParameter = kxPTPCHelper.CreateNewParameterInit(vmPTPCContrastParameterName[0, 0], vmPTPCContrastParameterName[0, 1], ValueString.decimalVal);
                            ptpcParameter.Value = _HSLContrast.ToString("0.00", GlobalSettings.PTNumberFormatInfo);

                            errStatus = kxPTPCHelper.AddNewParameterInitToPrintTicket(ptpcParameter);
                        }
                        break;
                    }
            }

            // Returns the status of the last step attempted. The removals above don't affect it.
            return errStatus;
        }
        #endregion

        #region ITabResetFeature methods

        /// <summary>
        /// Stores the mode, the hue channel, every numeric value, the preview index and the option
        /// element itself.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Feature-type values go through HandleSaveStateFeatureType together with their option
            // lists. Plain values go through HandleSaveProperty under their property names.
            HandleSaveStateFeatureType(_ColorAdjustment, _ColorAdjustmentList, ColorAdjustmentProperty, propertyStorage);
            HandleSaveStateFeatureType(_HSLHueAdjModify, _HSLHueAdjModifyList, HSLHueAdjModifyProperty, propertyStorage);
            HandleSaveProperty(_PreviewImageIndex, PreviewImageIndexProperty, propertyStorage);
            HandleSaveProperty(_MonochromeBrightness, MonochromeBrightnessProperty, propertyStorage);
            HandleSaveProperty(_MonochromeContrast, MonochromeContrastProperty, propertyStorage);
            HandleSaveProperty(_ColorAdjustmentID, ColorAdjustmentIDProperty, propertyStorage);
            HandleSaveProperty(_RGBRedLevel, RGBRedLevelProperty, propertyStorage);
            HandleSaveProperty(_RGBGreenLevel, RGBGreenLevelProperty, propertyStorage);
            HandleSaveProperty(_RGBBlueLevel, RGBBlueLevelProperty, propertyStorage);
            HandleSaveProperty(_HSLHueMaster, HSLHueMasterProperty, propertyStorage);
            HandleSaveProperty(_HSLHueRed, HSLHueRedProperty, propertyStorage);
            HandleSaveProperty(_HSLHueGreen, HSLHueGreenProperty, propertyStorage);
            HandleSaveProperty(_HSLHueBlue, HSLHueBlueProperty, propertyStorage);
            HandleSaveProperty(_HSLHueCyan, HSLHueCyanProperty, propertyStorage);
            HandleSaveProperty(_HSLHueMagenta, HSLHueMagentaProperty, propertyStorage);
            HandleSaveProperty(_HSLHueYellow, HSLHueYellowProperty, propertyStorage);
            HandleSaveProperty(_HSLSaturation, HSLSaturationProperty, propertyStorage);
            HandleSaveProperty(_HSLLightness, HSLLightnessProperty, propertyStorage);
            HandleSaveProperty(_HSLContrast, HSLContrastProperty, propertyStorage);
            // The option element is stored as the object itself rather than through the HandleSave
            // helpers. RestoreState reads it back with an as cast.
            propertyStorage.SaveProperty(ColorAdjustmentOptionProperty, _ColorAdjustmentOption);

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Writes the backing fields by ref rather than through the property setters. The setters'
        /// range checks and slot mirroring therefore don't run for restored values.
        /// PreviewImageIndex uses an overload without the FVMValue and the restore type.
        /// </summary>
        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            HandleRestoreStateFeatureType(ref _ColorAdjustment, _ColorAdjustmentList, ColorAdjustmentProperty, FVMValue.ColorAdjustment, type, propertyStorage);
            HandleRestoreStateFeatureType(ref _HSLHueAdjModify, _HSLHueAdjModifyList, HSLHueAdjModifyProperty, FVMValue.HSLHueAdjModify, type, propertyStorage);
            
            HandleRestoreProperty(ref _PreviewImageIndex, PreviewImageIndexProperty, propertyStorage);
            HandleRestoreProperty(ref _MonochromeBrightness, MonochromeBrightnessProperty, FVMValue.MonochromeBrightness, type, propertyStorage);
            HandleRestoreProperty(ref _MonochromeContrast, MonochromeContrastProperty, FVMValue.MonochromeContrast, type, propertyStorage);
            HandleRestoreProperty(ref _ColorAdjustmentID, ColorAdjustmentIDProperty, FVMValue.ColorAdjustmentID, type, propertyStorage);
            HandleRestoreProperty(ref _RGBRedLevel, RGBRedLevelProperty, FVMValue.RGBRedLevel, type, propertyStorage);
            HandleRestoreProperty(ref _RGBGreenLevel, RGBGreenLevelProperty, FVMValue.RGBGreenLevel, type, propertyStorage);
            HandleRestoreProperty(ref _RGBBlueLevel, RGBBlueLevelProperty, FVMValue.RGBBlueLevel, type, propertyStorage);
            HandleRestoreProperty(ref _HSLHueMaster, HSLHueMasterProperty, FVMValue.HSLHueMaster, type, propertyStorage);
            HandleRestoreProperty(ref _HSLHueRed, HSLHueRedProperty, FVMValue.HSLHueRed, type, propertyStorage);
            HandleRestoreProperty(ref _HSLHueGreen, HSLHueGreenProperty, FVMValue.HSLHueGreen, type, propertyStorage);
            HandleRestoreProperty(ref _HSLHueBlue, HSLHueBlueProperty, FVMValue.HSLHueBlue, type, propertyStorage);
            HandleRestoreProperty(ref _HSLHueCyan, HSLHueCyanProperty, FVMValue.HSLHueCyan, type, propertyStorage);
            HandleRestoreProperty(ref _HSLHueMagenta, HSLHueMagentaProperty, FVMValue.HSLHueMagenta, type, propertyStorage);
            HandleRestoreProperty(ref _HSLHueYellow, HSLHueYellowProperty, FVMValue.HSLHueYellow, type, propertyStorage);
            HandleRestoreProperty(ref _HSLSaturation, HSLSaturationProperty, FVMValue.HSLSaturation, type, propertyStorage);
            HandleRestoreProperty(ref _HSLLightness, HSLLightnessProperty, FVMValue.HSLLightness, type, propertyStorage);
            HandleRestoreProperty(ref _HSLContrast, HSLContrastProperty, FVMValue.HSLContrast, type, propertyStorage);
            
            // Assigned to the field, not the property, so UpdateColorAdjustmentProperties doesn't
            // run and overwrite the restored values with a slot's values. If storage lacks the
            // entry or holds another type, the option becomes null.
            _ColorAdjustmentOption = propertyStorage.RestoreProperty(ColorAdjustmentOptionProperty) as FListElement<ColorAdjustmentOptionValue>;

            NotifyPropertyChange(ColorAdjustmentOptionProperty);
            NotifyPropertyChange(ColorAdjustmentMonochromeOptionProperty);
            NotifyPropertyChange(ColorAdjustmentColorOptionProperty);
            NotifyPropertyChange(IsColorAdjustmentMonochromeCustomizableProperty);
            NotifyPropertyChange(IsColorAdjustmentColorCustomizableProperty);

            // The summary row reflects the restored mode and ID only after this refresh, since the
            // fields were written directly.
            UpdateSummaryTree();

            return ErrStatus.STATUS_OK;
        }
        #endregion

        #region local accessor method
        /// <summary>
        /// Re-derives the selected option from the Color feature's mode and the current values. In
        /// Color mode it enables the feature and picks the slot option for ColorAdjustmentID when
        /// the mode is HSL or RGB, or None for other modes; an ID outside 1 to 3 leaves the option
        /// unchanged. In Monochrome mode it keeps MonochromeEdit only for mode Monochrome with
        /// non-zero brightness or contrast. In TwoColor mode it disables the feature.
        /// </summary>
        protected void UpdateColorAdjustmentOption()
        {
            // Does nothing, not even a summary refresh, unless the container has a Color entry
            // whose view model is a ColorViewModel.
            if (viewModelContainer != null && viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.Color))
            {
                var colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                if (colorViewModel != null)
                {
                    // Both list properties depend on the Color mode, so they are announced before
                    // an option from the new list is picked.
                    NotifyPropertyChange(ColorAdjustmentOptionListProperty);
                    NotifyPropertyChange(ColorAdjustmentOptionFilteredListProperty);

                    if (colorViewModel.Color.enumType == ColorViewModel.ColorValue.Color)
                    {
                        EnableColorAdjustment();

                        if ((ColorAdjustment.enumType == ColorAdjustmentValue.HSL) || (ColorAdjustment.enumType == ColorAdjustmentValue.RGB))
                        {
                            if (ColorAdjustmentID == (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom1)
                            {
                                ColorAdjustmentOption = ColorAdjustmentOptionList?.Find(x => x.enumType == ColorAdjustmentOptionValue.ColorAdjOptionColorCustom1);
                            }
                            else if (ColorAdjustmentID == (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom2)
                            {
                                ColorAdjustmentOption = ColorAdjustmentOptionList?.Find(x => x.enumType == ColorAdjustmentOptionValue.ColorAdjOptionColorCustom2);
                            }
                            else if (ColorAdjustmentID == (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom3)
                            {
                                ColorAdjustmentOption = ColorAdjustmentOptionList?.Find(x => x.enumType == ColorAdjustmentOptionValue.ColorAdjOptionColorCustom3);
                            }
                        }
                        else
                        {
                            // In Color mode, a None or Monochrome adjustment mode maps to the None
                            // option. When that changes the option, its setter also switches the
                            // mode to None.
                            ColorAdjustmentOption = ColorAdjustmentOptionList?.Find(x => x.enumType == ColorAdjustmentOptionValue.ColorAdjOptionNone);
                        }
                    }
                    else if (colorViewModel.Color.enumType == ColorViewModel.ColorValue.Monochrome)
                    {
                        EnableColorAdjustment();

                        // For example, mode Monochrome with brightness 5 and contrast 0 keeps
                        // MonochromeEdit, while mode None with brightness 5 zeroes both values and
                        // shows None.
                        if (((MonochromeBrightness != 0) || (MonochromeContrast != 0)) && (ColorAdjustment.enumType == ColorAdjustmentValue.Monochrome))
                        {
                            ColorAdjustmentOption = ColorAdjustmentOptionList?.Find(x => x.enumType == ColorAdjustmentOptionValue.ColorAdjOptionMonochromeEdit);
                        }
                        else
                        {
                            // The zeros go through the setters, so a zero outside the allowed
                            // range is dropped. Choosing None then switches the mode to None when
                            // the option actually changes.
                            MonochromeBrightness = 0;
                            MonochromeContrast = 0;
                            ColorAdjustmentOption = ColorAdjustmentOptionList?.Find(x => x.enumType == ColorAdjustmentOptionValue.ColorAdjOptionNone);
                        }
                    }    
                    else if (colorViewModel.Color.enumType == ColorViewModel.ColorValue.TwoColor)
                    {
                        // TwoColor mode has no option list, so DisableColorAdjustment can't find
                        // None. The option keeps its value while the feature is disabled.
                        DisableColorAdjustment();
                    }

                    // Raised for every Color mode, TwoColor included, because IsColor and
                    // IsMonochrome are computed from it.
                    NotifyPropertyChange(IsColorProperty);
                    NotifyPropertyChange(IsMonochromeProperty);
                    UpdateSummaryTree();

                }
            }
        }

        /// <summary>
        /// Maps slot IDs 1, 2 and 3 to their storage keys and throws InvalidOperationException for
        /// any other value. The load and save loops only pass i + 1 for i from 0 to 2.
        /// </summary>
        private static KXDataStorageID IntToSotrageID(int customId)
        {
            return (customId == 1 ? KXDataStorageID.ColorAdjustCustom1 :
                    customId == 2 ? KXDataStorageID.ColorAdjustCustom2 :
                    customId == 3 ? KXDataStorageID.ColorAdjustCustom3 :
                    throw new InvalidOperationException());
        }

        /// <summary>
        /// Appends one setting per slot, 1 to 3, to _CustomColorList. A slot whose ReadString
        /// returns STATUS_OK is deserialized from its XML. Any other status gives a default HSL
        /// slot with HueMaster selected and every value 0. XmlSerializer.Deserialize throws
        /// InvalidOperationException for XML it can't read, and the exception propagates to the
        /// caller.
        /// </summary>
        protected void LoadDefinedColorAdjustmentOptions()
        {
            for (int i = 0; i < 3; i++)
            {
                int customID = i + 1;
                ColorAdjustmentSettingSerializable setting;
                String XML;
                // Uses helperContainer.KxDataStorage directly, so a storage helper must be present
                // when slots are loaded.
                if (helperContainer.KxDataStorage.KXBagStorage.ReadString(IntToSotrageID(customID), out XML) == ErrStatus.STATUS_OK)
                {
                    using (StringReader reader = new StringReader(XML))
                    {
                        // Saving uses the same XmlSerializer type, so the XML written and the XML
                        // read have the same shape.
                        var serializer = new XmlSerializer(typeof(ColorAdjustmentSettingSerializable));
                        setting = serializer.Deserialize(reader) as ColorAdjustmentSettingSerializable;
                    }
                    // Only a non-null ColorAdjustmentSettingSerializable is added.
                    if (setting != null)
                    {
                        _CustomColorList.Add(setting);
                    }
                }
                else
                {
                    // Default for a slot with nothing stored. It stays in memory only until
                    // SaveDefinedColorAdjustmentOptions writes it out.
                    setting = new ColorAdjustmentSettingSerializable()
                    {
                        ColorAdjustment = ColorAdjustmentValue.HSL,
                        HSLHueAdjModify = HSLHueAdjModifyValue.HueMaster,
                        PreviewImageIndex = 0,
                        HSLHueMaster = 0,  // Initial values
                        HSLHueRed = new decimal(0.0),
                        HSLHueGreen = new decimal(0.0),
                        HSLHueBlue = new decimal(0.0),
                        HSLHueCyan = new decimal(0.0),
                        HSLHueMagenta = new decimal(0.0),
                        HSLHueYellow = new decimal(0.0),
                        HSLSaturation = new decimal(0.0),
                        HSLLightness = new decimal(0.0),
                        HSLContrast = new decimal(0.0),
                        RGBRedLevel = new decimal(0.0),
                        RGBGreenLevel = new decimal(0.0),
                        RGBBlueLevel = new decimal(0.0)
                    };
                    _CustomColorList.Add(setting);
                }
            }
        }

        /// <summary>
        /// Copies the slot picked by ColorAdjustmentID into the current values, then writes all
        /// three slots to storage. Only the slot's own mode values are copied: an RGB slot sets the
        /// three levels, and an HSL slot sets the hue channel and ten HSL values, so the other mode
        /// keeps the values the ticket gave. The snapshot of current values is used only when
        /// _CustomColorList is null. Initialization calls this only with an ID of 1 to 3.
        /// </summary>
        protected void MergeAndSaveDefinedColorAdjustmentOptions()
        {
            var viewModelSetting = new ColorAdjustmentSettingSerializable()
            {
                ColorAdjustment = _ColorAdjustment.enumType,
                HSLHueAdjModify = HSLHueAdjModify.enumType,
                PreviewImageIndex = PreviewImageIndex,
                HSLHueMaster = HSLHueMaster,
                HSLHueRed = HSLHueRed,
                HSLHueGreen = HSLHueGreen,
                HSLHueBlue = HSLHueBlue,
                HSLHueCyan = HSLHueCyan,
                HSLHueMagenta = HSLHueMagenta,
                HSLHueYellow = HSLHueYellow,
                HSLSaturation = HSLSaturation,
                HSLLightness = HSLLightness,
                HSLContrast = HSLContrast,
                RGBRedLevel = RGBRedLevel,
                RGBGreenLevel = RGBGreenLevel,
                RGBBlueLevel = RGBBlueLevel
            };

            var setting = _CustomColorList == null ? viewModelSetting : _CustomColorList[_ColorAdjustmentID - 1];
            // Find returns null if the capabilities lack the slot's mode, and the ColorAdjustment
            // setter ignores null, so the ticket's mode stays. Each setter here also copies its
            // value back into the same slot.
            ColorAdjustment = ColorAdjustmentList.Find(x => x.enumType == setting.ColorAdjustment);
            PreviewImageIndex = setting.PreviewImageIndex;

            if (setting.ColorAdjustment == ColorAdjustmentValue.RGB)
            {
                RGBRedLevel = setting.RGBRedLevel;
                RGBGreenLevel = setting.RGBGreenLevel;
                RGBBlueLevel = setting.RGBBlueLevel;
            }
            else if (setting.ColorAdjustment == ColorAdjustmentValue.HSL)
            {
                // Find gives null when the stored channel isn't offered, and the hue-channel
                // setter ignores null.
                HSLHueAdjModify = HSLHueAdjModifyList.Find(x => x.enumType == setting.HSLHueAdjModify);
                HSLHueMaster = setting.HSLHueMaster;
                HSLHueRed = setting.HSLHueRed;
                HSLHueGreen = setting.HSLHueGreen;
                HSLHueBlue = setting.HSLHueBlue;
                HSLHueCyan = setting.HSLHueCyan;
                HSLHueMagenta = setting.HSLHueMagenta;
                HSLHueYellow = setting.HSLHueYellow;
                HSLSaturation = setting.HSLSaturation;
                HSLLightness = setting.HSLLightness;
                HSLContrast = setting.HSLContrast;
            }

            // Persists every slot, not only the merged one.
            SaveDefinedColorAdjustmentOptions();
        }

        /// <summary>
        /// Copies every current value into the slot picked by ColorAdjustmentID, so switching slots
        /// keeps the outgoing slot's edits. For HSL with HueMaster it first zeroes the six
        /// per-color hues through their setters, which also mirror the zeros into the same slot. An
        /// ID outside 1 to 3 stops the method after the zeroing.
        /// </summary>
        protected void UpdateCustomColorList()
        {
            if ((_ColorAdjustment.enumType == ColorAdjustmentValue.HSL) && (HSLHueAdjModify.enumType == HSLHueAdjModifyValue.HueMaster))
            {
                HSLHueRed = new decimal(0.0);
                HSLHueGreen = new decimal(0.0);
                HSLHueBlue = new decimal(0.0);
                HSLHueCyan = new decimal(0.0);
                HSLHueMagenta = new decimal(0.0);
                HSLHueYellow = new decimal(0.0);
            }

            if ((_ColorAdjustmentID < 1) || (_ColorAdjustmentID > 3))
            {
                return;
            }
            _CustomColorList[_ColorAdjustmentID - 1].ColorAdjustment = _ColorAdjustment.enumType;
            _CustomColorList[_ColorAdjustmentID - 1].HSLHueAdjModify = HSLHueAdjModify.enumType;
            _CustomColorList[_ColorAdjustmentID - 1].PreviewImageIndex = PreviewImageIndex;
            _CustomColorList[_ColorAdjustmentID - 1].HSLHueMaster = HSLHueMaster;
            _CustomColorList[_ColorAdjustmentID - 1].HSLHueRed = HSLHueRed;
            _CustomColorList[_ColorAdjustmentID - 1].HSLHueGreen = HSLHueGreen;
            _CustomColorList[_ColorAdjustmentID - 1].HSLHueBlue = HSLHueBlue;
            _CustomColorList[_ColorAdjustmentID - 1].HSLHueCyan = HSLHueCyan;
            _CustomColorList[_ColorAdjustmentID - 1].HSLHueMagenta = HSLHueMagenta;
            _CustomColorList[_ColorAdjustmentID - 1].HSLHueYellow = HSLHueYellow;
            _CustomColorList[_ColorAdjustmentID - 1].HSLSaturation = HSLSaturation;
            _CustomColorList[_ColorAdjustmentID - 1].HSLLightness = HSLLightness;
            _CustomColorList[_ColorAdjustmentID - 1].HSLContrast = HSLContrast;
            _CustomColorList[_ColorAdjustmentID - 1].RGBRedLevel = RGBRedLevel;
            _CustomColorList[_ColorAdjustmentID - 1].RGBGreenLevel = RGBGreenLevel;
            _CustomColorList[_ColorAdjustmentID - 1].RGBBlueLevel = RGBBlueLevel;
        }

        /// <summary>
        /// Discards unsaved slot edits by reloading all slots from storage. The current property
        /// values are left as they are.
        /// </summary>
        protected void CancelDefinedColorAdjustmentOptions()
        {
            _CustomColorList.Clear();
            LoadDefinedColorAdjustmentOptions();
        }

        /// <summary>
        /// Writes each of the three slots to storage as XML under its slot key. Before each write,
        /// HSL with HueMaster zeroes the current per-color hues through their setters, so the
        /// current slot is stored with them at zero. When _CustomColorList is null, it instead
        /// switches to HSL, resets every value and writes that default for each slot.
        /// </summary>
        protected void SaveDefinedColorAdjustmentOptions()
        {
            for (int i = 0; i < 3; i++)
            {
                int customID = i + 1;

                ColorAdjustmentSettingSerializable setting;

                if ((_ColorAdjustment.enumType == ColorAdjustmentValue.HSL) && (HSLHueAdjModify.enumType == HSLHueAdjModifyValue.HueMaster))
                {
                    HSLHueRed = new decimal(0.0);
                    HSLHueGreen = new decimal(0.0);
                    HSLHueBlue = new decimal(0.0);
                    HSLHueCyan = new decimal(0.0);
                    HSLHueMagenta = new decimal(0.0);
                    HSLHueYellow = new decimal(0.0);
                }

                if (_CustomColorList != null)
                {
                    // A fresh copy of the slot entry is built field by field and serialized.
                    setting = new ColorAdjustmentSettingSerializable()
                    {
                        ColorAdjustment = _CustomColorList[i].ColorAdjustment,
                        HSLHueAdjModify = _CustomColorList[i].HSLHueAdjModify,
                        PreviewImageIndex = _CustomColorList[i].PreviewImageIndex,
                        HSLHueMaster = _CustomColorList[i].HSLHueMaster,
                        HSLHueRed = _CustomColorList[i].HSLHueRed,
                        HSLHueGreen = _CustomColorList[i].HSLHueGreen,
                        HSLHueBlue = _CustomColorList[i].HSLHueBlue,
                        HSLHueCyan = _CustomColorList[i].HSLHueCyan,
                        HSLHueMagenta = _CustomColorList[i].HSLHueMagenta,
                        HSLHueYellow = _CustomColorList[i].HSLHueYellow,
                        HSLSaturation = _CustomColorList[i].HSLSaturation,
                        HSLLightness = _CustomColorList[i].HSLLightness,
                        HSLContrast = _CustomColorList[i].HSLContrast,
                        RGBRedLevel = _CustomColorList[i].RGBRedLevel,
                        RGBGreenLevel = _CustomColorList[i].RGBGreenLevel,
                        RGBBlueLevel = _CustomColorList[i].RGBBlueLevel
                    };
                }
                else
                {
                    ColorAdjustment = ColorAdjustmentList.Find(x => x.enumType == ColorAdjustmentValue.HSL);
                    ResetAllColorAdjustmentColorOptions();

                    setting = new ColorAdjustmentSettingSerializable()
                    {
                        ColorAdjustment = ColorAdjustment.enumType,
                        HSLHueAdjModify = HSLHueAdjModify.enumType,
                        PreviewImageIndex = PreviewImageIndex,
                        HSLHueMaster = HSLHueMaster,
                        HSLHueRed = HSLHueRed,
                        HSLHueGreen = HSLHueGreen,
                        HSLHueBlue = HSLHueBlue,
                        HSLHueCyan = HSLHueCyan,
                        HSLHueMagenta = HSLHueMagenta,
                        HSLHueYellow = HSLHueYellow,
                        HSLSaturation = HSLSaturation,
                        HSLLightness = HSLLightness,
                        HSLContrast = HSLContrast,
                        RGBRedLevel = RGBRedLevel,
                        RGBGreenLevel = RGBGreenLevel,
                        RGBBlueLevel = RGBBlueLevel
                    };
                }

                // Serializes into a StringBuilder through a StringWriter. The using block disposes
                // the writer before the text is read.
                var sb = new StringBuilder();
                using (TextWriter writer = new StringWriter(sb))
                {
                    var serializer = new XmlSerializer(typeof(ColorAdjustmentSettingSerializable));
                    serializer.Serialize(writer, setting);
                }

                // Index i is stored under slot key i + 1, the same order
                // LoadDefinedColorAdjustmentOptions reads in.
                helperContainer.KxDataStorage.KXBagStorage.WriteString(IntToSotrageID(customID), sb.ToString());
            }
        }

        /// <summary>
        /// Advances the preview index and wraps it: with imageCount 3 the index runs 0, 1, 2, 0. An
        /// imageCount of 0 throws DivideByZeroException. The setter mirrors the new index into the
        /// current slot.
        /// </summary>
        protected void IteratePreviewimageIndex( int imageCount )
        {
            PreviewImageIndex = (PreviewImageIndex + 1) % imageCount;
        }

        /// <summary>
        /// Resets the preview, selects HueMaster and zeroes every HSL and RGB value, all through
        /// the setters. Each value is therefore also mirrored into the current slot, and a zero
        /// outside a value's range is dropped. The mode itself isn't changed here; both callers set
        /// HSL before calling.
        /// </summary>
        protected void ResetAllColorAdjustmentColorOptions()
        {
            PreviewImageIndex = 0;
            // Needs _HSLHueAdjModifyList from initialization. A missing HueMaster entry leaves the
            // channel unchanged because the setter ignores null.
            HSLHueAdjModify = _HSLHueAdjModifyList.Find(x => x.enumType == HSLHueAdjModifyValue.HueMaster);
            HSLHueMaster = 0;
            HSLHueRed = new decimal(0.0);
            HSLHueGreen = new decimal(0.0);
            HSLHueBlue = new decimal(0.0);
            HSLHueCyan = new decimal(0.0);
            HSLHueMagenta = new decimal(0.0);
            HSLHueYellow = new decimal(0.0);
            HSLSaturation = new decimal(0.0);
            HSLLightness = new decimal(0.0);
            HSLContrast = new decimal(0.0);
            RGBRedLevel = new decimal(0.0);
            RGBGreenLevel = new decimal(0.0);
            RGBBlueLevel = new decimal(0.0);
        }

        /// <summary>
        /// Resets only the values of the current mode: HSL gets HueMaster and zeros, and RGB gets
        /// zero levels. None or Monochrome changes nothing. The preview index is kept.
        /// </summary>
        protected void ResetColorAdjustmentColorOptions()
        {
            if (_ColorAdjustment != null)
            {

                if (_ColorAdjustment.enumType == ColorAdjustmentValue.HSL)
                {
                    HSLHueAdjModify = _HSLHueAdjModifyList.Find(x => x.enumType == HSLHueAdjModifyValue.HueMaster);
                    HSLHueMaster = 0;
                    HSLHueRed = new decimal(0.0);
                    HSLHueGreen = new decimal(0.0);
                    HSLHueBlue = new decimal(0.0);
                    HSLHueCyan = new decimal(0.0);
                    HSLHueMagenta = new decimal(0.0);
                    HSLHueYellow = new decimal(0.0);
                    HSLSaturation = new decimal(0.0);
                    HSLLightness = new decimal(0.0);
                    HSLContrast = new decimal(0.0);
                }
                else if (_ColorAdjustment.enumType == ColorAdjustmentValue.RGB)
                {
                    RGBRedLevel = new decimal(0.0);
                    RGBGreenLevel = new decimal(0.0);
                    RGBBlueLevel = new decimal(0.0);
                }
            }
        }

        /// <summary>
        /// Only re-derives the option from the current Color mode and values.
        /// </summary>
        protected void SetColorAdjustmentMonochromeOption()
        {
            UpdateColorAdjustmentOption();
        }

        /// <summary>
        /// Zeroes both monochrome values through their setters, which skip a zero outside the
        /// allowed range. The mode check makes this a no-op when no mode has been set.
        /// </summary>
        protected void ResetColorAdjustmentMonochromeOptions()
        {
            if ( _ColorAdjustment != null )
            {
                MonochromeBrightness = 0;
                MonochromeContrast = 0;
            }
        }

        #region ViewModel property accessor routine
        /// <summary>
        /// Applies the option that was just stored in _ColorAdjustmentOption, in three steps.
        /// First, when the mode is RGB or HSL and the option is a custom slot, the current values
        /// are saved into the slot of the still-unchanged ColorAdjustmentID. Next, the option sets
        /// the mode (None, Monochrome) or the ID (1 to 3). Last, a slot option loads that slot's
        /// values, or sets HSL with defaults when no slot is usable. Example: in HSL on slot 1,
        /// picking Custom2 saves into index 0, sets ID 2 and loads index 1.
        /// </summary>
        protected void UpdateColorAdjustmentProperties(ColorAdjustmentOptionValue colorAdjustmentOption)
        {
            if (_ColorAdjustment != null)
            {
                if ((_ColorAdjustment.enumType == ColorAdjustmentValue.RGB) || (_ColorAdjustment.enumType == ColorAdjustmentValue.HSL))
                {
                    if ((_ColorAdjustmentOption.enumType != ColorAdjustmentOptionValue.ColorAdjOptionNone) && (_ColorAdjustmentOption.enumType != ColorAdjustmentOptionValue.ColorAdjOptionMonochromeEdit))
                    {
                        UpdateCustomColorList();
                    }
                }
            }

            switch (_ColorAdjustmentOption.enumType)
            {
                // None switches the mode and leaves ColorAdjustmentID unchanged.
                case ColorAdjustmentOptionValue.ColorAdjOptionNone:
                    {
                        ColorAdjustment = ColorAdjustmentList.Find(x => x.enumType == ColorAdjustmentValue.None);
                        break;
                    }
                case ColorAdjustmentOptionValue.ColorAdjOptionColorCustom1:
                    {
                        // The ID setter checks the capability range. A slot number outside that
                        // range is ignored, and the slot loaded below is then the old one. The ID
                        // is set before loading, so the loading setters mirror into the new slot.
                        ColorAdjustmentID = (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom1;
                        break;
                    }
                case ColorAdjustmentOptionValue.ColorAdjOptionColorCustom2:
                    {
                        ColorAdjustmentID = (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom2;
                        break;
                    }
                case ColorAdjustmentOptionValue.ColorAdjOptionColorCustom3:
                    {
                        ColorAdjustmentID = (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom3;
                        break;
                    }
                // MonochromeEdit switches the mode only. Brightness and contrast keep their
                // values.
                case ColorAdjustmentOptionValue.ColorAdjOptionMonochromeEdit:
                    {
                        ColorAdjustment = ColorAdjustmentList.Find(x => x.enumType == ColorAdjustmentValue.Monochrome);
                        break;
                    }
                default:
                    break;
            }

            // Loading needs a current mode. With none set, a slot option only changes the ID.
            if ((_ColorAdjustment != null) && (_ColorAdjustmentOption.enumType != ColorAdjustmentOptionValue.ColorAdjOptionNone) && (_ColorAdjustmentOption.enumType != ColorAdjustmentOptionValue.ColorAdjOptionMonochromeEdit))
            {
                if ((_CustomColorList != null) && (ColorAdjustmentID > 0) && (ColorAdjustmentID <= 3))
                {
                    int customID = ColorAdjustmentID - 1;

                    ColorAdjustment = ColorAdjustmentList.Find(x => x.enumType == _CustomColorList[customID].ColorAdjustment);

                    // A stored slot can deserialize to any mode, so any mode other than RGB or HSL
                    // is replaced by HSL.
                    if ( ( ColorAdjustment.enumType != ColorAdjustmentValue.RGB ) && ( ColorAdjustment.enumType != ColorAdjustmentValue.HSL ) )
                    {
                        ColorAdjustment = ColorAdjustmentList.Find(x => x.enumType == ColorAdjustmentValue.HSL);
                    }

                    HSLHueAdjModify = HSLHueAdjModifyList.Find(x => x.enumType == _CustomColorList[customID].HSLHueAdjModify);

                    // Every value is loaded, RGB and HSL alike, so the slot's inactive-mode values
                    // also become current.
                    PreviewImageIndex = _CustomColorList[customID].PreviewImageIndex;
                    HSLHueMaster = _CustomColorList[customID].HSLHueMaster;
                    HSLHueRed = _CustomColorList[customID].HSLHueRed;
                    HSLHueGreen = _CustomColorList[customID].HSLHueGreen;
                    HSLHueBlue = _CustomColorList[customID].HSLHueBlue;
                    HSLHueCyan = _CustomColorList[customID].HSLHueCyan;
                    HSLHueMagenta = _CustomColorList[customID].HSLHueMagenta;
                    HSLHueYellow = _CustomColorList[customID].HSLHueYellow;
                    HSLSaturation = _CustomColorList[customID].HSLSaturation;
                    HSLLightness = _CustomColorList[customID].HSLLightness;
                    HSLContrast = _CustomColorList[customID].HSLContrast;
                    RGBRedLevel = _CustomColorList[customID].RGBRedLevel;
                    RGBGreenLevel = _CustomColorList[customID].RGBGreenLevel;
                    RGBBlueLevel = _CustomColorList[customID].RGBBlueLevel;
                }
                else
                {
                    // Without a usable slot, because the list is null or the ID is outside 1 to 3,
                    // the method falls back to HSL with every value reset.
                    ColorAdjustment = ColorAdjustmentList.Find(x => x.enumType == ColorAdjustmentValue.HSL);
                    ResetAllColorAdjustmentColorOptions();
                }
            }
        }

        /// <summary>
        /// The command properties are assigned once in the constructor, and their private setters
        /// keep other code from replacing them.
        /// </summary>
        public ICommand ResetColorAdjustmentMonochromeOptionsCommand
        {
            get;
            private set;
        }
        public ICommand SetColorAdjustmentMonochromeOptionCommand
        {
            get;
            private set;
        }
        public ICommand SaveColorAdjustmentColorOptionsCommand
        {
            get;
            private set;
        }
        public ICommand CancelColorAdjustmentColorOptionsCommand
        {
            get;
            private set;
        }
        public ICommand ResetColorAdjustmentColorOptionsCommand
        {
            get;
            private set;
        }
        public ICommand IteratePreviewimageIndexCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Set to true by a Color feature notification and back to false whenever a non-null option
        /// is assigned. It stays true only while the option hasn't changed since the last Color
        /// mode switch.
        /// </summary>
        public bool bColorModeSwitched {get; set;}
        #endregion

        #region ViewModel Data Exposure Members

        /// <summary>
        /// Also announces FVMIsEnabled, since each assignment in this class sets this flag to the
        /// inverse of FVMIsEnabled.
        /// </summary>
        public bool IsAdjustmentConstraint
        {
            get
            {
                return _IsAdjustmentConstraint;
            }
            set
            {
                if (value != _IsAdjustmentConstraint)
                {
                    _IsAdjustmentConstraint = value;
                    NotifyPropertyChange(IsAdjustmentConstraintProperty); 
                    NotifyPropertyChange(FVMIsEnabledProperty);
                }
            }
        }

        /// <summary>
        /// Computed on every read from the Color view model. It is true only in Color mode, and
        /// false when the container, the Color entry or its view model is missing. Having no
        /// backing field, it is announced by hand after Color-related changes.
        /// </summary>
        public bool IsColor
        {
            get
            {
                if (viewModelContainer != null && viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.Color))
                {
                    var colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                    if (colorViewModel != null)
                    {
                        if (colorViewModel.Color.enumType == ColorViewModel.ColorValue.Color)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the same lookup as IsColor and is true only in Monochrome mode. In TwoColor mode
        /// both flags are false.
        /// </summary>
        public bool IsMonochrome
        {
            get
            {
                if (viewModelContainer != null && viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.Color))
                {
                    var colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                    if (colorViewModel != null)
                    {
                        if (colorViewModel.Color.enumType == ColorViewModel.ColorValue.Monochrome)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Setting null while an option exists keeps the old option but still raises the
        /// notifications and refreshes the summary row. A different non-null option marks the
        /// feature modified, clears bColorModeSwitched and is stored before
        /// UpdateColorAdjustmentProperties runs, because that method reads the field.
        /// </summary>
        public FListElement<ColorAdjustmentOptionValue> ColorAdjustmentOption
        {
            get
            {
                return _ColorAdjustmentOption;
            }
            set
            {
                if (value != _ColorAdjustmentOption)
                {
                    if (value != null)
                    {
                        IsModified = true; 
                        bColorModeSwitched = false;
                        _ColorAdjustmentOption = value;
                        UpdateColorAdjustmentProperties(_ColorAdjustmentOption.enumType);
                    }

                    // The notifications and the summary refresh run for any differing value, null
                    // included.
                    NotifyPropertyChange(ColorAdjustmentOptionProperty);
                    NotifyPropertyChange(ColorAdjustmentMonochromeOptionProperty);
                    NotifyPropertyChange(ColorAdjustmentColorOptionProperty);
                    NotifyPropertyChange(IsColorAdjustmentMonochromeCustomizableProperty);
                    NotifyPropertyChange(IsColorAdjustmentColorCustomizableProperty);
                    UpdateSummaryTree();
                }
            }
        }

        public FListElement<ColorAdjustmentOptionValue> ColorAdjustmentMonochromeOption
        {
            get
            {
                // Returns the current option only when it belongs to the monochrome list, and
                // otherwise that list's first element, None. With Custom2 selected in Color mode,
                // a monochrome view shows None while the real option stays Custom2. The setter
                // forwards to ColorAdjustmentOption with all its side effects.
                if (_ColorAdjustmentMonochromeOptionList.Contains(ColorAdjustmentOption))
                {
                    return ColorAdjustmentOption;
                }
                return _ColorAdjustmentMonochromeOptionList.FirstOrDefault();
            }
            set
            {
                if (value != ColorAdjustmentOption)
                {
                    ColorAdjustmentOption = value;
                }
            }
        }

        public bool IsColorAdjustmentMonochromeCustomizable
        {
            get
            {
                // True only for MonochromeEdit, the single non-None entry in the monochrome list.
                if ((ColorAdjustmentMonochromeOption != null) && (ColorAdjustmentMonochromeOption.enumType != ColorAdjustmentOptionValue.ColorAdjOptionNone))
                {
                    return true;
                }
                return false;
            }
        }

        public FListElement<ColorAdjustmentOptionValue> ColorAdjustmentColorOption
        {
            get
            {
                // Uses the same fallback as the monochrome view, so an option outside the color
                // list, such as MonochromeEdit, shows as None.
                if (_ColorAdjustmentColorOptionList.Contains(ColorAdjustmentOption))
                {
                    return ColorAdjustmentOption;
                }
                return _ColorAdjustmentColorOptionList.FirstOrDefault();
            }
            set
            {
                if (value != ColorAdjustmentOption)
                {
                    ColorAdjustmentOption = value;
                }
            }
        }

        public bool IsColorAdjustmentColorCustomizable
        {
            get
            {
                // True for Custom1, Custom2 or Custom3.
                if ((ColorAdjustmentColorOption != null) && (ColorAdjustmentColorOption.enumType != ColorAdjustmentOptionValue.ColorAdjOptionNone))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The value setters change the entries in place. Only replacing the whole list raises
        /// CustomColorListProperty.
        /// </summary>
        public List<ColorAdjustmentSettingSerializable> CustomColorList
        {
            get
            {
                return _CustomColorList;
            }
            protected set
            {
                if (value != _CustomColorList)
                {
                    _CustomColorList = value;
                    NotifyPropertyChange(CustomColorListProperty);
                }
            }
        }

        public List<FListElement<ColorAdjustmentOptionValue>> ColorAdjustmentOptionList
        {
            get
            {
                // Picks the option list by Color mode. Color gives None plus the three slots, and
                // Monochrome gives None and MonochromeEdit. Any other mode or a missing view model
                // gives null, which is why callers use ?. before Find.
                if (viewModelContainer != null && viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.Color))
                {
                    var colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                    if (colorViewModel != null)
                    {
                        if ( colorViewModel.Color.enumType == ColorViewModel.ColorValue.Color)
                        {
                            return _ColorAdjustmentColorOptionList;
                        }
                        else if (colorViewModel.Color.enumType == ColorViewModel.ColorValue.Monochrome)
                        {
                            return _ColorAdjustmentMonochromeOptionList;
                        }
                    }
                }
                return null;
            }
        }

        public List<FListElement<ColorAdjustmentOptionValue>> ColorAdjustmentOptionFilteredList
        {
            get
            {
                if (viewModelContainer != null && viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.Color))
                {
                    var colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                    if (colorViewModel != null)
                    {
                        // In Color mode None is dropped and only the three slots are offered.
                        // Monochrome returns the full two-entry list.
                        if (colorViewModel.Color.enumType == ColorViewModel.ColorValue.Color)
                        {
                            return _ColorAdjustmentColorOptionFilteredList;
                        }
                        else if (colorViewModel.Color.enumType == ColorViewModel.ColorValue.Monochrome)
                        {
                            return _ColorAdjustmentMonochromeOptionList;
                        }
                    }
                }
                return null;
            }
        }

        public List<FListElement<ColorAdjustmentOptionValue>> ColorAdjustmentMonochromeOptionList
        {
            get
            {
                return _ColorAdjustmentMonochromeOptionList;
            }
        }

        public List<FListElement<ColorAdjustmentOptionValue>> ColorAdjustmentColorOptionList
        {
            get
            {
                return _ColorAdjustmentColorOptionList;
            }
        }

        public FListElement<HSLHueAdjModifyValue> HSLHueAdjModify
        {
            get
            {
                return _HSLHueAdjModify;
            }
            set
            {
                // Null is ignored. A real selection is applied through HandleValue and copied into
                // the current slot when ColorAdjustmentID is 1 to 3. Then the HSLHueSelected value
                // and range are announced so the slider switches to the new channel.
                if (value != null)
                {
                    HandleValue(ref _HSLHueAdjModify, ref _HSLHueAdjModifyList, HSLHueAdjModifyProperty, HSLHueAdjModifyListProperty, FVMValue.HSLHueAdjModify, value);

                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].HSLHueAdjModify = value.enumType;
                    }
                    NotifyPropertyChange(HSLHueSelectedProperty);
                    NotifyPropertyChange(HSLHueSelectedMinValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMaxValueProperty);
                }
            }
        }

        public List<FListElement<HSLHueAdjModifyValue>> HSLHueAdjModifyList
        {
            get
            {
                return _HSLHueAdjModifyList;
            }
            protected set
            {
                HandleList(ref _HSLHueAdjModify, ref _HSLHueAdjModifyList, HSLHueAdjModifyProperty, HSLHueAdjModifyListProperty, ref _IsModified, FVMValue.HSLHueAdjModify, value);
            }
        }

        public decimal HSLHueSelected
        {
            get
            {
                // Routes the shared slider to the field of the selected channel. The int master
                // hue is converted to decimal, and no selection yields 0.
                if (_HSLHueAdjModify != null)
                {
                    switch (_HSLHueAdjModify.enumType)
                    {
                        case HSLHueAdjModifyValue.HueMaster:
                            return (decimal)_HSLHueMaster;
                        case HSLHueAdjModifyValue.Red:
                            return _HSLHueRed;
                        case HSLHueAdjModifyValue.Yellow:
                            return _HSLHueYellow;
                        case HSLHueAdjModifyValue.Green:
                            return _HSLHueGreen;
                        case HSLHueAdjModifyValue.Cyan:
                            return _HSLHueCyan;
                        case HSLHueAdjModifyValue.Blue:
                            return _HSLHueBlue;
                        case HSLHueAdjModifyValue.Magenta:
                            return _HSLHueMagenta;
                        default:
                            break;
                    }
                }
                return new decimal(0.0);
            }
            set
            {
                if (_HSLHueAdjModify != null)
                {
                    switch (_HSLHueAdjModify.enumType)
                    {
                        case HSLHueAdjModifyValue.HueMaster:
                            // Convert.ToInt32 rounds a decimal to the nearest integer, with halves
                            // going to the even one, so 2.5 becomes 2 and 3.5 becomes 4. Only a
                            // changed master hue resets the six per-color hues to zero, each
                            // through its own setter.
                            int newValueInt32 = Convert.ToInt32(value);
                            if (newValueInt32 != HSLHueMaster)
                            {
                                HSLHueMaster = newValueInt32;
                                HSLHueRed = 0.0m;
                                HSLHueGreen = 0.0m;
                                HSLHueBlue = 0.0m;
                                HSLHueCyan = 0.0m;
                                HSLHueMagenta = 0.0m;
                                HSLHueYellow = 0.0m;
                            }
                            break;
                        case HSLHueAdjModifyValue.Red:
                            // Per-color values go through the matching setter, which drops values
                            // outside the range.
                            HSLHueRed = value;
                            break;
                        case HSLHueAdjModifyValue.Yellow:
                            HSLHueYellow = value;
                            break;
                        case HSLHueAdjModifyValue.Green:
                            HSLHueGreen = value;
                            break;
                        case HSLHueAdjModifyValue.Cyan:
                            HSLHueCyan = value;
                            break;
                        case HSLHueAdjModifyValue.Blue:
                            HSLHueBlue = value;
                            break;
                        case HSLHueAdjModifyValue.Magenta:
                            HSLHueMagenta = value;
                            break;
                        default:
                            break;
                    }
                }
                // Raised even when the setter above rejected the value, so the slider re-reads the
                // stored value.
                NotifyPropertyChange(HSLHueSelectedProperty);
            }
        }

        public decimal HSLHueSelectedMinValue
        {
            get
            {
                // Uses the same channel routing as HSLHueSelected to give the lower bound of the
                // selected channel, or 0 when no channel is selected; HSLHueSelectedMaxValue does
                // the same for the upper bound.
                if (_HSLHueAdjModify != null)
                {
                    switch (_HSLHueAdjModify.enumType)
                    {
                        case HSLHueAdjModifyValue.HueMaster:
                            return (decimal)_HSLHueMasterMinValue;
                        case HSLHueAdjModifyValue.Red:
                            return _HSLHueRedMinValue;
                        case HSLHueAdjModifyValue.Yellow:
                            return _HSLHueYellowMinValue;
                        case HSLHueAdjModifyValue.Green:
                            return _HSLHueGreenMinValue;
                        case HSLHueAdjModifyValue.Cyan:
                            return _HSLHueCyanMinValue;
                        case HSLHueAdjModifyValue.Blue:
                            return _HSLHueBlueMinValue;
                        case HSLHueAdjModifyValue.Magenta:
                            return _HSLHueMagentaMinValue;
                        default:
                            break;
                    }
                }
                return new decimal(0.0);
            }
        }

        public decimal HSLHueSelectedMaxValue
        {
            get
            {
                if (_HSLHueAdjModify != null)
                {
                    switch (_HSLHueAdjModify.enumType)
                    {
                        case HSLHueAdjModifyValue.HueMaster:
                            return (decimal)_HSLHueMasterMaxValue;
                        case HSLHueAdjModifyValue.Red:
                            return _HSLHueRedMaxValue;
                        case HSLHueAdjModifyValue.Yellow:
                            return _HSLHueYellowMaxValue;
                        case HSLHueAdjModifyValue.Green:
                            return _HSLHueGreenMaxValue;
                        case HSLHueAdjModifyValue.Cyan:
                            return _HSLHueCyanMaxValue;
                        case HSLHueAdjModifyValue.Blue:
                            return _HSLHueBlueMaxValue;
                        case HSLHueAdjModifyValue.Magenta:
                            return _HSLHueMagentaMaxValue;
                        default:
                            break;
                    }
                }
                return new decimal(0.0);
            }
        }

        public ColorAdjustmentValue ColorAdjustmentEnum
        {
            get
            {
                // Reads None when no mode element is set.
                if (_ColorAdjustment != null)
                {
                    return _ColorAdjustment.enumType;
                }
                return ColorAdjustmentValue.None;
            }
            set
            {
                // Find yields null when the capabilities don't offer that mode, and the
                // ColorAdjustment setter ignores null, so the mode stays. ColorAdjustmentEnum is
                // announced either way.
                if (value != ColorAdjustmentEnum)
                {
                    ColorAdjustment = ColorAdjustmentList.Find(x => x.enumType == value);
                    NotifyPropertyChange(ColorAdjustmentEnumProperty);
                }
            }
        }

        public FListElement<ColorAdjustmentValue> ColorAdjustment
        {
            get
            {
                return _ColorAdjustment;
            }
            set
            {
                // Null is ignored. Only RGB and HSL are copied into the current slot, so picking
                // None or Monochrome leaves the slot's last color mode intact.
                if (value != null)
                {
                    HandleValue(ref _ColorAdjustment, ref _ColorAdjustmentList, ColorAdjustmentProperty, ColorAdjustmentListProperty, FVMValue.ColorAdjustment, value);

                    if ((value.enumType == ColorAdjustmentValue.RGB) || (value.enumType == ColorAdjustmentValue.HSL))
                    {
                        if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                        {
                            int customID = _ColorAdjustmentID - 1;
                            _CustomColorList[customID].ColorAdjustment = value.enumType;
                        }
                    }
                    // Announced on every non-null assignment.
                    NotifyPropertyChange(ColorAdjustmentEnumProperty);
                }
            }
        }

        public List<FListElement<ColorAdjustmentValue>> ColorAdjustmentList
        {
            get
            {
                return _ColorAdjustmentList;
            }
            protected set
            {
                HandleList(ref _ColorAdjustment, ref _ColorAdjustmentList, ColorAdjustmentProperty, ColorAdjustmentListProperty, ref _IsModified, FVMValue.ColorAdjustment, value);
            }
        }

        public List<FListElement<ColorAdjustmentValue>> ColorAdjustmentColorFilteredList
        {
            get
            {
                return _ColorAdjustmentColorFilteredList;
            }
            protected set
            {
                // Uses the same _ColorAdjustment selection as ColorAdjustmentList.
                HandleList(ref _ColorAdjustment, ref _ColorAdjustmentColorFilteredList, ColorAdjustmentProperty, ColorAdjustmentColorFilteredListProperty, ref _IsModified, FVMValue.ColorAdjustment, value);
            }
        }

        public int MonochromeBrightness
        {
            get
            {
                return _MonochromeBrightness;
            }
            set
            {
                // Accepts only a changed value inside the capability range: with a range of -5 to
                // 5, setting 7 is ignored. Unlike the color values, the monochrome values aren't
                // mirrored into a slot.
                if ((value != _MonochromeBrightness) && (value >= _MonochromeBrightnessMinValue) && (value <= _MonochromeBrightnessMaxValue))
                {
                    IsModified = true;
                    _MonochromeBrightness = value;
                    NotifyPropertyChange(MonochromeBrightnessProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.MonochromeBrightness, _MonochromeBrightness);
                }
            }
        }

        public int MonochromeBrightnessMinValue
        {
            get
            {
                return _MonochromeBrightnessMinValue;
            }
            private set
            {
                // The range fields are filled by reference during initialization, not through
                // these private setters.
                if (value != _MonochromeBrightnessMinValue)
                {
                    _MonochromeBrightnessMinValue = value;
                    NotifyPropertyChange(MonochromeBrightnessMinValueProperty);
                }
            }
        }

        public int MonochromeBrightnessMaxValue
        {
            get
            {
                return _MonochromeBrightnessMaxValue;
            }
            private set
            {
                if (value != _MonochromeBrightnessMaxValue)
                {
                    _MonochromeBrightnessMaxValue = value;
                    NotifyPropertyChange(MonochromeBrightnessMaxValueProperty);
                }
            }
        }

        public int MonochromeContrast
        {
            get
            {
                return _MonochromeContrast;
            }
            set
            {
                if ((value != _MonochromeContrast) && (value >= _MonochromeContrastMinValue) && (value <= _MonochromeContrastMaxValue))
                {
                    IsModified = true;
                    _MonochromeContrast = value;
                    NotifyPropertyChange(MonochromeContrastProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.MonochromeContrast, _MonochromeContrast);
                }
            }
        }

        public int MonochromeContrastMinValue
        {
            get
            {
                return _MonochromeContrastMinValue;
            }
            private set
            {
                if (value != _MonochromeContrastMinValue)
                {
                    _MonochromeContrastMinValue = value;
                    NotifyPropertyChange(MonochromeContrastMinValueProperty);
                }
            }
        }

        public int MonochromeContrastMaxValue
        {
            get
            {
                return _MonochromeContrastMaxValue;
            }
            private set
            {
                if (value != _MonochromeContrastMaxValue)
                {
                    _MonochromeContrastMaxValue = value;
                    NotifyPropertyChange(MonochromeContrastMaxValueProperty);
                }
            }
        }

        public int ColorAdjustmentID
        {
            get
            {
                return _ColorAdjustmentID;
            }
            set
            {
                // Range-checked like the other values. Changing the ID redirects the slot
                // mirroring in every RGB, HSL, hue-channel and preview setter to the new slot. It
                // doesn't load that slot's values.
                if ((value != _ColorAdjustmentID) && (value >= _ColorAdjustmentIDMinValue) && (value <= _ColorAdjustmentIDMaxValue))
                {
                    IsModified = true;
                    _ColorAdjustmentID = value;
                    NotifyPropertyChange(ColorAdjustmentIDProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.ColorAdjustmentID, _ColorAdjustmentID);
                }
            }
        }

        public int ColorAdjustmentIDMinValue
        {
            get
            {
                return _ColorAdjustmentIDMinValue;
            }
            private set
            {
                if (value != _ColorAdjustmentIDMinValue)
                {
                    _ColorAdjustmentIDMinValue = value;
                    NotifyPropertyChange(ColorAdjustmentIDMinValueProperty);
                }
            }
        }

        public int ColorAdjustmentIDMaxValue
        {
            get
            {
                return _ColorAdjustmentIDMaxValue;
            }
            private set
            {
                if (value != _ColorAdjustmentIDMaxValue)
                {
                    _ColorAdjustmentIDMaxValue = value;
                    NotifyPropertyChange(ColorAdjustmentIDMaxValueProperty);
                }
            }
        }

        public int PreviewImageIndex
        {
            get
            {
                return _PreviewImageIndex;
            }
            set
            {
                // Unlike the numeric values, the index has no range check, doesn't set IsModified
                // and sends no feature notification. It is only mirrored into the current slot and
                // announced.
                if (value != _PreviewImageIndex)
                {
                    _PreviewImageIndex = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].PreviewImageIndex = value;
                    }
                    NotifyPropertyChange(PreviewImageIndexProperty);
                }
            }
        }

        public decimal RGBRedLevel
        {
            get
            {
                return _RGBRedLevel;
            }
            set
            {
                // Accepted values are copied into _CustomColorList[ColorAdjustmentID - 1] when the
                // ID is 1 to 3. For example, ID 3 writes index 2, while with ID 0 the change stays
                // in the view model only.
                if ((value != _RGBRedLevel) && (value >= _RGBRedLevelMinValue) && (value <= _RGBRedLevelMaxValue))
                {
                    IsModified = true;
                    _RGBRedLevel = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].RGBRedLevel = value;
                    }
                    NotifyPropertyChange(RGBRedLevelProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.RGBRedLevel, _RGBRedLevel);
                }
            }
        }

        public decimal RGBRedLevelMinValue
        {
            get
            {
                return _RGBRedLevelMinValue;
            }
            private set
            {
                if (value != _RGBRedLevelMinValue)
                {
                    _RGBRedLevelMinValue = value;
                    NotifyPropertyChange(RGBRedLevelMinValueProperty);
                }
            }
        }

        public decimal RGBRedLevelMaxValue
        {
            get
            {
                return _RGBRedLevelMaxValue;
            }
            private set
            {
                if (value != _RGBRedLevelMaxValue)
                {
                    _RGBRedLevelMaxValue = value;
                    NotifyPropertyChange(RGBRedLevelMaxValueProperty);
                }
            }
        }

        public decimal RGBGreenLevel
        {
            get
            {
                return _RGBGreenLevel;
            }
            set
            {
                if ((value != _RGBGreenLevel) && (value >= _RGBGreenLevelMinValue) && (value <= _RGBGreenLevelMaxValue))
                {
                    IsModified = true;
                    _RGBGreenLevel = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].RGBGreenLevel = value;
                    }
                    NotifyPropertyChange(RGBGreenLevelProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.RGBGreenLevel, _RGBGreenLevel);
                }
            }
        }

        public decimal RGBGreenLevelMinValue
        {
            get
            {
                return _RGBGreenLevelMinValue;
            }
            private set
            {
                if (value != _RGBGreenLevelMinValue)
                {
                    _RGBGreenLevelMinValue = value;
                    NotifyPropertyChange(RGBGreenLevelMinValueProperty);
                }
            }
        }

        public decimal RGBGreenLevelMaxValue
        {
            get
            {
                return _RGBGreenLevelMaxValue;
            }
            private set
            {
                if (value != _RGBGreenLevelMaxValue)
                {
                    _RGBGreenLevelMaxValue = value;
                    NotifyPropertyChange(RGBGreenLevelMaxValueProperty);
                }
            }
        }

        public decimal RGBBlueLevel
        {
            get
            {
                return _RGBBlueLevel;
            }
            set
            {
                if ((value != _RGBBlueLevel) && (value >= _RGBBlueLevelMinValue) && (value <= _RGBBlueLevelMaxValue))
                {
                    IsModified = true;
                    _RGBBlueLevel = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].RGBBlueLevel = value;
                    }
                    NotifyPropertyChange(RGBBlueLevelProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.RGBBlueLevel, _RGBBlueLevel);
                }
            }
        }

        public decimal RGBBlueLevelMinValue
        {
            get
            {
                return _RGBBlueLevelMinValue;
            }
            private set
            {
                if (value != _RGBBlueLevelMinValue)
                {
                    _RGBBlueLevelMinValue = value;
                    NotifyPropertyChange(RGBBlueLevelMinValueProperty);
                }
            }
        }

        public decimal RGBBlueLevelMaxValue
        {
            get
            {
                return _RGBBlueLevelMaxValue;
            }
            private set
            {
                if (value != _RGBBlueLevelMaxValue)
                {
                    _RGBBlueLevelMaxValue = value;
                    NotifyPropertyChange(RGBBlueLevelMaxValueProperty);
                }
            }
        }

        public int HSLHueMaster
        {
            get
            {
                return _HSLHueMaster;
            }
            set
            {
                // The master hue also announces HSLHueSelected, so the shared slider updates when
                // HueMaster is the selected channel.
                if ((value != _HSLHueMaster) && (value >= _HSLHueMasterMinValue) && (value <= _HSLHueMasterMaxValue))
                {
                    IsModified = true;
                    _HSLHueMaster = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].HSLHueMaster = value;
                    }
                    NotifyPropertyChange(HSLHueMasterProperty);
                    NotifyPropertyChange(HSLHueSelectedProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.HSLHueMaster, _HSLHueMaster);
                }
            }
        }

        public int HSLHueMasterMinValue
        {
            get
            {
                return _HSLHueMasterMinValue;
            }
            private set
            {
                // Range changes also announce the bounds of the selected channel.
                if (value != _HSLHueMasterMinValue)
                {
                    _HSLHueMasterMinValue = value;
                    NotifyPropertyChange(HSLHueMasterMinValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMinValueProperty);
                }
            }
        }

        public int HSLHueMasterMaxValue
        {
            get
            {
                return _HSLHueMasterMaxValue;
            }
            private set
            {
                if (value != _HSLHueMasterMaxValue)
                {
                    _HSLHueMasterMaxValue = value;
                    NotifyPropertyChange(HSLHueMasterMaxValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMaxValueProperty);
                }
            }
        }

        public decimal HSLHueRed
        {
            get
            {
                return _HSLHueRed;
            }
            set
            {
                // Each per-color hue follows the same pattern as the master hue, including the
                // HSLHueSelected announcement. HSLHueSelected's setter reaches this setter when
                // Red is the selected channel.
                if ((value != _HSLHueRed) && (value >= _HSLHueRedMinValue) && (value <= _HSLHueRedMaxValue))
                {
                    IsModified = true;
                    _HSLHueRed = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].HSLHueRed = value;
                    }
                    NotifyPropertyChange(HSLHueRedProperty);
                    NotifyPropertyChange(HSLHueSelectedProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.HSLHueRed, _HSLHueRed);
                }
            }
        }

        public decimal HSLHueRedMinValue
        {
            get
            {
                return _HSLHueRedMinValue;
            }
            private set
            {
                if (value != _HSLHueRedMinValue)
                {
                    _HSLHueRedMinValue = value;
                    NotifyPropertyChange(HSLHueRedMinValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMinValueProperty);
                }
            }
        }

        public decimal HSLHueRedMaxValue
        {
            get
            {
                return _HSLHueRedMaxValue;
            }
            private set
            {
                if (value != _HSLHueRedMaxValue)
                {
                    _HSLHueRedMaxValue = value;
                    NotifyPropertyChange(HSLHueRedMaxValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMaxValueProperty);
                }
            }
        }

        public decimal HSLHueGreen
        {
            get
            {
                return _HSLHueGreen;
            }
            set
            {
                if ((value != _HSLHueGreen) && (value >= _HSLHueGreenMinValue) && (value <= _HSLHueGreenMaxValue))
                {
                    IsModified = true;
                    _HSLHueGreen = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].HSLHueGreen = value;
                    }
                    NotifyPropertyChange(HSLHueGreenProperty);
                    NotifyPropertyChange(HSLHueSelectedProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.HSLHueGreen, _HSLHueGreen);
                }
            }
        }

        public decimal HSLHueGreenMinValue
        {
            get
            {
                return _HSLHueGreenMinValue;
            }
            private set
            {
                if (value != _HSLHueGreenMinValue)
                {
                    _HSLHueGreenMinValue = value;
                    NotifyPropertyChange(HSLHueGreenMinValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMinValueProperty);
                }
            }
        }

        public decimal HSLHueGreenMaxValue
        {
            get
            {
                return _HSLHueGreenMaxValue;
            }
            private set
            {
                if (value != _HSLHueGreenMaxValue)
                {
                    _HSLHueGreenMaxValue = value;
                    NotifyPropertyChange(HSLHueGreenMaxValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMaxValueProperty);
                }
            }
        }

        public decimal HSLHueBlue
        {
            get
            {
                return _HSLHueBlue;
            }
            set
            {
                if ((value != _HSLHueBlue) && (value >= _HSLHueBlueMinValue) && (value <= _HSLHueBlueMaxValue))
                {
                    IsModified = true;
                    _HSLHueBlue = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].HSLHueBlue = value;
                    }
                    NotifyPropertyChange(HSLHueBlueProperty);
                    NotifyPropertyChange(HSLHueSelectedProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.HSLHueBlue, _HSLHueBlue);
                }
            }
        }

        public decimal HSLHueBlueMinValue
        {
            get
            {
                return _HSLHueBlueMinValue;
            }
            private set
            {
                if (value != _HSLHueBlueMinValue)
                {
                    _HSLHueBlueMinValue = value;
                    NotifyPropertyChange(HSLHueBlueMinValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMinValueProperty);
                }
            }
        }

        public decimal HSLHueBlueMaxValue
        {
            get
            {
                return _HSLHueBlueMaxValue;
            }
            private set
            {
                if (value != _HSLHueBlueMaxValue)
                {
                    _HSLHueBlueMaxValue = value;
                    NotifyPropertyChange(HSLHueBlueMaxValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMaxValueProperty);
                }
            }
        }

        public decimal HSLHueCyan
        {
            get
            {
                return _HSLHueCyan;
            }
            set
            {
                if ((value != _HSLHueCyan) && (value >= _HSLHueCyanMinValue) && (value <= _HSLHueCyanMaxValue))
                {
                    IsModified = true;
                    _HSLHueCyan = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].HSLHueCyan = value;
                    }
                    NotifyPropertyChange(HSLHueCyanProperty);
                    NotifyPropertyChange(HSLHueSelectedProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.HSLHueCyan, _HSLHueCyan);
                }
            }
        }

        public decimal HSLHueCyanMinValue
        {
            get
            {
                return _HSLHueCyanMinValue;
            }
            private set
            {
                if (value != _HSLHueCyanMinValue)
                {
                    _HSLHueCyanMinValue = value;
                    NotifyPropertyChange(HSLHueCyanMinValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMinValueProperty);
                }
            }
        }

        public decimal HSLHueCyanMaxValue
        {
            get
            {
                return _HSLHueCyanMaxValue;
            }
            private set
            {
                if (value != _HSLHueCyanMaxValue)
                {
                    _HSLHueCyanMaxValue = value;
                    NotifyPropertyChange(HSLHueCyanMaxValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMaxValueProperty);
                }
            }
        }

        public decimal HSLHueMagenta
        {
            get
            {
                return _HSLHueMagenta;
            }
            set
            {
                if ((value != _HSLHueMagenta) && (value >= _HSLHueMagentaMinValue) && (value <= _HSLHueMagentaMaxValue))
                {
                    IsModified = true;
                    _HSLHueMagenta = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].HSLHueMagenta = value;
                    }
                    NotifyPropertyChange(HSLHueMagentaProperty);
                    NotifyPropertyChange(HSLHueSelectedProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.HSLHueMagenta, _HSLHueMagenta);
                }
            }
        }

        public decimal HSLHueMagentaMinValue
        {
            get
            {
                return _HSLHueMagentaMinValue;
            }
            private set
            {
                if (value != _HSLHueMagentaMinValue)
                {
                    _HSLHueMagentaMinValue = value;
                    NotifyPropertyChange(HSLHueMagentaMinValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMinValueProperty);
                }
            }
        }

        public decimal HSLHueMagentaMaxValue
        {
            get
            {
                return _HSLHueMagentaMaxValue;
            }
            private set
            {
                if (value != _HSLHueMagentaMaxValue)
                {
                    _HSLHueMagentaMaxValue = value;
                    NotifyPropertyChange(HSLHueMagentaMaxValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMaxValueProperty);
                }
            }
        }

        public decimal HSLHueYellow
        {
            get
            {
                return _HSLHueYellow;
            }
            set
            {
                if ((value != _HSLHueYellow) && (value >= _HSLHueYellowMinValue) && (value <= _HSLHueYellowMaxValue))
                {
                    IsModified = true;
                    _HSLHueYellow = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].HSLHueYellow = value;
                    }
                    NotifyPropertyChange(HSLHueYellowProperty);
                    NotifyPropertyChange(HSLHueSelectedProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.HSLHueYellow, _HSLHueYellow);
                }
            }
        }

        public decimal HSLHueYellowMinValue
        {
            get
            {
                return _HSLHueYellowMinValue;
            }
            private set
            {
                if (value != _HSLHueYellowMinValue)
                {
                    _HSLHueYellowMinValue = value;
                    NotifyPropertyChange(HSLHueYellowMinValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMinValueProperty);
                }
            }
        }

        public decimal HSLHueYellowMaxValue
        {
            get
            {
                return _HSLHueYellowMaxValue;
            }
            private set
            {
                if (value != _HSLHueYellowMaxValue)
                {
                    _HSLHueYellowMaxValue = value;
                    NotifyPropertyChange(HSLHueYellowMaxValueProperty);
                    NotifyPropertyChange(HSLHueSelectedMaxValueProperty);
                }
            }
        }

        public decimal HSLSaturation
        {
            get
            {
                return _HSLSaturation;
            }
            set
            {
                // Saturation, lightness and contrast aren't hue channels, so they don't announce
                // HSLHueSelected.
                if ((value != _HSLSaturation) && (value >= _HSLSaturationMinValue) && (value <= _HSLSaturationMaxValue))
                {
                    IsModified = true;
                    _HSLSaturation = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].HSLSaturation = value;
                    }
                    NotifyPropertyChange(HSLSaturationProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.HSLSaturation, _HSLSaturation);
                }
            }
        }

        public decimal HSLSaturationMinValue
        {
            get
            {
                return _HSLSaturationMinValue;
            }
            private set
            {
                if (value != _HSLSaturationMinValue)
                {
                    _HSLSaturationMinValue = value;
                    NotifyPropertyChange(HSLSaturationMinValueProperty);
                }
            }
        }

        public decimal HSLSaturationMaxValue
        {
            get
            {
                return _HSLSaturationMaxValue;
            }
            private set
            {
                if (value != _HSLSaturationMaxValue)
                {
                    _HSLSaturationMaxValue = value;
                    NotifyPropertyChange(HSLSaturationMaxValueProperty);
                }
            }
        }

        public decimal HSLLightness
        {
            get
            {
                return _HSLLightness;
            }
            set
            {
                if ((value != _HSLLightness) && (value >= _HSLLightnessMinValue) && (value <= _HSLLightnessMaxValue))
                {
                    IsModified = true;
                    _HSLLightness = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].HSLLightness = value;
                    }
                    NotifyPropertyChange(HSLLightnessProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.HSLLightness, _HSLLightness);
                }
            }
        }

        public decimal HSLLightnessMinValue
        {
            get
            {
                return _HSLLightnessMinValue;
            }
            private set
            {
                if (value != _HSLLightnessMinValue)
                {
                    _HSLLightnessMinValue = value;
                    NotifyPropertyChange(HSLLightnessMinValueProperty);
                }
            }
        }

        public decimal HSLLightnessMaxValue
        {
            get
            {
                return _HSLLightnessMaxValue;
            }
            private set
            {
                if (value != _HSLLightnessMaxValue)
                {
                    _HSLLightnessMaxValue = value;
                    NotifyPropertyChange(HSLLightnessMaxValueProperty);
                }
            }
        }

        public decimal HSLContrast
        {
            get
            {
                return _HSLContrast;
            }
            set
            {
                if ((value != _HSLContrast) && (value >= _HSLContrastMinValue) && (value <= _HSLContrastMaxValue))
                {
                    IsModified = true;
                    _HSLContrast = value;
                    int customID = _ColorAdjustmentID - 1;
                    if ((_ColorAdjustmentID > 0) && (_ColorAdjustmentID <= 3))
                    {
                        _CustomColorList[customID].HSLContrast = value;
                    }
                    NotifyPropertyChange(HSLContrastProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.HSLContrast, _HSLContrast);
                }
            }
        }

        public decimal HSLContrastMinValue
        {
            get
            {
                return _HSLContrastMinValue;
            }
            private set
            {
                if (value != _HSLContrastMinValue)
                {
                    _HSLContrastMinValue = value;
                    NotifyPropertyChange(HSLContrastMinValueProperty);
                }
            }
        }

        public decimal HSLContrastMaxValue
        {
            get
            {
                return _HSLContrastMaxValue;
            }
            private set
            {
                if (value != _HSLContrastMaxValue)
                {
                    _HSLContrastMaxValue = value;
                    NotifyPropertyChange(HSLContrastMaxValueProperty);
                }
            }
        }
        #endregion

        /// <summary>
        /// There are no defaults to prepare here, so this always reports success.
        /// </summary>
        public virtual ErrStatus InitializeDefaults()
        {
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Returns to None. When the option is null or any other value, the field is set to the
        /// None element of the color list, and UpdateColorAdjustmentProperties switches the mode to
        /// None, leaving the slot and numeric values alone. Everything is announced and the summary
        /// row refreshed even when None was already selected.
        /// </summary>
        public ErrStatus RestoreDefault()
        {
            if ((_ColorAdjustmentOption == null) || (_ColorAdjustmentOption.enumType != ColorAdjustmentOptionValue.ColorAdjOptionNone))
            {
                // Assigns the field directly rather than through ColorAdjustmentOption, so
                // IsModified isn't set and bColorModeSwitched isn't cleared. The option is then
                // applied by hand.
                _ColorAdjustmentOption = _ColorAdjustmentColorOptionList.Find(x => x.enumType == ColorAdjustmentOptionValue.ColorAdjOptionNone);
                UpdateColorAdjustmentProperties(_ColorAdjustmentOption.enumType);
            }
            NotifyPropertyChange(ColorAdjustmentProperty);
            NotifyPropertyChange(ColorAdjustmentOptionProperty);
            NotifyPropertyChange(ColorAdjustmentMonochromeOptionProperty);
            NotifyPropertyChange(ColorAdjustmentColorOptionProperty);
            NotifyPropertyChange(IsColorAdjustmentMonochromeCustomizableProperty);
            NotifyPropertyChange(IsColorAdjustmentColorCustomizableProperty);
            UpdateSummaryTree();

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            // Reports STATUS_NOT_NEEDED without touching the storage.
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Adds profile detail entries for stored settings that differ from the defaults.
        /// Monochrome adds a grayscale entry plus the stored brightness and contrast. RGB or HSL
        /// adds the slot option for a stored ID of 1 to 3, nothing for other IDs, and nothing at
        /// all on a printer that isn't a color printer. None adds nothing. A failed read of the
        /// mode, brightness, contrast or ID gives STATUS_NG.
        /// </summary>
        public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            if (HandleGetDiffFromDefaultFeatureType(out ColorAdjustmentValue colorAdjustment, _ColorAdjustmentList, ColorAdjustmentProperty, propertyStorage) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NG;
            }

            if (colorAdjustment == ColorAdjustmentValue.Monochrome)
            {
                // Both reads must succeed before any entry is added.
                if ((HandleGetDiffFromDefaultPropertyType(out int tmpMonochromeBrightness, MonochromeBrightnessProperty, propertyStorage) != ErrStatus.STATUS_OK) ||
                    (HandleGetDiffFromDefaultPropertyType(out int tmpMonochromeContrast, MonochromeContrastProperty, propertyStorage) != ErrStatus.STATUS_OK))
                {
                    return ErrStatus.STATUS_NG;
                }

                // The grayscale entry carries an empty string. The brightness and contrast entries
                // carry the stored values, not the current ones.
                profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.GrayscaleAdjustmentForProfile, ProfileDetailType.String, string.Empty);
                profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.BrightnessForProfile, ProfileDetailType.Int, tmpMonochromeBrightness);
                profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.ContrastForProfile, ProfileDetailType.Int, tmpMonochromeContrast);
            }
            else if (colorAdjustment == ColorAdjustmentValue.RGB || colorAdjustment == ColorAdjustmentValue.HSL)
            {
                ColorViewModel colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                // A missing Color view model counts as a color printer here, so the slot entry is
                // still added.
                if (colorViewModel != null && colorViewModel.IsColorPrinter == false)
                {
                    return ErrStatus.STATUS_OK;
                }

                if (HandleGetDiffFromDefaultPropertyType(out int colorAdjustmentId, ColorAdjustmentIDProperty, propertyStorage) != ErrStatus.STATUS_OK)
                {
                    return ErrStatus.STATUS_NG;
                }

                switch (colorAdjustmentId)
                {
                    case 1:
                        profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.ColorAdjustmentForProfile, ProfileDetailType.Enum, ColorAdjustmentOptionValue.ColorAdjOptionColorCustom1);
                        break;
                    case 2:
                        profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.ColorAdjustmentForProfile, ProfileDetailType.Enum, ColorAdjustmentOptionValue.ColorAdjOptionColorCustom2);
                        break;
                    case 3:
                        profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.ColorAdjustmentForProfile, ProfileDetailType.Enum, ColorAdjustmentOptionValue.ColorAdjOptionColorCustom3);
                        break;
                    default:
                        break;
                }
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// On import, drops a stored RGB or HSL mode when the current printer isn't a color
        /// printer, so that mode isn't part of the imported settings. With no stored mode, or with
        /// any other mode, storage is untouched and STATUS_OK is returned.
        /// </summary>
        public ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
        {
            if (!(propertyStorage.RestorePropertyFeatureType(ColorAdjustmentProperty) is FListElement<ColorAdjustmentValue> tmpColorAdjustment))
            {
                // The pattern match fails for a missing entry or one of another type, and then
                // nothing is changed.
                return ErrStatus.STATUS_OK;
            }

            ColorViewModel.GetColorFromStorage(propertyStorage, out ColorViewModel.ColorValue colorType);

            if (viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.Color))
            {
                if (viewModelContainer.GetFeatureViewModel(FeatureType.Color) is ColorViewModel colorViewModel && colorViewModel.IsColorPrinter == false)
                {
                    if (tmpColorAdjustment.enumType == ColorAdjustmentValue.RGB || tmpColorAdjustment.enumType == ColorAdjustmentValue.HSL)
                    {
                        propertyStorage.RemoveProperty(ColorAdjustmentProperty);
                    }
                }
            }

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Only CheckProfileData is handled, and only when obj[0] is a VMCPropertyStorage; other
        /// requests return STATUS_OK. An empty obj array throws IndexOutOfRangeException at obj[0].
        /// </summary>
        public ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj)
        {
            var status = ErrStatus.STATUS_OK;

            if (request == ProfileRequestType.CheckProfileData)
            {
                if (obj[0] is VMCPropertyStorage propertyStorage)
                {
                    status = ProcessCheckProfileData(propertyStorage);
                }
            }

            return status;
        }

        /// <summary>
        /// Returns STATUS_NG for a profile that selects one of the three custom color slots when
        /// the current printer isn't a color printer. Any other case passes, including a profile
        /// without a stored option.
        /// </summary>
        protected virtual ErrStatus ProcessCheckProfileData(VMCPropertyStorage propertyStorage)
        {
            ErrStatus status = ErrStatus.STATUS_OK;

            if (viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.Color))
            {
                ColorViewModel colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                if (colorViewModel != null && colorViewModel.IsColorPrinter == false)
                {
                    // A profile without a stored option passes, since the helper then reports
                    // STATUS_NG and the check is skipped.
                    if (GetColorAdjustmentOptionFromStorage(propertyStorage, out ColorAdjustmentOptionValue colorAdjOption) == ErrStatus.STATUS_OK)
                    {
                        if (colorAdjOption == ColorAdjustmentOptionValue.ColorAdjOptionColorCustom1 ||
                            colorAdjOption == ColorAdjustmentOptionValue.ColorAdjOptionColorCustom2 ||
                        colorAdjOption == ColorAdjustmentOptionValue.ColorAdjOptionColorCustom3)
                        {
                            status = ErrStatus.STATUS_NG;
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Returns STATUS_OK with the stored option. When the entry is missing or not an option
        /// element, it returns STATUS_NG with ColorAdjOptionNone.
        /// </summary>
        public static ErrStatus GetColorAdjustmentOptionFromStorage(VMCPropertyStorage propertyStorage, out ColorAdjustmentOptionValue colorAdjOption)
        {
            ErrStatus status = ErrStatus.STATUS_NG;
            colorAdjOption = ColorAdjustmentOptionValue.ColorAdjOptionNone;

            if (propertyStorage.RestoreProperty(ColorAdjustmentOptionProperty) is FListElement<ColorAdjustmentOptionValue> element)
            {
                colorAdjOption = element.enumType;
                status = ErrStatus.STATUS_OK;
            }

            return status;
        }

        /// <summary>
        /// Returns true at the first value in baseStorage that reads successfully and differs from
        /// the current value. It checks the mode, preview index, monochrome values, ID, RGB levels
        /// and HSL values in that order. A value that can't be read is skipped, and when nothing
        /// differs the result is false.
        /// </summary>
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            if ((HandleGetDiffFromDefaultFeatureType(out ColorAdjustmentValue tmpColorAdjustment, _ColorAdjustmentList, ColorAdjustmentProperty, baseStorage) == ErrStatus.STATUS_OK) && (ColorAdjustment.enumType != tmpColorAdjustment))
            {
                return true;
            }

            // The preview index counts as a difference too, though WriteToPrintTicket never writes
            // it.
            if ((HandleGetDiffFromDefaultPropertyType(out int tmpPreviewImageIndex, PreviewImageIndexProperty, baseStorage) == ErrStatus.STATUS_OK) && (PreviewImageIndex != tmpPreviewImageIndex))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out int tmpMonochromeBrightness, MonochromeBrightnessProperty, baseStorage) == ErrStatus.STATUS_OK) && (MonochromeBrightness != tmpMonochromeBrightness))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out int tmpMonochromeContrast, MonochromeContrastProperty, baseStorage) == ErrStatus.STATUS_OK) && (MonochromeContrast != tmpMonochromeContrast))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out int tmpColorAdjustmentID, ColorAdjustmentIDProperty, baseStorage) == ErrStatus.STATUS_OK) && (ColorAdjustmentID != tmpColorAdjustmentID))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpRGBRedLevel, RGBRedLevelProperty, baseStorage) == ErrStatus.STATUS_OK) && (RGBRedLevel != tmpRGBRedLevel))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpRGBGreenLevel, RGBGreenLevelProperty, baseStorage) == ErrStatus.STATUS_OK) && (RGBGreenLevel != tmpRGBGreenLevel))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpRGBBlueLevel, RGBBlueLevelProperty, baseStorage) == ErrStatus.STATUS_OK) && (RGBBlueLevel != tmpRGBBlueLevel))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out int tmpHSLHueMaster, HSLHueMasterProperty, baseStorage) == ErrStatus.STATUS_OK) && (HSLHueMaster != tmpHSLHueMaster))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpHSLHueRed, HSLHueRedProperty, baseStorage) == ErrStatus.STATUS_OK) && (HSLHueRed != tmpHSLHueRed))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpHSLHueGreen, HSLHueGreenProperty, baseStorage) == ErrStatus.STATUS_OK) && (HSLHueGreen != tmpHSLHueGreen))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpHSLHueBlue, HSLHueBlueProperty, baseStorage) == ErrStatus.STATUS_OK) && (HSLHueBlue != tmpHSLHueBlue))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpHSLHueCyan, HSLHueCyanProperty, baseStorage) == ErrStatus.STATUS_OK) && (HSLHueCyan != tmpHSLHueCyan))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpHSLHueMagenta, HSLHueMagentaProperty, baseStorage) == ErrStatus.STATUS_OK) && (HSLHueMagenta != tmpHSLHueMagenta))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpHSLHueYellow, HSLHueYellowProperty, baseStorage) == ErrStatus.STATUS_OK) && (HSLHueYellow != tmpHSLHueYellow))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpHSLSaturation, HSLSaturationProperty, baseStorage) == ErrStatus.STATUS_OK) && (HSLSaturation != tmpHSLSaturation))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpHSLLightness, HSLLightnessProperty, baseStorage) == ErrStatus.STATUS_OK) && (HSLLightness != tmpHSLLightness))
            {
                return true;
            }

            if ((HandleGetDiffFromDefaultPropertyType(out decimal tmpHSLContrast, HSLContrastProperty, baseStorage) == ErrStatus.STATUS_OK) && (HSLContrast != tmpHSLContrast))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Recomputes the summary label with the same rules as initialization and edits the
        /// existing row. This needs the SummaryTree view model to be present.
        /// </summary>
        private void UpdateSummaryTree()
        {
            var tmpViewModelContainer = viewModelContainer;
            var summaryTreeViewModel = tmpViewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;

            var colorReproductionViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.ColorReproduction) as ColorReproductionViewModel;
            var tmpColorReproductionEnumType = colorReproductionViewModel?.ColorReproduction?.enumType;

            var value = tmpColorReproductionEnumType == ColorReproductionViewModel.ColorReproductionValue.ChinaRed ? Resources.Off :
                    ColorAdjustmentEnum == ColorAdjustmentValue.None ? Resources.ColorAdjOptionNone :
                    ColorAdjustmentEnum == ColorAdjustmentValue.Monochrome ? Resources.Custom :
                    ColorAdjustmentID == (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom1 ? Resources.ColorAdjOptionColorCustom1 :
                    ColorAdjustmentID == (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom2 ? Resources.ColorAdjOptionColorCustom2 :
                    ColorAdjustmentID == (Int32)ColorAdjustmentOptionValue.ColorAdjOptionColorCustom3 ? Resources.ColorAdjOptionColorCustom3 :
                    Resources.ColorAdjOptionNone;
            // Edits the row through the ColorAdjustment key, so the row added during
            // initialization is the one changed.
            summaryTreeViewModel.EditItemInSummaryTree(Resources.ColorAdjustment, value);
            // The NameWithColon row is set to Off on every refresh, whatever the adjustment.
            summaryTreeViewModel.EditItemInSummaryTree(Resources.NameWithColon, Resources.Off);
        }

        #endregion
    }
}
