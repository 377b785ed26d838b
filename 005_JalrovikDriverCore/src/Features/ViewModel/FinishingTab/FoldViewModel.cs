/*
 * Reads the private JobFold feature from the printer capabilities and the ticket, then reads its
 * fold-face and fold-order sub features and a sheet-count parameter. From these it builds option
 * lists for the view, and it writes the chosen options back to the ticket. Only JobFold is
 * required: if it is not found, initialization stops, while a missing sub feature or parameter
 * just leaves its list and value null. The write, save and restore steps all check for those
 * nulls. Changes made through the properties go through HandleValue, and the feature counts as
 * enabled only when some fold option other than Off has no constraint.
 */
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;

namespace Jalrovik.Driver.Core.Features.ViewModel.FinishingTab
{
    /// <summary>
    /// One view model owns the main fold option and its three dependent settings.
    /// </summary>
    public class FoldViewModel : FeatureViewModelWithPTPCFeature
    {
        /// <summary>
        /// Tells the shared HandleValue and restore helpers which of the four values a call
        /// concerns.
        /// </summary>
        public enum FVMValue
        {
            Fold,
            FoldFace,
            FoldOrder,
            FoldSheetCount
        }

        // option names of kx:JobFold and its sub features (Off is psk)
        public enum FoldValue
        {
            /// <summary>
            /// The member names are written to the ticket as option names through ToString, so
            /// renaming a member changes what gets written.
            /// </summary>
            Off,
            BiFold,
            TriFold,
            ZFold,
            HalfZFold
        }

        public enum FoldFaceValue
        {
            /// <summary>
            /// Off is written under the psk namespace and the other names under the private one;
            /// see GetUri.
            /// </summary>
            Off,
            FaceInside,
            FaceOutside
        }

        public enum FoldOrderValue
        {
            Off,
            RightUp,
            LeftUp
        }

        // kx:JobFoldSheetCount, 0 = not specified
        public enum FoldSheetCountValue
        {
            /// <summary>
            /// The numbers are the counts themselves: the count 3 casts to Three and back to 3. A
            /// capability range above 5 still casts, but to an unnamed value that ToString shows as
            /// digits.
            /// </summary>
            Off = 0,
            One = 1,
            Two = 2,
            Three = 3,
            Four = 4,
            Five = 5
        }

        #region constants
        /// <summary>
        /// Name handed to the base constructor.
        /// </summary>
        protected const string viewModelName = "FoldViewModel";

        /// <summary>
        /// All five subscription arrays are null and are passed to the base constructor as they
        /// stand.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        /// <summary>
        /// These strings are the names given to HandleValue and the state helpers, paired as value
        /// name and list name for each setting.
        /// </summary>
        protected const string FoldProperty = "Fold";
        protected const string FoldListProperty = "FoldList";
        protected const string FoldFaceProperty = "FoldFace";
        protected const string FoldFaceListProperty = "FoldFaceList";
        protected const string FoldOrderProperty = "FoldOrder";
        protected const string FoldOrderListProperty = "FoldOrderList";
        protected const string FoldSheetCountProperty = "FoldSheetCount";
        protected const string FoldSheetCountListProperty = "FoldSheetCountList";
        #endregion

        #region Fold vars
        protected FListElement<FoldValue> _Fold = null;
        protected List<FListElement<FoldValue>> _FoldList = null;

        protected FListElement<FoldFaceValue> _FoldFace = null;
        protected List<FListElement<FoldFaceValue>> _FoldFaceList = null;
        /// <summary>
        /// The capability and ticket nodes of each sub feature are filled at initialization and
        /// reused when writing the ticket.
        /// </summary>
        protected PSFeature featureFoldFaceFromCap = null;
        protected PSFeature featureFoldFaceFromTicket = null;

        protected FListElement<FoldOrderValue> _FoldOrder = null;
        protected List<FListElement<FoldOrderValue>> _FoldOrderList = null;
        protected PSFeature featureFoldOrderFromCap = null;
        protected PSFeature featureFoldOrderFromTicket = null;

