/*
 * Holds the page orientation choice and an optional reverse (rotate 180) setting. Both are read
 * from the print capabilities and ticket at initialization and written back by WriteToPrintTicket.
 * The single _Orientation field backs Orientation, OrientationProp and QuickSettingIndex, so any
 * change goes through HandleValue along with the dependent names passed to it. WriteToPrintTicket,
 * SaveState and RestoreState skip the reverse setting when _ReverseOrientation is null, which is
 * the case when the capabilities do not offer it. Profile defaults, tab reset and the quick print
 * toggle work on the orientation only.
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
	public class OrientationViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature, IQuickPrintable
	{
		/// <summary>
		/// WriteToPrintTicket passes member names through ToString as option names, so renaming a
		/// member changes the option written to the ticket.
		/// </summary>
		public enum OrientationValue
		{
			Portrait,
			Landscape,
			ReversePortrait,
			ReverseLandscape
		};

		/// <summary>
		/// Member names are written as option names through ToString in the same way as
		/// OrientationValue.
		/// </summary>
		public enum ReverseOrientationValue
		{
			Off,
			On
		};

		/// <summary>
		/// Tags passed to HandleValue and the restore helper to say which of the two settings a
		/// change concerns.
		/// </summary>
		public enum FVMValue
		{
			Orientation,
			ReverseOrientation
		};

		protected const string viewModelName = "OrientationViewModel";

		/// <summary>
		/// All five subscription lists are null, so the base constructor is given no feature types
		/// to react to.
		/// </summary>
		protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

		/// <summary>
		/// Name and namespace URI pairs for GetPTPCFeatureProperties: orientation is the psk
		/// PageOrientation feature and reverse is the private PageOrientationReverse feature.
		/// </summary>
		protected string[,] vmPTPCFeatureName = { { "PageOrientation", UriString.psk } };
		protected string[,] vmPTPCReverseFeatureName = { { "PageOrientationReverse", UriString.kxPrivate } };
		/// <summary>
		/// Capabilities and ticket features of the reverse setting, filled by the second lookup.
		/// The inherited featureFromCap and featureFromTicket hold those of the orientation.
		/// </summary>
		protected PSFeature featureFromCapReverse;
		protected PSFeature featureFromTicketReverse;
		protected string vmPTPCNameUsedReverse;
		protected string vmPTPCUriUsedReverse;

		#region Orientation vars
		/// <summary>
		/// Returned by OrientationProp while nothing is selected and used by RestoreDefault and
		/// RestoreState. ChangeDefaultSetting may replace it.
		/// </summary>
		protected OrientationValue _OrientationDefault = OrientationValue.Portrait;
		protected FListElement<OrientationValue> _Orientation;
		protected const string OrientationProperty = "Orientation";
		/// <summary>
		/// Name of the enum-valued view of _Orientation, passed together with QuickSettingIndex to
		/// the value, restore and default helpers.
		/// </summary>
		protected const string OrientationPropProperty = "OrientationProp";
		protected List<FListElement<OrientationValue>> _OrientationList;
		protected const string OrientationListProperty = "OrientationList";

		protected ReverseOrientationValue _ReverseOrientationDefault = ReverseOrientationValue.Off;
		protected FListElement<ReverseOrientationValue> _ReverseOrientation;
		protected const string ReverseOrientationProperty = "ReverseOrientation";
		protected List<FListElement<ReverseOrientationValue>> _ReverseOrientationList;
		protected const string ReverseOrientationListProperty = "ReverseOrientationList";
		#endregion

		public OrientationViewModel() { }

		public OrientationViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{
		}

		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			// Orientation is required. If it is missing, the whole view model reports
			// STATUS_NOT_AVAILABLE and the reverse lookup is never attempted.
			if (GetPTPCFeatureProperties(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Orientation, out _OrientationList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}
			// Reverse (rotate 180) is optional
			GetPTPCFeatureProperties(null, null, vmPTPCReverseFeatureName, ref vmPTPCNameUsedReverse, ref vmPTPCUriUsedReverse, ref featureFromCapReverse, ref featureFromTicketReverse, ref _ReverseOrientation, out _ReverseOrientationList);
			// The display name is read through a lambda, so the summary follows the current
			// selection. It is listed under both the Basic and Quick Print groups.
			AddToSummaryTree(Properties.Resources.OrientationNoColon, OrientationProperty, () => _Orientation.displayName, Properties.Resources.Basic, Properties.Resources.QuickPrint);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			// The option name is the member name, e.g. Landscape. Reverse is written only if this
			// call returned STATUS_OK and the capabilities offered reverse.
			ErrStatus status = SetPTPCFeatureOption(UriString.psk, Orientation.enumType.ToString(), featureFromCap, featureFromTicket);
			if (status == ErrStatus.STATUS_OK && _ReverseOrientation != null)
			{
				status = SetPTPCFeatureOption(UriString.psk, _ReverseOrientation.enumType.ToString(), featureFromCapReverse, featureFromTicketReverse);
			}
			return status;
		}

		#region Properties
		public FListElement<OrientationValue> Orientation
		{
			get
			{
				return _Orientation;
			}
			set
			{
				// Besides its own names, HandleValue is given OrientationProp and
				// QuickSettingIndex, the two properties computed from _Orientation.
				HandleValue(ref _Orientation, ref _OrientationList, OrientationProperty, OrientationListProperty, FVMValue.Orientation, value, OrientationPropProperty, "QuickSettingIndex");
			}
		}

		public List<FListElement<OrientationValue>> OrientationList
		{
			get
			{
				return _OrientationList;
			}
		}

		public OrientationValue OrientationProp
		{
			get
			{
				// Falls back to _OrientationDefault when nothing is selected, so a binding always
				// gets one of the four enum values.
				return _Orientation != null ? _Orientation.enumType : _OrientationDefault;
			}
			set
			{
				// Picks the list entry holding that value. If the list is null or lacks it, the
				// current selection is passed back, e.g. asking for ReverseLandscape when only
				// Portrait and Landscape are listed keeps the present entry.
				Orientation = _OrientationList?.Find(x => x.enumType == value) ?? _Orientation;
			}
		}

		public FListElement<ReverseOrientationValue> ReverseOrientation
		{
			get
			{
				return _ReverseOrientation;
			}
			set
			{
				HandleValue(ref _ReverseOrientation, ref _ReverseOrientationList, ReverseOrientationProperty, ReverseOrientationListProperty, FVMValue.ReverseOrientation, value);
			}
		}
		#endregion

		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			// Returns STATUS_OK whatever the helpers report, and stores reverse only when it
			// exists.
			HandleSaveStateFeatureType(_Orientation, _OrientationList, OrientationProperty, propertyStorage);
			if (_ReverseOrientation != null)
			{
				HandleSaveStateFeatureType(_ReverseOrientation, _ReverseOrientationList, ReverseOrientationProperty, propertyStorage);
			}
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			HandleRestoreStateFeatureType(ref _Orientation, _OrientationDefault, _OrientationList, OrientationProperty, FVMValue.Orientation, type, propertyStorage, OrientationPropProperty, "QuickSettingIndex");
			// Reverse is restored under the same condition under which SaveState stores it.
			if (_ReverseOrientation != null)
			{
				HandleRestoreStateFeatureType(ref _ReverseOrientation, _ReverseOrientationDefault, _ReverseOrientationList, ReverseOrientationProperty, FVMValue.ReverseOrientation, type, propertyStorage);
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
			// Only the orientation goes back to its default; the reverse setting keeps its value.
			return HandleRestoreDefaultFeatureType(ref _Orientation, _OrientationDefault, _OrientationList, OrientationProperty, OrientationPropProperty, "QuickSettingIndex");
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			// Only _OrientationDefault is updated from propertyStorage; _ReverseOrientationDefault
			// is left as is.
			return HandleChangeDefaultSettingFeatureType(ref _OrientationDefault, _OrientationList, OrientationProperty, propertyStorage);
		}

		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			OrientationValue value;
			// A custom setting is added only when the stored orientation was read and differs from
			// the default, e.g. Landscape against the Portrait default.
			if (HandleGetDiffFromDefaultFeatureType(out value, _OrientationList, OrientationProperty, propertyStorage) == ErrStatus.STATUS_OK && value != _OrientationDefault)
			{
				profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.Orientation, ProfileDetailType.Enum, value);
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
			OrientationValue value;
			// True only when baseStorage yields an orientation that differs from the current one.
			// A difference in reverse alone does not make a reset possible.
			return HandleGetDiffFromDefaultFeatureType(out value, _OrientationList, OrientationProperty, baseStorage) == ErrStatus.STATUS_OK && Orientation.enumType != value;
		}
		#endregion

		#region Quick Print
		public string QuickPrintName
		{
			get
			{
				return Properties.Resources.OrientationNoColon;
			}
		}

		public string QuickPrintNameWithColon
		{
			get
			{
				return Properties.Resources.OrientationLabel;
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
				// IndexOf gives -1 when the current entry is not in the list. A null list reads as
				// 0.
				return _OrientationList != null ? _OrientationList.IndexOf(_Orientation) : 0;
			}
		}

		public int QuickSettingToggleCount
		{
			get
			{
				return _OrientationList != null ? _OrientationList.Count : 0;
			}
		}

		public bool IsDeviceConstrained
		{
			get
			{
				// The orientation is never reported as constrained by the device in quick print.
				return false;
			}
		}

		private Helpers.Command _ToggleSettingsCommand;
		public ICommand ToggleSettingsCommand
		{
			get
			{
				// Created on first read and reused afterwards.
				if (_ToggleSettingsCommand == null)
				{
					_ToggleSettingsCommand = new Helpers.Command(
						x =>
						{
							// Steps to the next entry and wraps around: with four entries, index 3
							// becomes (3 + 1) % 4 = 0. An index of -1 becomes 0, the first entry.
							Orientation = _OrientationList[(QuickSettingIndex + 1) % QuickSettingToggleCount];
						},
						x =>
						{
							// Requires more than one entry, so a caller that honours this check
							// never runs the execute action with a count of zero in the modulo.
							return FVMIsEnabled && QuickSettingToggleCount > 1;
						});
				}
				return _ToggleSettingsCommand;
			}
		}
		#endregion
	}
}
