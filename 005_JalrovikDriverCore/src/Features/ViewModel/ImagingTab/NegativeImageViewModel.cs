/*
 * Exposes the page negative-image setting (None or Negative) as a bindable view model backed by
 * the PageNegativeImage print-ticket feature. InitializeDataFromPrintTicketPrintCapabilities loads
 * the selected element and the offered options; the NegativeImageBool view and the other members
 * work on that pair. Selection changes go through the NegativeImage setter, and the value is
 * saved, restored, compared with _NegativeImageDefault for profiles and tab resets, and written
 * back as the enum name. It subscribes to no other feature.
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
	public class NegativeImageViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
	{

		/// <summary>
		/// The member names become the ticket option text through ToString in WriteToPrintTicket.
		/// </summary>
		public enum NegativeImageValue
		{
		None,
		Negative // Negative
		};

		/// <summary>
		/// Key passed to HandleValue, HandleList and the restore helper to identify this feature's
		/// value.
		/// </summary>
		public enum FVMValue
		{
		NegativeImage // Negative
		};

		protected const string viewModelName = "NegativeImageViewModel";
		protected const string viewModelPTPCFeatureName = "PageNegativeImage";      // Negative Image

		/// <summary>
		/// All five subscription arrays are null, so FeatureChangeNotificationReceiver only returns
		/// STATUS_OK.
		/// </summary>
		protected static FeatureType[] featureTypeSubscriptionPriority1 = null;             // high priority update
		protected static FeatureType[] featureTypeSubscriptionPriority2 = null;             // medium priority update
		protected static FeatureType[] featureTypeSubscriptionPriority3 = null;             // normal update
		protected static FeatureType[] featureTypeSubscriptionPriority4 = null;             // not used
		protected static FeatureType[] featureTypeSubscriptionPriority5 = null;             // not used


		#region NegativeImage vars
		protected const string NegativeImageBoolProperty = "NegativeImageBool";
        /// <summary>
        /// Default is None; RestoreDefault returns to it and GetDiffFromDefault compares stored
        /// values with it.
        /// </summary>
        protected NegativeImageValue _NegativeImageDefault = NegativeImageValue.None;
		/// <summary>
		/// Selected option; null until loaded, and NegativeImageBool reports false meanwhile.
		/// </summary>
		protected FListElement<NegativeImageValue> _NegativeImage = null;
		protected const string NegativeImageProperty = "NegativeImage";
		protected List<FListElement<NegativeImageValue>> _NegativeImageList = null;
		protected const string NegativeImageListProperty = "NegativeImageList";
		#endregion


		/// <summary>
		/// Single name and namespace pair, in the psk namespace, searched by
		/// GetPTPCFeatureProperties.
		/// </summary>
		protected string[,] vmPTPCFeatureName =
		{
            { "PageNegativeImage",        UriString.psk    }
		};

		public NegativeImageViewModel() { }

		public NegativeImageViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{
		}

        /// <summary>
        /// Fills _NegativeImage and _NegativeImageList; any failure is reported as
        /// STATUS_NOT_AVAILABLE.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            ErrStatus status = base.GetPTPCFeatureProperties<NegativeImageValue>
                (null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
				ref _NegativeImage, out _NegativeImageList);

            if (status != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            return ErrStatus.STATUS_OK;
        }

        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // Update the PrintTicket with the setting
            ErrStatus status = SetPTPCFeatureOption(UriString.psk, NegativeImage.enumType.ToString(), featureFromCap, featureFromTicket);
            return status;
        }

		#region Properties
		/// <summary>
		/// Boolean view: true only when the selection exists and is Negative.
		/// </summary>
		public bool NegativeImageBool
		{
			get
			{
                if (_NegativeImage == null)
                    return false;
                else if(_NegativeImage.enumType == NegativeImageValue.None)
                    return false;
				else
                    return true;
			}
			// Maps true to Negative and false to None by searching the list; an absent option
			// makes Find return null, which is passed on. The Bool notice is raised on every set.
			set
			{
				bool doSetting = value;
                if (doSetting == false)
				{
                    NegativeImage = NegativeImageList.Find(x => x.enumType == NegativeImageValue.None);
                }
				else
				{
                    NegativeImage = NegativeImageList.Find(x => x.enumType == NegativeImageValue.Negative);
                }
                NotifyPropertyChange(NegativeImageBoolProperty);
			}
		}
		#endregion
		#region Properties

		/// <summary>
		/// Every selection change goes through HandleValue with both property names and the
		/// FVMValue key.
		/// </summary>
		public FListElement<NegativeImageValue> NegativeImage
		{
			get
			{
				return _NegativeImage;
			}
			set
			{
				HandleValue(ref _NegativeImage, ref _NegativeImageList, NegativeImageProperty, NegativeImageListProperty, FVMValue.NegativeImage, value);
			}
		}

		/// <summary>
		/// Only derived or base code can replace the list, through HandleList, so the selection is
		/// kept with it.
		/// </summary>
		public List<FListElement<NegativeImageValue>> NegativeImageList
		{
			get
			{
				return _NegativeImageList;
			}
			protected set
			{
				HandleList(ref _NegativeImage, ref _NegativeImageList, NegativeImageProperty, NegativeImageListProperty, FVMValue.NegativeImage, value);
			}
		}
		#endregion


		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			// The helper's result is discarded, so STATUS_OK is always returned.
			HandleSaveStateFeatureType<NegativeImageValue>
				(_NegativeImage, _NegativeImageList, NegativeImageProperty, propertyStorage);

			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			// Restores by reference and announces NegativeImageBool, since no property setter
			// runs.
			HandleRestoreStateFeatureType<NegativeImageValue, FVMValue>
				(ref _NegativeImage, _NegativeImageList, NegativeImageProperty, FVMValue.NegativeImage, type, propertyStorage, NegativeImageBoolProperty);

			return ErrStatus.STATUS_OK;
		}

		#region IProfileFeature
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus RestoreDefault()
		{
            // Resets to None and announces both properties, because the field changes by
            // reference.
            return HandleRestoreDefaultFeatureType<NegativeImageValue>
				(ref _NegativeImage, _NegativeImageDefault, _NegativeImageList,
				new string[] { NegativeImageProperty, NegativeImageBoolProperty });
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
            // Replaces _NegativeImageDefault from the value stored under the NegativeImage name.
            return HandleChangeDefaultSettingFeatureType<NegativeImageValue>
                (ref _NegativeImageDefault, NegativeImageList,
						NegativeImageProperty, propertyStorage);
		}

		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			// With default None, a stored Negative adds NegativeImage=Yes and a stored None adds
			// nothing; No appears only if the default was changed to Negative and None is stored.
			NegativeImageValue newVal;

			// See if value differs from default
			ErrStatus status = HandleGetDiffFromDefaultFeatureType<NegativeImageValue>
				(out newVal, NegativeImageList, NegativeImageProperty, propertyStorage);

			if (status == ErrStatus.STATUS_OK &&
				newVal != _NegativeImageDefault)
			{
				// it's different from default, let's add to the list
                if (newVal == NegativeImageValue.None)
                {
                    profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch,
                        ProfileItemDetailValue.NegativeImage,
                        ProfileDetailType.Enum,
                        ProfileItemDetailValue.No
                    );
                }
                else
                {
                    profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch,
                        ProfileItemDetailValue.NegativeImage,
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
		/// example baseline None and current Negative; the tab argument is not used.
		/// </summary>
		public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
		{
			NegativeImageValue newVal;

            // See if value differs from default
            ErrStatus status = HandleGetDiffFromDefaultFeatureType<NegativeImageValue>
                (out newVal, NegativeImageList, NegativeImageProperty, baseStorage);

            if (status == ErrStatus.STATUS_OK && NegativeImage.enumType != newVal)
                return true;
            else
            return false;
		}
		#endregion
	}
}
