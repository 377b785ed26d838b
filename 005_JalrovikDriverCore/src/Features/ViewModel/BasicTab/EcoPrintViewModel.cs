/*
 * Holds the EcoPrint on/off choice, read from the private JobEcoPrint feature. Where the
 * capabilities define it, it also holds an integer level read from the JobEcoPrintLevel parameter
 * and turned into a list of level elements. WriteToPrintTicket writes the on/off option and then
 * the level. SaveState and RestoreState handle the level only when a level element exists. The
 * on/off value is also exposed as EcoPrintBool, which the quick-print toggle flips, while the
 * profile and reset members cover only the on/off choice.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Features.ViewModel.QuickPrintTab;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
	public class EcoPrintViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature, IQuickPrintable
	{
		/// <summary>
		/// Member names are written as option names in WriteToPrintTicket; Off and On correspond to
		/// the quick-print indexes 0 and 1.
		/// </summary>
		public enum EcoPrintValue
		{
			Off,
			On
		};

		/// <summary>
		/// Numbered from 1 so an integer read from the ticket casts straight to a member; for
		/// example, 3 becomes Level3.
		/// </summary>
		public enum EcoPrintLevelValue
		{
			Level1 = 1,
			Level2 = 2,
			Level3 = 3,
			Level4 = 4,
			Level5 = 5
		};

		public enum FVMValue
		{
			EcoPrint,
			EcoPrintLevel
		};

		protected const string viewModelName = "EcoPrintViewModel";

		protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

		/// <summary>
		/// The on/off choice comes from this feature; the level parameter below is looked up
		/// separately and may be absent.
		/// </summary>
		protected string[,] vmPTPCFeatureName = { { "JobEcoPrint", UriString.kxPrivate } };
		// The level is only offered by models that have 5 levels
		protected string[,] vmPTPCParamInitName = { { "JobEcoPrintLevel", UriString.kxPrivate } };
		/// <summary>
		/// These and the two name and URI fields below are set by GetPTPCParameterInitInt and
		/// reused by WriteToPrintTicket when the level is written back.
		/// </summary>
		protected PSParameterDef paramFromCap;
		protected PSParameterInit paramFromTicket;
		protected string vmPTPCNameUsedLevel;
		protected string vmPTPCUriUsedLevel;

		#region EcoPrint vars
		protected EcoPrintValue _EcoPrintDefault = EcoPrintValue.Off;
		protected FListElement<EcoPrintValue> _EcoPrint;
		protected const string EcoPrintProperty = "EcoPrint";
		protected const string EcoPrintBoolProperty = "EcoPrintBool";
		protected List<FListElement<EcoPrintValue>> _EcoPrintList;
		protected const string EcoPrintListProperty = "EcoPrintList";

		/// <summary>
		/// Replaced by the default reported with the level parameter when that parameter is found.
		/// </summary>
		protected EcoPrintLevelValue _EcoPrintLevelDefault = EcoPrintLevelValue.Level3;
		protected FListElement<EcoPrintLevelValue> _EcoPrintLevel;
		protected const string EcoPrintLevelProperty = "EcoPrintLevel";
		protected List<FListElement<EcoPrintLevelValue>> _EcoPrintLevelList;
		protected const string EcoPrintLevelListProperty = "EcoPrintLevelList";
		#endregion

		public EcoPrintViewModel() { }

		public EcoPrintViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{
		}

		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			if (GetPTPCFeatureProperties(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _EcoPrint, out _EcoPrintList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}

			// level and levelDefault start at Level3, and the range starts at 0..0; these values
			// are only used when the call below succeeds.
			int level = (int)_EcoPrintLevelDefault;
			int levelMin = 0;
			int levelMax = 0;
			int levelDefault = (int)_EcoPrintLevelDefault;
			// If the parameter is missing, the level list and selection stay null and every later
			// level step is skipped.
			if (GetPTPCParameterInitInt(null, vmPTPCParamInitName, ref vmPTPCNameUsedLevel, ref vmPTPCUriUsedLevel, ref paramFromCap, ref paramFromTicket, ref level, ref levelMin, ref levelMax, ref levelDefault) == ErrStatus.STATUS_OK)
			{
				_EcoPrintLevelList = new List<FListElement<EcoPrintLevelValue>>();
				// Builds one element per integer from levelMin to levelMax inclusive; for a range
				// of 1..5 this gives Level1 through Level5.
				for (int iii = levelMin; iii <= levelMax; iii++)
				{
					_EcoPrintLevelList.Add(new FListElement<EcoPrintLevelValue>((EcoPrintLevelValue)iii));
				}
				_EcoPrintLevelDefault = (EcoPrintLevelValue)levelDefault;
				// Stays null if the ticket's level lies outside the built range.
				_EcoPrintLevel = _EcoPrintLevelList.Find(x => x.enumType == (EcoPrintLevelValue)level);
			}
			AddToSummaryTree(Properties.Resources.EcoPrint, EcoPrintProperty, () => _EcoPrint.displayName, Properties.Resources.Basic, Properties.Resources.QuickPrint, Properties.Resources.Imaging);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			ErrStatus status = SetPTPCFeatureOption(UriString.psk, EcoPrint.enumType.ToString(), featureFromCap, featureFromTicket);
			// The level is written only after the on/off option succeeded and only when a level
			// element exists, using the name and URI recorded at initialization.
			if (status == ErrStatus.STATUS_OK && _EcoPrintLevel != null)
			{
				status = SetPTPCParameterInt(vmPTPCNameUsedLevel, vmPTPCUriUsedLevel, paramFromTicket, (int)_EcoPrintLevel.enumType);
			}
			return status;
		}

		#region Properties
		public FListElement<EcoPrintValue> EcoPrint
		{
			get
			{
				return _EcoPrint;
			}
			set
			{
				HandleValue(ref _EcoPrint, ref _EcoPrintList, EcoPrintProperty, EcoPrintListProperty, FVMValue.EcoPrint, value, EcoPrintBoolProperty, "QuickSettingIndex");
			}
		}

		public List<FListElement<EcoPrintValue>> EcoPrintList
		{
			get
			{
				return _EcoPrintList;
			}
		}

		public bool EcoPrintBool
		{
			get
			{
				// A null selection reads as off.
				return _EcoPrint != null && _EcoPrint.enumType == EcoPrintValue.On;
			}
			set
			{
				// true maps to On and false to Off, and the element found is passed to the
				// EcoPrint setter.
				EcoPrint = _EcoPrintList.Find(x => x.enumType == (value ? EcoPrintValue.On : EcoPrintValue.Off));
			}
		}

		public FListElement<EcoPrintLevelValue> EcoPrintLevel
		{
			get
			{
				return _EcoPrintLevel;
			}
			set
			{
				HandleValue(ref _EcoPrintLevel, ref _EcoPrintLevelList, EcoPrintLevelProperty, EcoPrintLevelListProperty, FVMValue.EcoPrintLevel, value);
			}
		}

		public List<FListElement<EcoPrintLevelValue>> EcoPrintLevelList
		{
			get
			{
				return _EcoPrintLevelList;
			}
		}
		#endregion

		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			// The status returned here is not used; the method returns STATUS_OK after also saving
			// the level when one exists.
			HandleSaveStateFeatureType(_EcoPrint, _EcoPrintList, EcoPrintProperty, propertyStorage);
			if (_EcoPrintLevel != null)
			{
				HandleSaveStateFeatureType(_EcoPrintLevel, _EcoPrintLevelList, EcoPrintLevelProperty, propertyStorage);
			}
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			HandleRestoreStateFeatureType(ref _EcoPrint, _EcoPrintDefault, _EcoPrintList, EcoPrintProperty, FVMValue.EcoPrint, type, propertyStorage, EcoPrintBoolProperty, "QuickSettingIndex");
			// The level is restored only when a level element is currently selected.
			if (_EcoPrintLevel != null)
			{
				HandleRestoreStateFeatureType(ref _EcoPrintLevel, _EcoPrintLevelDefault, _EcoPrintLevelList, EcoPrintLevelProperty, FVMValue.EcoPrintLevel, type, propertyStorage);
			}
			return ErrStatus.STATUS_OK;
		}

		#region IProfileFeature
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus RestoreDefault()
		{
			// Only the on/off value is reset to its default; the level keeps its current element.
			return HandleRestoreDefaultFeatureType(ref _EcoPrint, _EcoPrintDefault, _EcoPrintList, EcoPrintProperty, EcoPrintBoolProperty, "QuickSettingIndex");
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			return HandleChangeDefaultSettingFeatureType(ref _EcoPrintDefault, _EcoPrintList, EcoPrintProperty, propertyStorage);
		}

		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			EcoPrintValue value;
			if (HandleGetDiffFromDefaultFeatureType(out value, _EcoPrintList, EcoPrintProperty, propertyStorage) == ErrStatus.STATUS_OK && value != _EcoPrintDefault)
			{
				// The profile records Yes or No rather than the raw enum value.
				profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.EcoPrint, ProfileDetailType.Enum, value == EcoPrintValue.On ? ProfileItemDetailValue.Yes : ProfileItemDetailValue.No);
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
			EcoPrintValue value;
			// Reset compares only the on/off value with the stored base value.
			return HandleGetDiffFromDefaultFeatureType(out value, _EcoPrintList, EcoPrintProperty, baseStorage) == ErrStatus.STATUS_OK && EcoPrint.enumType != value;
		}
		#endregion

		#region Quick Print
		public string QuickPrintName
		{
			get
			{
				return Properties.Resources.EcoPrint;
			}
		}

		public string QuickPrintNameWithColon
		{
			get
			{
				return Properties.Resources.EcoPrintLabel;
			}
		}

		protected bool _IsMarkedForQuickPrint;
		public bool IsMarkedForQuickPrint
		{
			get
			{
				return _IsMarkedForQuickPrint;
			}
			set
			{
				SetProperty(ref _IsMarkedForQuickPrint, value, nameof(IsMarkedForQuickPrint));
			}
		}

		public int QuickSettingIndex
		{
			get
			{
				// Derived from the on/off value, not from the position in _EcoPrintList.
				return EcoPrintBool ? 1 : 0;
			}
		}

		public int QuickSettingToggleCount
		{
			get
			{
				return _EcoPrintList != null ? _EcoPrintList.Count : 0;
			}
		}

		public bool IsDeviceConstrained
		{
			get
			{
				// This feature reports no device constraint.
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
					_ToggleSettingsCommand = new Helpers.Command(
						x =>
						{
							// Flips through EcoPrintBool, so each toggle alternates between the On
							// and Off elements.
							EcoPrintBool = !EcoPrintBool;
						},
						x =>
						{
							// A list with a single option leaves the toggle disabled.
							return FVMIsEnabled && QuickSettingToggleCount > 1;
						});
				}
				return _ToggleSettingsCommand;
			}
		}
		#endregion
	}
}
