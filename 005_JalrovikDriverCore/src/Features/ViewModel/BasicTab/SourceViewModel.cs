/*
 * Holds the paper source choice, read from the psk PageInputBin feature of the print capabilities
 * and ticket and written back to the ticket. SingleCarbonCopySetting copies its SourceList to
 * offer the same sources. Save, restore, profile defaults and tab reset all go through the shared
 * helpers with the single Source value. Profile import, export and requests report
 * STATUS_NOT_NEEDED.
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
	public class SourceViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
	{
		/// <summary>
		/// Member names are used as option names in either the psk or the private namespace, so
		/// renaming a member changes what is written.
		/// </summary>
		public enum SourceValue
		{
			AutoSelect,
			Manual,
			Cassette,
			Cassette2,
			Cassette3,
			Cassette4,
			Cassette5,
			Cassette6,
			Cassette7,
			Envelope,
			LargeCapacityTray,
			LargeCapacityFeeder,
			BulkFeeder,
			SideDeck,
			UniversalFeeder2,
			UniversalFeeder3,
			UniversalFeeder4,
			UniversalFeeder5,
			LargeCapacity3_PF740,
			LargeCapacity4,
			LargeCapacity6,
			LargeCapacity7,
			Inserter1,
			Inserter2,
			Auto,
			ManualLong,
			ManualLongClr,
			ManualLongBlk,
			TrayA,
			TrayA1,
			TrayA2,
			RemovableTray5,
			TrayB,
			TrayC,
			TrayC1,
			TrayC3,
			TrayC4,
			RemovableTray1,
			RemovableTray2,
			RemovableTray3,
			RemovableTray4,
			RemovableTray6,
			RemovableTray7,
			Tray5,
			Tray6,
			Tray7
		};

		public enum FVMValue
		{
			Source
		};

		protected const string viewModelName = "SourceViewModel";

		/// <summary>
		/// No subscriptions: the source reacts to no other feature's changes.
		/// </summary>
		protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

		protected string[,] vmPTPCFeatureName = { { "PageInputBin", UriString.psk } };

		#region Source vars
		/// <summary>
		/// Used by RestoreDefault and RestoreState and as the baseline in GetDiffFromDefault.
		/// ChangeDefaultSetting may replace it.
		/// </summary>
		protected SourceValue _SourceDefault = SourceValue.AutoSelect;
		protected FListElement<SourceValue> _Source;
		protected const string SourceProperty = "Source";
		protected List<FListElement<SourceValue>> _SourceList;
		protected const string SourceListProperty = "SourceList";
		#endregion

		public SourceViewModel() { }

		public SourceViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{
		}

		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			// A missing PageInputBin feature makes the whole view model unavailable.
			if (GetPTPCFeatureProperties(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Source, out _SourceList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}
			// The display name is read through the lambda, so the summary follows the current
			// source.
			AddToSummaryTree(Properties.Resources.SourceNoColon, SourceProperty, () => _Source.displayName, Properties.Resources.Basic);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			// the options of this feature are keywords of either schema
			string optionName = Source.enumType.ToString();
			// If the capabilities list the option under psk, it is written there; otherwise the
			// private namespace URI is used.
			string uri = featureFromCap.GetOption(optionName, UriString.psk) != null ? UriString.psk : UriString.kxPrivate;
			return SetPTPCFeatureOption(uri, optionName, featureFromCap, featureFromTicket);
		}

		#region Properties
		public FListElement<SourceValue> Source
		{
			get
			{
				return _Source;
			}
			set
			{
				HandleValue(ref _Source, ref _SourceList, SourceProperty, SourceListProperty, FVMValue.Source, value);
			}
		}

		public List<FListElement<SourceValue>> SourceList
		{
			get
			{
				return _SourceList;
			}
		}
		#endregion

		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			// Returns the helper's own status rather than a fixed STATUS_OK.
			return HandleSaveStateFeatureType(_Source, _SourceList, SourceProperty, propertyStorage);
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			return HandleRestoreStateFeatureType(ref _Source, _SourceDefault, _SourceList, SourceProperty, FVMValue.Source, type, propertyStorage);
		}

		#region IProfileFeature
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus RestoreDefault()
		{
			return HandleRestoreDefaultFeatureType(ref _Source, _SourceDefault, _SourceList, SourceProperty);
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			return HandleChangeDefaultSettingFeatureType(ref _SourceDefault, _SourceList, SourceProperty, propertyStorage);
		}

		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			SourceValue value;
			// A custom setting is added only when the stored source was read and differs from
			// _SourceDefault, which is AutoSelect unless ChangeDefaultSetting changed it.
			if (HandleGetDiffFromDefaultFeatureType(out value, _SourceList, SourceProperty, propertyStorage) == ErrStatus.STATUS_OK && value != _SourceDefault)
			{
				profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.Source, ProfileDetailType.Enum, value);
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
			SourceValue value;
			// True only when baseStorage yields a source that differs from the current one.
			return HandleGetDiffFromDefaultFeatureType(out value, _SourceList, SourceProperty, baseStorage) == ErrStatus.STATUS_OK && Source.enumType != value;
		}
		#endregion
	}
}
