using System;
using System.Collections.Generic;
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

        protected MSOContainer msoContainer;
        protected Action<bool> setModified;
        protected Action<object, object> featureChangeNotification;

        public int _CarbonCopySettingNumber { get; set; }

        public SingleCarbonCopySetting()
        {
        }

        public SingleCarbonCopySetting(int carbonCopySettingNumber, ViewModelContainer viewModelContainer, HelperContainer helperContainer,
            Action<bool> setModified, Action<object, object> featureChangeNotification)
        {
            this._CarbonCopySettingNumber = carbonCopySettingNumber;
            this.msoContainer = helperContainer.MsoContainer;
            this.setModified = setModified;
            this.featureChangeNotification = featureChangeNotification;
            ResetSourceList();
            UpdateCarbonCopyMediaTypeList();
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
                    Changed(CarbonCopyCountProperty, CarbonCopyViewModel.FVMValue.CarbonCopyCount, value);
                }
            }
        }

        public int CarbonCopyCountMinValue { get; set; }

        public int CarbonCopyCountMaxValue { get; set; }

        public List<FListElement<SourceViewModel.SourceValue>> CarbonCopyMediaSourceList { get; protected set; }

        private FListElement<SourceViewModel.SourceValue> _CarbonCopyMediaSource;
        public FListElement<SourceViewModel.SourceValue> CarbonCopyMediaSource
        {
            get { return _CarbonCopyMediaSource; }
            set
            {
                if (value != _CarbonCopyMediaSource)
                {
                    _CarbonCopyMediaSource = value;
                    Changed("CarbonCopyMediaSource", CarbonCopyViewModel.FVMValue.CarbonCopyMediaSource, value);
                }
            }
        }

        public List<FListElement<MediaTypeViewModel.MediaTypeValue>> CarbonCopyMediaTypeList { get; protected set; }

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
        //  The sources of the model; one that is not installed is constrained by the device settings.
        public void ResetSourceList()
        {
            List<FListElement<SourceViewModel.SourceValue>> sourceList = new List<FListElement<SourceViewModel.SourceValue>>();
            if (msoContainer?.MediaSources != null)
            {
                foreach (IMediaSource mediaSource in msoContainer.MediaSources)
                {
                    FListElement<SourceViewModel.SourceValue> item = new FListElement<SourceViewModel.SourceValue>(mediaSource.Value,
                        mediaSource.IsAvailable ? ConstraintType.None : ConstraintType.DeviceSettings);
                    item.displayName = mediaSource.DisplayName;
                    sourceList.Add(item);
                }
            }
            CarbonCopyMediaSourceList = sourceList;
            NotifyPropertyChange("CarbonCopyMediaSourceList");
        }

        //  The media types the selected source takes.
        public void UpdateCarbonCopyMediaTypeList()
        {
            List<FListElement<MediaTypeViewModel.MediaTypeValue>> mediaTypeList = new List<FListElement<MediaTypeViewModel.MediaTypeValue>>();
            List<MediaTypeViewModel.MediaTypeValue> supportedMediaTypes;
            if (msoContainer != null && _CarbonCopyMediaSource != null &&
                msoContainer.GetSupportedMediaTypesOfSource(_CarbonCopyMediaSource.enumType, out supportedMediaTypes) == ErrStatus.STATUS_OK)
            {
                foreach (MediaTypeViewModel.MediaTypeValue mediaType in supportedMediaTypes)
                {
                    mediaTypeList.Add(new FListElement<MediaTypeViewModel.MediaTypeValue>(mediaType, ConstraintType.None));
                }
            }
            else if (msoContainer?.MediaTypes != null)
            {
                foreach (IMediaType mediaType in msoContainer.MediaTypes)
                {
                    mediaTypeList.Add(new FListElement<MediaTypeViewModel.MediaTypeValue>(mediaType.Value, ConstraintType.None));
                }
            }
            CarbonCopyMediaTypeList = mediaTypeList;
            NotifyPropertyChange("CarbonCopyMediaTypeList");
        }

        protected void Changed(string propertyName, CarbonCopyViewModel.FVMValue notifyType, object value)
        {
            NotifyPropertyChange(propertyName);
            setModified?.Invoke(true);
            featureChangeNotification?.Invoke(notifyType, value);
        }
        #endregion
    }
}