        protected FListElement<FoldSheetCountValue> _FoldSheetCount = null;
        protected List<FListElement<FoldSheetCountValue>> _FoldSheetCountList = null;
        /// <summary>
        /// The sheet-count parameter definition from the capabilities, with its initial value from
        /// the ticket.
        /// </summary>
        protected PSParameterDef paramFoldSheetCountFromCap = null;
        protected PSParameterInit paramFoldSheetCountFromTicket = null;
        /// <summary>
        /// The name and URI under which the sheet count was found; WriteToPrintTicket writes under
        /// these same values.
        /// </summary>
        protected string vmPTPCFoldSheetCountNameUsed;
        protected string vmPTPCFoldSheetCountUriUsed;
        #endregion

        /// <summary>
        /// Each array is one row of a name and its namespace URI.
        /// </summary>
        protected string[,] vmPTPCFeatureName = { { "JobFold", UriString.kxPrivate } };
        protected string[,] vmPTPCFoldFaceName = { { "JobFoldFace", UriString.kxPrivate } };
        protected string[,] vmPTPCFoldOrderName = { { "JobFoldOrder", UriString.kxPrivate } };
        protected string[,] vmPTPCFoldSheetCountName = { { "JobFoldSheetCount", UriString.kxPrivate } };

        /// <summary>
        /// This constructor leaves every field at its default and gives the base class no container
        /// or helper.
        /// </summary>
        public FoldViewModel()
        {
        }

        public FoldViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // The null parents make JobFold a top-level lookup; if it fails, nothing else is read
            // and the feature reports STATUS_NOT_AVAILABLE.
            if (GetPTPCFeatureProperties<FoldValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Fold, out _FoldList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // The two sub-feature lookups share these locals, which are dropped afterwards, and
            // their status is not checked; the later null checks decide what gets written, saved
            // and restored.
            string nameUsed = null;
            string uriUsed = null;
            GetPTPCFeatureProperties<FoldFaceValue>(featureFromCap, featureFromTicket, vmPTPCFoldFaceName, ref nameUsed, ref uriUsed, ref featureFoldFaceFromCap, ref featureFoldFaceFromTicket, ref _FoldFace, out _FoldFaceList);
            GetPTPCFeatureProperties<FoldOrderValue>(featureFromCap, featureFromTicket, vmPTPCFoldOrderName, ref nameUsed, ref uriUsed, ref featureFoldOrderFromCap, ref featureFoldOrderFromTicket, ref _FoldOrder, out _FoldOrderList);

            // The three values start at 0 and are filled only when the parameter is found.
            int sheetCount = 0;
            int minCount = 0;
            int maxCount = 0;
            if (GetPTPCParameterInitInt(null, vmPTPCFoldSheetCountName, ref vmPTPCFoldSheetCountNameUsed, ref vmPTPCFoldSheetCountUriUsed, ref paramFoldSheetCountFromCap, ref paramFoldSheetCountFromTicket, ref sheetCount, ref minCount, ref maxCount) == ErrStatus.STATUS_OK)
            {
                _FoldSheetCountList = new List<FListElement<FoldSheetCountValue>>();
                // Adds one element per count from min to max inclusive; for example, min 1 and max
                // 3 gives One, Two and Three, and max below min gives an empty list.
                for (int count = minCount; count <= maxCount; count++)
                {
                    _FoldSheetCountList.Add(new FListElement<FoldSheetCountValue>((FoldSheetCountValue)count));
                }
                // The current element is looked up by casting the ticket's count to the enum.
                _FoldSheetCount = FListUtil.GetElementFromList(_FoldSheetCountList, (FoldSheetCountValue)sheetCount);
            }

            // Folding needs the folding unit (bi-/tri-fold) or the Z-fold unit installed
            FVMIsEnabled = _FoldList.Find(x => x.enumType != FoldValue.Off && x.constraint == ConstraintType.None) != null;

            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // Only the status of the main fold write is returned; any failure writing a sub
            // feature or the sheet count is ignored.
            ErrStatus status = SetPTPCFeatureOption(GetUri(Fold.enumType == FoldValue.Off), Fold.enumType.ToString(), featureFromCap, featureFromTicket);

            if (_FoldFace != null)
            {
                SetPTPCFeatureOption(GetUri(_FoldFace.enumType == FoldFaceValue.Off), _FoldFace.enumType.ToString(), featureFoldFaceFromCap, featureFoldFaceFromTicket);
            }
            if (_FoldOrder != null)
            {
                SetPTPCFeatureOption(GetUri(_FoldOrder.enumType == FoldOrderValue.Off), _FoldOrder.enumType.ToString(), featureFoldOrderFromCap, featureFoldOrderFromTicket);
            }
            if (_FoldSheetCount != null)
            {
                // The sheet count is written as the element's number, under the name and URI found
                // at read time.
                SetPTPCParameterInt(vmPTPCFoldSheetCountNameUsed, vmPTPCFoldSheetCountUriUsed, paramFoldSheetCountFromTicket, (int)_FoldSheetCount.enumType);
            }
            return status;
        }

