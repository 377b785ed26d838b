/*
 * Presents the JobOutputOptimization print-schema feature, which chooses between optimizing for
 * speed and for portability, as a bindable view model. During initialization the base helper
 * GetPTPCFeatureProperties fills the current selection and the option list from the print
 * capabilities and ticket. Property setters route changes through the shared HandleValue and
 * HandleList helpers, and WriteToPrintTicket writes the selected option name back under the psk
 * namespace. Each non-null assignment of a selection also raises OptimizationChangedEvent. Save,
 * restore, default, profile-diff and tab-reset handling all delegate to base helpers keyed by the
 * "OutputOptimization" property name.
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
    public class JobOutputOptimizationViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
    {
        /// <summary>
        /// Its single member identifies this feature's value to the shared Handle* helpers.
        /// </summary>
        public enum FVMValue
        {
            JobOutputOptimization,	
        }
        
        /// <summary>
        /// WriteToPrintTicket writes these member names verbatim via ToString, so renaming a member
        /// changes the option name written to the ticket.
        /// </summary>
        public enum OutputOptimizationValue
        {
            OptimizeForSpeed,	
            OptimizeForPortability,	
        }

        #region constants

        protected const string viewModelName = "JobOutputOptimizationViewModel";
        // The PrintCapability feature that corresponds to this ViewModel
        protected const string viewModelPTPCFeatureName = "JobOutputOptimization";

        // These variables are static because they need to be loaded
        // at different times depending on the Tab
        protected static FeatureType[] featureTypeSubscriptionPriority1;
        protected static FeatureType[] featureTypeSubscriptionPriority2;
        protected static FeatureType[] featureTypeSubscriptionPriority3;
        protected static FeatureType[] featureTypeSubscriptionPriority4;
        protected static FeatureType[] featureTypeSubscriptionPriority5;
		/// <summary>
		/// This is the property name notified by the OutputOptimizationOption setter, and it is
		/// also passed to the restore and default helpers.
		/// </summary>
		protected const string OutputOptimizationOptionProperty = "OutputOptimizationOption";
		
		/// <summary>
		/// There is no initializer, so this holds OptimizeForSpeed, the first enum member, until
		/// ChangeDefaultSetting stores another value. RestoreDefault and GetDiffFromDefault compare
		/// against it.
		/// </summary>
		protected OutputOptimizationValue _OutputOptimizationDefault;

		private FListElement<OutputOptimizationValue> _OutputOptimization = null;
		protected const string OutputOptimizationProperty = "OutputOptimization";

        // The list of possible selections based on the vendor's criteria
		private List<FListElement<OutputOptimizationValue>> _OutputOptimizationList = null;
		protected const string OutputOptimizationListProperty = "OutputOptimizationList";
        #endregion

        /// <summary>
        /// A single row that pairs the capability feature name with its namespace URI, so the
        /// feature is looked up only under psk.
        /// </summary>
        protected string[,] vmPTPCFeatureName = {
                                                {
                                                    viewModelPTPCFeatureName,
                                                    UriString.psk
                                                }
                                            };

        public JobOutputOptimizationViewModel()
        {
        }

        public JobOutputOptimizationViewModel(FeatureType featureType, Jalrovik.Driver.Core.Modules.ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
                          featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        /// <summary>
        /// Any non-OK result from the lookup helper is reported as STATUS_NOT_AVAILABLE, whatever
        /// the underlying status was.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            if (GetPTPCFeatureProperties<OutputOptimizationValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _OutputOptimization, out _OutputOptimizationList) != ErrStatus.STATUS_OK)
                return ErrStatus.STATUS_NOT_AVAILABLE;

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Notifications from other features are ignored, so this feature never adjusts itself in
        /// response to them.
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // This dereferences OutputOptimization, so a selection must already exist from
            // initialization or a restore before the ticket is written.
            return SetPTPCFeatureOption(Jalrovik.Driver.Core.Modules.KXPrintSchema.UriString.psk, OutputOptimization.enumType.ToString(), featureFromCap, featureFromTicket);
        }

        public OutputOptimizationValue OutputOptimizationOption
        {
            get
            {
                // Before any selection is loaded, the getter reports OptimizeForPortability.
                if (_OutputOptimization == null)
                    return OutputOptimizationValue.OptimizeForPortability;
                else
                    return _OutputOptimization.enumType;
            }
            set
            {
                // This dereferences _OutputOptimization without a null check, so the setter needs
                // an existing selection. If the value is not in the list, Find returns null and
                // the OutputOptimization setter ignores it, although the Option change
                // notification below still fires.
                if (value != _OutputOptimization.enumType)
                {
                    OutputOptimization = _OutputOptimizationList.Find(x => { return x.enumType == value; });
                    NotifyPropertyChange(OutputOptimizationOptionProperty);
                }
            }
        }

        public FListElement<OutputOptimizationValue> OutputOptimization
        {
            get
            {
                return _OutputOptimization;
            }
            set
            {
                // Make sure a null value was not passed
                if (value == null)
                    return;

                HandleValue<OutputOptimizationValue, FVMValue>(ref _OutputOptimization, ref _OutputOptimizationList, OutputOptimizationProperty, OutputOptimizationListProperty, FVMValue.JobOutputOptimization, value);
                // The event is raised after HandleValue with the requested value on every non-null
                // assignment.
                RaiseOptimizationChangedEvent(value.enumType);
            }
        }

        public List<FListElement<OutputOptimizationValue>> OutputOptimizationList
        {
            get
            {
                return _OutputOptimizationList;
            }
            protected set
            {
                // Both the selection and the list are passed by reference, so the helper can
                // update either one when the list changes.
                HandleList<OutputOptimizationValue, FVMValue>(ref _OutputOptimization, ref _OutputOptimizationList, OutputOptimizationProperty, OutputOptimizationListProperty, FVMValue.JobOutputOptimization, value);
            }
        }

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // The selection is stored under the "OutputOptimization" key, which RestoreState,
            // GetDiffFromDefault and IsResetPossible read back.
            HandleSaveStateFeatureType<OutputOptimizationValue>(_OutputOptimization, _OutputOptimizationList, OutputOptimizationProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // Unlike the halftone view model, this also passes OutputOptimizationOptionProperty,
            // the name of the enum-valued wrapper property.
            HandleRestoreStateFeatureType<OutputOptimizationValue, FVMValue>(ref _OutputOptimization, _OutputOptimizationList, OutputOptimizationProperty, FVMValue.JobOutputOptimization, type, propertyStorage, OutputOptimizationOptionProperty);
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus InitializeDefaults()
        {
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus RestoreDefault()
        {
            return HandleRestoreDefaultFeatureType(ref _OutputOptimization, _OutputOptimizationDefault, _OutputOptimizationList, OutputOptimizationProperty, OutputOptimizationOptionProperty);
        }

        public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            // Reads a new default from propertyStorage into _OutputOptimizationDefault by
            // reference.
            return HandleChangeDefaultSettingFeatureType(ref _OutputOptimizationDefault, OutputOptimizationList, OutputOptimizationProperty, propertyStorage);
        }

        public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            OutputOptimizationValue newValue;
            // A difference is recorded only when the stored value can be read and it differs from
            // the default. For example, a stored OptimizeForPortability against the unset default
            // OptimizeForSpeed adds a GraphicsOptimizationSetting entry. The method returns OK in
            // every case.
            if (HandleGetDiffFromDefaultFeatureType<OutputOptimizationValue>(out newValue, OutputOptimizationList, OutputOptimizationProperty, propertyStorage) == ErrStatus.STATUS_OK)
            {
                if (newValue != _OutputOptimizationDefault)
                    profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.GraphicsOptimizationSetting, ProfileDetailType.Enum, newValue);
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
        /// Subscribers receive the newly requested enum value.
        /// </summary>
        public event EventHandler<OutputOptimizationValue> OptimizationChangedEvent;

        public void RaiseOptimizationChangedEvent(OutputOptimizationValue e)
        {
            // The null check skips raising the event when there are no subscribers.
            if (OptimizationChangedEvent != null)
                OptimizationChangedEvent(this, e);
        }

        /// <summary>
        /// The tab argument is not used. The method returns true only when the value in baseStorage
        /// can be read and differs from the current selection. For example, a current
        /// OptimizeForSpeed against a stored OptimizeForPortability returns true.
        /// </summary>
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            OutputOptimizationValue newValue;
            if (HandleGetDiffFromDefaultFeatureType<OutputOptimizationValue>(out newValue, OutputOptimizationList, OutputOptimizationProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                if (OutputOptimization.enumType != newValue)
                    return true;
            }

            return false;
        }
    }

}
