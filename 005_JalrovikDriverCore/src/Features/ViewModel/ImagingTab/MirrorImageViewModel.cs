/*
 * Exposes the page mirror-image setting (None, horizontal or vertical) as a bindable view model
 * backed by the PageMirrorImage print-ticket feature.
 * InitializeDataFromPrintTicketPrintCapabilities loads the selected element and the offered
 * options, and later calls work on that pair through the MirrorImage and MirrorImageList
 * properties. A checkbox-style MirrorImageBool turns the setting on or off, and on always means
 * the vertical option. The selection is saved, restored, compared with _MirrorImageDefault for
 * profiles and tab resets, and written back as the enum member's name. No other features are
 * subscribed, so notifications are accepted and ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
    public class MirrorImageViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
    {

        /// <summary>
        /// WriteToPrintTicket writes these names with ToString, so renaming a member changes the
        /// option text sent in the ticket.
        /// </summary>
        public enum MirrorImageValue
        {
            None,
            MirrorImageWidth,   // Horizontal
            MirrorImageHeight   // Vertical
        };

        /// <summary>
        /// Key passed to HandleValue, HandleList and the restore helper to identify this feature's
        /// value.
        /// </summary>
        public enum FVMValue
        {
            MirrorImage     // Horizontal / Vertical
        };

        protected const string viewModelName = "MirrorImageViewModel";
        protected const string viewModelPTPCFeatureName = "PageMirrorImage";      // Mirror Image

        /// <summary>
        /// All five subscription arrays are null, so this view model reacts to no other feature.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;             // high priority update
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;             // medium priority update
        protected static FeatureType[] featureTypeSubscriptionPriority3 = null;             // normal update
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;             // not used
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;             // not used


        #region MirrorImage vars
        /// <summary>
        /// Name announced by MirrorImageBool's setter, by RestoreState and by RestoreDefault.
        /// </summary>
        protected const string MirrorImageBoolProperty = "MirrorImageBool";
        /// <summary>
        /// Default is None; RestoreDefault returns to it and GetDiffFromDefault compares stored
        /// values with it.
        /// </summary>
        protected MirrorImageValue _MirrorImageDefault = MirrorImageValue.None;
        /// <summary>
        /// Selected option; null until loaded, and MirrorImageBool reports false while it is null.
        /// </summary>
        protected FListElement<MirrorImageValue> _MirrorImage = null;
        protected const string MirrorImageProperty = "MirrorImage";
        protected List<FListElement<MirrorImageValue>> _MirrorImageList = null;
        protected const string MirrorImageListProperty = "MirrorImageList";
        #endregion


        /// <summary>
        /// Single name and namespace pair, in the psk namespace, searched by
        /// GetPTPCFeatureProperties.
        /// </summary>
        protected string[,] vmPTPCFeatureName =
        {
            { "PageMirrorImage",        UriString.psk    }
        };

        public MirrorImageViewModel() { }

        public MirrorImageViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        /// <summary>
        /// Fills _MirrorImage and _MirrorImageList from the ticket and capabilities; any failure is
        /// reported as STATUS_NOT_AVAILABLE.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            ErrStatus status = base.GetPTPCFeatureProperties<MirrorImageValue>
                (null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
                ref _MirrorImage, out _MirrorImageList);

            if (status != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Returns STATUS_OK unconditionally, since nothing is subscribed.
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // Update the PrintTicket with the setting
            ErrStatus status = SetPTPCFeatureOption(UriString.psk, MirrorImage.enumType.ToString(), featureFromCap, featureFromTicket);
            return status;
        }

        #region Properties
        /// <summary>
        /// Boolean view: false for no selection or None, true for either mirror direction.
        /// </summary>
        public bool MirrorImageBool
        {
            get
            {
                if (_MirrorImage == null)
                    return false;
                else if (_MirrorImage.enumType == MirrorImageValue.None)
                    return false;
                else
                    return true;
            }
            // Turning it on always selects MirrorImageHeight, never MirrorImageWidth; a value
            // missing from the list makes Find return null, which is passed to the setter. The
            // Bool notice is raised on every set.
            set
            {
                bool doSetting = value;
                if (doSetting == false)
                {
                    MirrorImage = MirrorImageList.Find(x => x.enumType == MirrorImageValue.None);
                }
                else
                {
                    MirrorImage = MirrorImageList.Find(x => x.enumType == MirrorImageValue.MirrorImageHeight);
                }
                NotifyPropertyChange(MirrorImageBoolProperty);
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Every selection change goes through HandleValue with both property names and the
        /// FVMValue key.
        /// </summary>
        public FListElement<MirrorImageValue> MirrorImage
        {
            get
            {
                return _MirrorImage;
            }
            set
            {
                HandleValue(ref _MirrorImage, ref _MirrorImageList, MirrorImageProperty, MirrorImageListProperty, FVMValue.MirrorImage, value);
            }
        }

        /// <summary>
        /// Only derived or base code can replace the list, and it does so through HandleList so the
        /// selection is kept with it.
        /// </summary>
        public List<FListElement<MirrorImageValue>> MirrorImageList
        {
            get
            {
                return _MirrorImageList;
            }
            protected set
            {
                HandleList(ref _MirrorImage, ref _MirrorImageList, MirrorImageProperty, MirrorImageListProperty, FVMValue.MirrorImage, value);
            }
        }
        #endregion


        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // The helper's result is discarded, so SaveState always reports STATUS_OK.
            HandleSaveStateFeatureType<MirrorImageValue>
                (_MirrorImage, _MirrorImageList, MirrorImageProperty, propertyStorage);

            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // Restores by reference and announces the Bool property; unlike the KIR view model, no
            // default value is passed to this helper.
            HandleRestoreStateFeatureType<MirrorImageValue, FVMValue>
                (ref _MirrorImage, _MirrorImageList, MirrorImageProperty, FVMValue.MirrorImage, type, propertyStorage, MirrorImageBoolProperty);

            return ErrStatus.STATUS_OK;
        }

        #region IProfileFeature
        public ErrStatus InitializeDefaults()
        {
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus RestoreDefault()
        {
            // Resets to None and announces both MirrorImage and MirrorImageBool, because the field
            // changes by reference rather than through a setter.
            return HandleRestoreDefaultFeatureType<MirrorImageValue>
                (ref _MirrorImage, _MirrorImageDefault, _MirrorImageList,
                new string[] { MirrorImageProperty, MirrorImageBoolProperty });
        }

        public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            // Replaces _MirrorImageDefault from the value stored under the MirrorImage name.
            return HandleChangeDefaultSettingFeatureType<MirrorImageValue>
                (ref _MirrorImageDefault, MirrorImageList,
                        MirrorImageProperty, propertyStorage);
        }

        public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            // Both directions count as Yes: with default None, a stored MirrorImageWidth or
            // MirrorImageHeight adds MirrorImage=Yes, and a stored None adds nothing. No is added
            // only when the default has been changed away from None and None is stored.
            MirrorImageValue newVal;

            // See if value differs from default
            ErrStatus status = HandleGetDiffFromDefaultFeatureType<MirrorImageValue>
                (out newVal, MirrorImageList, MirrorImageProperty, propertyStorage);

            if (status == ErrStatus.STATUS_OK &&
                newVal != _MirrorImageDefault)
            {
                // it's different from default, let's add to the list
                if (newVal == MirrorImageValue.None)
                {
                    profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch,
                        ProfileItemDetailValue.MirrorImage,
                        ProfileDetailType.Enum,
                        ProfileItemDetailValue.No
                    );
                }
                else
                {
                    profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch,
                        ProfileItemDetailValue.MirrorImage,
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
        /// example baseline MirrorImageWidth and current MirrorImageHeight; the tab argument is not
        /// used.
        /// </summary>
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            MirrorImageValue newVal;

            // See if value differs from default
            ErrStatus status = HandleGetDiffFromDefaultFeatureType<MirrorImageValue>
                (out newVal, MirrorImageList, MirrorImageProperty, baseStorage);

            if (status == ErrStatus.STATUS_OK && MirrorImage.enumType != newVal)
                return true;
            else
                return false;
        }
        #endregion
    }
}