        /// <summary>
        /// For example, GetUri(true) gives the psk URI and GetUri(false) gives the private kx URI.
        /// </summary>
        protected string GetUri(bool isOff)
        {
            return isOff ? UriString.psk : UriString.kxPrivate;
        }

        #region Properties
        public FListElement<FoldValue> Fold
        {
            get { return _Fold; }
            set
            {
                // Setting null leaves the current choice unchanged; the same holds for the other
                // three setters.
                if (value == null)
                    return;
                // Both the value field and its list are passed by ref to HandleValue, with the
                // property names and the FVMValue that identify this setting.
                HandleValue(ref _Fold, ref _FoldList, FoldProperty, FoldListProperty, FVMValue.Fold, value);
            }
        }

        public List<FListElement<FoldValue>> FoldList
        {
            get { return _FoldList; }
        }

        public FListElement<FoldFaceValue> FoldFace
        {
            get { return _FoldFace; }
            set
            {
                if (value == null)
                    return;
                HandleValue(ref _FoldFace, ref _FoldFaceList, FoldFaceProperty, FoldFaceListProperty, FVMValue.FoldFace, value);
            }
        }

        public FListElement<FoldOrderValue> FoldOrder
        {
            get { return _FoldOrder; }
            set
            {
                if (value == null)
                    return;
                HandleValue(ref _FoldOrder, ref _FoldOrderList, FoldOrderProperty, FoldOrderListProperty, FVMValue.FoldOrder, value);
            }
        }

        public FListElement<FoldSheetCountValue> FoldSheetCount
        {
            get { return _FoldSheetCount; }
            set
            {
                if (value == null)
                    return;
                HandleValue(ref _FoldSheetCount, ref _FoldSheetCountList, FoldSheetCountProperty, FoldSheetCountListProperty, FVMValue.FoldSheetCount, value);
            }
        }
        #endregion

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // The main fold is always saved; each sub setting is saved only if its list was built
            // at initialization.
            HandleSaveStateFeatureType(_Fold, _FoldList, FoldProperty, propertyStorage);
            if (_FoldFaceList != null)
                HandleSaveStateFeatureType(_FoldFace, _FoldFaceList, FoldFaceProperty, propertyStorage);
            if (_FoldOrderList != null)
                HandleSaveStateFeatureType(_FoldOrder, _FoldOrderList, FoldOrderProperty, propertyStorage);
            if (_FoldSheetCountList != null)
                HandleSaveStateFeatureType(_FoldSheetCount, _FoldSheetCountList, FoldSheetCountProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // The values are restored in the same order and under the same list checks as
            // SaveState, with the restore type passed on to each helper.
            HandleRestoreStateFeatureType(ref _Fold, _FoldList, FoldProperty, FVMValue.Fold, type, propertyStorage);
            if (_FoldFaceList != null)
                HandleRestoreStateFeatureType(ref _FoldFace, _FoldFaceList, FoldFaceProperty, FVMValue.FoldFace, type, propertyStorage);
            if (_FoldOrderList != null)
                HandleRestoreStateFeatureType(ref _FoldOrder, _FoldOrderList, FoldOrderProperty, FVMValue.FoldOrder, type, propertyStorage);
            if (_FoldSheetCountList != null)
                HandleRestoreStateFeatureType(ref _FoldSheetCount, _FoldSheetCountList, FoldSheetCountProperty, FVMValue.FoldSheetCount, type, propertyStorage);
            return ErrStatus.STATUS_OK;
        }
    }
}
