/*
 * Holds the on/off choice for printing graphics as black, loaded from print capabilities and the
 * ticket, mirrored as a bool for the UI, written back to the ticket and kept in the summary tree.
 * It reacts to Color notifications: choosing Color saves the current choice, forces Off and marks
 * the option unavailable, and any other color value re-enables it and restores the saved choice.
 * The current element, its option list, the default and the saved temp element are shared state;
 * InitializeDataFromPrintTicketPrintCapabilities must run first, since the setters,
 * UpdateSummaryTree and IsResetPossible read them. Profile and tab-reset methods compare values
 * from storage against the default or the current element.
 */
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Properties;

using System;
using System.Collections.Generic;
using System.Runtime.Versioning;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
	public class PrintGraphicsAsBlackViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
	{
		#region Enums
		public enum FVMValue
		{
			PrintGraphicsAsBlack
		}

		public enum PrintGraphicsAsBlackValue
		{
			///<remarks>LCID: MC.DG2403.RNA0876</remarks>
			Off,
			///<remarks>LCID: MC.DG2404.RNA0877</remarks>
			On
		}
		#endregion

		#region Constants
		protected const string viewModelName = "PrintGraphicsAsBlackViewModel";
		protected const string viewModelPTPCFeatureName = "JobBlackGraphics";
		/// <summary>
		/// Name raised in change notifications for the bool view, and also passed as an extra
		/// property name to HandleRestoreStateFeatureType and HandleRestoreDefaultFeatureType.
		/// </summary>
		protected const string PrintGraphicsAsBlackBoolProperty = "PrintGraphicsAsBlackBool";
		#endregion

		#region Private Variables
		protected PrintGraphicsAsBlackValue _PrintGraphicsAsBlackDefault = PrintGraphicsAsBlackValue.Off;
		protected FListElement<PrintGraphicsAsBlackValue> _PrintGraphicsAsBlack = null;
		protected const string PrintGraphicsAsBlackProperty = "PrintGraphicsAsBlack";
		protected List<FListElement<PrintGraphicsAsBlackValue>> _PrintGraphicsAsBlackList = null;
		protected const string PrintGraphicsAsBlackListProperty = "PrintGraphicsAsBlackList";

		/// <summary>
		/// Single feature name and namespace pair handed to GetPTPCFeatureProperties along with the
		/// vmPTPCNameUsed and vmPTPCUriUsed refs.
		/// </summary>
		protected string[,] vmPTPCFeatureName = new string[,]
		{
			{ viewModelPTPCFeatureName, UriString.kxPrivate }
		};
		#endregion

		#region Constructors
		public PrintGraphicsAsBlackViewModel(FeatureType featureType,
											 ConstraintManager constraintManager,
											 ViewModelContainer viewModelContainer,
											 HelperContainer helperContainer) :
												base(viewModelName,
													featureType,
													constraintManager,
													viewModelContainer,
													helperContainer,
													featureTypeSubscriptionPriority1,
													featureTypeSubscriptionPriority2,
													featureTypeSubscriptionPriority3,
													featureTypeSubscriptionPriority4,
													featureTypeSubscriptionPriority5)
		{
		}

		protected static FeatureType[] featureTypeSubscriptionPriority1;

		protected static FeatureType[] featureTypeSubscriptionPriority2;

		/// <summary>
		/// Color is the only feature type listed across the five arrays handed to the base
		/// constructor, matching the Color branch in FeatureChangeNotificationReceiver.
		/// </summary>
		protected static FeatureType[] featureTypeSubscriptionPriority3 =
		{
			FeatureType.Color
		};

		protected static FeatureType[] featureTypeSubscriptionPriority4;

		protected static FeatureType[] featureTypeSubscriptionPriority5;
		#endregion

		#region PrintTicket Reads
		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			// Get PTPC Feature Options
			if (GetPTPCFeatureProperties<PrintGraphicsAsBlackValue>(
				null,
				null,
				vmPTPCFeatureName,
				ref vmPTPCNameUsed,
				ref vmPTPCUriUsed,
				ref featureFromCap,
				ref featureFromTicket,
				ref _PrintGraphicsAsBlack,
				out _PrintGraphicsAsBlackList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}

			// Add to SummaryTree
			// 印刷物（画像）をモノクロで Suppress Summary Browser Items
			bool isAddingBrowseButton = false;
			// The HideOtherTabs flag from the queue property bag decides whether a summary entry
			// is added; if the helper container or bag is null the read is skipped, the flag stays
			// false and the entry is added.
			string KeyName = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);

			helperContainer?.QueuePropertyBag?.GetBool(KeyName, out isAddingBrowseButton);
			if (isAddingBrowseButton == false)
			{
				// The entry shows the current element's display name, so _PrintGraphicsAsBlack
				// must already have been set by the read above.
				SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
				summaryTree.AddToSummaryTree(Resources.PrintGraphicsAsBlack, _PrintGraphicsAsBlack.displayName, Resources.Imaging);
			}

			return ErrStatus.STATUS_OK;
		}
		#endregion

		#region Final Initialization
		public override ErrStatus FinalInitialization()
		{
			// The setter ignores the assigned value and only raises a change notification for the
			// computed availability before base finalization runs.
			PrintGraphicsAsBlackAvailable = true;
			return base.FinalInitialization();
		}
		#endregion

		#region Notification Handling
		protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
		{
			if (featureType == FeatureType.Color)
			{
				DisablePrintGraphicsAsBlackWhenColor(args);
			}

			return ErrStatus.STATUS_OK;
		}
		#endregion

		#region Validation and Set Commands
		public override ErrStatus WriteToPrintTicket()
		{
			return SetPTPCFeatureOption(UriString.psk, PrintGraphicsAsBlack.enumType.ToString(), featureFromCap, featureFromTicket);
		}
		#endregion

		#region Public Properties
		public bool PrintGraphicsAsBlackBool
		{
			get
			{
				// True for any element other than Off; a null element reads as false.
				return ((_PrintGraphicsAsBlack != null) &&
						(_PrintGraphicsAsBlack.enumType != PrintGraphicsAsBlackValue.Off));
			}
			set
			{
				// Find returns the first list element with the matching enum, or null if there is
				// none; assigning through PrintGraphicsAsBlack also refreshes the summary tree
				// before the bool notification is raised.
				if (!value)
				{
					// Off
					PrintGraphicsAsBlack = PrintGraphicsAsBlackList.Find(x => x.enumType == PrintGraphicsAsBlackValue.Off);
				}
				else
				{
					// On
					PrintGraphicsAsBlack = PrintGraphicsAsBlackList.Find(x => x.enumType == PrintGraphicsAsBlackValue.On);
				}
				NotifyPropertyChange(PrintGraphicsAsBlackBoolProperty);
			}
		}

		public FListElement<PrintGraphicsAsBlackValue> PrintGraphicsAsBlack
		{
			get
			{
				return _PrintGraphicsAsBlack;
			}
			set
			{
				HandleValue(ref _PrintGraphicsAsBlack,
					ref _PrintGraphicsAsBlackList,
					PrintGraphicsAsBlackProperty,
					PrintGraphicsAsBlackListProperty,
					FVMValue.PrintGraphicsAsBlack, value);
				// Refreshes the summary entry after every assignment, including those made by the
				// Color handler.
				UpdateSummaryTree();
			}
		}

		public List<FListElement<PrintGraphicsAsBlackValue>> PrintGraphicsAsBlackList
		{
			get
			{
				return _PrintGraphicsAsBlackList;
			}
			protected set
			{
				HandleList(ref _PrintGraphicsAsBlack,
						   ref _PrintGraphicsAsBlackList,
						   PrintGraphicsAsBlackProperty,
						   PrintGraphicsAsBlackListProperty,
						   FVMValue.PrintGraphicsAsBlack,
						   value);
			}
		}

		/// <summary>
		/// Choice in effect just before Color was selected, used to restore it when a non-Color
		/// value arrives; null until the first Color notification.
		/// </summary>
		private FListElement<PrintGraphicsAsBlackValue> PrintGraphicsAsBlackTemp { get; set; }
		#endregion

		#region Support Functions
		protected ErrStatus DisablePrintGraphicsAsBlackWhenColor(object[] args)
		{
			// args[0] names the changed Color view-model value and args[1] carries its new
			// ColorValue; other values are ignored. E.g. On then Color leaves temp On and current
			// Off, and a later Mono sets current back to On.
			if (EnumUtil.Compare(args[0], ColorViewModel.FVMValue.Color))
			{
				ColorViewModel.ColorValue color = EnumUtil.Compare<ColorViewModel.ColorValue>(args[1]);
				if (color == ColorViewModel.ColorValue.Color)
				{
					// Save the user's previous choice
					PrintGraphicsAsBlackTemp = PrintGraphicsAsBlack;
					// Turn off when Color
					PrintGraphicsAsBlack = PrintGraphicsAsBlackList.Find(x => x.enumType == PrintGraphicsAsBlackValue.Off);
					PrintGraphicsAsBlackAvailable = false;
					UpdateSummaryTree();
				}
				else
				{
					// Re-enable when Mono
					PrintGraphicsAsBlackAvailable = true;
					// Without a saved choice, e.g. Mono arriving before any Color, the current
					// element is left as is.
					if (PrintGraphicsAsBlackTemp != null)
					{
						// Restore the user's previous choice when Mono is selected
						PrintGraphicsAsBlack = PrintGraphicsAsBlackTemp;
					}
					UpdateSummaryTree();
				}
			}

			return ErrStatus.STATUS_OK;
		}
		#endregion

		#region ViewModelState Save/Restore
		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			HandleSaveStateFeatureType(_PrintGraphicsAsBlack, _PrintGraphicsAsBlackList, PrintGraphicsAsBlackProperty, propertyStorage);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			// The helper changes the field by reference, bypassing the PrintGraphicsAsBlack
			// setter, so the summary tree is refreshed here.
			HandleRestoreStateFeatureType(ref _PrintGraphicsAsBlack, _PrintGraphicsAsBlackList, PrintGraphicsAsBlackProperty, FVMValue.PrintGraphicsAsBlack, type, propertyStorage, PrintGraphicsAsBlackBoolProperty);
			UpdateSummaryTree();
			return ErrStatus.STATUS_OK;
		}
		#endregion

		#region Profile Defaults
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus RestoreDefault()
		{
			// The default is applied to the field by reference, so the summary refresh the setter
			// would do is done explicitly.
			ErrStatus errStatus = HandleRestoreDefaultFeatureType(ref _PrintGraphicsAsBlack, _PrintGraphicsAsBlackDefault, _PrintGraphicsAsBlackList, PrintGraphicsAsBlackProperty, PrintGraphicsAsBlackBoolProperty);
			UpdateSummaryTree();
			return errStatus;
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			return HandleChangeDefaultSettingFeatureType(ref _PrintGraphicsAsBlackDefault, PrintGraphicsAsBlackList, PrintGraphicsAsBlackProperty, propertyStorage);
		}
		#endregion

		#region Profiles
		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			PrintGraphicsAsBlackValue printGraphicsAsBlack;

			// A stored value equal to the default adds nothing; with default Off, stored On adds a
			// PrintGraphicsAsBlack entry of Yes, and if ChangeDefaultSetting made On the default,
			// stored Off adds No.
			if (HandleGetDiffFromDefaultFeatureType(out printGraphicsAsBlack, PrintGraphicsAsBlackList, PrintGraphicsAsBlackProperty, propertyStorage) == ErrStatus.STATUS_OK)
			{
				if (printGraphicsAsBlack != _PrintGraphicsAsBlackDefault)
				{
					if (printGraphicsAsBlack == PrintGraphicsAsBlackValue.Off)
					{
						profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.PrintGraphicsAsBlack, ProfileDetailType.Enum, ProfileItemDetailValue.No);
					}
					else
					{
						profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.PrintGraphicsAsBlack, ProfileDetailType.Enum, ProfileItemDetailValue.Yes);
					}
				}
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

		#region Profiles Custom Static Methods
		/// <summary>
		/// Static reader that needs no instance: returns STATUS_NG with Off when storage holds no
		/// element of this type under the property name, otherwise OK with the stored value.
		/// </summary>
		public static ErrStatus GetPrintGraphicsAsBlackFromStorage(VMCPropertyStorage propertyStorage, out PrintGraphicsAsBlackValue printGraphicsAsBlack)
		{
			ErrStatus errStatus = ErrStatus.STATUS_NG;
			printGraphicsAsBlack = PrintGraphicsAsBlackValue.Off;

			FListElement<PrintGraphicsAsBlackValue> storedElement = propertyStorage.RestorePropertyFeatureType(PrintGraphicsAsBlackProperty) as FListElement<PrintGraphicsAsBlackValue>;

			if (storedElement != null)
			{
				printGraphicsAsBlack = storedElement.enumType;
				errStatus = ErrStatus.STATUS_OK;
			}

			return errStatus;
		}
		#endregion

		public bool PrintGraphicsAsBlackAvailable
		{
			get
			{
				// Computed on every read: false while the Color view model's current value is
				// Color, otherwise the base IsAvailable; a missing Color view model or a null
				// value falls through to IsAvailable.
				ColorViewModel ColorVM = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
				if (ColorVM != null && ColorVM.Color != null && ColorVM.Color.enumType == ColorViewModel.ColorValue.Color)
				{
					return false;
				}
				return this.IsAvailable;
			}
			set
			{
				// The assigned value is discarded; setting this property only tells bindings to
				// re-read the getter.
				NotifyPropertyChange("PrintGraphicsAsBlackAvailable");
			}
		}

		public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
		{
			PrintGraphicsAsBlackValue printGraphicsAsBlack;

			// Offers a reset only when the stored value reads successfully and differs from the
			// current element, e.g. current On against stored Off.
			if (HandleGetDiffFromDefaultFeatureType(out printGraphicsAsBlack, PrintGraphicsAsBlackList, PrintGraphicsAsBlackProperty, baseStorage) == ErrStatus.STATUS_OK)
			{
				if (PrintGraphicsAsBlack.enumType != printGraphicsAsBlack) { return true; }
			}

			return false;
		}

		private void UpdateSummaryTree()
		{
			SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;

			// Edits, rather than adds, the summary entry using the current element's display name,
			// so _PrintGraphicsAsBlack must be non-null here.
			summaryTree.EditItemInSummaryTree(Resources.PrintGraphicsAsBlack, _PrintGraphicsAsBlack.displayName);
			summaryTree.EditItemInSummaryTree(Resources.NameWithColon, Resources.Off);
		}
	}
}
