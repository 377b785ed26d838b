/*
 * Carries the transparency-interleaving job setting, an option plus the media of the interleaved
 * sheets, between the print ticket, the settings UI and saved view-model state. Initialization
 * reads the option list, the current option and the media parameter, and adds a summary tree entry
 * unless HideOtherTabs is set. The option list and parameter entries it fills are used by the
 * TransInterleaveBool setter and WriteToPrintTicket, so it has to run first. WriteToPrintTicket
 * writes the media only when an option other than Off is chosen.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Features.ViewModel.PublishingTab
{
    /// <summary>
    /// A sheet (blank or printed) after each transparency (JobTransparencyInterleaving)
    /// </summary>
    public class TransparencyInterleavingViewModel : FeatureViewModelWithPTPCFeature
    {
        #region Enums
        /// <summary>
        /// Tags which value a change notification is about; this view model has one.
        /// </summary>
        public enum FVMValue
        {
            TransInterleave
        }

        /// <summary>
        /// The enum name is written to the print ticket as the option name and looked up as the
        /// summary tree text. Off is the one value TransInterleaveBool reads as off, and the one
        /// written under psk rather than kxPrivate.
        /// </summary>
        public enum TransInterleaveValue
        {
            Off,
            BlankInterleave,
            PrintedInterleave
        }
        #endregion

        #region Constants
        protected const string viewModelName = "TransparencyInterleavingViewModel";
        /// <summary>
        /// These names serve both as change-notification names and as the keys of SaveState and
        /// RestoreState.
        /// </summary>
        protected const string TransInterleaveProperty = "TransInterleave";
        protected const string TransInterleaveBoolProperty = "TransInterleaveBool";
        protected const string TransInterleaveMediaProperty = "TransInterleaveMedia";
        #endregion

        #region Private Variables
        protected FListElement<TransInterleaveValue> _TransInterleave = null;
        protected List<FListElement<TransInterleaveValue>> _TransInterleaveList = null;
        protected string _TransInterleaveMedia = "";

        /// <summary>
        /// Feature and parameter names, each with its namespace URI, read at initialization.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[,]
        {
            { "JobTransparencyInterleaving", UriString.kxPrivate }
        };
        protected string[,] vmPTPCMediaName = new string[,]
        {
            { "JobTransparencyInterleavingMedia", UriString.kxPrivate }
        };
        /// <summary>
        /// Media parameter name, URI and capability and ticket entries found at initialization;
        /// WriteToPrintTicket writes the media back through them.
        /// </summary>
        protected string ptpcMediaName;
        protected string ptpcMediaUri;
        protected PSParameterDef paramMediaFromCap;
        protected PSParameterInit paramMediaFromTicket;

        protected static FeatureType[] featureTypeSubscriptionPriority1;
        protected static FeatureType[] featureTypeSubscriptionPriority2;
        protected static FeatureType[] featureTypeSubscriptionPriority3;
        protected static FeatureType[] featureTypeSubscriptionPriority4;
        protected static FeatureType[] featureTypeSubscriptionPriority5;
        #endregion

        #region Constructors
        public TransparencyInterleavingViewModel(FeatureType featureType,
                                                 ConstraintManager constraintManager,
                                                 ViewModelContainer viewModelContainer,
                                                 HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
                   featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2,
                   featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4,
                   featureTypeSubscriptionPriority5)
        {
        }
        #endregion

        #region PrintTicket Reads/Writes
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Without the feature option the media parameter is not read and the view model
            // reports itself not available.
            if (GetPTPCFeatureProperties<TransInterleaveValue>(null, null, vmPTPCFeatureName,
                ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
                ref _TransInterleave, out _TransInterleaveList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Length bounds the parameter read takes by ref; they are not used afterwards.
            int minLength = 0;
            int maxLength = 0;
            GetPTPCParameterInitString(null, vmPTPCMediaName, ref ptpcMediaName, ref ptpcMediaUri,
                ref paramMediaFromCap, ref paramMediaFromTicket, ref _TransInterleaveMedia, ref minLength, ref maxLength);

            bool isHideOtherTabs = false;
            // A missing helper or property bag leaves the flag false, so the summary tree entry is
            // then added.
            helperContainer?.QueuePropertyBag?.GetBool(Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs), out isHideOtherTabs);
            if (!isHideOtherTabs)
            {
                SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                summaryTree?.AddToSummaryTree(Resources.TransparencyInterleavingNoColon, ResourceHelper.GetStringFromResource(_TransInterleave.enumType.ToString()), Resources.Publishing);
            }
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // Off is written under the psk namespace and its status returned, with no media. Any
            // other option, e.g. BlankInterleave, is written under kxPrivate, followed by the
            // media; the status returned is that of the media write.
            if (!TransInterleaveBool)
            {
                return SetPTPCFeatureOption(UriString.psk, TransInterleave.enumType.ToString(), featureFromCap, featureFromTicket);
            }
            SetPTPCFeatureOption(UriString.kxPrivate, TransInterleave.enumType.ToString(), featureFromCap, featureFromTicket);
            return SetPTPCParameterString(ptpcMediaName, ptpcMediaUri, paramMediaFromTicket, _TransInterleaveMedia);
        }
        #endregion

        #region Public Properties
        public bool TransInterleaveBool
        {
            get
            {
                return (_TransInterleave != null) && (_TransInterleave.enumType != TransInterleaveValue.Off);
            }
            set
            {
                // Turning on picks the first non-Off option in list order, e.g. BlankInterleave
                // when it comes first; the list comes from initialization, which must have run.
                TransInterleave = value ? _TransInterleaveList.Find(x => x.enumType != TransInterleaveValue.Off)
                                        : _TransInterleaveList.Find(x => x.enumType == TransInterleaveValue.Off);
            }
        }

        public FListElement<TransInterleaveValue> TransInterleave
        {
            get
            {
                return _TransInterleave;
            }
            set
            {
                // TransInterleaveBoolProperty is passed along because the bool is derived from
                // this option; the summary tree entry then follows the stored value.
                HandleValue(ref _TransInterleave, ref _TransInterleaveList, TransInterleaveProperty, null,
                            FVMValue.TransInterleave, value, TransInterleaveBoolProperty);
                SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                summaryTree?.EditItemInSummaryTree(Resources.TransparencyInterleavingNoColon, ResourceHelper.GetStringFromResource(_TransInterleave.enumType.ToString()));
            }
        }

        public List<FListElement<TransInterleaveValue>> TransInterleaveList
        {
            get
            {
                return _TransInterleaveList;
            }
        }

        /// <summary>
        /// Media type or source of the interleaved sheets
        /// </summary>
        public string TransInterleaveMedia
        {
            get
            {
                return _TransInterleaveMedia;
            }
            set
            {
                // IsModified is set even for an unchanged value.
                IsModified = true;
                SetProperty(ref _TransInterleaveMedia, value, TransInterleaveMediaProperty);
            }
        }
        #endregion

        #region ViewModelState Save/Restore
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Both values are stored under their property names; RestoreState reads them back by
            // the same names.
            HandleSaveStateFeatureType(_TransInterleave, _TransInterleaveList, TransInterleaveProperty, propertyStorage);
            HandleSaveProperty(_TransInterleaveMedia, TransInterleaveMediaProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            HandleRestoreStateFeatureType(ref _TransInterleave, _TransInterleaveList, TransInterleaveProperty, FVMValue.TransInterleave, type, propertyStorage, TransInterleaveBoolProperty);
            // The media text is restored into the field directly, not through the
            // TransInterleaveMedia setter.
            HandleRestoreProperty(ref _TransInterleaveMedia, TransInterleaveMediaProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
