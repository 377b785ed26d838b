/*
 * Drives the color-mode choice (Color or Monochrome) of a print driver settings page, plus a
 * companion black-and-white lock option. Initialization first reads the available options and the
 * current selection from PrintCapabilities and the PrintTicket, then applies lock settings from
 * the queue property bag, and FinalInitialization adds the summary-tree entries. Later changes
 * arrive through the Color or ColorProp setters, the toggle command, notifications from the
 * net-manager and black-text view models, and profile or tab-reset calls. Every path ends by
 * refreshing the summary tree and raising property changes, and WriteToPrintTicket writes the
 * chosen option back. The net-manager mono-only policy and the BW lock both force Monochrome and
 * disable editing.
 */
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KNetManager;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using KXPrintSchema = Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.LockSettings;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;
using Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties;
using Jalrovik.Driver.Core.Features.ViewModel.QuickPrintTab;
using Jalrovik.Driver.Core.Properties;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
	public class ColorViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, IKNetManagerFeature, ITabResetFeature, IQuickPrintable, INotifyPropertyChanged, ILockFeature
	{
		/// <summary>
		/// Each view model is responsible for memorizing the PS features and parameter definitions
		/// that are returned by kxPTPCHelper.GetPrintCapabilitiesFeatures.  These variables are used
		/// by derived classes during implementations of HandleDependentFeature() methods as well as
		/// when the PrintTicket is updated.  Since each view model has different features that affect
		/// the following variables, individual view models should define string parameter names of 
		/// the PS features and parameter defs they will use.  This list could be a multi dimensional
		/// array that contains sets of names, such as sets of value names or of default name pairs.
		/// So, individual view models like this one should define:
		///			vmPTPCFeatureName and vmPTPCFeatureInitName
		///				- can be multi dimensional if there are different possible PS feature names
		///			vmPTPCNameUsed and vmPTPCUriUsed (could be set to equal items from previous row)
		///			featureFromCap and featureParamDefFromCap
		///			featureFromTicket and featureParamDefFromTicket
		///			vmDefaultOption 
		///			_DefaultOption*
		///			VMValueDefaultMap dictionaries (if possible)
		///			
		/// </summary>
		/// 
		protected const String viewModelName = "ColorViewModel";

		/// <summary>
		/// Each row holds a print-schema feature name in column 0 and its namespace URI in column
		/// 1, and the helper calls read it in that layout.
		/// </summary>
		protected string[,] vmPTPCFeatureName = { { "PageOutputColor", KXPrintSchema.UriString.psk } };
		/// <summary>
		/// WriteToPrintTicket uses this name/URI pair both to remove the private color-mode
		/// parameter and to create it again.
		/// </summary>
		protected string[,] vmPTPCFeatureParamInitName = { { "PageOutputColorMode", KXPrintSchema.UriString.kxPrivate, } };
		protected PSParameterDef paramFromCap;
		protected PSParameterInit paramFromTicket;
		/// <summary>
		/// Starting default only; the parameterized constructor replaces it based on
		/// IsColorPrinter, and ChangeDefaultSetting can replace it again from a profile.
		/// </summary>
		protected ColorValue _ColorDefault = ColorValue.Monochrome;

		/// <summary>
		/// Same name/URI row layout as vmPTPCFeatureName, for the option that decides whether an
		/// application may lift the BW lock.
		/// </summary>
		protected string[,] vmPTPCLockBWModeAppName = { { "JobLockBWModeApp", KXPrintSchema.UriString.kxPrivate } };
		protected PSFeature featureFromCapLockBWModeApp;
		protected PSFeature featureFromTicketLockBWModeApp;
		protected String vmPTPCNameUsedLockBWModeApp;
		protected string vmPTPCUriUsedLockBWModeApp;

		#region 
		/// <summary>
		/// Makes FinalInitialization attach its PrintTextAsBlack handler only once, so repeated
		/// calls do not stack duplicate handlers.
		/// </summary>
		private bool _IsSubscribedToPrintTextAsBlackPropertyChange = false;
		#endregion
		/// <summary>
		/// Builds a fallback list of Monochrome and Color with Monochrome selected, and Off/On for
		/// the lock option with Off selected, before any capability data is read.
		/// </summary>
		public ColorViewModel()
		{
			#region Initialize the list of possible values
			_ColorList = new List<FListElement<ColorValue>>();
			_ColorList.Add(new FListElement<ColorValue>(ColorValue.Monochrome));
			_ColorList.Add(new FListElement<ColorValue>(ColorValue.Color));
			_Color = _ColorList[0];
			#endregion
			#region Initialize the list of possible values
			_LockBWModeAppList = new List<FListElement<LockBWModeAppValue>>();
			_LockBWModeAppList.Add(new FListElement<LockBWModeAppValue>(LockBWModeAppValue.Off));
			_LockBWModeAppList.Add(new FListElement<LockBWModeAppValue>(LockBWModeAppValue.On));
			_LockBWModeApp = _LockBWModeAppList[0];
			#endregion
		}

		/// <summary>
		/// Uses the class's static subscription arrays, so this view model listens to KMNetManager
		/// and JobBlackText at the first priority.
		/// </summary>
		public ColorViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: this(featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{ }

		/// <summary>
		/// This constructor chains to base, not to the parameterless constructor, so the two lists
		/// built there do not exist yet. IsColorPrinter therefore decides from MsoContainer alone,
		/// because its list fallback sees a null list and yields false.
		/// </summary>
		public ColorViewModel(
			FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer,
			FeatureType[] ftSubscriptionPriority1, FeatureType[] ftSubscriptionPriority2, FeatureType[] ftSubscriptionPriority3, FeatureType[] ftSubscriptionPriority4, FeatureType[] ftSubscriptionPriority5)
			: base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, ftSubscriptionPriority1, ftSubscriptionPriority2, ftSubscriptionPriority3, ftSubscriptionPriority4, ftSubscriptionPriority5)
		{
			if (IsColorPrinter)
			{
				_ColorDefault = ColorValue.Color;
			}
			else
			{
				_ColorDefault = ColorValue.Monochrome;
			}
			// Keeps the summary-tree label in step with every change to the selection, whichever
			// of the two property names is raised.
			PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == ColorProperty || e.PropertyName == ColorPropProperty)
				{
					UpdateSummaryTree();
				}
			};
		}

		#region IFeatureViewModelCaller Methods
		/// <summary>
		/// Call the Helper method to retrieve feature and parameters from PrintCapabilities
		/// and PrintTicket as well as all the selectable options.  Then upadate this view model's
		/// class variables based upon the result and the set the FVMValue to the current active value.
		/// The ViewModelContainer may query for the FVMValue to check if this view model will send a 
		/// constraint (if it is not set to it's default value)
		/// </summary>
		/// <returns>STATUS_OK if initialization of this view model's values is successful</returns>
		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			#region Retrieve PS features and options, update the FListElement<T> values with valid options and current active option
			// Fills _Color and _ColorList from capabilities and ticket; on failure the whole
			// initialization reports STATUS_NOT_AVAILABLE and the lock settings below are never
			// applied.
			if (GetPTPCFeatureProperties<ColorValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Color, out _ColorList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}
			// A one-entry list means the device offers a single mode. The page is collapsed only
			// when that single entry is Monochrome, so a lone Color entry stays visible.
			if (_ColorList.Count == 1)
			{
				#region If only mono exists, gray out
				foreach (FListElement<ColorValue> fe in _ColorList)
				{
					if (fe.enumType == ColorValue.Monochrome)
					{
						FVMVisibility = "Collapsed";
					}
				}
				#endregion
			}
			#endregion
			#region Initialize the list of possible values for Lock
			// Rebuilds the Off/On lock list with Off selected before the capability query,
			// replacing whatever the constructor produced. The query's status is not checked.
			_LockBWModeAppList = new List<FListElement<LockBWModeAppValue>>();
			_LockBWModeAppList.Add(new FListElement<LockBWModeAppValue>(LockBWModeAppValue.Off));
			_LockBWModeAppList.Add(new FListElement<LockBWModeAppValue>(LockBWModeAppValue.On));
			_LockBWModeApp = _LockBWModeAppList[0];

			GetPTPCFeatureProperties<LockBWModeAppValue>(null, null, vmPTPCLockBWModeAppName, ref vmPTPCNameUsedLockBWModeApp, ref vmPTPCUriUsedLockBWModeApp, ref featureFromCapLockBWModeApp, ref featureFromTicketLockBWModeApp, ref _LockBWModeApp, out _LockBWModeAppList);
			#endregion
			#region Update LockBWMode from settings/admin.config
			// If helperContainer or QueuePropertyBag is null, the null-conditional chain skips
			// GetBool and enableLock stays false, so the lock is off.
			var enableLock = false;
			var keyLockBWMode = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.LockBWMode);
			helperContainer?.QueuePropertyBag?.GetBool(keyLockBWMode, out enableLock);
			IsLockBWMode = enableLock;
			// Must run after IsLockBWMode is set, because LockBWMode acts only when that flag is
			// true.
			LockBWMode();
			#endregion
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus FinalInitialization()
		{
			ViewModelContainer vmc = viewModelContainer;
			SummaryTreeViewModel stViewModel = vmc.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
			// Summary entries are added here only for color printers, and only when the Color
			// entry is absent from all three tabs, so a repeated call adds nothing twice.
			if (helperContainer.MsoContainer.IsColorPrinter)
			{
				if (!stViewModel.IsInSummaryTree(Properties.Resources.ColorFeature, Properties.Resources.QuickPrint) && !stViewModel.IsInSummaryTree(Properties.Resources.ColorFeature, Properties.Resources.Basic) && !stViewModel.IsInSummaryTree(Properties.Resources.ColorFeature, Properties.Resources.Imaging))
				{
					String name;
					// Label priority is gray-with-black-toner first, then two-color, then plain
					// Color. Unlike UpdateSummaryTree, this choice ignores PrintTextAsBlack.
					if (Color.enumType == ColorValue.Color)
					{
						PrintGraysWithBlackTonerViewModel vm = viewModelContainer.GetFeatureViewModel(FeatureType.JobPrintGraysWithBlackToner) as PrintGraysWithBlackTonerViewModel;
						TwoColorViewModel vmTC = viewModelContainer.GetFeatureViewModel(FeatureType.TwoColor) as TwoColorViewModel;
						if (vm != null && vm.PrintGraysWithBlackTonerBool)
						{
							name = Properties.Resources.AutoColor;
						}
						else if (vmTC != null && vmTC.TwoColorBool)
						{
							name = Properties.Resources.TwoColor;
						}
						else
						{
							name = Properties.Resources.Color;
						}
					}
					else
					{
						name = Properties.Resources.Monochrome;
					}
					#region Check if show in Quick Print  check JSON
					// ShowQuickPrint defaults to true and HideOtherTabs to false when the property
					// bag is unavailable, since GetBool is skipped in that case.
					var showQuickPrint = true;
					var key = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.ShowQuickPrint);
					helperContainer?.QueuePropertyBag?.GetBool(key, out showQuickPrint);

					var hideOtherTabs = false;
					var keyHideOtherTabs = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
					helperContainer?.QueuePropertyBag?.GetBool(keyHideOtherTabs, out hideOtherTabs);

					if (showQuickPrint)
					{
						stViewModel.AddToSummaryTree(Properties.Resources.ColorFeature, name, Properties.Resources.QuickPrint);
					}
					if (!hideOtherTabs)
					{
						stViewModel.AddToSummaryTree(Properties.Resources.ColorFeature, name, Properties.Resources.Basic);
						stViewModel.AddToSummaryTree(Properties.Resources.ColorFeature, name, Properties.Resources.Imaging);
					}

					// The matches use exact runtime types via GetType, so a hidden feature of a
					// type derived from these three does not remove the QuickPrint entry.
					if (vmc.QuickPrintViewModel.HiddenQuickPrintFeatures.FirstOrDefault(x => x.GetType() == typeof(ColorViewModel)) != null ||
						vmc.QuickPrintViewModel.HiddenQuickPrintFeatures.FirstOrDefault(x => x.GetType() == typeof(AutoColorViewModel)) != null ||
						vmc.QuickPrintViewModel.HiddenQuickPrintFeatures.FirstOrDefault(x => x.GetType() == typeof(AutoTwoColorViewModel)) != null)
					{
						stViewModel.RemoveItemInSummaryTree(Properties.Resources.ColorFeature, Properties.Resources.QuickPrint);
					}
					#endregion
				}
			}
			// Raised unconditionally, so the constructor's handler also refreshes the summary
			// label for printers that skipped the block above.
			NotifyPropertyChange(ColorPropProperty);

			#region Subscribe to PrintTextAsBlack
			if (!_IsSubscribedToPrintTextAsBlackPropertyChange)
			{
				PrintTextAsBlackViewModel viewModel = viewModelContainer.GetFeatureViewModel(FeatureType.JobBlackText) as PrintTextAsBlackViewModel;
				if (viewModel != null)
				{
					viewModel.PropertyChanged += (x, y) =>
					{
						if (y.PropertyName == nameof(PrintTextAsBlackViewModel.PrintTextAsBlackBool))
						{
							NotifyPropertyChange("QuickSettingIndex");
						}
					};
				}
				// Set even when no PrintTextAsBlack view model exists, so no later call retries
				// the subscription.
				_IsSubscribedToPrintTextAsBlackPropertyChange = true;
			}
			#endregion

			return base.FinalInitialization();
		}
		#endregion

		#region IDependentFeatureSubscriber methods
		/// <summary>
		/// Implementation of Feature Management callback.  This receives the ViewModel and args for
		/// the successful constraint of another feature.  If the succesfully constrained feature
		/// uses the same PS features that this view model uses, it should respond by update its own
		/// class variables with information from PrintCapabilities and selectable option and 
		/// PrintTicket with current parameter set.
		/// This implementaion receives the feature type and calls the Helper method to get feature
		/// and parameters that are returned by OptionSetStorage.UpdateStorageForViewModelBasedOnDependentViewModel
		/// </summary>
		/// <param name="featureType">The FeatureType of the successfuly constrained view model</param>
		/// <param name="feature">The view model that has just sent a constraint</param>
		/// <param name="args">The arguments that were passed from the successful constraintand should be one or two
		///	depending on the parameter list from kxPTPCHelper.GetPrintCapabilitiesFeatures or how this will update
		///	its own FVMValue</param>
		protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, params Object[] args)
		{
			// Becomes true when a net-manager setting notification arrives, which skips the
			// default ProcessChangeWithNetManager call at the end.
			var flag = false;

			switch (featureType)
			{
				case FeatureType.KMNetManager:
					// args[0] names which net-manager value changed and args[1] carries its new
					// value; both casts assume the sender passes them in that order.
					if ((KNetManagerViewModel.FVMValue)args[0] == KNetManagerViewModel.FVMValue.NetManager)
					{
						flag = true;
						// Turning the net manager Off releases the mono-only restriction only
						// while the BW lock is off. The cached policy flag is overwritten with
						// false rather than reset to null, so the stored policies are not
						// consulted again until PoliciesChanged runs.
						if ((KNetManagerViewModel.NetManagerValue)args[1] == KNetManagerViewModel.NetManagerValue.Off && IsLockBWMode == false)
						{
							if (IsMonoOnlyPolicyEnabled == true)
							{
								_isMonoOnlyPolicyEnabled = false;
							}
							FVMIsEnabled = true;
							// The command exists only after ToggleSettingsCommand has been read
							// once, hence the null check before asking the UI to requery
							// CanExecute.
							if (_ToggleSettingsCommand != null)
							{
								_ToggleSettingsCommand.RaiseCanExecuteChanged();
							}
						}
					}
					break;
				case FeatureType.JobBlackText:
					if ((PrintTextAsBlackViewModel.FVMValue)args[0] == PrintTextAsBlackViewModel.FVMValue.PrintTextAsBlackBool)
					{
						NotifyPropertyChange(ColorPropProperty);
					}
					break;
			}

			// Default call to ProcessChangeWithNetManager if previous did not call it
			if (!flag)
			{
				// Every other notification, including JobBlackText, re-applies the policy and lock
				// rules.
				ProcessChangeWithNetManager();
			}
			return ErrStatus.STATUS_OK;
		}
		#endregion

		#region ICommonPrinterFeature Methods
		/// <summary>
		/// Attempts to update the class variable PrintTicketFeatureToWrite (which reflects the
		/// value of this view model).  If that variable is not null, it calls kxPTPCHelper.SetFeature
		/// with the PrintTicketFeatureToWrite
		/// </summary>
		/// <returns>ErrStatus</returns>
		public override ErrStatus WriteToPrintTicket()
		{
			ErrStatus status = ErrStatus.STATUS_OK;

			// Removing the private color-mode parameter first means a Monochrome write leaves no
			// CMYK parameter from an earlier Color write.
			kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCFeatureParamInitName[0, 0], vmPTPCFeatureParamInitName[0, 1]);

			// GetUri returns the same namespace for every value, so the option is always written
			// under that URI.
			status = SetPTPCFeatureOption(GetUri(Color.enumType), Color.enumType.ToString(), featureFromCap, featureFromTicket);
			if (status == ErrStatus.STATUS_OK)
			{
				// For Color, the selected option's driver and device bits-per-pixel are set to 4,
				// and the private color-mode parameter is added with the value CMYK.
				if (Color.enumType.Equals(ColorValue.Color))
				{
					PSOption createdOption = featureFromTicket.GetSelectedOption();
					PSScoredProperty driverBitsPerPixel = createdOption.GetScoredProperty("DriverBitsPerPixel", KXPrintSchema.UriString.psk);
					PSScoredProperty deviceBitsPerPixel = createdOption.GetScoredProperty("DeviceBitsPerPixel", KXPrintSchema.UriString.psk);
					driverBitsPerPixel.Value = "4";
					deviceBitsPerPixel.Value = "4";

					if (status == ErrStatus.STATUS_OK)
					{
						PSParameterInit psColor = kxPTPCHelper.CreateNewParameterInit(vmPTPCFeatureParamInitName[0, 0], vmPTPCFeatureParamInitName[0, 1], KXPrintSchema.ValueString.stringVal);
						psColor.Value = "CMYK";
						status = kxPTPCHelper.AddNewParameterInitToPrintTicket(psColor);
					}
				}
				
			}
			// The lock option is written whenever it is set, but the returned status reflects only
			// the color write.
			if (LockBWModeApp != null)
			SetPTPCFeatureOption(KXPrintSchema.UriString.psk, LockBWModeApp.enumType.ToString(), featureFromCapLockBWModeApp, featureFromTicketLockBWModeApp);

			return status;
		}
		#endregion

		/// <summary>
		/// Returns the same namespace for every ColorValue; the parameter does not affect the
		/// result.
		/// </summary>
		protected string GetUri(ColorValue value)
		{
			return KXPrintSchema.UriString.psk;
		}

		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			HandleSaveStateFeatureType<ColorValue>(_Color, _ColorList, ColorProperty, propertyStorage);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			ErrStatus status = ErrStatus.STATUS_OK;
			// A registry restore is skipped entirely while the BW lock is on, so the forced
			// Monochrome selection is not overwritten by saved user settings.
			if (type == RestoreStateTypeEnum.Registry)
			{
				if (IsLockBWMode)
				{
					return status;
				}
			}

			// Under the mono-only policy nothing is restored and STATUS_OK is returned, leaving
			// the selection ProcessChangeWithNetManager enforced.
			if (IsMonoOnlyPolicyEnabled == false)
			{
				bool enableLock = false;
				var keyLockBWMode = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.LockBWMode);
				helperContainer?.QueuePropertyBag?.GetBool(keyLockBWMode, out enableLock);
				// The lock setting together with the password forces Monochrome instead of the
				// stored value; otherwise the stored value or _ColorDefault is restored through
				// the shared helper.
				if (enableLock && IsLockPassword == true)
				{
					Color = ColorList.Find(x => x.enumType == ColorValue.Monochrome);
					NotifyPropertyChange("QuickSettingIndex");
				}
				else
				{
					status = HandleRestoreStateFeatureType<ColorValue, FVMValue>(ref _Color, _ColorDefault, _ColorList, ColorProperty, FVMValue.Color, type, propertyStorage, ColorPropProperty);
					NotifyPropertyChange("QuickSettingIndex");
				}
				UpdateSummaryTree();
			}
			return status;
		}

		/// <summary>
		/// Reads a stored color without touching view model state. With no stored entry it returns
		/// STATUS_NG, and color is set to Monochrome.
		/// </summary>
		public static ErrStatus GetColorFromStorage(VMCPropertyStorage propertyStorage, out ColorValue color)
		{
			ErrStatus status = ErrStatus.STATUS_NG;

			color = ColorValue.Monochrome;

			FListElement<ColorValue> ptd = propertyStorage.RestorePropertyFeatureType(ColorProperty) as FListElement<ColorValue>;
			if (ptd != null)
			{
				color = ptd.enumType;
				status = ErrStatus.STATUS_OK;
			}

			return status;
		}

		public enum ColorValue
		{
			Color = 0,
			AutoColor = 1,
			Monochrome = 2,
			TwoColor = 3,
			PullScan = 4,
			PushScan = 5,
		};

		#region IFeatureModel
		public enum FVMValue
		{
			Color = 0,
			LockBWModeApp = 1,
		};
		#endregion

		public enum LockBWModeAppValue
		{
			Off = 0,
			On = 1,
		};

		#region Dependency properties
		/// <summary>
		/// True when MsoContainer reports a color printer; otherwise true only if the option list
		/// holds a Color entry. A null list or container gives false.
		/// </summary>
		[SnapShotMember]
		public Boolean IsColorPrinter
		{
			get
			{
				if (this.helperContainer?.MsoContainer?.IsColorPrinter == true)
				{
					return true;
				}
				return _ColorList?.FirstOrDefault(x => x.enumType == ColorValue.Color) != null;
			}
		}

		[SnapShotMember]
		public virtual bool IsAutoColorAvailable
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsTwoColorAvailable
		{
			get
			{
				return false;
			}
		}

		protected const String CanModifyFeatureProperty = "CanModifyFeature";
		[SnapShotMember]
		public Boolean CanModifyFeature
		{
			get
			{
				// Example: with Monochrome selected on a mono printer, or under the mono-only
				// policy, this is false even when FVMIsEnabled is true. With Color selected, it is
				// simply FVMIsEnabled.
				if (_Color != null && _Color.enumType == ColorValue.Monochrome)
				{
					if (!IsColorPrinter || IsMonoOnlyPolicyEnabled)
					{
						return false;
					}
				}
				return FVMIsEnabled;
			}
		}

		protected FListElement<ColorValue> _Color;
		protected const String ColorProperty = "Color";
		[SnapShotMember]
		public FListElement<ColorValue> Color
		{
			get
			{
				return _Color;
			}
			set
			{
				// Ignores null, an unchanged value and values not in _ColorList. The BW lock lets
				// its own forced Monochrome through even while the feature is disabled.
				if (value != null && value != _Color)
				{
					if (CanModifyFeature || IsLockBWMode)
					{
						if (_ColorList != null && _ColorList.Contains(value))
						{
							// The dictionary tells the helper how to read the changed FVMValue.
							// The helper also raises QuickSettingIndex, so the toggle index
							// refreshes with the value.
							HandleValueChange<ColorValue, FVMValue>(ref _Color, value, _ColorList, new Dictionary<FVMValue, Func<object>>() { { FVMValue.Color, () => _Color?.enumType } }, ColorProperty, "QuickSettingIndex");
							UpdateSummaryTree();
						}
					}
				}
			}
		}

		protected List<FListElement<ColorValue>> _ColorList;
		protected const String ColorListProperty = "ColorList";
		public List<FListElement<ColorValue>> ColorList
		{
			get
			{
				return _ColorList;
			}
		}

		protected const String ColorPropProperty = "ColorProp";
		[AnalyticsMember(1)]
		[SnapShotMember]
		public virtual ColorValue ColorProp
		{
			get
			{
				// With no selection yet, this reports Monochrome.
				if (_Color != null)
				{
					return _Color.enumType;
				}
				return ColorValue.Monochrome;
			}
			set
			{
				// Only values present in the option list are accepted. The write goes through the
				// Color setter, so its enable and lock checks still apply.
				if (value != ColorProp && _ColorList.Find(x => x.enumType == value) != null)
				{
					Color = _ColorList.Find(x => x.enumType == value);
				}
			}
		}

		protected LockBWModeAppValue _LockBWModeAppDefault = LockBWModeAppValue.Off;
		protected FListElement<LockBWModeAppValue> _LockBWModeApp;
		public const String LockBWModeAppProperty = "LockBWModeApp";
		public FListElement<LockBWModeAppValue> LockBWModeApp
		{
			get
			{
				return _LockBWModeApp;
			}
			set
			{
				// Accepts only members of the current lock list and raises no property change.
				if (value != null && value != _LockBWModeApp && _LockBWModeAppList != null &&
				_LockBWModeAppList.Contains(value))
				{
					_LockBWModeApp = value;
				}
			}
		}

		protected List<FListElement<LockBWModeAppValue>> _LockBWModeAppList;
		protected const String LockBWModeAppListProperty = "LockBWModeAppList";
		public List<FListElement<LockBWModeAppValue>> LockBWModeAppList
		{
			get
			{
				return _LockBWModeAppList;
			}
		}
		#endregion

		#region ITabResetFeature Methods
		/// <summary>
		/// Sets the current value to a default.  All derived ViewModels should override this and determine
		/// an appropriate default value.  If this call is successful, it should NotifyPropertyChange any
		/// FVMValue or FVMId that may change.
		/// </summary>
		/// <returns>STATUS_OK if restoring default is successful</returns>
		public virtual ErrStatus RestoreDefault()
		{
			ErrStatus status = ErrStatus.STATUS_OK;
			// Neither the policy nor the lock may be reset away, so reset is a no-op that reports
			// success while either is active.
			if (IsMonoOnlyPolicyEnabled || IsLockBWMode)
			{
				return status;
			}

			// The feature is re-enabled before the default is restored, so the restore is not
			// blocked by a disabled state left from earlier.
			FVMIsEnabled = true;
			NotifyPropertyChange(ColorPropProperty);
			NotifyPropertyChange(CanModifyFeatureProperty);
			if (_ToggleSettingsCommand != null)
			{
				_ToggleSettingsCommand.RaiseCanExecuteChanged();
			}
			status = HandleRestoreDefaultFeatureType(ref _Color, _ColorDefault, _ColorList, ColorProperty, ColorPropProperty);
			NotifyPropertyChange("QuickSettingIndex");
			UpdateSummaryTree();
			return status;
		}
		#endregion

		#region IProfileFeature
		public virtual ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public virtual ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			// Replaces _ColorDefault from the profile storage, which then drives later
			// RestoreDefault and diff calls.
			return HandleChangeDefaultSettingFeatureType(ref _ColorDefault, _ColorList, ColorProperty, propertyStorage);
		}

		public virtual ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public virtual ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			ColorValue value;
			if (HandleGetDiffFromDefaultFeatureType(out value, ColorList, ColorProperty, propertyStorage) == ErrStatus.STATUS_OK)
			{
				// Only a difference from the default is listed. Any non-Monochrome value is
				// reported with the Color label, e.g. a stored TwoColor against a Monochrome
				// default shows as Color.
				if (value != _ColorDefault)
				{
					if (value == ColorValue.Monochrome)
					{
						profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.ColorLabel, ProfileDetailType.Enum, ProfileItemDetailValue.Monochrome);
					}
					else
					{
						profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.ColorLabel, ProfileDetailType.Enum, ProfileItemDetailValue.Color);
					}
				}
			}
			return ErrStatus.STATUS_OK;
		}

		public virtual ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
		{
			bool handle = true;

			FListElement<ColorValue> ptd = propertyStorage.RestorePropertyFeatureType(ColorProperty) as FListElement<ColorValue>;
			if (ptd != null)
			{
				// On a color printer, a stored Monochrome is promoted to Color unless the profile
				// also holds the monochrome-edit color adjustment or print-graphics-as-black On.
				// In those cases the stored entry is left untouched.
				if (IsColorPrinter)
				{
					if (ptd.enumType == ColorValue.Monochrome)
					{
						ColorAdjustmentViewModel.ColorAdjustmentOptionValue opt;
						if (ColorAdjustmentViewModel.GetColorAdjustmentOptionFromStorage(propertyStorage, out opt) == ErrStatus.STATUS_OK)
						{
							if (opt == ColorAdjustmentViewModel.ColorAdjustmentOptionValue.ColorAdjOptionMonochromeEdit)
							{
								handle = false;
							}
						}

						PrintGraphicsAsBlackViewModel.PrintGraphicsAsBlackValue type;
						if (PrintGraphicsAsBlackViewModel.GetPrintGraphicsAsBlackFromStorage(propertyStorage, out type) == ErrStatus.STATUS_OK)
						{
							if (type == PrintGraphicsAsBlackViewModel.PrintGraphicsAsBlackValue.On)
							{
								handle = false;
							}
						}

						if (handle)
						{
							ptd = _ColorList.Find(x => x.enumType == ColorValue.Color);
						}
					}
				}
				else
				{
					// On a mono printer, a stored Color is written back as Monochrome; other
					// stored values pass through unchanged.
					if (ptd.enumType == ColorValue.Color)
					{
						ptd = _ColorList.Find(x => x.enumType == ColorValue.Monochrome);
					}
				}

				if (handle)
				{
					propertyStorage.SavePropertyFeatureType(ColorProperty, ptd);
				}
			}

			return ErrStatus.STATUS_OK;
		}

		public virtual ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public virtual ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}
		#endregion

		#region IKNetManagerFeature
		public bool IsMonoOnlyPolicyEnabled
		{
			get
			{
				// The result is computed once and cached in the nullable field. PoliciesChanged
				// resets it to null so the next read evaluates the new policies; with no policies,
				// or no JEFullColorPrint entry, it is false.
				if (_isMonoOnlyPolicyEnabled == null)
				{
					_isMonoOnlyPolicyEnabled = false;
					if (kNetPolicies != null && kNetPolicies.ContainsKey(Policies.JEFullColorPrint))
					{
						OnOffEnum policy = (OnOffEnum)kNetPolicies[Policies.JEFullColorPrint];
						if (policy == OnOffEnum.On)
						{
							_isMonoOnlyPolicyEnabled = true;
						}
					}
				}
				return (bool)_isMonoOnlyPolicyEnabled;
			}
		}

		public ErrStatus ProcessChangeWithNetManager()
		{
			ErrStatus status = ErrStatus.STATUS_NG;

			// This condition reduces to "policy or lock". Color is assigned before FVMIsEnabled is
			// cleared because the setter passes its CanModifyFeature check only while the feature
			// is still enabled, unless the lock is on.
			if (IsMonoOnlyPolicyEnabled || (!IsMonoOnlyPolicyEnabled && IsLockBWMode))
			{
				Color = ColorList.Find(x => x.enumType == ColorValue.Monochrome);
				FVMIsEnabled = false;
			}
			NotifyPropertyChange(ColorPropProperty);
			NotifyPropertyChange(CanModifyFeatureProperty);
			if (_ToggleSettingsCommand != null)
			{
				_ToggleSettingsCommand.RaiseCanExecuteChanged();
			}
			// Always returns STATUS_NG; no path here changes the status.
			return status;

		}

		public bool IsFeatureConstrained()
		{
			return IsMonoOnlyPolicyEnabled;
		}

		private bool? _isMonoOnlyPolicyEnabled = null;
		private Dictionary<Policies, Object> kNetPolicies;
		/// <summary>
		/// Stores the new policy set and invalidates the cached mono-only flag; the flag is only
		/// re-evaluated on its next read.
		/// </summary>
		public void PoliciesChanged(Dictionary<Policies, Object> kNetPolicies)
		{
			_isMonoOnlyPolicyEnabled = null;
			this.kNetPolicies = kNetPolicies;
		}
		#endregion

		#region ITabResetFeature
		public virtual bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
		{
			ColorValue value;
			if (HandleGetDiffFromDefaultFeatureType(out value, ColorList, ColorProperty, baseStorage) == ErrStatus.STATUS_OK)
			{
				// Reset is possible when the current selection differs from the value stored in
				// the base storage for this tab.
				if (Color.enumType != value)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Quick Print
		public string QuickPrintName
		{
			get
			{
				return Properties.Resources.ColorFeature;
			}
		}

		public string QuickPrintNameWithColon
		{
			get
			{
				return Properties.Resources.ColorLabel;
			}
		}

		public bool _IsMarkedForQuickPrint;
		public bool IsMarkedForQuickPrint
		{
			get
			{
				return _IsMarkedForQuickPrint;
			}
			set
			{
				if (value != _IsMarkedForQuickPrint)
				{
					_IsMarkedForQuickPrint = value;
					NotifyPropertyChange(nameof(IsMarkedForQuickPrint));
				}
			}
		}

		public virtual int QuickSettingIndex
		{
			get
			{
				// Maps the selection to a two-position toggle: Color gives 0, Monochrome gives 1,
				// and any other mode (e.g. TwoColor) falls back to 0.
				switch (ColorProp)
				{
					case ColorValue.Color:
						return 0;
					case ColorValue.Monochrome:
						return 1;
					default:
						return 0;

				}
			}
		}

		public virtual int QuickSettingToggleCount
		{
			get
			{
				// Mono printers expose a single toggle position.
				if (IsColorPrinter)
				{
					return 2;
				}
				return 1;
			}
		}

		public virtual bool IsDeviceConstrained
		{
			get
			{
				return false;
			}
		}

		private Helpers.Command _ToggleSettingsCommand;
		public virtual ICommand ToggleSettingsCommand
		{
			get
			{
				if (_ToggleSettingsCommand == null)
				{
					// Created lazily on first access, which is why other members null-check the
					// field before raising CanExecuteChanged.
					_ToggleSettingsCommand = new Helpers.Command(
						x =>
						{
							ColorProp = GetNextToggleSetting();
						},
						x =>
						{
							// Executes only while the feature can be modified and the next setting
							// differs from the current one.
							return (CanModifyFeature && ColorProp != GetNextToggleSetting());
						});
				}
				return _ToggleSettingsCommand;
			}
		}
		#endregion

		protected virtual ColorValue GetNextToggleSetting()
		{
			// Any value other than Color, such as AutoColor or TwoColor, toggles to Color.
			if (ColorProp == ColorValue.Color)
			{
				return ColorValue.Monochrome;
			}
			else
			{
				return ColorValue.Color;
			}
		}

		#region ILockFeature
		public bool IsLockBWMode { get; set; }

		public void LockBWMode()
		{
			// Does nothing unless the lock flag is set. It disables the feature, refreshes the UI,
			// reads the password setting (false when the property bag is missing) and then applies
			// ForceMono.
			if (IsLockBWMode)
			{
				FVMIsEnabled = false;
				NotifyPropertyChange(ColorPropProperty);
				NotifyPropertyChange(CanModifyFeatureProperty);
				if (_ToggleSettingsCommand != null)
				{
					_ToggleSettingsCommand.RaiseCanExecuteChanged();
				}

				bool enableLock = false;
				var key = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.LockPassword);
				helperContainer?.QueuePropertyBag?.GetBool(key, out enableLock);
				IsLockPassword = enableLock;
				ForceMono();
			}
		}

		public void ForceMono()
		{
			// Monochrome is forced in every case except one: a password lock with the application
			// option not Off, while the job comes from an application or the PC. Example: password
			// on, option On, source is an application, so the current color is kept.
			if (IsLockPassword == true && LockBWModeApp?.enumType == LockBWModeAppValue.Off &&
				(KXSystem.IsFromApplication(GlobalSettings.SourceApplication) || GlobalSettings.IsJalrovikPC)
			   || ((!KXSystem.IsFromApplication(GlobalSettings.SourceApplication) && !GlobalSettings.IsJalrovikPC) || IsLockPassword == false))
			{
				Color = ColorList.Find(x => x.enumType == ColorValue.Monochrome);
			}
		}

		protected bool _IsLockPassword = false;
		public bool IsLockPassword
		{
			get
			{
				return _IsLockPassword;
			}
			set
			{
				SetProperty(ref _IsLockPassword, value, nameof(IsLockPassword));
			}
		}

		public bool FinalInitializationLockSetting(VMCPropertyStorage vmcPropertyStorage)
		{
			return false;
		}

		public bool IsLockIconVisible()
		{
			// The icon shows only for a password-protected lock when the job comes from an
			// application or the PC, which is the same case in which UnlockFeature acts.
			if (IsLockBWMode && IsLockPassword == true && (KXSystem.IsFromApplication(GlobalSettings.SourceApplication) || GlobalSettings.IsJalrovikPC))
			{
				return true;
			}
			return false;
		}

		public void UnlockFeature()
		{
			if (IsLockIconVisible())
			{
				// Clears both lock flags. Editing is re-enabled only if the mono-only policy does
				// not still restrict it.
				IsLockBWMode = false;
				IsLockPassword = false;
				if (IsMonoOnlyPolicyEnabled == false)
				{
					FVMIsEnabled = true;
				}
				NotifyPropertyChange(ColorPropProperty);
				NotifyPropertyChange(CanModifyFeatureProperty);
				if (_ToggleSettingsCommand != null)
				{
					_ToggleSettingsCommand.RaiseCanExecuteChanged();
				}
				if (LockBWModeApp != null)
				{
					// Setting the application option to On means a later ForceMono run leaves the
					// color choice alone while the password lock applies.
					LockBWModeApp = LockBWModeAppList?.Find(x => x.enumType == LockBWModeAppValue.On);
				}
				PrintGraysWithBlackTonerViewModel vm = viewModelContainer.GetFeatureViewModel(FeatureType.JobPrintGraysWithBlackToner) as PrintGraysWithBlackTonerViewModel;
				vm.PrintGraysWithBlackTonerAvailable = true;
			}
		}
		#endregion

		public void UpdateSummaryTree()
		{
			SummaryTreeViewModel summaryTreeViewModel = viewModelContainer?.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
			String name = "";
			// Unlike FinalInitialization, the AutoColor label also requires PrintTextAsBlack to be
			// off; otherwise two-color or plain Color is shown.
			if (Color.enumType == ColorValue.Color)
			{
				PrintGraysWithBlackTonerViewModel vm = viewModelContainer?.GetFeatureViewModel(FeatureType.JobPrintGraysWithBlackToner) as PrintGraysWithBlackTonerViewModel;
				TwoColorViewModel vmTC = viewModelContainer?.GetFeatureViewModel(FeatureType.TwoColor) as TwoColorViewModel;
				PrintTextAsBlackViewModel printTextAsBlackViewModel = viewModelContainer?.GetFeatureViewModel(FeatureType.JobBlackText) as PrintTextAsBlackViewModel;
				if (vm != null && vm.PrintGraysWithBlackTonerBool && printTextAsBlackViewModel.PrintTextAsBlackBool == false)
				{
					name = Properties.Resources.AutoColor;
				}
				else if (vmTC != null && vmTC.TwoColorBool)
				{
					name = Properties.Resources.TwoColor;
				}
				else
				{
					name = Properties.Resources.Color;
				}
			}
			else
			{
				name = Properties.Resources.Monochrome;
			}

			// Edits the existing entries rather than adding them, and also sets the name entry's
			// value to Off.
			summaryTreeViewModel?.EditItemInSummaryTree(Properties.Resources.ColorFeature, name);
			summaryTreeViewModel?.EditItemInSummaryTree(Properties.Resources.NameWithColon, Properties.Resources.Off);
		}

		public void UpdateQPSummaryTree(bool bToAdd)
		{
			ViewModelContainer vmc = viewModelContainer;
			SummaryTreeViewModel stViewModel = vmc.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
			// true adds the QuickPrint entry only if it is absent and ShowQuickPrint allows it
			// (true when the bag is missing); false removes it unconditionally.
			if (bToAdd)
			{
				if (!stViewModel.IsInSummaryTree(Properties.Resources.ColorFeature, Properties.Resources.QuickPrint))
				{
					#region Check if show in Quick Print  check JSON
					var showQuickPrint = true;
					var key = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.ShowQuickPrint);
					helperContainer?.QueuePropertyBag?.GetBool(key, out showQuickPrint);
					if (showQuickPrint)
					{
						String name = "";
						if (Color.enumType == ColorValue.Color)
						{
							PrintGraysWithBlackTonerViewModel vm = viewModelContainer.GetFeatureViewModel(FeatureType.JobPrintGraysWithBlackToner) as PrintGraysWithBlackTonerViewModel;
							TwoColorViewModel vmTC = viewModelContainer.GetFeatureViewModel(FeatureType.TwoColor) as TwoColorViewModel;
							PrintTextAsBlackViewModel printTextAsBlackViewModel = viewModelContainer?.GetFeatureViewModel(FeatureType.JobBlackText) as PrintTextAsBlackViewModel;
							if (vm != null && vm.PrintGraysWithBlackTonerBool && printTextAsBlackViewModel.PrintTextAsBlackBool == false)
							{
								name = Properties.Resources.AutoColor;
							}
							else if (vmTC != null && vmTC.TwoColorBool)
							{
								name = Properties.Resources.TwoColor;
							}
							else
							{
								name = Properties.Resources.Color;
							}
						}
						else
						{
							name = Properties.Resources.Monochrome;
						}
						stViewModel.AddToSummaryTree(Properties.Resources.ColorFeature, name, Properties.Resources.QuickPrint);
					}
					#endregion
				}
			}
			else
			{
				stViewModel.RemoveItemInSummaryTree(Properties.Resources.ColorFeature, Properties.Resources.QuickPrint);
			}
		}

		#region Constants
		/// <summary>
		/// These types match the cases handled in FeatureChangeNotificationReceiver; the other
		/// priority levels subscribe to nothing.
		/// </summary>
		protected static FeatureType[] featureTypeSubscriptionPriority1 = { FeatureType.KMNetManager, FeatureType.JobBlackText };
		protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
		protected static FeatureType[] featureTypeSubscriptionPriority5 = null;
		#endregion
	}
}
