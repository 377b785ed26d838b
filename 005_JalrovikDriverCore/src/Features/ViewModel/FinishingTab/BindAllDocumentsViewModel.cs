/*
 * Reads the bind-all-documents setting from the print capabilities and print ticket, exposes it to
 * the view as bindable properties, and writes it back. The setting is one main feature, an
 * optional feeding-edge feature nested under it, and six parameters: two gutters read as integers
 * in microns and four edges or orientations read as strings and parsed into enums by name.
 * InitializeDataFromPrintTicketPrintCapabilities must run before WriteToPrintTicket, because the
 * write uses the capability and ticket entries it fills and skips any parameter whose capability
 * entry stayed null. The BindAllDocuments and BindingEdgeBooklet setters keep each other
 * consistent, and SaveState and RestoreState move the same fields through the property storage.
 */
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;

namespace Jalrovik.Driver.Core.Features.ViewModel.FinishingTab
{
    /// <summary>
    /// Holds one job-wide binding choice together with its feeding edge, booklet edge, small-paper
    /// edges, base orientation and gutters, and keeps the booklet choice and the booklet edge in
    /// step.
    /// </summary>
    public class BindAllDocumentsViewModel : FeatureViewModelWithPTPCFeature
    {
        /// <summary>
        /// Keys sent with change notifications to say which of this view model's values changed;
        /// BindBooklet is sent by the BindingEdgeBooklet setter and passed when the booklet edge is
        /// restored.
        /// </summary>
        public enum FVMValue
        {
            BindAllDocuments,
            BindBooklet,
            FeedingEdge
        }

        // option names of psk:JobBindAllDocuments
        public enum BindAllDocumentsValue
        {
            /// <summary>
            /// WriteToPrintTicket writes enumType.ToString() as the option name, so each member
            /// name must be spelled exactly as the option it stands for.
            /// </summary>
            None,
            BindLeft,
            Booklet
        }

        // option names of kx:JobBindAllDocumentsFeedingEdge (MixedFeeding is kx, the others psk); MixedFeeding binds small paper by its own edges
        public enum FeedingEdgeValue
        {
            /// <summary>
            /// FeedingEdgeBool is true for every member except None.
            /// </summary>
            None,
            BindLeft,
            BindRight,
            BindTop,
            BindBottom,
            MixedFeeding
        }

        // values of kx:JobBindAllDocumentsSP / kx:JobBindAllDocumentsSL
        public enum BindingEdgeValue
        {
            /// <summary>
            /// Parsed by name from the string parameters [4] and [5], and written back with
            /// ToString(), so the names double as the parameter values.
            /// </summary>
            None,
            BindLeft,
            BindRight,
            BindTop,
            BindBottom
        }

        // values of kx:JobBindAllDocumentsBookletBinding
        public enum BookletBindingEdgeValue
        {
            /// <summary>
            /// Off is the value kept whenever BindAllDocuments is anything other than Booklet.
            /// </summary>
            Off,
            BindLeft,
            BindRight
        }

        // values of kx:JobBindAllDocumentsBaseOrientation
        public enum BaseOrientationValue
        {
            Portrait,
            Landscape
        }

        #region constants
        /// <summary>
        /// Passed to the base constructor as this view model's name.
        /// </summary>
        protected const string viewModelName = "BindAllDocumentsViewModel";

        /// <summary>
        /// All five stay null and are handed unchanged to the base constructor.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        /// <summary>
        /// Each string is the name raised in PropertyChanged and the key used in the property
        /// storage, so it has to match the property's own name for bindings to refresh.
        /// </summary>
        protected const string BindAllDocumentsProperty = "BindAllDocuments";
        protected const string BindAllDocumentsListProperty = "BindAllDocumentsList";
        protected const string FeedingEdgeProperty = "FeedingEdge";
        protected const string FeedingEdgeListProperty = "FeedingEdgeList";
        /// <summary>
        /// Passed to HandleValue and to the restore helper as an extra name, so the computed
        /// FeedingEdgeBool is announced whenever the feeding edge changes.
        /// </summary>
        protected const string FeedingEdgeBoolProperty = "FeedingEdgeBool";
        protected const string BindingEdgeBookletProperty = "BindingEdgeBooklet";
        protected const string BindingEdgeSmallPaperPortraitProperty = "BindingEdgeSmallPaperPortrait";
        protected const string BindingEdgeSmallPaperLandscapeProperty = "BindingEdgeSmallPaperLandscape";
        protected const string BaseOrientationProperty = "BaseOrientation";
        protected const string GutterXProperty = "GutterX";
        protected const string GutterYProperty = "GutterY";
        #endregion

