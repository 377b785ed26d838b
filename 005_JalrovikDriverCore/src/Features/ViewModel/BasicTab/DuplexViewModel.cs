/*
 * Holds the one- or two-sided printing choice, read from the psk JobDuplexAllDocumentsContiguously
 * feature and written back as its option. A lock flag from the queue property bag can pin the
 * value to a private JobDuplexLockValue parameter and disable the control. The current media type
 * from MediaTypeViewModel can force one-sided output. Both conditions feed FVMIsEnabled and make
 * RestoreState, RestoreDefault and IsResetPossible leave the value alone. The same selection is
 * exposed three ways: as a list element, as a plain enum through DuplexProp, and as a quick-print
 * toggle that cycles through the offered list.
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
	public class DuplexViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature, IQuickPrintable
	{
		/// <summary>
		/// The member names are written as the psk option names in WriteToPrintTicket, and the lock
		/// value is parsed against them.
		/// </summary>
		public enum DuplexValue
		{
			OneSided,
			TwoSidedLongEdge,
			TwoSidedShortEdge
		};

		public enum FVMValue
		{
			Duplex
		};

		protected const string viewModelName = "DuplexViewModel";

		protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
		/// <summary>
		/// MediaType is the only feature type given to the base constructor, and
		/// FeatureChangeNotificationReceiver reacts to that type alone.
		/// </summary>
		protected static FeatureType[] featureTypeSubscriptionPriority3 = { FeatureType.MediaType };
		protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

		protected string[,] vmPTPCFeatureName = { { "JobDuplexAllDocumentsContiguously", UriString.psk } };
		/// <summary>
		/// Read only when the lock flag is set, to learn which value the duplex setting is pinned
		/// to.
		/// </summary>
		protected string[,] vmPTPCLockValueName = { { "JobDuplexLockValue", UriString.kxPrivate } };

		#region Duplex vars
		protected DuplexValue _DuplexDefault = DuplexValue.OneSided;
		protected FListElement<DuplexValue> _Duplex;
		protected const string DuplexProperty = "Duplex";
		protected const string DuplexPropProperty = "DuplexProp";
		protected List<FListElement<DuplexValue>> _DuplexList;
		protected const string DuplexListProperty = "DuplexList";
		/// <summary>
		/// Starts true and is updated on every media type check; RestoreState and
		/// IsDeviceConstrained read it.
		/// </summary>
		protected bool _IsMediaTypeDuplexable = true;
		#endregion

		public DuplexViewModel() { }

		public DuplexViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{
		}

		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			if (GetPTPCFeatureProperties(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Duplex, out _DuplexList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}

			#region Lock duplex from settings/admin.config: the value to lock to is JobDuplexLockValue
			bool enableLock = false;
			// If the helper container or property bag is null, enableLock stays false and no lock
			// applies.
			helperContainer?.QueuePropertyBag?.GetBool(Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.LockDuplex), out enableLock);
			IsLockDuplex = enableLock;
			if (IsLockDuplex)
			{
				string lockValue = null;
				string nameUsed = null;
				string uriUsed = null;
				PSProperty propFromCap = null;
				PSProperty propFromTicket = null;
				GetPTPCPropertyString(vmPTPCLockValueName, ref nameUsed, ref uriUsed, ref propFromCap, ref propFromTicket, ref lockValue);
				DuplexValue value;
				// The lock value must both parse as a DuplexValue name and be offered in the list;
				// otherwise the value read from the ticket stays, though the control is still
				// disabled below.
				if (Enum.TryParse(lockValue, out value) && _DuplexList.Find(x => x.enumType == value) != null)
				{
					_Duplex = _DuplexList.Find(x => x.enumType == value);
					IsModified = true;
				}
				// Disabling happens whenever the lock is on, even when the lock value could not be
				// used.
				FVMIsEnabled = false;
			}
			#endregion
			AddToSummaryTree(Properties.Resources.DuplexNoColon, DuplexProperty, () => _Duplex.displayName, Properties.Resources.Basic, Properties.Resources.QuickPrint);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus FinalInitialization()
		{
			// Applies the media type already selected at start-up, so a type that cannot be
			// duplexed constrains the first display; a missing media type view model or selection
			// leaves duplex untouched.
			MediaTypeViewModel mediaTypeViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.MediaType) as MediaTypeViewModel;
			if (mediaTypeViewModel != null && mediaTypeViewModel.MediaType != null)
			{
				ProcessDuplexFeatureChangeWithMediaType(mediaTypeViewModel.MediaType.enumType);
			}
			return base.FinalInitialization();
		}

		protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
		{
			// args[0] names which media type value changed, and args[1] carries the new
			// MediaTypeValue.
			if (featureType == FeatureType.MediaType && EnumUtil.Compare(args[0], MediaTypeViewModel.FVMValue.MediaType))
			{
				ProcessDuplexFeatureChangeWithMediaType(EnumUtil.Compare<MediaTypeViewModel.MediaTypeValue>(args[1]));
			}
			return ErrStatus.STATUS_OK;
		}

		/// <summary>
		/// A media type that cannot be printed on both sides makes the job one-sided and the feature read only.
		/// </summary>
		protected ErrStatus ProcessDuplexFeatureChangeWithMediaType(MediaTypeViewModel.MediaTypeValue mediaType)
		{
			bool isDuplexable = true;
			// Without an msoContainer the media type is treated as duplexable.
			msoContainer?.GetIsMediaTypeDuplexable(mediaType, out isDuplexable);
			_IsMediaTypeDuplexable = isDuplexable;
			if (!isDuplexable)
			{
				// Assigned through the Duplex setter, so the forced value goes through HandleValue
				// like any other choice.
				Duplex = _DuplexList.Find(x => x.enumType == DuplexValue.OneSided);
			}
			// Either the media type or the lock can disable the control; for example, a duplexable
			// media type under a lock still leaves it disabled.
			FVMIsEnabled = isDuplexable && !IsLockDuplex;
			// Lets the toggle command re-query its CanExecute, which depends on FVMIsEnabled.
			_ToggleSettingsCommand?.RaiseCanExecuteChanged();
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			return SetPTPCFeatureOption(UriString.psk, Duplex.enumType.ToString(), featureFromCap, featureFromTicket);
		}

		#region Properties
		public FListElement<DuplexValue> Duplex
		{
			get
			{
				return _Duplex;
			}
			set
			{
				HandleValue(ref _Duplex, ref _DuplexList, DuplexProperty, DuplexListProperty, FVMValue.Duplex, value, DuplexPropProperty, "QuickSettingIndex");
			}
		}

		public List<FListElement<DuplexValue>> DuplexList
		{
			get
			{
				return _DuplexList;
			}
		}

		public DuplexValue DuplexProp
		{
			get
			{
				// Falls back to the default value when no element is selected yet.
				return _Duplex != null ? _Duplex.enumType : _DuplexDefault;
			}
			set
			{
				// A value that is not offered, or a missing list, reassigns the current element
				// instead.
				Duplex = _DuplexList?.Find(x => x.enumType == value) ?? _Duplex;
			}
		}

		public bool IsLockDuplex { get; protected set; }
		#endregion

		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			return HandleSaveStateFeatureType(_Duplex, _DuplexList, DuplexProperty, propertyStorage);
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			// Stored values are ignored while locked, and also while the media type forbids duplex
			// unless the restore type is SubDialog, so the forced value is kept.
			if (IsLockDuplex || (!_IsMediaTypeDuplexable && type != RestoreStateTypeEnum.SubDialog))
			{
				return ErrStatus.STATUS_OK;
			}
			return HandleRestoreStateFeatureType(ref _Duplex, _DuplexDefault, _DuplexList, DuplexProperty, FVMValue.Duplex, type, propertyStorage, DuplexPropProperty, "QuickSettingIndex");
		}

		#region IProfileFeature
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus RestoreDefault()
		{
			if (IsLockDuplex)
			{
				return ErrStatus.STATUS_OK;
			}
			return HandleRestoreDefaultFeatureType(ref _Duplex, _DuplexDefault, _DuplexList, DuplexProperty, DuplexPropProperty, "QuickSettingIndex");
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			return HandleChangeDefaultSettingFeatureType(ref _DuplexDefault, _DuplexList, DuplexProperty, propertyStorage);
		}

		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			DuplexValue value;
			if (HandleGetDiffFromDefaultFeatureType(out value, _DuplexList, DuplexProperty, propertyStorage) == ErrStatus.STATUS_OK && value != _DuplexDefault)
			{
				profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.Duplex, ProfileDetailType.Enum, value);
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
			DuplexValue value;
			// Reset is never offered while the lock is on.
			return !IsLockDuplex && HandleGetDiffFromDefaultFeatureType(out value, _DuplexList, DuplexProperty, baseStorage) == ErrStatus.STATUS_OK && Duplex.enumType != value;
		}
		#endregion

		#region Quick Print
		public string QuickPrintName
		{
			get
			{
				return Properties.Resources.DuplexNoColon;
			}
		}

		public string QuickPrintNameWithColon
		{
			get
			{
				return Properties.Resources.DuplexLabel;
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
				// List.IndexOf gives -1 for an element not in the list; the toggle then moves to
				// index 0.
				return _DuplexList != null ? _DuplexList.IndexOf(_Duplex) : 0;
			}
		}

		public int QuickSettingToggleCount
		{
			get
			{
				return _DuplexList != null ? _DuplexList.Count : 0;
			}
		}

		public bool IsDeviceConstrained
		{
			get
			{
				return !_IsMediaTypeDuplexable;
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
							// Steps to the next offered value and wraps around; with three
							// entries, index 2 becomes (2 + 1) % 3 = 0.
							Duplex = _DuplexList[(QuickSettingIndex + 1) % QuickSettingToggleCount];
						},
						x =>
						{
							// Requiring more than one entry also keeps the modulo in the toggle
							// from running with a count of zero.
							return FVMIsEnabled && QuickSettingToggleCount > 1;
						});
				}
				return _ToggleSettingsCommand;
			}
		}
		#endregion
	}
}
