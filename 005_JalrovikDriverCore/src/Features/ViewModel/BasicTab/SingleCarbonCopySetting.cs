/*
 * Models one carbon copy setting: a copy count plus a paper source and media type picked from
 * lists copied out of the Source and MediaType view models. Each setter ignores a value equal to
 * the current one and otherwise calls Changed. Changed raises the property notification, marks the
 * owner modified through setModified, and forwards a CarbonCopyViewModel.FVMValue tag with the
 * value through featureChangeNotification. The media type list is filtered by the selected source.
 * After the source changes, UpdateCarbonCopyMediaTypeList must run before the list matches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
    /// <summary>
    /// One carbon copy setting: how many copies, from which source, on which media type.
    /// </summary>
    public class SingleCarbonCopySetting : BindableBase
    {
        public static readonly string CarbonCopyCountProperty = "CarbonCopyCount";

        protected ViewModelContainer viewModelContainer;
        protected MSOContainer msoContainer;
        protected Action<bool> setModified;
        /// <summary>
        /// Receives the FVMValue tag and new value of each change. When null, a change is only
        /// notified locally and flagged through setModified.
        /// </summary>
        protected Action<object, object> featureChangeNotification;

        /// <summary>
        /// Position of this setting among the carbon copy settings, as given to the constructor.
        /// </summary>
        public int _CarbonCopySettingNumber { get; set; }

        /// <summary>
        /// Leaves every dependency null. The null-conditional calls in the list builders and in
        /// Changed let such an instance be used without containers.
        /// </summary>
        public SingleCarbonCopySetting()
        {
        }

        public SingleCarbonCopySetting(int carbonCopySettingNumber, ViewModelContainer viewModelContainer, HelperContainer helperContainer,
            Action<bool> setModified, Action<object, object> featureChangeNotification)
        {
            this._CarbonCopySettingNumber = carbonCopySettingNumber;
            this.viewModelContainer = viewModelContainer;
            // helperContainer is dereferenced here, so this constructor needs a non-null one.
            this.msoContainer = helperContainer.MsoContainer;
            this.setModified = setModified;
            this.featureChangeNotification = featureChangeNotification;
        }

        #region Properties
        private int _CarbonCopyCount;
        public int CarbonCopyCount
        {
            get { return _CarbonCopyCount; }
            set
            {
                if (value != _CarbonCopyCount)
                {
                    _CarbonCopyCount = value;
                    // The count is stored as given. CarbonCopyCountMinValue and
                    // CarbonCopyCountMaxValue are held separately and not applied by this setter.
                    Changed(CarbonCopyCountProperty, CarbonCopyViewModel.FVMValue.CarbonCopyCount, value);
                }
            }
        }

        public int CarbonCopyCountMinValue { get; set; }

        public int CarbonCopyCountMaxValue { get; set; }

        //  Filled from the source and media type view models when first read, after they are initialized.
        private List<FListElement<SourceViewModel.SourceValue>> _CarbonCopyMediaSourceList;
        public List<FListElement<SourceViewModel.SourceValue>> CarbonCopyMediaSourceList
        {
            get
            {
                // A null field means the list has not been built yet. Once built, the same list is
                // returned, even if empty, until ResetSourceList replaces it.
                if (_CarbonCopyMediaSourceList == null)
                {
                    ResetSourceList();
                }
                return _CarbonCopyMediaSourceList;
            }
        }

        private FListElement<SourceViewModel.SourceValue> _CarbonCopyMediaSource;
        public FListElement<SourceViewModel.SourceValue> CarbonCopyMediaSource
        {
            get { return _CarbonCopyMediaSource; }
            set
            {
                if (value != _CarbonCopyMediaSource)
                {
                    _CarbonCopyMediaSource = value;
                    // Setting the source does not rebuild CarbonCopyMediaTypeList.
                    Changed("CarbonCopyMediaSource", CarbonCopyViewModel.FVMValue.CarbonCopyMediaSource, value);
                }
            }
        }

        private List<FListElement<MediaTypeViewModel.MediaTypeValue>> _CarbonCopyMediaTypeList;
        public List<FListElement<MediaTypeViewModel.MediaTypeValue>> CarbonCopyMediaTypeList
        {
            get
            {
                if (_CarbonCopyMediaTypeList == null)
                {
                    UpdateCarbonCopyMediaTypeList();
                }
                return _CarbonCopyMediaTypeList;
            }
        }

        private FListElement<MediaTypeViewModel.MediaTypeValue> _CarbonCopyMediaType;
        public FListElement<MediaTypeViewModel.MediaTypeValue> CarbonCopyMediaType
        {
            get { return _CarbonCopyMediaType; }
            set
            {
                if (value != _CarbonCopyMediaType)
                {
                    _CarbonCopyMediaType = value;
                    Changed("CarbonCopyMediaType", CarbonCopyViewModel.FVMValue.CarbonCopyMediaType, value);
                }
            }
        }
        #endregion

        #region Methods
        //  The sources of the source view model (an uninstalled one is constrained by the device settings).
        public void ResetSourceList()
        {
            SourceViewModel vmSource = viewModelContainer?.GetFeatureViewModel(FeatureType.Source) as SourceViewModel;
            // A new list is made on every call, so after this call it is never null. It stays
            // empty if the Source view model is missing or has no list.
            _CarbonCopyMediaSourceList = new List<FListElement<SourceViewModel.SourceValue>>();
            if (vmSource?.SourceList != null)
            {
                _CarbonCopyMediaSourceList.AddRange(vmSource.SourceList);
            }
            NotifyPropertyChange("CarbonCopyMediaSourceList");
        }

        //  The media types the selected source takes (all when the model data names none for it),
        //  as the media type view model offers them, else as the model data lists them.
        public void UpdateCarbonCopyMediaTypeList()
        {
            MediaTypeViewModel vmMediaType = viewModelContainer?.GetFeatureViewModel(FeatureType.MediaType) as MediaTypeViewModel;
            List<MediaTypeViewModel.MediaTypeValue> supportedMediaTypes = null;
            // A null supportedMediaTypes means no filter. It is forced to null when there is no
            // model data, no source is selected, the lookup fails, or the lookup names no media
            // types.
            if (msoContainer == null || _CarbonCopyMediaSource == null ||
                msoContainer.GetSupportedMediaTypesOfSource(_CarbonCopyMediaSource.enumType, out supportedMediaTypes) != ErrStatus.STATUS_OK ||
                supportedMediaTypes.Count == 0)
            {
                supportedMediaTypes = null;
            }

            _CarbonCopyMediaTypeList = new List<FListElement<MediaTypeViewModel.MediaTypeValue>>();
            if (vmMediaType?.MediaTypeList != null)
            {
                // With a filter of two media types, only the view model entries whose enumType is
                // one of those two are copied, in the view model's order.
                _CarbonCopyMediaTypeList.AddRange(vmMediaType.MediaTypeList.Where(x => supportedMediaTypes == null || supportedMediaTypes.Contains(x.enumType)));
            }
            else if (msoContainer?.MediaTypes != null)
            {
                // Entries built from the model data carry ConstraintType.None, because they are
                // not taken from the MediaType view model.
                foreach (IMediaType mediaType in msoContainer.MediaTypes.Where(x => supportedMediaTypes == null || supportedMediaTypes.Contains(x.Value)))
                {
                    _CarbonCopyMediaTypeList.Add(new FListElement<MediaTypeViewModel.MediaTypeValue>(mediaType.Value, ConstraintType.None));
                }
            }
            NotifyPropertyChange("CarbonCopyMediaTypeList");
        }

        protected void Changed(string propertyName, CarbonCopyViewModel.FVMValue notifyType, object value)
        {
            NotifyPropertyChange(propertyName);
            // The binding is notified first, then the owner is marked modified, then told which
            // value changed.
            setModified?.Invoke(true);
            featureChangeNotification?.Invoke(notifyType, value);
        }
        #endregion
    }
}
