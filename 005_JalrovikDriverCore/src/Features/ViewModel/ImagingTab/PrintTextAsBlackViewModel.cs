/*
 * Presents the private JobBlackText option as an on/off switch for the imaging settings.
 * Initialization reads the option list and the current value from the capabilities and ticket.
 * Unless the queue hides the other tabs, it then adds the current value to the summary tree under
 * the imaging group. A change made through PrintTextAsBlack or its boolean wrapper goes through
 * HandleValue and then edits the same summary entry, and writing puts the current option's name
 * back into the ticket.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
	/// <summary>
	/// Print text as black (JobBlackText)
	/// </summary>
	public class PrintTextAsBlackViewModel : FeatureViewModelWithPTPCFeature
	{
		#region Enums
		public enum FVMValue
		{
			PrintTextAsBlackBool
		}

		public enum PrintTextAsBlackValue
		{
			Off,
			On
		}
		#endregion

		#region Constants
		protected const string viewModelName = "PrintTextAsBlackViewModel";
		protected const string PrintTextAsBlackProperty = "PrintTextAsBlack";
		protected const string PrintTextAsBlackBoolProperty = "PrintTextAsBlackBool";
		#endregion

		#region Private Variables
		protected FListElement<PrintTextAsBlackValue> _PrintTextAsBlack = null;
		protected List<FListElement<PrintTextAsBlackValue>> _PrintTextAsBlackList = null;

		protected string[,] vmPTPCFeatureName = new string[,]
		{
			{ "JobBlackText", UriString.kxPrivate }
		};

		protected static FeatureType[] featureTypeSubscriptionPriority1;
		protected static FeatureType[] featureTypeSubscriptionPriority2;
		protected static FeatureType[] featureTypeSubscriptionPriority3;
		protected static FeatureType[] featureTypeSubscriptionPriority4;
		protected static FeatureType[] featureTypeSubscriptionPriority5;
		#endregion

		#region Constructors
		public PrintTextAsBlackViewModel(FeatureType featureType,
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
			if (GetPTPCFeatureProperties<PrintTextAsBlackValue>(null, null, vmPTPCFeatureName,
				ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
				ref _PrintTextAsBlack, out _PrintTextAsBlackList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}

			bool isHideOtherTabs = false;
			// The flag stays false when the helper container or its property bag is absent, so by
			// default the summary entry is added.
			helperContainer?.QueuePropertyBag?.GetBool(Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs), out isHideOtherTabs);
			if (!isHideOtherTabs)
			{
				SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
				// The displayed value is the resource string looked up by the enum name, On or
				// Off.
				summaryTree?.AddToSummaryTree(Resources.PrintTextAsBlack, ResourceHelper.GetStringFromResource(_PrintTextAsBlack.enumType.ToString()), Resources.Imaging);
			}
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			// The option is written by its enum name, On or Off.
			return SetPTPCFeatureOption(UriString.psk, PrintTextAsBlack.enumType.ToString(), featureFromCap, featureFromTicket);
		}
		#endregion

		#region Public Properties
		public bool PrintTextAsBlackBool
		{
			get
			{
				// Also false when no value has been read yet, not only when the option is Off.
				return (_PrintTextAsBlack != null) && (_PrintTextAsBlack.enumType == PrintTextAsBlackValue.On);
			}
			set
			{
				// Maps true to the On entry of the list and false to the Off entry, so the switch
				// chooses only among entries the capabilities supplied.
				PrintTextAsBlack = _PrintTextAsBlackList.Find(x => x.enumType == (value ? PrintTextAsBlackValue.On : PrintTextAsBlackValue.Off));
			}
		}

		public FListElement<PrintTextAsBlackValue> PrintTextAsBlack
		{
			get
			{
				return _PrintTextAsBlack;
			}
			set
			{
				// The boolean property name is passed as well, so the change can also be reported
				// under PrintTextAsBlackBool.
				HandleValue(ref _PrintTextAsBlack, ref _PrintTextAsBlackList,
					PrintTextAsBlackProperty, null,
					FVMValue.PrintTextAsBlackBool, value, PrintTextAsBlackBoolProperty);
				SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
				// Edits the entry added at initialization, using the value that HandleValue has
				// just left in the field.
				summaryTree?.EditItemInSummaryTree(Resources.PrintTextAsBlack, ResourceHelper.GetStringFromResource(_PrintTextAsBlack.enumType.ToString()));
			}
		}

		public List<FListElement<PrintTextAsBlackValue>> PrintTextAsBlackList
		{
			get
			{
				return _PrintTextAsBlackList;
			}
		}
		#endregion

		#region ViewModelState Save/Restore
		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			HandleSaveStateFeatureType(_PrintTextAsBlack, _PrintTextAsBlackList, PrintTextAsBlackProperty, propertyStorage);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			// The boolean property name is given here too, as in the setter.
			HandleRestoreStateFeatureType(ref _PrintTextAsBlack, _PrintTextAsBlackList, PrintTextAsBlackProperty, FVMValue.PrintTextAsBlackBool, type, propertyStorage, PrintTextAsBlackBoolProperty);
			return ErrStatus.STATUS_OK;
		}
		#endregion
	}
}
