/*
 * Keeps the print quality (the private JobPrintQuality feature) and the page resolution (the psk
 * PageResolution feature) in step. Both features are read from the print capabilities and ticket
 * at initialization, and the view model reports not available unless both are found. Choosing a
 * quality other than Custom looks up that quality's DefaultResolution in the capabilities and
 * moves the resolution to the matching entry through the PageResolution setter. Writing sets the
 * quality option first and the resolution second, and save and restore handle both values in the
 * same order.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
	/// <summary>
	/// Print quality (JobPrintQuality) and the resolution it prints with (PageResolution)
	/// </summary>
	public class PrintQualityViewModel : FeatureViewModelWithPTPCFeature
	{
		#region Enums
		public enum FVMValue
		{
			PrintQuality,
			PageResolution
		}

		public enum PrintQualityValue
		{
			HighQuality,
			Proof,
			Draft,
			Custom
		}

		// the order is the model data's resolution code (DefaultResolution of each print quality)
		public enum PageResolutionValue
		{
			/// <summary>
			/// Values run from 0 upwards in declaration order. For example, a DefaultResolution of
			/// "2" matches Resolution600, whose value is 2, and "4" matches Resolution1200.
			/// </summary>
			Resolution1200Fine,
			Resolution1200Fast,
			Resolution600,
			Resolution300,
			Resolution1200
		}
		#endregion

		#region Constants
		protected const string viewModelName = "PrintQualityViewModel";
		protected const string PrintQualityProperty = "PrintQuality";
		protected const string PageResolutionProperty = "PageResolution";
		#endregion

		#region Private Variables
		protected FListElement<PrintQualityValue> _PrintQuality = null;
		protected List<FListElement<PrintQualityValue>> _PrintQualityList = null;
		protected FListElement<PageResolutionValue> _PageResolution = null;
		protected List<FListElement<PageResolutionValue>> _PageResolutionList = null;

		/// <summary>
		/// Name and namespace for the quality lookup, which fills the inherited name, URI and
		/// PSFeature fields; the resolution keeps its own set of fields below.
		/// </summary>
		protected string[,] vmPTPCFeatureName = new string[,]
		{
			{ "JobPrintQuality", UriString.kxPrivate }
		};
		protected string[,] vmPTPCPageResolutionName = new string[,]
		{
			{ "PageResolution", UriString.psk }
		};
		/// <summary>
		/// The resolution's capability and ticket features, filled by the second lookup and used
		/// when writing the resolution.
		/// </summary>
		protected PSFeature featureFromCapPageResolution = null;
		protected PSFeature featureFromTicketPageResolution = null;
		protected string vmPTPCNameUsedPageResolution;
		protected string vmPTPCUriUsedPageResolution;

		protected static FeatureType[] featureTypeSubscriptionPriority1;
		protected static FeatureType[] featureTypeSubscriptionPriority2;
		protected static FeatureType[] featureTypeSubscriptionPriority3;
		protected static FeatureType[] featureTypeSubscriptionPriority4;
		protected static FeatureType[] featureTypeSubscriptionPriority5;
		#endregion

		#region Constructors
		public PrintQualityViewModel(FeatureType featureType,
									 ConstraintManager constraintManager,
									 ViewModelContainer viewModelContainer,
									 HelperContainer helperContainer)
			: base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
				   featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2,
				   featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4,
				   featureTypeSubscriptionPriority5)
		{
		}
		#endregion

		#region PrintTicket Reads/Writes
		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			// The quality is looked up first, and a failure here returns before the resolution is
			// looked up at all.
			if (GetPTPCFeatureProperties<PrintQualityValue>(null, null, vmPTPCFeatureName,
				ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
				ref _PrintQuality, out _PrintQualityList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}

			if (GetPTPCFeatureProperties<PageResolutionValue>(null, null, vmPTPCPageResolutionName,
				ref vmPTPCNameUsedPageResolution, ref vmPTPCUriUsedPageResolution,
				ref featureFromCapPageResolution, ref featureFromTicketPageResolution,
				ref _PageResolution, out _PageResolutionList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			// The status of the quality write is dropped; only the status of the resolution write
			// is returned.
			SetPTPCFeatureOption(UriString.kxPrivate, PrintQuality.enumType.ToString(), featureFromCap, featureFromTicket);
			return SetPTPCFeatureOption(UriString.kxPrivate, PageResolution.enumType.ToString(), featureFromCapPageResolution, featureFromTicketPageResolution);
		}
		#endregion

		#region Public Properties
		public FListElement<PrintQualityValue> PrintQuality
		{
			get
			{
				return _PrintQuality;
			}
			set
			{
				// HandleValue stores the new quality first, so the capability lookups below use
				// the newly chosen value.
				HandleValue(ref _PrintQuality, ref _PrintQualityList, PrintQualityProperty, null, FVMValue.PrintQuality, value);

				// a print quality other than custom prints with its own resolution
				PSOption option = featureFromCap.GetOption(_PrintQuality.enumType.ToString(), UriString.kxPrivate);
				PSScoredProperty defaultResolution = option?.GetScoredProperty("DefaultResolution", UriString.kxPrivate);
				int code;
				// Skipped for Custom, when the quality option or its DefaultResolution is missing,
				// or when that value is not an integer; in each of these cases the resolution
				// stays as it was.
				if (_PrintQuality.enumType != PrintQualityValue.Custom && defaultResolution != null && int.TryParse(defaultResolution.Value, out code))
				{
					// Matches on the enum's integer value; a code with no entry in the resolution
					// list leaves the resolution unchanged.
					FListElement<PageResolutionValue> resolution = _PageResolutionList.Find(x => (int)x.enumType == code);
					if (resolution != null)
					{
						// Set through the property rather than the field, so the resolution change
						// also goes through its own HandleValue.
						PageResolution = resolution;
					}
				}
			}
		}

		public List<FListElement<PrintQualityValue>> PrintQualityList
		{
			get
			{
				return _PrintQualityList;
			}
		}

		public FListElement<PageResolutionValue> PageResolution
		{
			get
			{
				return _PageResolution;
			}
			set
			{
				HandleValue(ref _PageResolution, ref _PageResolutionList, PageResolutionProperty, null, FVMValue.PageResolution, value);
			}
		}

		public List<FListElement<PageResolutionValue>> PageResolutionList
		{
			get
			{
				return _PageResolutionList;
			}
		}
		#endregion

		#region ViewModelState Save/Restore
		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			HandleSaveStateFeatureType(_PrintQuality, _PrintQualityList, PrintQualityProperty, propertyStorage);
			HandleSaveStateFeatureType(_PageResolution, _PageResolutionList, PageResolutionProperty, propertyStorage);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			// Quality and resolution are each restored from their own saved entry, quality first.
			HandleRestoreStateFeatureType(ref _PrintQuality, _PrintQualityList, PrintQualityProperty, FVMValue.PrintQuality, type, propertyStorage);
			HandleRestoreStateFeatureType(ref _PageResolution, _PageResolutionList, PageResolutionProperty, FVMValue.PageResolution, type, propertyStorage);
			return ErrStatus.STATUS_OK;
		}
		#endregion
	}
}
