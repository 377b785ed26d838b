/*
 * Holds the two-color on/off switch and the chosen second color, each read from its own private
 * print schema feature, and ties them to the Color feature. Color is listed in the first
 * subscription priority, and FeatureChangeNotificationReceiver handles its changes.
 * FinalInitialization applies the color already selected before any notification arrives. Both
 * paths end in ProcessTwoColorFeatureChangeWithColor. Both features are required at
 * initialization. Writing, saving, restoring, profile defaults and tab reset handle the switch
 * first and then the mode.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
	/// <summary>
	/// Two-color printing (black and one color), PCL-XL only; it is a kind of color printing, so a monochrome job has it off.
	/// </summary>
	public class TwoColorViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
	{
		/// <summary>
		/// Member names are written as option names through ToString, so renaming one changes the
		/// ticket option.
		/// </summary>
		public enum TwoColorValue
		{
			Off,
			On
		};

		/// <summary>
		/// The mode name, e.g. Cyan, is the option written for JobTwoColorMode.
		/// </summary>
		public enum TwoColorModeValue
		{
			Red,
			Green,
			Blue,
			Cyan,
			Magenta,
			Yellow
		};

		public enum FVMValue
		{
			TwoColor,
			TwoColorMode
		};

		protected const string viewModelName = "TwoColorViewModel";

		/// <summary>
		/// Color is the only feature listed, and it is the one FeatureChangeNotificationReceiver
		/// acts on.
		/// </summary>
		protected static FeatureType[] featureTypeSubscriptionPriority1 = { FeatureType.Color };
		protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

		protected string[,] vmPTPCFeatureName = { { "JobTwoColor", UriString.kxPrivate } };
		/// <summary>
		/// The mode is a separate private feature with its own capabilities and ticket features,
		/// held in the fields below.
		/// </summary>
		protected string[,] vmPTPCModeFeatureName = { { "JobTwoColorMode", UriString.kxPrivate } };
		protected PSFeature featureFromCapMode;
		protected PSFeature featureFromTicketMode;
		protected string vmPTPCNameUsedMode;
		protected string vmPTPCUriUsedMode;

		#region TwoColor vars
		protected TwoColorValue _TwoColorDefault = TwoColorValue.Off;
		protected FListElement<TwoColorValue> _TwoColor;
		protected const string TwoColorProperty = "TwoColor";
		protected const string TwoColorBoolProperty = "TwoColorBool";
		protected List<FListElement<TwoColorValue>> _TwoColorList;
		protected const string TwoColorListProperty = "TwoColorList";

		/// <summary>
		/// Red is the mode default used by RestoreDefault, RestoreState and GetDiffFromDefault
		/// until ChangeDefaultSetting replaces it.
		/// </summary>
		protected TwoColorModeValue _TwoColorModeDefault = TwoColorModeValue.Red;
		protected FListElement<TwoColorModeValue> _TwoColorMode;
		protected const string TwoColorModeProperty = "TwoColorMode";
		protected List<FListElement<TwoColorModeValue>> _TwoColorModeList;
		protected const string TwoColorModeListProperty = "TwoColorModeList";
		#endregion

		public TwoColorViewModel() { }

		public TwoColorViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{
		}

		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			// If either lookup fails the view model is unavailable. The mode lookup is skipped
			// when the switch lookup already failed, because || short-circuits.
			if (GetPTPCFeatureProperties(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _TwoColor, out _TwoColorList) != ErrStatus.STATUS_OK ||
				GetPTPCFeatureProperties(null, null, vmPTPCModeFeatureName, ref vmPTPCNameUsedMode, ref vmPTPCUriUsedMode, ref featureFromCapMode, ref featureFromTicketMode, ref _TwoColorMode, out _TwoColorModeList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}
			// Only the mode appears in the summary, under Imaging; the on/off switch gets no
			// entry.
			AddToSummaryTree(Properties.Resources.TwoColorMode, TwoColorModeProperty, () => _TwoColorMode.displayName, Properties.Resources.Imaging);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus FinalInitialization()
		{
			// If the Color view model is missing or has nothing selected, two-color keeps its
			// state and enabled flag. The adjustment runs before base.FinalInitialization.
			ColorViewModel colorViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
			if (colorViewModel != null && colorViewModel.Color != null)
			{
				ProcessTwoColorFeatureChangeWithColor(colorViewModel.Color.enumType);
			}
			return base.FinalInitialization();
		}

		protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
		{
			// args[0] names the Color value that changed and args[1] holds the new ColorValue. Any
			// other notification is ignored and still returns STATUS_OK.
			if (featureType == FeatureType.Color && EnumUtil.Compare(args[0], ColorViewModel.FVMValue.Color))
			{
				ProcessTwoColorFeatureChangeWithColor(EnumUtil.Compare<ColorViewModel.ColorValue>(args[1]));
			}
			return ErrStatus.STATUS_OK;
		}

		/// <summary>
		/// Two-color needs color: a monochrome job turns it off and makes it read only.
		/// </summary>
		protected ErrStatus ProcessTwoColorFeatureChangeWithColor(ColorViewModel.ColorValue color)
		{
			if (color == ColorViewModel.ColorValue.Monochrome)
			{
				// Switched off before the control is disabled, so a monochrome job cannot keep
				// two-color on behind a read-only control.
				TwoColorBool = false;
				FVMIsEnabled = false;
			}
			else
			{
				// A non-monochrome color only re-enables the control; a switch turned off for
				// monochrome is not turned back on.
				FVMIsEnabled = true;
			}
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			// The mode is written only if the switch was written with STATUS_OK, and the first
			// failing status is returned.
			ErrStatus status = SetPTPCFeatureOption(UriString.psk, TwoColor.enumType.ToString(), featureFromCap, featureFromTicket);
			if (status == ErrStatus.STATUS_OK)
			{
				status = SetPTPCFeatureOption(UriString.kxPrivate, TwoColorMode.enumType.ToString(), featureFromCapMode, featureFromTicketMode);
			}
			return status;
		}

		#region Properties
		public FListElement<TwoColorValue> TwoColor
		{
			get
			{
				return _TwoColor;
			}
			set
			{
				// TwoColorBool is passed as a dependent name because it is computed from
				// _TwoColor.
				HandleValue(ref _TwoColor, ref _TwoColorList, TwoColorProperty, TwoColorListProperty, FVMValue.TwoColor, value, TwoColorBoolProperty);
			}
		}

		public List<FListElement<TwoColorValue>> TwoColorList
		{
			get
			{
				return _TwoColorList;
			}
		}

		public bool TwoColorBool
		{
			get
			{
				// False when nothing is selected.
				return _TwoColor != null && _TwoColor.enumType == TwoColorValue.On;
			}
			set
			{
				// Looks up the On or Off entry in _TwoColorList, so the list must have been built
				// by initialization before this setter runs.
				TwoColor = _TwoColorList.Find(x => x.enumType == (value ? TwoColorValue.On : TwoColorValue.Off));
			}
		}

		public FListElement<TwoColorModeValue> TwoColorMode
		{
			get
			{
				return _TwoColorMode;
			}
			set
			{
				HandleValue(ref _TwoColorMode, ref _TwoColorModeList, TwoColorModeProperty, TwoColorModeListProperty, FVMValue.TwoColorMode, value);
			}
		}

		public List<FListElement<TwoColorModeValue>> TwoColorModeList
		{
			get
			{
				return _TwoColorModeList;
			}
		}
		#endregion

		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			// The switch's save status is dropped; only the mode's status is returned.
			HandleSaveStateFeatureType(_TwoColor, _TwoColorList, TwoColorProperty, propertyStorage);
			return HandleSaveStateFeatureType(_TwoColorMode, _TwoColorModeList, TwoColorModeProperty, propertyStorage);
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			// TwoColorBool is passed as in the TwoColor setter. Only the mode's restore status is
			// returned.
			HandleRestoreStateFeatureType(ref _TwoColor, _TwoColorDefault, _TwoColorList, TwoColorProperty, FVMValue.TwoColor, type, propertyStorage, TwoColorBoolProperty);
			return HandleRestoreStateFeatureType(ref _TwoColorMode, _TwoColorModeDefault, _TwoColorModeList, TwoColorModeProperty, FVMValue.TwoColorMode, type, propertyStorage);
		}

		#region IProfileFeature
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus RestoreDefault()
		{
			HandleRestoreDefaultFeatureType(ref _TwoColor, _TwoColorDefault, _TwoColorList, TwoColorProperty, TwoColorBoolProperty);
			return HandleRestoreDefaultFeatureType(ref _TwoColorMode, _TwoColorModeDefault, _TwoColorModeList, TwoColorModeProperty);
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			// Both defaults are updated from propertyStorage, but only the mode's status is
			// returned.
			HandleChangeDefaultSettingFeatureType(ref _TwoColorDefault, _TwoColorList, TwoColorProperty, propertyStorage);
			return HandleChangeDefaultSettingFeatureType(ref _TwoColorModeDefault, _TwoColorModeList, TwoColorModeProperty, propertyStorage);
		}

		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			TwoColorValue value;
			TwoColorModeValue mode;
			if (HandleGetDiffFromDefaultFeatureType(out value, _TwoColorList, TwoColorProperty, propertyStorage) == ErrStatus.STATUS_OK && value != _TwoColorDefault)
			{
				// The switch is reported as Yes or No rather than On or Off; the mode is reported
				// as its enum value.
				profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.TwoColor, ProfileDetailType.Enum, value == TwoColorValue.On ? ProfileItemDetailValue.Yes : ProfileItemDetailValue.No);
			}
			if (HandleGetDiffFromDefaultFeatureType(out mode, _TwoColorModeList, TwoColorModeProperty, propertyStorage) == ErrStatus.STATUS_OK && mode != _TwoColorModeDefault)
			{
				profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.TwoColorMode, ProfileDetailType.Enum, mode);
			}
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}
		#endregion

		#region ITabResetFeature
		public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
		{
			TwoColorValue value;
			TwoColorModeValue mode;
			// A reset is possible when either the switch or the mode stored in baseStorage differs
			// from the current one. The mode is checked only when the switch matches or cannot be
			// read.
			if (HandleGetDiffFromDefaultFeatureType(out value, _TwoColorList, TwoColorProperty, baseStorage) == ErrStatus.STATUS_OK && TwoColor.enumType != value)
			{
				return true;
			}
			return HandleGetDiffFromDefaultFeatureType(out mode, _TwoColorModeList, TwoColorModeProperty, baseStorage) == ErrStatus.STATUS_OK && TwoColorMode.enumType != mode;
		}
		#endregion
	}
}
