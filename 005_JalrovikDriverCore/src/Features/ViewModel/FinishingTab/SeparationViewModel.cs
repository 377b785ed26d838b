/*
 * Drives the job separation setting of the finishing tab, backed by the kx private JobSeparation
 * feature. Initialization reads the options and the current value from the print capabilities and
 * ticket, and enables the feature only if some option other than Off is unconstrained. Separation
 * changes the selection through HandleValue, WriteToPrintTicket writes it back under the namespace
 * that fits the option, and SaveState and RestoreState keep it under the Separation key.
 */
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;

namespace Jalrovik.Driver.Core.Features.ViewModel.FinishingTab
{
    public class SeparationViewModel : FeatureViewModelWithPTPCFeature
    {
        /// <summary>
        /// Key passed to HandleValue and the restore helper to name the value that changed.
        /// </summary>
        public enum FVMValue
        {
            Separation
        }

        // option names of kx:JobSeparation (Off is psk)
        public enum SeparationValue
        {
            /// <summary>
            /// The member names are written to the ticket through ToString, so renaming one changes
            /// the option name written.
            /// </summary>
            Off,
            Offset,
            Rotate
        }

        #region constants
        protected const string viewModelName = "SeparationViewModel";

        /// <summary>
        /// Every priority array stays null and is passed that way to the base constructor.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        protected const string SeparationProperty = "Separation";
        protected const string SeparationListProperty = "SeparationList";
        #endregion

        protected FListElement<SeparationValue> _Separation = null;
        protected List<FListElement<SeparationValue>> _SeparationList = null;

        /// <summary>
        /// Name and namespace pair for the JobSeparation feature.
        /// </summary>
        protected string[,] vmPTPCFeatureName = { { "JobSeparation", UriString.kxPrivate } };

        public SeparationViewModel()
        {
        }

        public SeparationViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // On failure _Separation and _SeparationList stay null and the feature reports
            // STATUS_NOT_AVAILABLE.
            if (GetPTPCFeatureProperties<SeparationValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Separation, out _SeparationList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Offset and rotate need an installed finisher or storage
            FVMIsEnabled = _SeparationList.Find(x => x.enumType != SeparationValue.Off && x.constraint == ConstraintType.None) != null;

            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // Off is written as psk Off; e.g. Rotate is written as kx private Rotate.
            string uri = (Separation.enumType == SeparationValue.Off) ? UriString.psk : UriString.kxPrivate;
            return SetPTPCFeatureOption(uri, Separation.enumType.ToString(), featureFromCap, featureFromTicket);
        }

        public FListElement<SeparationValue> Separation
        {
            get
            {
                return _Separation;
            }
            set
            {
                // A null value is ignored, leaving the selection unchanged.
                if (value == null)
                    return;

                HandleValue(ref _Separation, ref _SeparationList, SeparationProperty, SeparationListProperty, FVMValue.Separation, value);
            }
        }

        public List<FListElement<SeparationValue>> SeparationList
        {
            get
            {
                return _SeparationList;
            }
        }

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Only the current selection is saved, under SeparationProperty.
            HandleSaveStateFeatureType(_Separation, _SeparationList, SeparationProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            HandleRestoreStateFeatureType(ref _Separation, _SeparationList, SeparationProperty, FVMValue.Separation, type, propertyStorage);
            return ErrStatus.STATUS_OK;
        }
    }
}
