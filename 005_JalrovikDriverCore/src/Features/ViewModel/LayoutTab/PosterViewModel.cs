/*
 * Exposes the PagePoster print setting and four optional sub-settings (print format, overlap
 * edges, crop marks, assembly marks) as bindable view-model values.
 * InitializeDataFromPrintTicketPrintCapabilities reads the poster feature first and gives up if it
 * is absent; the sub-settings are looked up after it, three of them with the PagePoster features
 * passed in. The setters route changes through HandleValue, and a flip of the derived PosterBool
 * is sent as a change of its own. A change from N-up arriving through the subscription can turn
 * poster off. WriteToPrintTicket maps the chosen values back into the ticket, and
 * SaveState/RestoreState persist them.
 */
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;

namespace Jalrovik.Driver.Core.Features.ViewModel.LayoutTab
{
    public class PosterViewModel : FeatureViewModelWithPTPCFeature
    {
        /// <summary>
        /// Identifies which value changed when this view model sends a feature change; PosterBool
        /// has no field of its own and is derived from Poster.
        /// </summary>
        public enum FVMValue
        {
            Poster,
            PosterBool,
            PrintFormat,
            OverlapEdges,
            CropMarks,
            AssemblyMarks
        }

        // psk:PagePoster options are nameless: the value is their psk:SheetsPerPage
        public enum PosterValue
        {
            Off = 1,
            Poster2x2 = 4,
            Poster3x3 = 9,
            Poster4x4 = 16,
            Poster5x5 = 25
        }

        /// <summary>
        /// Option names that WriteToPrintTicket writes under the private namespace through
        /// ToString, so each name must match the capability option name.
        /// </summary>
        public enum PrintFormatValue
        {
            PosterPages,
            ProofSheet,
            PosterAndProof
        }

        /// <summary>
        /// Off/On names written for PagePosterOverlapEdges; CropMarksValue and AssemblyMarksValue
        /// below follow the same pattern.
        /// </summary>
        public enum OverlapEdgesValue
        {
            Off,
            On
        }

        public enum CropMarksValue
        {
            Off,
            On
        }

        public enum AssemblyMarksValue
        {
            Off,
            On
        }

        #region constants
        protected const string viewModelName = "PosterViewModel";
        /// <summary>
        /// Property of the nameless PagePoster options that holds the sheet count used both to read
        /// and to write them.
        /// </summary>
        protected const string SheetsPerPageName = "SheetsPerPage";

        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        /// <summary>
        /// The only subscription: changes from the N-up view model reach
        /// FeatureChangeNotificationReceiver.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority3 = { FeatureType.NUp };
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        protected const string PosterProperty = "Poster";
        protected const string PosterListProperty = "PosterList";
        protected const string PosterBoolProperty = "PosterBool";
        protected const string PrintFormatProperty = "PrintFormat";
        protected const string PrintFormatListProperty = "PrintFormatList";
        protected const string OverlapEdgesProperty = "OverlapEdges";
        protected const string OverlapEdgesListProperty = "OverlapEdgesList";
        protected const string CropMarksProperty = "CropMarks";
        protected const string CropMarksListProperty = "CropMarksList";
        protected const string AssemblyMarksProperty = "AssemblyMarks";
        protected const string AssemblyMarksListProperty = "AssemblyMarksList";
        #endregion

        #region Poster vars
        protected FListElement<PosterValue> _Poster = null;
        protected List<FListElement<PosterValue>> _PosterList = null;

        protected FListElement<PrintFormatValue> _PrintFormat = null;
        protected List<FListElement<PrintFormatValue>> _PrintFormatList = null;
        /// <summary>
        /// Sub-feature as found in the capabilities and in the ticket; WriteToPrintTicket needs
        /// both to set the option.
        /// </summary>
        protected PSFeature featurePrintFormatFromCap = null;
        protected PSFeature featurePrintFormatFromTicket = null;

        protected FListElement<OverlapEdgesValue> _OverlapEdges = null;
        protected List<FListElement<OverlapEdgesValue>> _OverlapEdgesList = null;
        protected PSFeature featureOverlapEdgesFromCap = null;
        protected PSFeature featureOverlapEdgesFromTicket = null;

        protected FListElement<CropMarksValue> _CropMarks = null;
        protected List<FListElement<CropMarksValue>> _CropMarksList = null;
        protected PSFeature featureCropMarksFromCap = null;
        protected PSFeature featureCropMarksFromTicket = null;

        protected FListElement<AssemblyMarksValue> _AssemblyMarks = null;
        protected List<FListElement<AssemblyMarksValue>> _AssemblyMarksList = null;
        protected PSFeature featureAssemblyMarksFromCap = null;
        protected PSFeature featureAssemblyMarksFromTicket = null;
        #endregion

        /// <summary>
        /// Each row pairs a feature name with its namespace for the lookups in
        /// InitializeDataFromPrintTicketPrintCapabilities.
        /// </summary>
        protected string[,] vmPTPCFeatureName = { { "PagePoster", UriString.psk } };
        protected string[,] vmPTPCPrintFormatName = { { "PrintFormat", UriString.kxPrivate } };
        protected string[,] vmPTPCOverlapEdgesName = { { "PagePosterOverlapEdges", UriString.kxPrivate } };
        protected string[,] vmPTPCCropMarksName = { { "CropMarks", UriString.kxPrivate } };
        protected string[,] vmPTPCAssemblyMarksName = { { "AssemblyMarks", UriString.kxPrivate } };

