/*
 * Exposes the private PageScaling feature and its integer scale percentage as view-model values.
 * Initialization reads the feature, failing if it is absent, then the PageScalingValue parameter
 * with its range. WriteToPrintTicket writes the chosen option and, for the two custom scalings,
 * the percentage; SaveState and RestoreState persist both values. It subscribes to no other
 * feature.
 */
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;

namespace Jalrovik.Driver.Core.Features.ViewModel.LayoutTab
{
    public class ScalingViewModel : FeatureViewModelWithPTPCFeature
    {
        /// <summary>
        /// Identifies the changed value in feature change notifications.
        /// </summary>
        public enum FVMValue
        {
            ScalingOption,
            Scale
        }

        // option names of kx:PageScaling (None is psk)
        public enum ScalingOptionValue
        {
            None,
            FitApplicationMediaSizeToPageMediaSize,
            CustomSquare,
            Custom
        }

        #region constants
        protected const string viewModelName = "ScalingViewModel";

        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        protected const string ScalingOptionProperty = "ScalingOption";
        protected const string ScalingOptionListProperty = "ScalingOptionList";
        protected const string ScaleProperty = "Scale";
        #endregion

        #region Scaling vars
        protected FListElement<ScalingOptionValue> _ScalingOption = null;
        protected List<FListElement<ScalingOptionValue>> _ScalingOptionList = null;

        // kx:PageScalingValue, percent of the custom scalings
        protected int _Scale = 100;
        /// <summary>
        /// Accepted range for Scale, passed by reference to GetPTPCParameterInitInt; while both
        /// stay 0 the setter only accepts 0.
        /// </summary>
        protected int _ScaleMin = 0;
        protected int _ScaleMax = 0;
        protected PSParameterDef paramScaleFromCap = null;
        protected PSParameterInit paramScaleFromTicket = null;
        /// <summary>
        /// Name and namespace under which the scale parameter was found, reused when writing it.
        /// </summary>
        protected string vmPTPCScaleNameUsed;
        protected string vmPTPCScaleUriUsed;
        #endregion

        protected string[,] vmPTPCFeatureName = { { "PageScaling", UriString.kxPrivate } };
        protected string[,] vmPTPCScaleName = { { "PageScalingValue", UriString.kxPrivate } };

        public ScalingViewModel()
        {
        }

        public ScalingViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Without PageScaling the view model reports not available.
            if (GetPTPCFeatureProperties<ScalingOptionValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _ScalingOption, out _ScalingOptionList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // The scale parameter is optional; its status is not checked, and WriteToPrintTicket
            // tests paramScaleFromCap instead.
            GetPTPCParameterInitInt(null, vmPTPCScaleName, ref vmPTPCScaleNameUsed, ref vmPTPCScaleUriUsed, ref paramScaleFromCap, ref paramScaleFromTicket, ref _Scale, ref _ScaleMin, ref _ScaleMax);

            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // None is a psk option and the rest are private, so the URI follows the selection.
            string uri = (ScalingOption.enumType == ScalingOptionValue.None) ? UriString.psk : UriString.kxPrivate;
            ErrStatus status = SetPTPCFeatureOption(uri, ScalingOption.enumType.ToString(), featureFromCap, featureFromTicket);

            // The percentage goes into the ticket only for Custom or CustomSquare and only if the
            // capabilities define the parameter; with FitApplicationMediaSizeToPageMediaSize a
            // Scale of 150 is not written. Only the option status is returned.
            if (paramScaleFromCap != null && (ScalingOption.enumType == ScalingOptionValue.Custom || ScalingOption.enumType == ScalingOptionValue.CustomSquare))
            {
                SetPTPCParameterInt(vmPTPCScaleNameUsed, vmPTPCScaleUriUsed, paramScaleFromTicket, _Scale);
            }
            return status;
        }

        #region Properties
        public FListElement<ScalingOptionValue> ScalingOption
        {
            get
            {
                return _ScalingOption;
            }
            set
            {
                if (value == null)
                    return;

                HandleValue(ref _ScalingOption, ref _ScalingOptionList, ScalingOptionProperty, ScalingOptionListProperty, FVMValue.ScalingOption, value);
            }
        }

        public List<FListElement<ScalingOptionValue>> ScalingOptionList
        {
            get
            {
                return _ScalingOptionList;
            }
        }

        public int Scale
        {
            get
            {
                return _Scale;
            }
            set
            {
                // Equal or out-of-range values are dropped silently: with a range of 25 to 400,
                // setting 500 leaves Scale unchanged and sends nothing.
                if (value != _Scale && value >= _ScaleMin && value <= _ScaleMax)
                {
                    int oldValue = _Scale;
                    IsModified = true;
                    _Scale = value;
                    NotifyPropertyChange(ScaleProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.Scale, _Scale, oldValue);
                }
            }
        }
        #endregion

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            HandleSaveStateFeatureType(_ScalingOption, _ScalingOptionList, ScalingOptionProperty, propertyStorage);
            // Scale is saved whatever option is selected.
            HandleSaveProperty(_Scale, ScaleProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            HandleRestoreStateFeatureType(ref _ScalingOption, _ScalingOptionList, ScalingOptionProperty, FVMValue.ScalingOption, type, propertyStorage);
            HandleRestoreProperty(ref _Scale, ScaleProperty, FVMValue.Scale, type, propertyStorage);
            return ErrStatus.STATUS_OK;
        }
    }
}
