/*
 * Presents the vendor-private JobScreenMode feature, which picks one of four halftone screens, as
 * a bindable view model. The structure matches the output-optimization view model:
 * GetPTPCFeatureProperties loads the selection and allowed options, the setters go through
 * HandleValue and HandleList, and WriteToPrintTicket writes the chosen enum name under the
 * kxPrivate namespace. State, defaults, profile diffs and tab reset are all keyed by the
 * "HalftoneScreen" property name. This view model raises no change event of its own.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
    public class JobScreenModeViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
    {
        public enum FVMValue
        {
            /// <summary>
            /// Its single member identifies the halftone value to the shared Handle* helpers.
            /// </summary>
            HalftoneScreen,	
        }

        /// <summary>
        /// Member names are written to the ticket verbatim by WriteToPrintTicket, so they must
        /// match the option names that the capabilities expose.
        /// </summary>
        public enum HalftoneScreenValue
        {
            Normal,	
            Gradation,	
            Resolution,	
            HighDefinition	
        }

        #region constants

        protected const string viewModelName = "JobScreenModeViewModel";
        // The PrintCapability feature that corresponds to this ViewModel
        protected const string viewModelPTPCFeatureName = "JobScreenMode";

        // These variables are static because they need to be loaded
        // at different times depending on the Tab
        protected static FeatureType[] featureTypeSubscriptionPriority1;
        protected static FeatureType[] featureTypeSubscriptionPriority2;
        protected static FeatureType[] featureTypeSubscriptionPriority3;
        protected static FeatureType[] featureTypeSubscriptionPriority4;
        protected static FeatureType[] featureTypeSubscriptionPriority5;

        /// <summary>
        /// This starts as Normal and is used by RestoreDefault and GetDiffFromDefault until
        /// ChangeDefaultSetting replaces it.
        /// </summary>
        protected HalftoneScreenValue _HalftoneScreenDefault = HalftoneScreenValue.Normal;

        /// <summary>
        /// The field is protected rather than private, so derived view models can reach the
        /// selection directly.
        /// </summary>
        protected FListElement<HalftoneScreenValue> _HalftoneScreen = null;
        protected const string HalftoneScreenProperty = "HalftoneScreen";

        // The list of possible selections based on the vendor's criteria
        protected List<FListElement<HalftoneScreenValue>> _HalftoneScreenList = null;
        protected const string HalftoneScreenListProperty = "HalftoneScreenList";
        #endregion

        /// <summary>
        /// The feature is looked up only under the vendor-private namespace, not psk.
        /// </summary>
        protected string[,] vmPTPCFeatureName = {
                                                {
                                                    viewModelPTPCFeatureName, 
                                                    UriString.kxPrivate
                                                }
                                            };

        public JobScreenModeViewModel()
        {
        }

        public JobScreenModeViewModel(FeatureType featureType, Jalrovik.Driver.Core.Modules.ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, 
                          featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Any failure from the lookup collapses to STATUS_NOT_AVAILABLE.
            if (GetPTPCFeatureProperties<HalftoneScreenValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _HalftoneScreen, out _HalftoneScreenList) != ErrStatus.STATUS_OK)
                return ErrStatus.STATUS_NOT_AVAILABLE;

            return ErrStatus.STATUS_OK;
        }

        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            // Changes in other features never alter the halftone selection.
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // This dereferences HalftoneScreen, so a selection must exist before the ticket is
            // written.
            return SetPTPCFeatureOption(Jalrovik.Driver.Core.Modules.KXPrintSchema.UriString.kxPrivate, HalftoneScreen.enumType.ToString(), featureFromCap, featureFromTicket);
        }

        public FListElement<HalftoneScreenValue> HalftoneScreen
        {
            get
            {
                return _HalftoneScreen;
            }
            set
            {
                // Make sure a null value was not passed
                if (value == null)
                    return;

                // Unlike the output-optimization setter, no event is raised after the helper runs.
                HandleValue<HalftoneScreenValue, FVMValue>(ref _HalftoneScreen, ref _HalftoneScreenList, HalftoneScreenProperty, HalftoneScreenListProperty, FVMValue.HalftoneScreen, value);
            }
        }

        public List<FListElement<HalftoneScreenValue>> HalftoneScreenList
        {
            get
            {
                return _HalftoneScreenList;
            }
            protected set
            {
                // Both the selection and the list are passed by reference, so the helper can
                // update either one when the list changes.
                HandleList<HalftoneScreenValue, FVMValue>(ref _HalftoneScreen, ref _HalftoneScreenList, HalftoneScreenProperty, HalftoneScreenListProperty, FVMValue.HalftoneScreen, value);
            }
        }

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // The selection is stored under the "HalftoneScreen" key, which is read back by
            // RestoreState, GetDiffFromDefault and IsResetPossible.
            HandleSaveStateFeatureType<HalftoneScreenValue>(_HalftoneScreen, _HalftoneScreenList, HalftoneScreenProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // No enum-wrapper property name is passed, because this view model has no such
            // property.
            HandleRestoreStateFeatureType<HalftoneScreenValue, FVMValue>(ref _HalftoneScreen, _HalftoneScreenList, HalftoneScreenProperty, FVMValue.HalftoneScreen, type, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus InitializeDefaults()
        {
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus RestoreDefault()
        {
            // Resets the selection toward _HalftoneScreenDefault using the current option list.
            return HandleRestoreDefaultFeatureType(ref _HalftoneScreen, _HalftoneScreenDefault, _HalftoneScreenList, HalftoneScreenProperty);
        }

        public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            // Reads a new default from propertyStorage into _HalftoneScreenDefault by reference.
            return HandleChangeDefaultSettingFeatureType(ref _HalftoneScreenDefault, HalftoneScreenList, HalftoneScreenProperty, propertyStorage);
        }

        public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            HalftoneScreenValue newValue;
            // A difference is recorded only when the stored value is readable and differs from the
            // default. For example, a stored Gradation against the default Normal adds a
            // GraphicsHalftoneScreenSetting entry. The method returns OK regardless.
            if (HandleGetDiffFromDefaultFeatureType<HalftoneScreenValue>(out newValue, HalftoneScreenList, HalftoneScreenProperty, propertyStorage) == ErrStatus.STATUS_OK)
            {
                if (newValue != _HalftoneScreenDefault)
                    profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.GraphicsHalftoneScreenSetting, ProfileDetailType.Enum, newValue);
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

        /// <summary>
        /// The tab argument is not used. The method returns true only when the value in baseStorage
        /// is readable and differs from the current selection. This dereferences HalftoneScreen, so
        /// a selection must exist.
        /// </summary>
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            HalftoneScreenValue newValue;
            if (HandleGetDiffFromDefaultFeatureType<HalftoneScreenValue>(out newValue, HalftoneScreenList, HalftoneScreenProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                if (HalftoneScreen.enumType != newValue)
                    return true;
            }

            return false;
        }
    }
}
