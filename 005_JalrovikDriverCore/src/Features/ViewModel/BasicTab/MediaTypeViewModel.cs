/*
 * Holds the media type of a job, read from the psk PageMediaType feature into a current element
 * and the list of offered types. The choice is written back as an option in either the psk or the
 * private namespace. Every assignment goes through HandleValue with FVMValue.MediaType.
 * DuplexViewModel looks this view model up and reacts to changes identified by that value to
 * decide whether two-sided printing is allowed. Saving, restoring, defaults and reset work on the
 * single selection against _MediaTypeDefault.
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
	public class MediaTypeViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
	{
		/// <summary>
		/// Member names are written verbatim as option names, so each must match a keyword offered
		/// in the capabilities.
		/// </summary>
		public enum MediaTypeValue
		{
			Unspecified,
			Plain,
			Transparency,
			PrePrinted,
			Label,
			Bond,
			Recycled,
			Vellum,
			Rough,
			Letterhead,
			Color,
			PrePunched,
			EnvelopePlain,
			CardStock,
			Coated,
			Thick,
			FinePaper,
			Custom1,
			Custom2,
			Custom3,
			Custom4,
			Custom5,
			Custom6,
			Custom7,
			Custom8,
			AutoSelect
		};

		/// <summary>
		/// DuplexViewModel compares notification args[0] with this member to detect a media type
		/// change.
		/// </summary>
		public enum FVMValue
		{
			MediaType
		};

		protected const string viewModelName = "MediaTypeViewModel";

		protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

		protected string[,] vmPTPCFeatureName = { { "PageMediaType", UriString.psk } };

		#region MediaType vars
		/// <summary>
		/// Unspecified is the fallback for restore and the reference for profile differences, until
		/// ChangeDefaultSetting replaces it from storage.
		/// </summary>
		protected MediaTypeValue _MediaTypeDefault = MediaTypeValue.Unspecified;
		protected FListElement<MediaTypeValue> _MediaType;
		protected const string MediaTypeProperty = "MediaType";
		protected List<FListElement<MediaTypeValue>> _MediaTypeList;
		protected const string MediaTypeListProperty = "MediaTypeList";
		#endregion

		public MediaTypeViewModel() { }

		public MediaTypeViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{
		}

		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			// If the feature is missing, the view model reports itself as not available and no
			// summary entry is added.
			if (GetPTPCFeatureProperties(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _MediaType, out _MediaTypeList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}
			AddToSummaryTree(Properties.Resources.MediaTypeNoColon, MediaTypeProperty, () => _MediaType.displayName, Properties.Resources.Basic);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			// the options of this feature are keywords of either schema
			string optionName = MediaType.enumType.ToString();
			// For example, Plain is written under the psk URI when the capabilities offer it
			// there; a name not found under psk goes out with the private URI.
			string uri = featureFromCap.GetOption(optionName, UriString.psk) != null ? UriString.psk : UriString.kxPrivate;
			return SetPTPCFeatureOption(uri, optionName, featureFromCap, featureFromTicket);
		}

		#region Properties
		public FListElement<MediaTypeValue> MediaType
		{
			get
			{
				return _MediaType;
			}
			set
			{
				// DuplexViewModel receives changes made here, with FVMValue.MediaType and the new
				// value, and may force one-sided output in response.
				HandleValue(ref _MediaType, ref _MediaTypeList, MediaTypeProperty, MediaTypeListProperty, FVMValue.MediaType, value);
			}
		}

		public List<FListElement<MediaTypeValue>> MediaTypeList
		{
			get
			{
				return _MediaTypeList;
			}
		}
		#endregion

		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			return HandleSaveStateFeatureType(_MediaType, _MediaTypeList, MediaTypeProperty, propertyStorage);
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			return HandleRestoreStateFeatureType(ref _MediaType, _MediaTypeDefault, _MediaTypeList, MediaTypeProperty, FVMValue.MediaType, type, propertyStorage);
		}

		#region IProfileFeature
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus RestoreDefault()
		{
			return HandleRestoreDefaultFeatureType(ref _MediaType, _MediaTypeDefault, _MediaTypeList, MediaTypeProperty);
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			return HandleChangeDefaultSettingFeatureType(ref _MediaTypeDefault, _MediaTypeList, MediaTypeProperty, propertyStorage);
		}

		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			MediaTypeValue value;
			// A profile entry is added only when the stored type is readable and differs from the
			// default; the method returns STATUS_OK in every case.
			if (HandleGetDiffFromDefaultFeatureType(out value, _MediaTypeList, MediaTypeProperty, propertyStorage) == ErrStatus.STATUS_OK && value != _MediaTypeDefault)
			{
				profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.MediaType, ProfileDetailType.Enum, value);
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
			MediaTypeValue value;
			// True only when the base storage yields a type different from the current selection.
			return HandleGetDiffFromDefaultFeatureType(out value, _MediaTypeList, MediaTypeProperty, baseStorage) == ErrStatus.STATUS_OK && MediaType.enumType != value;
		}
		#endregion
	}
}