        #region Binding vars
        protected FListElement<BindAllDocumentsValue> _BindAllDocuments = null;
        protected List<FListElement<BindAllDocumentsValue>> _BindAllDocumentsList = null;

        protected FListElement<FeedingEdgeValue> _FeedingEdge = null;
        protected List<FListElement<FeedingEdgeValue>> _FeedingEdgeList = null;
        /// <summary>
        /// Stay null when the feeding-edge feature is not found; WriteToPrintTicket still passes
        /// them on as they are.
        /// </summary>
        protected PSFeature featureFeedingEdgeFromCap = null;
        protected PSFeature featureFeedingEdgeFromTicket = null;

        protected BookletBindingEdgeValue _BindingEdgeBooklet = BookletBindingEdgeValue.Off;
        protected BindingEdgeValue _BindingEdgeSmallPaperPortrait = BindingEdgeValue.None;
        protected BindingEdgeValue _BindingEdgeSmallPaperLandscape = BindingEdgeValue.None;
        protected BaseOrientationValue _BaseOrientation = BaseOrientationValue.Portrait;
        /// <summary>
        /// Gutters are held in microns; a setter accepts a new gutter only inside the bounds read
        /// from the capabilities.
        /// </summary>
        protected LengthNumber _GutterX = new LengthNumber();
        protected LengthNumber _GutterY = new LengthNumber();
        protected int _GutterMin = 0;
        protected int _GutterMax = 0;
        protected int _GutterYMin = 0;
        protected int _GutterYMax = 0;

        // parameters: [0] gutter, [1] gutter Y, [2] booklet binding, [3] base orientation, [4] small paper portrait, [5] small paper landscape
        protected PSParameterDef[] paramFromCap = new PSParameterDef[6];
        /// <summary>
        /// Parallel to paramFromCap and indexed the same way as vmPTPCParameterNames; a null
        /// paramFromCap entry means the capability lacks that parameter, and the write then skips
        /// it.
        /// </summary>
        protected PSParameterInit[] paramFromTicket = new PSParameterInit[6];
        protected string[] paramNameUsed = new string[6];
        protected string[] paramUriUsed = new string[6];
        #endregion

        /// <summary>
        /// Each row is a {name, URI} pair; vmPTPCParameterNames lists one row per parameter in the
        /// [0] to [5] order used by the parameter arrays and by the values array in
        /// WriteToPrintTicket.
        /// </summary>
        protected string[,] vmPTPCFeatureName = { { "JobBindAllDocuments", UriString.psk } };
        protected string[,] vmPTPCFeedingEdgeName = { { "JobBindAllDocumentsFeedingEdge", UriString.kxPrivate } };
        protected string[][,] vmPTPCParameterNames =
        {
            new string[,] { { "JobBindAllDocumentsGutter", UriString.psk } },
            new string[,] { { "JobBindAllDocumentsGutterY", UriString.kxPrivate } },
            new string[,] { { "JobBindAllDocumentsBookletBinding", UriString.kxPrivate } },
            new string[,] { { "JobBindAllDocumentsBaseOrientation", UriString.kxPrivate } },
            new string[,] { { "JobBindAllDocumentsSP", UriString.kxPrivate } },
            new string[,] { { "JobBindAllDocumentsSL", UriString.kxPrivate } }
        };

        public BindAllDocumentsViewModel()
        {
        }

