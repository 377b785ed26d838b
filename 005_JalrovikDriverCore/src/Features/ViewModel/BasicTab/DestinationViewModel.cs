/*
 * Presents the output-bin choice of a print job. On initialization it reads the JobOutputBin
 * feature from the print capabilities and ticket into a current element and a list of offered
 * elements, and registers a summary entry. Every change to the Destination property goes through
 * the base HandleValue with the list, the property names and FVMValue. WriteToPrintTicket later
 * writes the chosen enum name back as an option. SaveState and RestoreState move the selection
 * through VMCPropertyStorage, while the profile and tab-reset members compare stored values with
 * _DestinationDefault or with the current selection.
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
	public class DestinationViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
	{
		/// <summary>
		/// Each member's name is written verbatim as the print ticket option name in
		/// WriteToPrintTicket, so renaming a member changes the option that is written.
		/// </summary>
		public enum DestinationValue
		{
			None,
			Manual,
			DestPrinterDefault,
			DestTopTray,
			DestSideTray,
			DestRearTray,
			DestFinisher,
			DestDocumentFinisher,
			DestFaceDownTracker,
			DestSorterStacker,
			DestOffsetStacker,
			DestBulkStacker,
			DestBookletStitcher,
			DestMainTray,
			DestSubTray,
			DestMailbox,
			DestBulkTray,
			DestInnerTray,
			DestJobSeparator,
			DestSideTrayFD,
			DestBulkTrayFU,
			DestBookletStitcher2FU,
			DestBookletStitcher2FD,
			DestMailboxFU,
			DestMailboxFD,
			DestMainMultiFinisherFU,
			DestMainMultiFinisherFD,
			DestSubMultiFinisherFU,
			DestSubMultiFinisherFD,
			DestSimpleFinisherFU,
			DestSimpleFinisherFD,
			DestBookletFolder,
			DestMultiTray1FU,
			DestMultiTray2FU,
			DestMultiTray3FU,
			DestMultiTray4FU,
			DestMultiTray5FU,
			DestMultiTray1FD,
			DestMultiTray2FD,
			DestMultiTray3FD,
			DestMultiTray4FD,
			DestMultiTray5FD,
			DestSideTray2FU,
			DestSideTray2FD,
			DestBulkTraySO60,
			DestSubMultiFInisherFU2,
			DestMultiTray1FU2,
			DestMultiTray2FU2,
			DestMultiTray3FU2,
			DestMultiTray4FU2,
			DestMultiTray5FU2,
			DestMultiTray1FD2,
			DestMultiTray2FD2,
			DestMultiTray3FD2,
			DestMultiTray4FD2,
			DestMultiTray5FD2,
			DestMainMultiFinisherFD2,
			DestSimpleFinisherFD2,
			DestMailbox2FU,
			DestMailbox2FU2,
			DestMailbox2FU3,
			DestMailbox2FU4,
			DestMailbox2FU5,
			DestMailbox2FU6,
			DestMailbox2FU7,
			DestMailbox2FD,
			DestMailbox2FD2,
			DestMailbox2FD3,
			DestMailbox2FD4,
			DestMailbox2FD5,
			DestMailbox2FD6,
			DestMailbox2FD7,
			DestFinisherDF73FD,
			DestMultiTray1FD3,
			DestMultiTray2FD3,
			DestMultiTray3FD3,
			DestMultiTray4FD3,
			DestMultiTray5FD3,
			DestReverseBookletFolder,
			DestSubTray2FU,
			DestSubTray2FD,
			DestSubTrayFD,
			DestFoldingTray,
			DestFoldingTrayEagle,
			DestJobSeparator2FD,
			DestFinisherTopFD,
			DestUpperLeftFD
		};

		public enum DirectionValue
		{
			None,
			FaceDownOnly,
			FaceUpOnly,
			FaceDownAndFaceUp,
			ST20BulkTray,
			HS8EBulkTray
		};

		/// <summary>
		/// Identifies which value is being changed when HandleValue and the restore helper are
		/// called; this view model has a single value.
		/// </summary>
		public enum FVMValue
		{
			Destination
		};

		protected const string viewModelName = "DestinationViewModel";

		/// <summary>
		/// All five priority lists are null, so the base constructor receives no feature types for
		/// this view model at any priority.
		/// </summary>
		protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

		/// <summary>
		/// One row holding a feature name and its namespace URI; the name and URI actually found
		/// are kept in vmPTPCNameUsed and vmPTPCUriUsed during initialization.
		/// </summary>
		protected string[,] vmPTPCFeatureName = { { "JobOutputBin", UriString.psk } };

		#region Destination vars
		/// <summary>
		/// Fallback passed to RestoreDefault and RestoreState, and the reference for
		/// GetDiffFromDefault; ChangeDefaultSetting can replace it from storage.
		/// </summary>
		protected DestinationValue _DestinationDefault = DestinationValue.DestPrinterDefault;
		protected FListElement<DestinationValue> _Destination;
		protected const string DestinationProperty = "Destination";
		protected List<FListElement<DestinationValue>> _DestinationList;
		protected const string DestinationListProperty = "DestinationList";
		#endregion

		public DestinationViewModel() { }

		public DestinationViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{
		}

		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			// When the feature cannot be read, the view model reports itself as not available and
			// adds no summary entry.
			if (GetPTPCFeatureProperties(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Destination, out _DestinationList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}
			// The lambda reads _Destination.displayName each time it runs, so the summary shows
			// the current selection rather than the one at start-up.
			AddToSummaryTree(Properties.Resources.DestinationNoColon, DestinationProperty, () => _Destination.displayName, Properties.Resources.Basic);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			// the options of this feature are keywords of either schema
			string optionName = Destination.enumType.ToString();
			// The psk namespace is tried first. For example, an option named DestTopTray is
			// written with the psk URI only if the capabilities hold that option there; otherwise
			// the same name goes out under the private URI.
			string uri = featureFromCap.GetOption(optionName, UriString.psk) != null ? UriString.psk : UriString.kxPrivate;
			return SetPTPCFeatureOption(uri, optionName, featureFromCap, featureFromTicket);
		}

		#region Properties
		public FListElement<DestinationValue> Destination
		{
			get
			{
				return _Destination;
			}
			set
			{
				// All assignments go through HandleValue with the list and FVMValue.Destination
				// rather than setting _Destination directly.
				HandleValue(ref _Destination, ref _DestinationList, DestinationProperty, DestinationListProperty, FVMValue.Destination, value);
			}
		}

		public List<FListElement<DestinationValue>> DestinationList
		{
			get
			{
				return _DestinationList;
			}
		}
		#endregion

		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			return HandleSaveStateFeatureType(_Destination, _DestinationList, DestinationProperty, propertyStorage);
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			return HandleRestoreStateFeatureType(ref _Destination, _DestinationDefault, _DestinationList, DestinationProperty, FVMValue.Destination, type, propertyStorage);
		}

		#region IProfileFeature
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus RestoreDefault()
		{
			return HandleRestoreDefaultFeatureType(ref _Destination, _DestinationDefault, _DestinationList, DestinationProperty);
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			return HandleChangeDefaultSettingFeatureType(ref _DestinationDefault, _DestinationList, DestinationProperty, propertyStorage);
		}

		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			DestinationValue value;
			// A profile entry is added only when the stored value can be read and differs from the
			// default. A read failure is not passed on, because the method returns STATUS_OK
			// either way.
			if (HandleGetDiffFromDefaultFeatureType(out value, _DestinationList, DestinationProperty, propertyStorage) == ErrStatus.STATUS_OK && value != _DestinationDefault)
			{
				profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.Destination, ProfileDetailType.Enum, value);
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
			DestinationValue value;
			// Reset is offered only when the base storage yields a value that differs from the
			// current selection.
			return HandleGetDiffFromDefaultFeatureType(out value, _DestinationList, DestinationProperty, baseStorage) == ErrStatus.STATUS_OK && Destination.enumType != value;
		}
		#endregion
	}
}
