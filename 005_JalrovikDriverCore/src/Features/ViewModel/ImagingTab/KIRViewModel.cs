/*
 * Exposes the Off/On KIR setting of the imaging tab as a bindable view model backed by the
 * JobEdgeSmoothing print-ticket feature. InitializeDataFromPrintTicketPrintCapabilities loads the
 * selected element and the offered options, then adds a KIR entry under the Imaging heading of the
 * summary tree unless the queue hides other tabs. The two UI views, KIRBool and KIRProp, both
 * change the selection through the KIR setter, so list handling and the summary tree refresh stay
 * in one place. The same selection is saved, restored, compared with _KIRDefault for profiles and
 * tab resets, and written back by WriteToPrintTicket.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Helpers;
using System.Windows;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
    public class KIRViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
	{
		/// <summary>
		/// Member names matter beyond the UI: WriteToPrintTicket writes KIR.enumType.ToString(), so
		/// the ticket option is the literal text Off or On.
		/// </summary>
		public enum KIRValue
		{
			Off=0,
			On
		};
	
	
		// enums for communication with ConstraintManager
		public enum FVMValue
		{
			KIR
		};


		protected const string viewModelName = "KIRViewModel";
		protected const string viewModelPTPCFeatureName = "JobEdgeSmoothing";       // Jalrovik Kir

		#region vars
		/// <summary>
		/// Selected option; null until the print-ticket data has been read, and while it is null
		/// KIRProp and KIRBool both report Off.
		/// </summary>
		protected FListElement<KIRValue> _KIR = null;
		protected const string KIRProperty = "KIR";
		/// <summary>
		/// Options offered by the capabilities, filled by GetPTPCFeatureProperties; the KIRProp and
		/// KIRBool setters look up elements in it.
		/// </summary>
		protected List<FListElement<KIRValue>> _KIRList = null;
		protected const string KIRListProperty = "KIRList";
		protected const string KIRPropProperty = "KIRProp";
			
		/// <summary>
		/// Default is On; RestoreDefault returns to it, ChangeDefaultSetting can replace it, and
		/// GetDiffFromDefault compares stored values with it.
		/// </summary>
		protected KIRValue _KIRDefault = KIRValue.On;
		protected const string KIRBoolProperty = "KIRBool";
		#endregion

        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;             // high priority update
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;             // medium priority update
        /// <summary>
        /// PrintQuality is the only subscription, which is why FeatureChangeNotificationReceiver
        /// tests for that type alone.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority3 = { FeatureType.PrintQuality };             // normal update
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;             // not used
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;             // not used

		#region PTPC for this feature

		/// <summary>
		/// Name and namespace pairs searched by GetPTPCFeatureProperties; this lookup uses
		/// UriString.kxPrivate, while GetUri supplies UriString.psk when writing.
		/// </summary>
		protected string[,] vmPTPCFeatureName =
		{
			{ "JobEdgeSmoothing",        UriString.kxPrivate    }      // Jalrovik specific features
		};

		#endregion

		public KIRViewModel() {
		}                      // the WPF ViewModel have to have the default constructcor under these circumstances


		/// <summary>
		/// Hands the five subscription arrays to the base class in priority order; only the third
		/// holds an entry.
		/// </summary>
		public KIRViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{
		}

		/// <summary>
		/// Any status other than STATUS_OK from the read becomes STATUS_NOT_AVAILABLE, and the
		/// summary tree is then left untouched.
		/// </summary>
		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			ErrStatus status;

			status = base.GetPTPCFeatureProperties<KIRValue>
				(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref	featureFromTicket, 
				ref _KIR, out _KIRList);

			if (status != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}

            // The flag is read by the enum member's name; if the helper container or property bag
            // is null, it stays false and the summary entry is still added.
            bool isHideOtherTabs = false;
            string tmpIsHideOtherTabs = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
            helperContainer?.QueuePropertyBag?.GetBool(tmpIsHideOtherTabs, out isHideOtherTabs);
            if (isHideOtherTabs == false)
            {
                var _viewModelContainer = viewModelContainer;
                var _summaryTree = _viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                _summaryTree.AddToSummaryTree(Properties.Resources.KIR, _KIR.displayName, Properties.Resources.Imaging);
            }
			return ErrStatus.STATUS_OK;
		}

		// Notification about changes that have occured in the system - since we are subscribers (we are in SubscribedFeature List), this one is called at initialization process
		// The FeatureType identifies the feature that is calling notification
		// Derived class must call the same function at the first of the method to keep in loop
		protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
		{
			ErrStatus status = ErrStatus.STATUS_OK;

			// PrintQuality
			if (featureType == FeatureType.PrintQuality && status == ErrStatus.STATUS_OK)
			{
                // Passes args[0] and args[1] with the PrintQuality key and the Custom option to
                // ProcessFeatureChange, along with a callback that sets KIRBool to true and so
                // raises its change notices; the method returns STATUS_OK whatever that call
                // returns.
                status = ProcessFeatureChange
                    <PrintQualityViewModel.FVMValue,
                    PrintQualityViewModel.PrintQualityValue>
                    (args[0], PrintQualityViewModel.FVMValue.PrintQuality, args[1], PrintQualityViewModel.PrintQualityValue.Custom, null, () =>
                {
                    KIRBool = true;
                    return ErrStatus.STATUS_OK;
                }
                );
			}
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus WriteToPrintTicket()
		{
			// Writes the selected enum's name as the option, for example On, with the namespace
			// chosen by GetUri.
			return SetPTPCFeatureOption(GetUri(KIR.enumType), KIR.enumType.ToString(), featureFromCap, featureFromTicket);
		}

		/// <summary>
		/// Returns UriString.psk for every value; the parameter does not affect the result.
		/// </summary>
		protected string GetUri(KIRValue value)
		{
			return UriString.psk;
		}

		#region Properties
		/// <summary>
		/// Enum view of the selection. Writes are ignored until both the list and an element exist,
		/// and when the value is unchanged; otherwise the matching list element is assigned through
		/// KIR and KIRProp is announced.
		/// </summary>
		public KIRValue KIRProp
		{
			get
			{
				if (_KIR == null)
				{
					return KIRValue.Off;
				}
				else
				{
					return _KIR.enumType;
				}
			}
			set
			{
				if (KIRList == null || _KIR == null)
				{
					return;
				}
				if (value != _KIR.enumType)
				{
					KIR = FListUtil.GetElementFromList<KIRValue>(KIRList, value);
                    NotifyPropertyChange(KIRPropProperty);
				}
			}
		}

		/// <summary>
		/// Boolean view: true only when an element is selected and it is not Off. Setting true or
		/// false looks up On or Off in KIRList and assigns it through KIR; if that option is
		/// absent, Find returns null and null is passed on. KIRBool and KIRProp notices are raised
		/// on every set.
		/// </summary>
		public bool KIRBool
		{
			get
			{    
				if (KIR != null)
				{
					if (KIR.enumType == KIRValue.Off)
						return false;
					else
						return true;
				}
				else
					return false;
			}
			set
			{
                if (value == true)
                {
                    KIR = KIRList.Find(x => x.enumType == KIRValue.On);
                }
                else
                {
                    KIR = KIRList.Find(x => x.enumType == KIRValue.Off);
                }
                NotifyPropertyChange(KIRBoolProperty);
                NotifyPropertyChange(KIRPropProperty);
			}
		}
		
		/// <summary>
		/// Every selection change goes through HandleValue with both property names and the
		/// FVMValue key, then the summary tree entry is refreshed.
		/// </summary>
		public FListElement<KIRValue> KIR
		{
			get
			{
				return _KIR;
			}
			set
			{
				HandleValue(ref _KIR, ref _KIRList, KIRProperty, KIRListProperty, FVMValue.KIR, value);
                UpdateSummaryTree();
            }
		}

		/// <summary>
		/// Only derived or base code can replace the list, and it does so through HandleList so the
		/// selection is kept with it.
		/// </summary>
		public List<FListElement<KIRValue>> KIRList                
		{
			get
			{
				return _KIRList;
			}
			protected set
			{
				HandleList(ref _KIR, ref _KIRList, KIRProperty, KIRListProperty, FVMValue.KIR, value);

			}
		}
		#endregion

		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			// Stores the selection under the KIR property name; ChangeDefaultSetting and
			// GetDiffFromDefault read that same name.
			return HandleSaveStateFeatureType<KIRValue>(_KIR, _KIRList, KIRProperty, propertyStorage);

		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			// Restores using _KIRDefault and the KIRProp name; the helper's result is not checked,
			// and STATUS_OK is returned.
			HandleRestoreStateFeatureType<KIRValue,FVMValue>(ref _KIR, _KIRDefault, _KIRList, KIRProperty, FVMValue.KIR, type, propertyStorage, KIRPropProperty);
            // KIRBool is announced and the summary tree refreshed here because _KIR is changed by
            // reference rather than through the KIR setter.
            NotifyPropertyChange(KIRBoolProperty);
            UpdateSummaryTree();
			return ErrStatus.STATUS_OK;
		}
		
		#region IProfileFeature
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus RestoreDefault()
		{
			// Resets _KIR to _KIRDefault by reference, so KIRBool and the summary tree are updated
			// afterwards in the same way as in RestoreState.
			ErrStatus status = HandleRestoreDefaultFeatureType<KIRValue>
				(ref _KIR, _KIRDefault, _KIRList,
				new string[] { KIRProperty, KIRPropProperty });
            NotifyPropertyChange(KIRBoolProperty);
            UpdateSummaryTree();
            return status;
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			// Replaces _KIRDefault from the value stored under the KIR name.
			return HandleChangeDefaultSettingFeatureType<KIRValue>
					(ref _KIRDefault, KIRList,
					KIRProperty, propertyStorage);
		}

		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			// Reads the stored value, and when it differs from _KIRDefault adds a ResourceMatch
			// KIR detail: No for Off and Yes for On. With the default On, a stored Off adds KIR=No
			// and a stored On adds nothing.
			KIRValue newVal;

			// See if value differs from default
			ErrStatus status = HandleGetDiffFromDefaultFeatureType<KIRValue>
				(out newVal, KIRList, KIRProperty, propertyStorage);

			if (status == ErrStatus.STATUS_OK &&
					newVal != _KIRDefault)
			{
				// it's different from default, let's add to the list
				if (newVal == KIRValue.Off)
				{
					profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch,
						ProfileItemDetailValue.KIR,
						ProfileDetailType.Enum,
						ProfileItemDetailValue.No
						);
				}
				else
				{
					profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch,
						ProfileItemDetailValue.KIR,
						ProfileDetailType.Enum,
						ProfileItemDetailValue.Yes
						);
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

		#region ITabResetFeature
		/// <summary>
		/// True when the stored baseline can be read and differs from the current selection, for
		/// example baseline On and current Off; the tab argument is not used.
		/// </summary>
		public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
		{
			KIRValue newVal;

			// See if value differs from default
			ErrStatus status = HandleGetDiffFromDefaultFeatureType<KIRValue>
				(out newVal, KIRList, KIRProperty, baseStorage);

			if (status == ErrStatus.STATUS_OK && KIR.enumType != newVal)
				return true;
			else
				return false;
		}
		#endregion

        /// <summary>
        /// Sets the KIR row to the selected element's display name and the NameWithColon row to the
        /// Off resource text; it reads _KIR.displayName, so a selection must be present.
        /// </summary>
        private void UpdateSummaryTree()
        {
            var _viewModelContainer = viewModelContainer;
            var _summaryTree = _viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
            _summaryTree.EditItemInSummaryTree(Properties.Resources.KIR, _KIR.displayName);
            _summaryTree.EditItemInSummaryTree(Properties.Resources.NameWithColon, Properties.Resources.Off);
        }
    }
}
