/*
 * Holds the job copy count from the PrintTicket's all-documents copies parameter, clamped to a
 * range read from the print capabilities. Initialization loads the value and its limits, and
 * writing puts the current count back into the same ticket parameter. Saving, restoring, default
 * handling, profile differences and reset checks all go through base helpers keyed on the Copies
 * property name.
 */
using System;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
	public class CopiesViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
	{
		public enum FVMValue
		{
			Copies
		};

		protected const string viewModelName = "CopiesViewModel";

		protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

		/// <summary>
		/// Parameter name and namespace looked up in the capabilities; the name and URI actually
		/// matched land in the inherited fields and are reused when writing.
		/// </summary>
		protected string[,] vmPTPCParamInitName = { { "JobCopiesAllDocuments", UriString.psk } };
		protected PSParameterDef paramFromCap;
		protected PSParameterInit paramFromTicket;

		#region Copies vars
		/// <summary>
		/// Starting values only: the count and both limits are passed by reference to
		/// initialization and may be replaced by the device's values.
		/// </summary>
		protected int _CopiesDefault = 1;
		protected int _Copies = 1;
		protected const string CopiesProperty = "Copies";
		protected int _CopiesMin = 1;
		protected int _CopiesMax = 999;
		#endregion

		public CopiesViewModel() { }

		public CopiesViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{
		}

		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			if (GetPTPCParameterInitInt(null, vmPTPCParamInitName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref _Copies, ref _CopiesMin, ref _CopiesMax) != ErrStatus.STATUS_OK)
			{
				// A missing copies parameter makes the whole feature unavailable.
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}
			AddToSummaryTree(Properties.Resources.CopiesNoColon, CopiesProperty, () => _Copies.ToString(), Properties.Resources.Basic);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			// Relies on the name, URI and ticket parameter resolved during initialization.
			return SetPTPCParameterInt(vmPTPCNameUsed, vmPTPCUriUsed, paramFromTicket, _Copies);
		}

		#region Properties
		public int Copies
		{
			get
			{
				return _Copies;
			}
			set
			{
				// Clamps into the allowed range. With limits 1 and 999, 0 becomes 1 and 1500
				// becomes 999.
				int newValue = Math.Min(Math.Max(value, _CopiesMin), _CopiesMax);
				// A value that is unchanged after clamping raises nothing. Otherwise the view
				// model is marked modified, and both the new and old counts go out with the change
				// notification.
				if (newValue != _Copies)
				{
					int oldValue = _Copies;
					IsModified = true;
					_Copies = newValue;
					NotifyPropertyChange(CopiesProperty);
					FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.Copies, _Copies, oldValue);
				}
			}
		}

		public int CopiesMin
		{
			get
			{
				return _CopiesMin;
			}
		}

		public int CopiesMax
		{
			get
			{
				return _CopiesMax;
			}
		}
		#endregion

		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			return HandleSaveProperty(_Copies, CopiesProperty, propertyStorage);
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			return HandleRestoreProperty(ref _Copies, _CopiesDefault, CopiesProperty, FVMValue.Copies, type, propertyStorage);
		}

		#region IProfileFeature
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus RestoreDefault()
		{
			return HandleRestoreDefaultPropertyType(ref _Copies, _CopiesDefault, CopiesProperty);
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			return HandleChangeDefaultSettingPropertyType(ref _CopiesDefault, CopiesProperty, propertyStorage);
		}

		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			int value;
			// Only a stored count that differs from the default is added to the profile details,
			// as an integer.
			if (HandleGetDiffFromDefaultPropertyType(out value, CopiesProperty, propertyStorage) == ErrStatus.STATUS_OK && value != _CopiesDefault)
			{
				profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.Copies, ProfileDetailType.Int, value);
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
			int value;
			// Compares the live count with the one in base storage; a failed lookup means no reset
			// is offered.
			return HandleGetDiffFromDefaultPropertyType(out value, CopiesProperty, baseStorage) == ErrStatus.STATUS_OK && _Copies != value;
		}
		#endregion
	}
}