        /// <summary>
        /// Passes the fixed name and the five null subscription lists to the base; nothing is read
        /// from the ticket here.
        /// </summary>
        public BindAllDocumentsViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        /// <summary>
        /// Fails with STATUS_NOT_AVAILABLE only when the main feature cannot be read; the feeding
        /// edge and the six parameters are read without checking their status, so a missing one
        /// leaves its defaults in place.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // The two nulls mean the main feature is looked up at the top level, while the feeding
            // edge below uses the main feature's capability and ticket entries as its parent.
            if (GetPTPCFeatureProperties<BindAllDocumentsValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _BindAllDocuments, out _BindAllDocumentsList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // The name and URI found for the feeding edge are thrown away; WriteToPrintTicket
            // picks the URI from the chosen option instead.
            string nameUsed = null;
            string uriUsed = null;
            GetPTPCFeatureProperties<FeedingEdgeValue>(featureFromCap, featureFromTicket, vmPTPCFeedingEdgeName, ref nameUsed, ref uriUsed, ref featureFeedingEdgeFromCap, ref featureFeedingEdgeFromTicket, ref _FeedingEdge, out _FeedingEdgeList);

            int gutter = 0;
            int gutterY = 0;
            int gutterYMin = 0;
            int gutterYMax = 0;
            // The gutter is copied into _GutterX only on success, but _GutterMin and _GutterMax
            // are handed over by ref and keep whatever the read left in them.
            if (GetPTPCParameterInitInt(null, vmPTPCParameterNames[0], ref paramNameUsed[0], ref paramUriUsed[0], ref paramFromCap[0], ref paramFromTicket[0], ref gutter, ref _GutterMin, ref _GutterMax) == ErrStatus.STATUS_OK)
            {
                _GutterX.Microns = gutter;
            }
            if (GetPTPCParameterInitInt(null, vmPTPCParameterNames[1], ref paramNameUsed[1], ref paramUriUsed[1], ref paramFromCap[1], ref paramFromTicket[1], ref gutterY, ref gutterYMin, ref gutterYMax) == ErrStatus.STATUS_OK)
            {
                _GutterY.Microns = gutterY;
            }
            // The Y bounds are copied even if the read failed, so they become whatever the read
            // left in the locals, which is 0 if nothing was set; a 0..0 range lets the GutterY
            // setter accept only 0 microns.
            _GutterYMin = gutterYMin;
            _GutterYMax = gutterYMax;

            // Parameters [2] to [5] are read as strings, with a missing value read as the empty
            // string, and turned into enum values by name.
            _BindingEdgeBooklet = EnumUtil.ParseEnumDbg<BookletBindingEdgeValue>(GetParameterString(2));
            _BaseOrientation = EnumUtil.ParseEnumDbg<BaseOrientationValue>(GetParameterString(3));
            _BindingEdgeSmallPaperPortrait = EnumUtil.ParseEnumDbg<BindingEdgeValue>(GetParameterString(4));
            _BindingEdgeSmallPaperLandscape = EnumUtil.ParseEnumDbg<BindingEdgeValue>(GetParameterString(5));

            // the booklet binding edge is only set for booklets
            if (_BindAllDocuments.enumType != BindAllDocumentsValue.Booklet)
            {
                // For example, a ticket holding BindLeft with a booklet edge of BindRight gives
                // Off here, and a ticket holding Booklet with a booklet edge of Off gives BindLeft
                // at the next branch.
                _BindingEdgeBooklet = BookletBindingEdgeValue.Off;
            }
            else if (_BindingEdgeBooklet == BookletBindingEdgeValue.Off)
            {
                _BindingEdgeBooklet = BookletBindingEdgeValue.BindLeft;
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Reads string parameter [index] into the shared arrays; the length bounds are thrown
        /// away, and a null result becomes the empty string.
        /// </summary>
        protected string GetParameterString(int index)
        {
            string value = string.Empty;
            int minLength = 0;
            int maxLength = 0;
            GetPTPCParameterInitString(null, vmPTPCParameterNames[index], ref paramNameUsed[index], ref paramUriUsed[index], ref paramFromCap[index], ref paramFromTicket[index], ref value, ref minLength, ref maxLength);
            return value ?? string.Empty;
        }

        /// <summary>
        /// Returns only the status of the main feature's write; the results of the feeding-edge and
        /// parameter writes are ignored.
        /// </summary>
        public override ErrStatus WriteToPrintTicket()
        {
            ErrStatus status = SetPTPCFeatureOption(UriString.psk, BindAllDocuments.enumType.ToString(), featureFromCap, featureFromTicket);

            if (_FeedingEdge != null)
            {
                // MixedFeeding is written under the kx private URI and every other feeding edge
                // under psk.
                string uri = (_FeedingEdge.enumType == FeedingEdgeValue.MixedFeeding) ? UriString.kxPrivate : UriString.psk;
                SetPTPCFeatureOption(uri, _FeedingEdge.enumType.ToString(), featureFeedingEdgeFromCap, featureFeedingEdgeFromTicket);
            }

            // Lined up with the parameter indices; [0] and [1] stay null because the gutters are
            // written as integers just below and the loop starts at 2.
            string[] values =
            {
                null,
                null,
                _BindingEdgeBooklet.ToString(),
                _BaseOrientation.ToString(),
                _BindingEdgeSmallPaperPortrait.ToString(),
                _BindingEdgeSmallPaperLandscape.ToString()
            };
            // A parameter whose capability entry is null was not found during initialization and
            // is not written.
            if (paramFromCap[0] != null)
            {
                SetPTPCParameterInt(paramNameUsed[0], paramUriUsed[0], paramFromTicket[0], _GutterX.Microns);
            }
            if (paramFromCap[1] != null)
            {
                SetPTPCParameterInt(paramNameUsed[1], paramUriUsed[1], paramFromTicket[1], _GutterY.Microns);
            }
            for (int index = 2; index < values.Length; index++)
            {
                if (paramFromCap[index] != null)
                {
                    SetPTPCParameterString(paramNameUsed[index], paramUriUsed[index], paramFromTicket[index], values[index]);
                }
            }
            return status;
        }

        #region Properties
        /// <summary>
        /// Null is ignored. The booklet edge is synced through its property, not its field, so it
        /// is marked modified and announced too. The check reads _BindAllDocuments after
        /// HandleValue, so it sees whatever element HandleValue left there.
        /// </summary>
        public FListElement<BindAllDocumentsValue> BindAllDocuments
        {
            get
            {
                return _BindAllDocuments;
            }
            set
            {
                if (value == null)
                    return;

                HandleValue(ref _BindAllDocuments, ref _BindAllDocumentsList, BindAllDocumentsProperty, BindAllDocumentsListProperty, FVMValue.BindAllDocuments, value);

                // a booklet is always bound on one edge, anything else on none
                if (_BindAllDocuments.enumType == BindAllDocumentsValue.Booklet && _BindingEdgeBooklet == BookletBindingEdgeValue.Off)
                {
                    BindingEdgeBooklet = BookletBindingEdgeValue.BindLeft;
                }
                else if (_BindAllDocuments.enumType != BindAllDocumentsValue.Booklet && _BindingEdgeBooklet != BookletBindingEdgeValue.Off)
                {
                    BindingEdgeBooklet = BookletBindingEdgeValue.Off;
                }
            }
        }

        public List<FListElement<BindAllDocumentsValue>> BindAllDocumentsList
        {
            get
            {
                return _BindAllDocumentsList;
            }
        }

        /// <summary>
        /// The field is assigned before BindAllDocuments is changed, which stops the two setters
        /// from calling each other in a loop. For example, setting BindRight while the choice is
        /// None sets the field to BindRight, then selects Booklet; that setter sees Booklet with a
        /// non-Off edge and does nothing more.
        /// </summary>
        public BookletBindingEdgeValue BindingEdgeBooklet
        {
            get
            {
                return _BindingEdgeBooklet;
            }
            set
            {
                if (value == _BindingEdgeBooklet)
                    return;

                BookletBindingEdgeValue oldValue = _BindingEdgeBooklet;
                IsModified = true;
                _BindingEdgeBooklet = value;
                NotifyPropertyChange(BindingEdgeBookletProperty);
                FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.BindBooklet, _BindingEdgeBooklet, oldValue);

                if (value != BookletBindingEdgeValue.Off && _BindAllDocuments.enumType != BindAllDocumentsValue.Booklet)
                {
                    // GetElementFromList returns null when the list has no Booklet element, and
                    // the BindAllDocuments setter ignores null, so the edge can stay non-Off while
                    // the choice is not Booklet.
                    BindAllDocuments = FListUtil.GetElementFromList(_BindAllDocumentsList, BindAllDocumentsValue.Booklet);
                }
                else if (value == BookletBindingEdgeValue.Off && _BindAllDocuments.enumType == BindAllDocumentsValue.Booklet)
                {
                    BindAllDocuments = FListUtil.GetElementFromList(_BindAllDocumentsList, BindAllDocumentsValue.None);
                }
            }
        }

        public FListElement<FeedingEdgeValue> FeedingEdge
        {
            get
            {
                return _FeedingEdge;
            }
            set
            {
                if (value == null)
                    return;

                HandleValue(ref _FeedingEdge, ref _FeedingEdgeList, FeedingEdgeProperty, FeedingEdgeListProperty, FVMValue.FeedingEdge, value, FeedingEdgeBoolProperty);
            }
        }

        /// <summary>
        /// False both when no feeding-edge feature was read and when it is None.
        /// </summary>
        public bool FeedingEdgeBool
        {
            get
            {
                return _FeedingEdge != null && _FeedingEdge.enumType != FeedingEdgeValue.None;
            }
        }

        /// <summary>
        /// Unlike the booklet edge, the small-paper edges send no feature change notification and
        /// do not touch BindAllDocuments.
        /// </summary>
        public BindingEdgeValue BindingEdgeSmallPaperPortrait
        {
            get
            {
                return _BindingEdgeSmallPaperPortrait;
            }
            set
            {
                if (value != _BindingEdgeSmallPaperPortrait)
                {
                    IsModified = true;
                    _BindingEdgeSmallPaperPortrait = value;
                    NotifyPropertyChange(BindingEdgeSmallPaperPortraitProperty);
                }
            }
        }

        public BindingEdgeValue BindingEdgeSmallPaperLandscape
        {
            get
            {
                return _BindingEdgeSmallPaperLandscape;
            }
            set
            {
                if (value != _BindingEdgeSmallPaperLandscape)
                {
                    IsModified = true;
                    _BindingEdgeSmallPaperLandscape = value;
                    NotifyPropertyChange(BindingEdgeSmallPaperLandscapeProperty);
                }
            }
        }

        /// <summary>
        /// A gutter outside _GutterMin.._GutterMax is dropped with no notification, and the stored
        /// gutter stays as it was.
        /// </summary>
        public LengthNumber GutterX
        {
            get
            {
                return _GutterX;
            }
            set
            {
                if (value != _GutterX && value.Microns >= _GutterMin && value.Microns <= _GutterMax)
                {
                    IsModified = true;
                    _GutterX = value;
                    NotifyPropertyChange(GutterXProperty);
                }
            }
        }

        public LengthNumber GutterY
        {
            get
            {
                return _GutterY;
            }
            set
            {
                if (value != _GutterY && value.Microns >= _GutterYMin && value.Microns <= _GutterYMax)
                {
                    IsModified = true;
                    _GutterY = value;
                    NotifyPropertyChange(GutterYProperty);
                }
            }
        }
        #endregion

        /// <summary>
        /// The feeding edge is saved only when its list was read; every other value is saved under
        /// its property-name key.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            HandleSaveStateFeatureType(_BindAllDocuments, _BindAllDocumentsList, BindAllDocumentsProperty, propertyStorage);
            if (_FeedingEdgeList != null)
            {
                HandleSaveStateFeatureType(_FeedingEdge, _FeedingEdgeList, FeedingEdgeProperty, propertyStorage);
            }
            HandleSaveProperty(_BindingEdgeBooklet, BindingEdgeBookletProperty, propertyStorage);
            HandleSaveProperty(_BindingEdgeSmallPaperPortrait, BindingEdgeSmallPaperPortraitProperty, propertyStorage);
            HandleSaveProperty(_BindingEdgeSmallPaperLandscape, BindingEdgeSmallPaperLandscapeProperty, propertyStorage);
            HandleSaveProperty(_BaseOrientation, BaseOrientationProperty, propertyStorage);
            HandleSaveProperty(_GutterX, GutterXProperty, propertyStorage);
            HandleSaveProperty(_GutterY, GutterYProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// The fields are passed by ref rather than through the setters, so the Booklet and
        /// booklet-edge sync above does not run, and the values come back as they were saved.
        /// </summary>
        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            HandleRestoreStateFeatureType(ref _BindAllDocuments, _BindAllDocumentsList, BindAllDocumentsProperty, FVMValue.BindAllDocuments, type, propertyStorage);
            if (_FeedingEdgeList != null)
            {
                HandleRestoreStateFeatureType(ref _FeedingEdge, _FeedingEdgeList, FeedingEdgeProperty, FVMValue.FeedingEdge, type, propertyStorage, FeedingEdgeBoolProperty);
            }
            HandleRestoreProperty(ref _BindingEdgeBooklet, BindingEdgeBookletProperty, FVMValue.BindBooklet, type, propertyStorage);
            HandleRestoreProperty(ref _BindingEdgeSmallPaperPortrait, BindingEdgeSmallPaperPortraitProperty, propertyStorage);
            HandleRestoreProperty(ref _BindingEdgeSmallPaperLandscape, BindingEdgeSmallPaperLandscapeProperty, propertyStorage);
            HandleRestoreProperty(ref _BaseOrientation, BaseOrientationProperty, propertyStorage);
            HandleRestoreProperty(ref _GutterX, GutterXProperty, propertyStorage);
            HandleRestoreProperty(ref _GutterY, GutterYProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }
    }
}