        public PosterViewModel()
        {
        }

        public PosterViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // PagePoster is required: without it the whole view model reports not available.
            // GetPosterFromSheetsPerPage turns each nameless option's SheetsPerPage into an enum
            // name.
            if (GetPTPCFeatureProperties<PosterValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Poster, out _PosterList, SheetsPerPageName, UriString.psk, GetPosterFromSheetsPerPage) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // The sub-features are optional and their status is not checked; later methods test
            // the element or list for null before use. Three of them receive the PagePoster
            // features as the first arguments, while OverlapEdges passes null the same way the
            // PagePoster lookup does.
            string nameUsed = null;
            string uriUsed = null;
            GetPTPCFeatureProperties<PrintFormatValue>(featureFromCap, featureFromTicket, vmPTPCPrintFormatName, ref nameUsed, ref uriUsed, ref featurePrintFormatFromCap, ref featurePrintFormatFromTicket, ref _PrintFormat, out _PrintFormatList);
            GetPTPCFeatureProperties<CropMarksValue>(featureFromCap, featureFromTicket, vmPTPCCropMarksName, ref nameUsed, ref uriUsed, ref featureCropMarksFromCap, ref featureCropMarksFromTicket, ref _CropMarks, out _CropMarksList);
            GetPTPCFeatureProperties<AssemblyMarksValue>(featureFromCap, featureFromTicket, vmPTPCAssemblyMarksName, ref nameUsed, ref uriUsed, ref featureAssemblyMarksFromCap, ref featureAssemblyMarksFromTicket, ref _AssemblyMarks, out _AssemblyMarksList);
            GetPTPCFeatureProperties<OverlapEdgesValue>(null, null, vmPTPCOverlapEdgesName, ref nameUsed, ref uriUsed, ref featureOverlapEdgesFromCap, ref featureOverlapEdgesFromTicket, ref _OverlapEdges, out _OverlapEdgesList);

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Maps a SheetsPerPage value to a PosterValue name by casting the number, e.g. "9" gives
        /// "Poster3x3" and "1" gives "Off". int.Parse throws on text that is not a number, and a
        /// number with no enum member, such as "6", comes back as "6".
        /// </summary>
        protected string GetPosterFromSheetsPerPage(string sheetsPerPage)
        {
            return ((PosterValue)int.Parse(sheetsPerPage)).ToString();
        }

        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            // Only N-up is subscribed. The NUpBool change paired with the value true is the case
            // for which TurnOffPoster is handed over.
            if (featureType == FeatureType.NUp)
            {
                // poster and N-up exclude each other
                ProcessFeatureChange<NUpViewModel.FVMValue, bool>(args[0], NUpViewModel.FVMValue.NUpBool, args[1], true, TurnOffPoster, null);
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Goes through PosterBool so the Poster setter runs and the PosterBool change is sent on,
        /// just as for a change made by the user.
        /// </summary>
        protected ErrStatus TurnOffPoster()
        {
            PosterBool = false;
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // Nameless options are found by their SheetsPerPage number: Poster3x3 looks for "9".
            // Without a match nothing is written and STATUS_NG is returned, sub-features included.
            PSOption option = featureFromCap.GetNamelessOption(SheetsPerPageName, UriString.psk, ((int)Poster.enumType).ToString());
            if (option == null)
            {
                return ErrStatus.STATUS_NG;
            }
            // Only this status is returned; the results of the sub-feature writes below are
            // ignored.
            ErrStatus status = featureFromTicket.SetSelectedOption(option);

            // Off/On are psk, the print formats kx
            if (_PrintFormat != null)
            {
                SetPTPCFeatureOption(UriString.kxPrivate, _PrintFormat.enumType.ToString(), featurePrintFormatFromCap, featurePrintFormatFromTicket);
            }
            // CropMarks, AssemblyMarks and OverlapEdges use the psk namespace for their Off/On
            // options.
            if (_CropMarks != null)
            {
                SetPTPCFeatureOption(UriString.psk, _CropMarks.enumType.ToString(), featureCropMarksFromCap, featureCropMarksFromTicket);
            }
            if (_AssemblyMarks != null)
            {
                SetPTPCFeatureOption(UriString.psk, _AssemblyMarks.enumType.ToString(), featureAssemblyMarksFromCap, featureAssemblyMarksFromTicket);
            }
            if (_OverlapEdges != null)
            {
                SetPTPCFeatureOption(UriString.psk, _OverlapEdges.enumType.ToString(), featureOverlapEdgesFromCap, featureOverlapEdgesFromTicket);
            }
            return status;
        }

        #region Properties
        /// <summary>
        /// The selected poster layout; null is ignored.
        /// </summary>
        public FListElement<PosterValue> Poster
        {
            get
            {
                return _Poster;
            }
            set
            {
                if (value == null)
                    return;

                // PosterBool is read before and after HandleValue so that moving between Off and
                // any grid sends a PosterBool change: Off to Poster3x3 sends true with old value
                // false, while Poster2x2 to Poster4x4 sends none.
                bool oldBool = PosterBool;
                HandleValue(ref _Poster, ref _PosterList, PosterProperty, PosterListProperty, FVMValue.Poster, value, PosterBoolProperty);
                if (oldBool != PosterBool)
                {
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.PosterBool, PosterBool, oldBool);
                }
            }
        }

