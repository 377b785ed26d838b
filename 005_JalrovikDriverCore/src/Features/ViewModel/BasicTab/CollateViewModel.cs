/*
 * Couples the PrintTicket's document collation feature with its optional job page-order feature.
 * It exposes them separately and also as one four-state CollateReverse value for the quick-print
 * toggle. Initialization reads both features from the ticket and capabilities, but only collation
 * is required. Writing the ticket, saving, restoring, defaults, profile differences and reset
 * checks each handle collation first. They handle page order only when a page-order value is
 * present. The setters of either half also name CollateReverse and QuickSettingIndex so the
 * derived values refresh.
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
	public class CollateViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature, IQuickPrintable
	{
		public enum CollateValue
		{
			Collated,
			Uncollated
		};

		public enum ReverseValue
		{
			Standard,
			Reverse
		};

		/// <summary>
		/// Collate and page order together (the four toggles), and the labels of each half
		/// </summary>
		public enum CollateReverseEnum
		{
			CollateOff,
			CollateOn,
			CollateOnReversed,
			CollateOffReversed,
			Collated,
			Uncollated,
			ReverseOn,
			ReverseOff
		};

		/// <summary>
		/// Tells the base helpers which of the two settings a change belongs to.
		/// </summary>
		public enum FVMValue
		{
			Collate,
			Reverse
		};

		protected const string viewModelName = "CollateViewModel";

		protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

		/// <summary>
		/// Name and namespace pairs searched for in the capabilities, one row for collation and one
		/// for page order.
		/// </summary>
		protected string[,] vmPTPCFeatureName = { { "DocumentCollate", UriString.psk } };
		protected string[,] vmPTPCReverseFeatureName = { { "JobPageOrder", UriString.psk } };
		/// <summary>
		/// Capability and ticket nodes for page order; they are filled during initialization and
		/// reused when writing the ticket.
		/// </summary>
		protected PSFeature featureFromCapReverse;
		protected PSFeature featureFromTicketReverse;
		protected string vmPTPCNameUsedReverse;
		protected string vmPTPCUriUsedReverse;

		#region Collate vars
		protected CollateValue _CollateDefault = CollateValue.Collated;
		protected FListElement<CollateValue> _Collate;
		protected const string CollateProperty = "Collate";
		protected List<FListElement<CollateValue>> _CollateList;
		protected const string CollateListProperty = "CollateList";

		protected ReverseValue _ReverseDefault = ReverseValue.Standard;
		protected FListElement<ReverseValue> _Reverse;
		protected const string ReverseProperty = "Reverse";
		protected List<FListElement<ReverseValue>> _ReverseList;
		protected const string ReverseListProperty = "ReverseList";

		protected const string CollateReverseProperty = "CollateReverse";
		/// <summary>
		/// The order of this array defines both the quick toggle cycle and the values of
		/// QuickSettingIndex.
		/// </summary>
		protected static readonly CollateReverseEnum[] CollateReverseToggles = { CollateReverseEnum.CollateOff, CollateReverseEnum.CollateOn, CollateReverseEnum.CollateOnReversed, CollateReverseEnum.CollateOffReversed };
		#endregion

		public CollateViewModel() { }

		public CollateViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{
		}

		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			if (GetPTPCFeatureProperties(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Collate, out _CollateList) != ErrStatus.STATUS_OK)
			{
				// Without collation the whole feature reports itself as not available.
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}
			// Reverse page order is optional
			GetPTPCFeatureProperties(null, null, vmPTPCReverseFeatureName, ref vmPTPCNameUsedReverse, ref vmPTPCUriUsedReverse, ref featureFromCapReverse, ref featureFromTicketReverse, ref _Reverse, out _ReverseList);
			// The summary entry shows only the collation name, listed under both the Basic and
			// Quick Print groups.
			AddToSummaryTree(Properties.Resources.CollateNoColon, CollateReverseProperty, () => _Collate.displayName, Properties.Resources.Basic, Properties.Resources.QuickPrint);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			// Option names come from the enum member names (Collated/Uncollated,
			// Standard/Reverse). Page order is written only after collation succeeds, so the first
			// failing status is the one returned.
			ErrStatus status = SetPTPCFeatureOption(UriString.psk, Collate.enumType.ToString(), featureFromCap, featureFromTicket);
			if (status == ErrStatus.STATUS_OK && _Reverse != null)
			{
				status = SetPTPCFeatureOption(UriString.psk, _Reverse.enumType.ToString(), featureFromCapReverse, featureFromTicketReverse);
			}
			return status;
		}

		#region Properties
		public FListElement<CollateValue> Collate
		{
			get
			{
				return _Collate;
			}
			set
			{
				// Besides its own property and list, the helper is given CollateReverse and
				// QuickSettingIndex because both are derived from this value.
				HandleValue(ref _Collate, ref _CollateList, CollateProperty, CollateListProperty, FVMValue.Collate, value, CollateReverseProperty, "QuickSettingIndex");
			}
		}

		public List<FListElement<CollateValue>> CollateList
		{
			get
			{
				return _CollateList;
			}
		}

		public FListElement<ReverseValue> Reverse
		{
			get
			{
				return _Reverse;
			}
			set
			{
				HandleValue(ref _Reverse, ref _ReverseList, ReverseProperty, ReverseListProperty, FVMValue.Reverse, value, CollateReverseProperty, "QuickSettingIndex");
			}
		}

		public List<FListElement<ReverseValue>> ReverseList
		{
			get
			{
				return _ReverseList;
			}
		}

		public CollateReverseEnum CollateReverse
		{
			get
			{
				// A missing collate value counts as uncollated, and a missing page order counts as
				// standard.
				bool collated = _Collate != null && _Collate.enumType == CollateValue.Collated;
				if (_Reverse != null && _Reverse.enumType == ReverseValue.Reverse)
				{
					return collated ? CollateReverseEnum.CollateOnReversed : CollateReverseEnum.CollateOffReversed;
				}
				return collated ? CollateReverseEnum.CollateOn : CollateReverseEnum.CollateOff;
			}
			set
			{
				bool collated = (value == CollateReverseEnum.CollateOn || value == CollateReverseEnum.CollateOnReversed);
				bool reversed = (value == CollateReverseEnum.CollateOnReversed || value == CollateReverseEnum.CollateOffReversed);
				// Keeps the current element when the list has no matching option. For example, a
				// device listing only Collated stays Collated when asked for CollateOff.
				Collate = _CollateList.Find(x => x.enumType == (collated ? CollateValue.Collated : CollateValue.Uncollated)) ?? _Collate;
				// Without a page-order list the reversed half is dropped, so CollateOnReversed
				// acts like CollateOn.
				if (_ReverseList != null)
				{
					Reverse = _ReverseList.Find(x => x.enumType == (reversed ? ReverseValue.Reverse : ReverseValue.Standard)) ?? _Reverse;
				}
			}
		}
		#endregion

		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			HandleSaveStateFeatureType(_Collate, _CollateList, CollateProperty, propertyStorage);
			// Page order is saved, restored, defaulted and compared only when the device supplies
			// it.
			if (_Reverse != null)
			{
				HandleSaveStateFeatureType(_Reverse, _ReverseList, ReverseProperty, propertyStorage);
			}
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			HandleRestoreStateFeatureType(ref _Collate, _CollateDefault, _CollateList, CollateProperty, FVMValue.Collate, type, propertyStorage, CollateReverseProperty, "QuickSettingIndex");
			if (_Reverse != null)
			{
				HandleRestoreStateFeatureType(ref _Reverse, _ReverseDefault, _ReverseList, ReverseProperty, FVMValue.Reverse, type, propertyStorage, CollateReverseProperty, "QuickSettingIndex");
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
			HandleRestoreDefaultFeatureType(ref _Collate, _CollateDefault, _CollateList, CollateProperty, CollateReverseProperty, "QuickSettingIndex");
			if (_Reverse != null)
			{
				HandleRestoreDefaultFeatureType(ref _Reverse, _ReverseDefault, _ReverseList, ReverseProperty, CollateReverseProperty, "QuickSettingIndex");
			}
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			HandleChangeDefaultSettingFeatureType(ref _CollateDefault, _CollateList, CollateProperty, propertyStorage);
			if (_Reverse != null)
			{
				HandleChangeDefaultSettingFeatureType(ref _ReverseDefault, _ReverseList, ReverseProperty, propertyStorage);
			}
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			CollateValue collate;
			if (HandleGetDiffFromDefaultFeatureType(out collate, _CollateList, CollateProperty, propertyStorage) == ErrStatus.STATUS_OK && collate != _CollateDefault)
			{
				// Profile details carry the label members of CollateReverseEnum rather than the
				// stored enum value.
				profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.Collate, ProfileDetailType.Enum, collate == CollateValue.Collated ? CollateReverseEnum.Collated : CollateReverseEnum.Uncollated);
			}
			ReverseValue reverse;
			if (_Reverse != null && HandleGetDiffFromDefaultFeatureType(out reverse, _ReverseList, ReverseProperty, propertyStorage) == ErrStatus.STATUS_OK && reverse != _ReverseDefault)
			{
				profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.Reverse, ProfileDetailType.Enum, reverse == ReverseValue.Reverse ? CollateReverseEnum.ReverseOn : CollateReverseEnum.ReverseOff);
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
			CollateValue collate;
			ReverseValue reverse;
			// A reset is possible when the current collation differs from the base storage, or
			// else when page order exists and differs.
			if (HandleGetDiffFromDefaultFeatureType(out collate, _CollateList, CollateProperty, baseStorage) == ErrStatus.STATUS_OK && Collate.enumType != collate)
			{
				return true;
			}
			return _Reverse != null && HandleGetDiffFromDefaultFeatureType(out reverse, _ReverseList, ReverseProperty, baseStorage) == ErrStatus.STATUS_OK && _Reverse.enumType != reverse;
		}
		#endregion

		#region Quick Print
		public string QuickPrintName
		{
			get
			{
				return Properties.Resources.CollateNoColon;
			}
		}

		public string QuickPrintNameWithColon
		{
			get
			{
				return Properties.Resources.CollateLabel;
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
				// Position of the current combination in the toggle array: CollateOff 0, CollateOn
				// 1, CollateOnReversed 2, CollateOffReversed 3.
				return Array.IndexOf(CollateReverseToggles, CollateReverse);
			}
		}

		public int QuickSettingToggleCount
		{
			get
			{
				// Without a page-order list only the first two toggles, CollateOff and CollateOn,
				// take part in the cycle.
				return _ReverseList != null ? CollateReverseToggles.Length : 2;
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
					_ToggleSettingsCommand = new Helpers.Command(
						x =>
						{
							// Advances one step modulo the toggle count. With four toggles,
							// CollateOnReversed (2) gives (2+1)%4 = 3, which is
							// CollateOffReversed. With two toggles, CollateOn (1) gives (1+1)%2 =
							// 0, which is CollateOff.
							CollateReverse = CollateReverseToggles[(QuickSettingIndex + 1) % QuickSettingToggleCount];
						},
						x =>
						{
							// Enabled only while the feature is enabled and the device offers more
							// than one collation option.
							return FVMIsEnabled && _CollateList.Count > 1;
						});
				}
				return _ToggleSettingsCommand;
			}
		}
		#endregion
	}
}