        public List<FListElement<PosterValue>> PosterList
        {
            get
            {
                return _PosterList;
            }
        }

        /// <summary>
        /// True when a layout other than Off is selected; with no selection at all it is false.
        /// </summary>
        public bool PosterBool
        {
            get
            {
                return _Poster != null && _Poster.enumType != PosterValue.Off;
            }
            set
            {
                // Setting the current value does nothing. Switching on always picks Poster2x2, not
                // the last grid used; if that lookup yields null, the Poster setter ignores it and
                // nothing changes.
                if (value == PosterBool)
                    return;

                Poster = FListUtil.GetElementFromList(_PosterList, value ? PosterValue.Poster2x2 : PosterValue.Off);
            }
        }

        /// <summary>
        /// The PrintFormat, OverlapEdges, CropMarks and AssemblyMarks setters ignore null and leave
        /// the rest to HandleValue, with no derived bool to notify.
        /// </summary>
        public FListElement<PrintFormatValue> PrintFormat
        {
            get { return _PrintFormat; }
            set
            {
                if (value == null)
                    return;
                HandleValue(ref _PrintFormat, ref _PrintFormatList, PrintFormatProperty, PrintFormatListProperty, FVMValue.PrintFormat, value);
            }
        }

        public FListElement<OverlapEdgesValue> OverlapEdges
        {
            get { return _OverlapEdges; }
            set
            {
                if (value == null)
                    return;
                HandleValue(ref _OverlapEdges, ref _OverlapEdgesList, OverlapEdgesProperty, OverlapEdgesListProperty, FVMValue.OverlapEdges, value);
            }
        }

        public FListElement<CropMarksValue> CropMarks
        {
            get { return _CropMarks; }
            set
            {
                if (value == null)
                    return;
                HandleValue(ref _CropMarks, ref _CropMarksList, CropMarksProperty, CropMarksListProperty, FVMValue.CropMarks, value);
            }
        }

        public FListElement<AssemblyMarksValue> AssemblyMarks
        {
            get { return _AssemblyMarks; }
            set
            {
                if (value == null)
                    return;
                HandleValue(ref _AssemblyMarks, ref _AssemblyMarksList, AssemblyMarksProperty, AssemblyMarksListProperty, FVMValue.AssemblyMarks, value);
            }
        }
        #endregion

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Poster is always saved; each sub-setting only when its list was built during
            // initialization.
            HandleSaveStateFeatureType(_Poster, _PosterList, PosterProperty, propertyStorage);
            if (_PrintFormatList != null)
                HandleSaveStateFeatureType(_PrintFormat, _PrintFormatList, PrintFormatProperty, propertyStorage);
            if (_OverlapEdgesList != null)
                HandleSaveStateFeatureType(_OverlapEdges, _OverlapEdgesList, OverlapEdgesProperty, propertyStorage);
            if (_CropMarksList != null)
                HandleSaveStateFeatureType(_CropMarks, _CropMarksList, CropMarksProperty, propertyStorage);
            if (_AssemblyMarksList != null)
                HandleSaveStateFeatureType(_AssemblyMarks, _AssemblyMarksList, AssemblyMarksProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // Captured before restoring so a PosterBool change can be sent afterwards, but only on
            // a tab reset; other restore types send no PosterBool notification.
            bool oldBool = PosterBool;
            HandleRestoreStateFeatureType(ref _Poster, _PosterList, PosterProperty, FVMValue.Poster, type, propertyStorage, PosterBoolProperty);
            if (_PrintFormatList != null)
                HandleRestoreStateFeatureType(ref _PrintFormat, _PrintFormatList, PrintFormatProperty, FVMValue.PrintFormat, type, propertyStorage);
            if (_OverlapEdgesList != null)
                HandleRestoreStateFeatureType(ref _OverlapEdges, _OverlapEdgesList, OverlapEdgesProperty, FVMValue.OverlapEdges, type, propertyStorage);
            if (_CropMarksList != null)
                HandleRestoreStateFeatureType(ref _CropMarks, _CropMarksList, CropMarksProperty, FVMValue.CropMarks, type, propertyStorage);
            if (_AssemblyMarksList != null)
                HandleRestoreStateFeatureType(ref _AssemblyMarks, _AssemblyMarksList, AssemblyMarksProperty, FVMValue.AssemblyMarks, type, propertyStorage);
            if (oldBool != PosterBool && type == RestoreStateTypeEnum.TabReset)
            {
                FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.PosterBool, PosterBool, oldBool);
            }
            return ErrStatus.STATUS_OK;
        }
    }
}
