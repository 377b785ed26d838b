/*
 * Presents the printer's page sizes as one selectable list and keeps the print ticket in step with
 * the chosen entry. Initialization reads the media size feature, the allowed custom width and
 * height ranges and a JSON list of saved custom papers from the capabilities and ticket. It then
 * builds PageSizeList from the predefined sizes followed by the custom ones and picks the current
 * PageSize. Commands and validation callbacks let the user add, save, undo and delete up to ten
 * custom sizes. WriteToPrintTicket writes the selection, custom dimensions and the encoded custom
 * list back, and the state, profile and tab-reset members convert the list to and from
 * PageSizeElement records keyed by enumType.
 */
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows.Input;
using ValueEntry = System.String;
using ValueKey = System.String;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
    /// <summary>
    /// View model for the page size feature. It owns PageSizeList, the selected entry _PageSize,
    /// the default key _PageSizeAllDefault and the custom width and height limits that are handed
    /// to every SinglePageSizeViewModel it creates.
    /// </summary>
    public class PageSizeViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
    {
        /// <summary>
        /// Feature Value Enum
        /// </summary>
        public enum FVMValue
        {
            /// <summary>
            /// Tag sent with FeatureChangeNotificationSend when the selection changes and passed to
            /// the restore helper in RestoreState to name the value being restored.
            /// </summary>
            PageSize = 0
        };

        /// <summary>
        /// Hides the base constant and is the name passed to the base constructor.
        /// </summary>
        protected new const string viewModelName = "PageSizeViewModel";
        /// <summary>
        /// Caps the number of custom entries. NewPageSizeCommand's CanExecute and
        /// CreateNewCustomPageSize both check it, and it also bounds the numbering loop that
        /// produces display names 01 to 09 and then 10.
        /// </summary>
        private const int MAX_CUSTOM_PAPERS = 10;
        /// <summary>
        /// Set only by the four-argument constructor. It decides which namespace GetUri returns for
        /// NorthAmericaTabloid.
        /// </summary>
        private bool _IsInboxDriver = false;

        //****************************
        // Feature-specific members
        //****************************
        public enum PageSizeValue
        {
            NorthAmericaLetter,
            NorthAmericaLegal,
            NorthAmericaTabloid,
            Ledger,
            NorthAmericaStatement,
            NorthAmericaExecutive,
            ISOA3,
            ISOA4,
            ISOA5,
            ISOA6,
            OtherMetricFolio,
            JISB4,
            JISB5,
            JISB6,
            ISOB5Envelope,
            NorthAmericaNumber10Envelope,
            NorthAmericaNumber9Envelope,
            NorthAmericaMonarchEnvelope,
            NorthAmericaPersonalEnvelope,
            ISOC4Envelope,
            ISOC5Envelope,
            ISODLEnvelope,
            Oficio2,
            PRC8K,
            PRC16K,
            JapanHagakiPostcard,
            JapanDoubleHagakiPostcardRotated,
            JapanYou2Envelope,
            JapanYou4Envelope,
            Foolscap,
            LedgerFull,
            Stockform,
            Oficio,
            CustomMediaSize,
            ISOA0,
            ISOA1,
            ISOA2,
            ISOSRA3,
            JISB1,
            JISB2,
            JISB3,
            KAKUGATA2,
            NAGAGATA3,
            NAGAGATA4,
            YOUNAGA3
        };

        /// <summary>
        /// Passed unchanged to the base constructor. They are initialized to null here.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority3 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        /// <summary>
        /// Each array holds one feature name at [0,0] and its namespace URI at [0,1]. The width,
        /// height and media size features use the print schema keyword namespace, and the custom
        /// paper list uses the private one.
        /// </summary>
        protected string[,] vmPTPCFeatureName = { { "PageMediaSize", UriString.psk } };
        protected string[,] vmPTPCCustomMediaSizeWidthFeatureName = { { "PageMediaSizeMediaSizeWidth", UriString.psk } };
        protected string[,] vmPTPCCustomMediaSizeHeightFeatureName = { { "PageMediaSizeMediaSizeHeight", UriString.psk } };
        protected string[,] vmPTPCCustomPaperListFeatureName = { { "PageCustomPaperList", UriString.kxPrivate } };
        /// <summary>
        /// Assigned in the custom branch of WriteToPrintTicketAsParameterInit and reused by the
        /// removal calls in its non-custom branch.
        /// </summary>
        protected string ptpcCustomMediaSizeWidthFeatureName;
        protected string ptpcCustomMediaSizeWidthFeatureUri;
        protected string ptpcCustomMediaSizeHeightFeatureName;
        protected string ptpcCustomMediaSizeHeightFeatureUri;
        protected string ptpcCustomPaperListFeatureName;
        protected string ptpcCustomPaperListFeatureUri;

        /// <summary>
        /// Passed by ref to each GetPTPCParameterInit call during initialization, so they hold
        /// whatever the most recent call left in them.
        /// </summary>
        protected PSParameterDef paramFromCap;
        protected PSParameterInit paramFromTicket;

        /// <summary>
        /// enumType string of the default entry. GetDefaultPageSize sets it during initialization
        /// and ChangeDefaultSetting can replace it. It serves as the fallback selection, the target
        /// of RestoreDefault and the switch for the starting size of a new custom entry.
        /// </summary>
        protected string _PageSizeAllDefault = null;
        public const string PageSizeAllListProperty = "PageSizeAllList";
        public const string PageSizeAllProperty = "PageSizeAll";

        /// <summary>
        /// The selected entry. Initialization assigns it directly from PageSizeList, and every
        /// later change goes through the PageSize setter, which only accepts members of
        /// PageSizeList.
        /// </summary>
        private SinglePageSizeViewModel _PageSize = null;
        /// <summary>
        /// Set during initialization from the capability parameters or from fallback values in
        /// microns. They are passed to every entry, used to clamp predefined sizes and used to
        /// filter stored custom sizes in GetDiffFromDefault.
        /// </summary>
        private LengthNumber _MediaSizeWidthMinValue;
        private LengthNumber _MediaSizeWidthMaxValue;
        private LengthNumber _MediaSizeHeightMinValue;
        private LengthNumber _MediaSizeHeightMaxValue;
        /// <summary>
        /// Start in the advanced layout. FinalInitialization switches to the simple layout when the
        /// PrintSize feature is missing or unavailable.
        /// </summary>
        protected bool _IsSimplePageSize = false;
        protected bool _IsAdvancedPageSize = true;

        private Command _NewPageSizeCommand;
        private Command _SavePageSizeCommand;
        private Command _DeletePageSizeCommand;
        private Command _CommitCommand;

        #region Constructor

        //****************************
        // Constructor.
        //****************************
        public PageSizeViewModel()
        {
            InitializeCommands();
        }

        public PageSizeViewModel(FeatureType featureType,
                                 ConstraintManager constraintManager,
                                 ViewModelContainer viewModelContainer,
                                 HelperContainer helperContainer) :
            base(viewModelName,
                featureType,
                constraintManager,
                viewModelContainer,
                helperContainer,
                featureTypeSubscriptionPriority1,
                featureTypeSubscriptionPriority2,
                featureTypeSubscriptionPriority3,
                featureTypeSubscriptionPriority4,
                featureTypeSubscriptionPriority5)
        {
            InitializeCommands();
            // Read once here, so Tabloid namespace selection reflects the setting at construction
            // time.
            _IsInboxDriver = GlobalSettings.DriverInfo.IsInboxDriver;
        }

        /// <summary>
        /// Each editing command is disabled in a client-server environment. New needs fewer than
        /// MAX_CUSTOM_PAPERS custom entries, Save needs the selected entry to have a pending
        /// commit, Delete needs a custom selection, and Commit is always enabled. Their CanExecute
        /// values are re-queried through the RaiseCanExecuteChanged calls in the add, remove,
        /// selection and change handlers.
        /// </summary>
        private void InitializeCommands()
        {
            _NewPageSizeCommand = new Command(x => AddNewCustomPageSize(), y => !GlobalSettings.IsClientServerEnvironment && this.CustomPageSizeCount < MAX_CUSTOM_PAPERS);
            _SavePageSizeCommand = new Command(x => _PageSize?.CommitChange(), y => !GlobalSettings.IsClientServerEnvironment && _PageSize?.IsPendingCommit == true);
            _DeletePageSizeCommand = new Command(x => RemoveSelectedCustomPageSize(), y => !GlobalSettings.IsClientServerEnvironment && _PageSize?.bIsCustom == true);
            _CommitCommand = new Command(x => CommitChange(), y => true);
        }
        #endregion Constructor

        #region ViewModel interface implementation

        /// <summary>
        /// Initializes PrintTicket and PrinterCapabilities
        /// </summary>
        /// <returns>return value status</returns>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            FListElement<PageSizeValue> pageSize = null;
            List<FListElement<PageSizeValue>> predefinedPageSizes;
            // If the media size feature can't be read, the feature reports not available and
            // nothing below runs, so PageSizeList stays null.
            if(GetPTPCFeatureProperties<PageSizeValue>(
                null,
                null,
                vmPTPCFeatureName,
                ref vmPTPCNameUsed,
                ref vmPTPCUriUsed,
                ref featureFromCap,
                ref featureFromTicket,
                ref pageSize,
                out predefinedPageSizes) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            int defaultCustomMediaSizeWidth = 0;
            int minCustomMediaSizeWidth = 0;
            int maxCustomMediaSizeWidth = 0;
            if(GetPTPCParameterInitInt(
                null,
                vmPTPCCustomMediaSizeWidthFeatureName,
                ref vmPTPCNameUsed,
                ref vmPTPCUriUsed,
                ref paramFromCap,
                ref paramFromTicket,
                ref defaultCustomMediaSizeWidth,
                ref minCustomMediaSizeWidth,
                ref maxCustomMediaSizeWidth) != ErrStatus.STATUS_OK)
            {
                // Fallback limits in microns, used when the width parameter can't be read. They
                // are not rounded to the display unit.
                _MediaSizeWidthMinValue.Microns = 104986;
                _MediaSizeWidthMaxValue.Microns = 304800;
            }
            else
            {
                // The capability limits are rounded in the current display unit and written back
                // through that unit's property. For example, 210,000 microns is 8.2677 inches and
                // is stored back as 8.27 inches when units are inches, or as 210.0 mm when units
                // are millimetres.
                _MediaSizeWidthMinValue.Microns = minCustomMediaSizeWidth;
                _MediaSizeWidthMaxValue.Microns = maxCustomMediaSizeWidth;
                if(GlobalSettings.Units == GlobalSettings.UnitOfMeasure.MM)
                {
                    _MediaSizeWidthMinValue.MM = Math.Round(_MediaSizeWidthMinValue.MM, 1);
                    _MediaSizeWidthMaxValue.MM = Math.Round(_MediaSizeWidthMaxValue.MM, 1);
                }
                else if(GlobalSettings.Units == GlobalSettings.UnitOfMeasure.Inch)
                {
                    _MediaSizeWidthMinValue.Inches = Math.Round(_MediaSizeWidthMinValue.Inches, 2);
                    _MediaSizeWidthMaxValue.Inches = Math.Round(_MediaSizeWidthMaxValue.Inches, 2);
                }
            }

            int defaultCustomMediaSizeHeight = 0;
            int minCustomMediaSizeHeight = 0;
            int maxCustomMediaSizeHeight = 0;
            if(GetPTPCParameterInitInt(
                null,
                vmPTPCCustomMediaSizeHeightFeatureName,
                ref vmPTPCNameUsed,
                ref vmPTPCUriUsed,
                ref paramFromCap,
                ref paramFromTicket,
                ref defaultCustomMediaSizeHeight,
                ref minCustomMediaSizeHeight,
                ref maxCustomMediaSizeHeight) != ErrStatus.STATUS_OK)
            {
                // Fallback height limits in microns, likewise left unrounded.
                _MediaSizeHeightMinValue.Microns = 148082;
                _MediaSizeHeightMaxValue.Microns = 457200;
            }
            else
            {
                _MediaSizeHeightMinValue.Microns = minCustomMediaSizeHeight;
                _MediaSizeHeightMaxValue.Microns = maxCustomMediaSizeHeight;
                if(GlobalSettings.Units == GlobalSettings.UnitOfMeasure.MM)
                {
                    _MediaSizeHeightMinValue.MM = Math.Round(_MediaSizeHeightMinValue.MM, 1);
                    _MediaSizeHeightMaxValue.MM = Math.Round(_MediaSizeHeightMaxValue.MM, 1);
                }
                else if(GlobalSettings.Units == GlobalSettings.UnitOfMeasure.Inch)
                {
                    // The comparison uses the unrounded inch value. When the maximum is exactly
                    // 48.03, only the maximum is rounded to a whole number (48) and the minimum
                    // keeps its full precision. Any other maximum rounds both limits to two
                    // decimals.
                    if(_MediaSizeHeightMaxValue.Inches == 48.03m)
                    {
                        _MediaSizeHeightMaxValue.Inches = Math.Round(_MediaSizeHeightMaxValue.Inches);
                    }
                    else
                    {
                        _MediaSizeHeightMinValue.Inches = Math.Round(_MediaSizeHeightMinValue.Inches, 2);
                        _MediaSizeHeightMaxValue.Inches = Math.Round(_MediaSizeHeightMaxValue.Inches, 2);
                    }
                }
            }

            string defaultCustomPaperList = null;
            int minCustomPaperList = 0;
            int maxCustomPaperList = 0;
            // The status of this call is ignored. If the parameter is absent,
            // defaultCustomPaperList stays null and no custom sizes are loaded.
            GetPTPCParameterInitString(
                null,
                vmPTPCCustomPaperListFeatureName,
                ref vmPTPCNameUsed,
                ref vmPTPCUriUsed,
                ref paramFromCap,
                ref paramFromTicket,
                ref defaultCustomPaperList,
                ref minCustomPaperList,
                ref maxCustomPaperList);

            List<CustomPaperElementSerializable> customPaperList = null;
            // The string is a JSON array of CustomPaperElementSerializable in UTF-8, the same
            // shape GetCustomPaperListPrintTicket produces. A blank or whitespace string leaves
            // customPaperList null.
            if(!string.IsNullOrWhiteSpace(defaultCustomPaperList))
            {
                using(MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(defaultCustomPaperList)))
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(List<CustomPaperElementSerializable>));
                    customPaperList = serializer.ReadObject(ms) as List<CustomPaperElementSerializable>;

                    foreach(var customPaperItem in customPaperList)
                    {
                        string decodedName = null;
                        // Names are stored Base64-encoded, so each one is replaced in place with
                        // its decoded text before entries are built.
                        StringEncoding.ConvertBase64ToStringBytes(customPaperItem.name, out decodedName);
                        customPaperItem.name = decodedName;
                    }
                }
            }

            // Only when an MSO profile supplies MediaSizes are duplicates removed and the list
            // reordered. Otherwise the capability order is kept as it is.
            if(msoContainer?.MediaSizes != null)
            {
                //MSO Profile is available. Removing duplicate predefined paper sizes
                IEnumerable<PageSizeValue> ApplicableMSOPaperSizes = predefinedPageSizes.Select(x => x.enumType).Distinct();
                List<PageSizeValue> PaperListOccurringMultipleTimes = new List<PageSizeValue>();
                foreach(var psz in ApplicableMSOPaperSizes)
                {
                    List<FListElement<PageSizeValue>> matchingPaperSize = predefinedPageSizes.FindAll(x => x.enumType == psz);
                    if(matchingPaperSize.Count > 1)
                    {
                        PaperListOccurringMultipleTimes.Add(psz);
                    }
                }
                foreach(var psz in PaperListOccurringMultipleTimes)
                {
                    List<FListElement<PageSizeValue>> matchingPaperSize = predefinedPageSizes.FindAll(x => x.enumType == psz);
                    for(int i = 1; i < matchingPaperSize.Count; i++)
                    {
                        // Starting at index 1 keeps the first occurrence of each size.
                        predefinedPageSizes.Remove(matchingPaperSize[i]);
                    }
                }
                //Order the Printer Capability list in order to match the Candidate list order
                predefinedPageSizes.Sort(delegate (FListElement<PageSizeValue> x, FListElement<PageSizeValue> y)
                {
                    for(int i = 0; i < msoContainer.MediaSizes.Count; i++)
                    {
                        if(msoContainer.MediaSizes[i].Value == x.enumType)
                        {
                            return msoContainer.MediaSizes[i].Value == y.enumType ? 0 : -1;
                        }
                        else if(msoContainer.MediaSizes[i].Value == y.enumType)
                        {
                            return 1;
                        }
                    }
                    return 0;
                });
            }

            // Computed before the list is built because the selection fallback below searches for
            // this key.
            GetDefaultPageSize(out _PageSizeAllDefault);

            // A new collection is created on each initialization. Predefined entries go in first
            // and custom entries are appended after them.
            PageSizeList = new ObservableCollection<SinglePageSizeViewModel>();

            AddToPageSizeAllList(predefinedPageSizes);
            SinglePageSizeViewModel selectedCustomSize = null;
            AddToPageSizeAllList(customPaperList, out selectedCustomSize);

            // Precedence runs as follows. A custom entry flagged isSelected is chosen only when
            // the ticket's option is CustomMediaSize. Otherwise the predefined entry whose
            // enumType equals the ticket option is chosen, and failing that the default. When
            // several custom entries are flagged, the last one in the list wins.
            if(selectedCustomSize != null && pageSize?.enumType == PageSizeViewModel.PageSizeValue.CustomMediaSize)
            {
                _PageSize = selectedCustomSize;
            }
            else if(pageSize != null)
            {
                _PageSize = PageSizeList.FirstOrDefault(x => x.enumType == pageSize.enumType.ToString());
            }

            if(_PageSize == null)
            {
                _PageSize = PageSizeList.FirstOrDefault(x => x.enumType == _PageSizeAllDefault);
            }
            bool hideOtherTabs = false;
            string propKey = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
            // If the queue property bag or the key is missing, hideOtherTabs stays false and the
            // summary row is added.
            helperContainer?.QueuePropertyBag?.GetBool(propKey, out hideOtherTabs);
            if(!hideOtherTabs)
            {
                ViewModelContainer vmc = viewModelContainer;
                SummaryTreeViewModel summaryVM = vmc.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                summaryVM.AddToSummaryTree(Resources.PageSize, PageSize.displayName, Resources.Basic);
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// The PrintSize view model is looked up only if it is registered. A missing or unavailable
        /// one switches this feature to the simple layout before the base finalization runs.
        /// </summary>
        public override ErrStatus FinalInitialization()
        {
            PrintSizeViewModel printSizeVM = null;
            if (viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.PrintSize))
            {
                printSizeVM = viewModelContainer.GetFeatureViewModel(FeatureType.PrintSize) as PrintSizeViewModel;
            }
            if (printSizeVM == null || !printSizeVM.IsAvailable)
            {
                IsSimplePageSize = true;
                IsAdvancedPageSize = false;
            }
            return base.FinalInitialization();
        }

        /// <summary>
        /// Adds the PageSizes obtained from PC to the list on UI
        /// </summary>
        /// <param name="predefinedPageSizes">PageSizes derived from PC</param>
        protected void AddToPageSizeAllList(List<FListElement<PageSizeValue>> predefinedPageSizes)
        {
            for(int i = 0; i < predefinedPageSizes.Count; i++)
            {
                // CustomMediaSize is skipped because custom entries come only from the JSON list.
                if(predefinedPageSizes[i].enumType != PageSizeValue.CustomMediaSize)
                {
                    string bidiStyle = predefinedPageSizes[i].enumType.ToString();
                    // Without an MSO entry for this size the description stays null.
                    string description = msoContainer?.MediaSizes?.FirstOrDefault(x => x.Value == predefinedPageSizes[i].enumType)?.Description;
                    string displayName = msoContainer?.MediaSizes?.FirstOrDefault(x => x.Value == predefinedPageSizes[i].enumType)?.DisplayName;
                    if(displayName == null)
                    {
                        displayName = ResourceHelper.GetStringFromResource(predefinedPageSizes[i].enumType.ToString());
                    }
                    LengthNumber widthValue = new LengthNumber();
                    LengthNumber heightValue = new LengthNumber();
                    PSFeature featureMediaSize = kxPTPCHelper.GetFeatureFromPrintCapabilities(vmPTPCFeatureName[0, 0], vmPTPCFeatureName[0, 1]);
                    PSOption optionMediaSize = featureMediaSize.GetOption(predefinedPageSizes[i].enumType.ToString(), GetUri(predefinedPageSizes[i].enumType));
                    PSScoredProperty scoredPropWidth = optionMediaSize.GetScoredProperty("MediaSizeWidth", UriString.psk);
                    PSScoredProperty scoredPropHeight = optionMediaSize.GetScoredProperty("MediaSizeHeight", UriString.psk);
                    // The MSO dimension takes precedence over the scored property. When neither
                    // exists, Convert.ToInt32 of null gives 0.
                    widthValue.Microns = Convert.ToInt32(msoContainer?.MediaSizes?.FirstOrDefault(x => x.Value == predefinedPageSizes[i].enumType)?.PaperSize.Width.Microns ?? Convert.ToInt32(scoredPropWidth?.Value));
                    heightValue.Microns = Convert.ToInt32(msoContainer?.MediaSizes?.FirstOrDefault(x => x.Value == predefinedPageSizes[i].enumType)?.PaperSize.Height.Microns ?? Convert.ToInt32(scoredPropHeight?.Value));
                    if(GlobalSettings.Units == GlobalSettings.UnitOfMeasure.MM)
                    {
                        widthValue.MM = Math.Round(widthValue.MM, 1);
                        heightValue.MM = Math.Round(heightValue.MM, 1);
                    }
                    else if(GlobalSettings.Units == GlobalSettings.UnitOfMeasure.Inch)
                    {
                        widthValue.Inches = Math.Round(widthValue.Inches, 2);
                        heightValue.Inches = Math.Round(heightValue.Inches, 2);
                    }
                    // Only the maxima are applied here, and sizes below the minimum are kept. With
                    // a maximum width of 297,000 microns, a 420,000-micron option is shown as
                    // 297,000.
                    if(widthValue > _MediaSizeWidthMaxValue)
                    {
                        widthValue = _MediaSizeWidthMaxValue;
                    }
                    if(heightValue > _MediaSizeHeightMaxValue)
                    {
                        heightValue = _MediaSizeHeightMaxValue;
                    }
                    // false marks the entry as predefined. The entry also receives
                    // AddNewCustomPageSize and SinglePageSizeChanged as delegates.
                    SinglePageSizeViewModel newPageSize = new SinglePageSizeViewModel(
                         bidiStyle,
                         description,
                         displayName,
                         widthValue,
                         heightValue,
                         _MediaSizeWidthMinValue,
                         _MediaSizeWidthMaxValue,
                         _MediaSizeHeightMinValue,
                         _MediaSizeHeightMaxValue,
                         GlobalSettings.Units,
                         false,
                         AddNewCustomPageSize,
                         SinglePageSizeChanged);
                    PageSizeList.Add(newPageSize);
                }
            }
        }

        /// <summary>
        /// Adds custom PageSizes fetched from JSON to the list on UI
        /// </summary>
        /// <param name="customPaperList">Custom PageSizes fetched from JSON</param>
        /// <param name="selectedCustomSize">Custom size selected from the list obtained from JSON</param>
        protected void AddToPageSizeAllList(List<CustomPaperElementSerializable> customPaperList, out SinglePageSizeViewModel selectedCustomSize)
        {
            selectedCustomSize = null;
            if(customPaperList?.Count > 0)
            {
                for(int i = 0; i < customPaperList.Count; i++)
                {
                    string bidiStyle = customPaperList[i].name;
                    string displayName = customPaperList[i].name;
                    LengthNumber widthValue = new LengthNumber();
                    LengthNumber heightValue = new LengthNumber();
                    widthValue.Microns = customPaperList[i].width;
                    heightValue.Microns = customPaperList[i].height;
                    SinglePageSizeViewModel newPageSize = new SinglePageSizeViewModel(
                         bidiStyle,
                        null,
                        displayName,
                        widthValue,
                        heightValue,
                        _MediaSizeWidthMinValue,
                        _MediaSizeWidthMaxValue,
                        _MediaSizeHeightMinValue,
                        _MediaSizeHeightMaxValue,
                        GlobalSettings.Units,
                        true,
                        null,
                        SinglePageSizeChanged);
                    // Committed at once, as in RestoreState, so the loaded values form the entry's
                    // committed state before it enters the list.
                    newPageSize.CommitChange();
                    PageSizeList.Add(newPageSize);
                    if(customPaperList[i].isSelected)
                    {
                        selectedCustomSize = newPageSize;
                    }
                }
            }
        }

        /// <summary>
        /// Adds appropriate mediaFeatureUri corresponding to the PageSize
        /// </summary>
        /// <param name="value">PageSize for which MediaFeatureUri is required</param>
        /// <returns></returns>
        protected string GetUri(PageSizeValue value)
        {
            string mediaSizeUri = "";
            switch(value)
            {
                case PageSizeValue.NorthAmericaTabloid:
                    {
                        if(_IsInboxDriver)
                        {
                            mediaSizeUri = UriString.kxPrivate;
                        }
                        else
                        {
                            mediaSizeUri = UriString.psk;
                        }
                        break;
                    }
                case PageSizeValue.Oficio2:
                case PageSizeValue.PRC8K:
                case PageSizeValue.PRC16K:
                case PageSizeValue.Foolscap:
                case PageSizeValue.YOUNAGA3:
                case PageSizeValue.JapanYou2Envelope:
                case PageSizeValue.Stockform:
                case PageSizeValue.KAKUGATA2:
                case PageSizeValue.NAGAGATA3:
                case PageSizeValue.NAGAGATA4:
                case PageSizeValue.LedgerFull:
                    {
                        mediaSizeUri = UriString.kxPrivate;
                        break;
                    }
                default:
                    {
                        mediaSizeUri = UriString.psk;
                        break;
                    }
            }
            return mediaSizeUri;
        }

        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// enumType is a string, so this call resolves to the string overload of GetUri. A custom
        /// entry is always written as the CustomMediaSize option in the print schema keyword
        /// namespace. Its actual dimensions go into parameter inits, which are written only when
        /// the option write succeeds; otherwise the failing status is returned.
        /// </summary>
        public override ErrStatus WriteToPrintTicket()
        {
            ErrStatus result = ErrStatus.STATUS_NG;

            if(!_PageSize.bIsCustom)
            {
                result = SetPTPCFeatureOption(GetUri(_PageSize.enumType), _PageSize.enumType, featureFromCap, featureFromTicket);
            }
            else
            {
                result = SetPTPCFeatureOption(UriString.psk, PageSizeValue.CustomMediaSize.ToString(), featureFromCap, featureFromTicket);
            }
            if(result == ErrStatus.STATUS_OK)
            {
                result = WriteToPrintTicketAsParameterInit();
            }
            return result;
        }

        /// <summary>
        /// A predefined selection removes any custom width and height parameters from the ticket. A
        /// custom selection writes both dimensions in microns as integer parameters, removing the
        /// old parameter before adding the new one so only one of each remains. The encoded custom
        /// list is then written in every case, as an empty JSON array when there are no custom
        /// entries.
        /// </summary>
        protected ErrStatus WriteToPrintTicketAsParameterInit()
        {
            if(!_PageSize.bIsCustom)
            {
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcCustomMediaSizeWidthFeatureName, ptpcCustomMediaSizeWidthFeatureUri);
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcCustomMediaSizeHeightFeatureName, ptpcCustomMediaSizeHeightFeatureUri);
            }
            else
            {
                ptpcCustomMediaSizeWidthFeatureName = vmPTPCCustomMediaSizeWidthFeatureName[0, 0];
                ptpcCustomMediaSizeWidthFeatureUri = vmPTPCCustomMediaSizeWidthFeatureName[0, 1];
                PSParameterInit newCustomMediaSizeWithVal = kxPTPCHelper.CreateNewParameterInit(ptpcCustomMediaSizeWidthFeatureName, ptpcCustomMediaSizeWidthFeatureUri, ValueString.integerVal);
                newCustomMediaSizeWithVal.Value = _PageSize.Width.Microns.ToString();
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcCustomMediaSizeWidthFeatureName, ptpcCustomMediaSizeWidthFeatureUri);
                kxPTPCHelper.AddNewParameterInitToPrintTicket(newCustomMediaSizeWithVal);

                ptpcCustomMediaSizeHeightFeatureName = vmPTPCCustomMediaSizeHeightFeatureName[0, 0];
                ptpcCustomMediaSizeHeightFeatureUri = vmPTPCCustomMediaSizeHeightFeatureName[0, 1];
                newCustomMediaSizeWithVal = kxPTPCHelper.CreateNewParameterInit(ptpcCustomMediaSizeHeightFeatureName, ptpcCustomMediaSizeHeightFeatureUri, ValueString.integerVal);
                newCustomMediaSizeWithVal.Value = _PageSize.Height.Microns.ToString();
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcCustomMediaSizeHeightFeatureName, ptpcCustomMediaSizeHeightFeatureUri);
                kxPTPCHelper.AddNewParameterInitToPrintTicket(newCustomMediaSizeWithVal);
            }

            string customPaperListStr = GetCustomPaperListPrintTicket();
            if(customPaperListStr != null)
            {
                ptpcCustomPaperListFeatureName = vmPTPCCustomPaperListFeatureName[0, 0];
                ptpcCustomPaperListFeatureUri = vmPTPCCustomPaperListFeatureName[0, 1];
                PSParameterInit newCustomPaperList = kxPTPCHelper.CreateNewParameterInit(ptpcCustomPaperListFeatureName, ptpcCustomPaperListFeatureUri, ValueString.stringVal);
                newCustomPaperList.Value = customPaperListStr;
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcCustomPaperListFeatureName, ptpcCustomPaperListFeatureUri);
                kxPTPCHelper.AddNewParameterInitToPrintTicket(newCustomPaperList);
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Takes the custom entries in list order and marks the selected one with isSelected. Names
        /// are Base64-encoded, matching the decoding in initialization, and the result is
        /// serialized as a JSON array.
        /// </summary>
        public string GetCustomPaperListPrintTicket()
        {
            List<CustomPaperElementSerializable> customPaperListSerializable = new List<CustomPaperElementSerializable>(
                PageSizeList.Where(x => x.bIsCustom)
                .Select(x => new CustomPaperElementSerializable() { name = x.displayName, width = x.width, height = x.height, isSelected = x == _PageSize }));

            foreach(var customPaperItem in customPaperListSerializable)
            {
                string encodedName = null;
                StringEncoding.ConvertStringBytesToBase64(customPaperItem.name, out encodedName);
                customPaperItem.name = encodedName;
            }

            using(MemoryStream ms = new MemoryStream())
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(List<CustomPaperElementSerializable>));
                serializer.WriteObject(ms, customPaperListSerializable);
                // WriteObject leaves the stream at its end, so it is rewound before reading the
                // text back.
                ms.Seek(0, SeekOrigin.Begin);
                using(StreamReader streamReader = new StreamReader(ms))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// String form of the PageSizeValue overload, used when the size is known only by its
        /// enumType string. The case labels must match the enum names exactly.
        /// </summary>
        protected string GetUri(ValueKey value)
        {
            string mediaSizeUri = "";
            switch(value)
            {
                case "Oficio2":
                case "PRC8K":
                case "PRC16K":
                case "Foolscap":
                case "YOUNAGA3":
                case "JapanYou2Envelope":
                case "Stockform":
                case "KAKUGATA2":
                case "NAGAGATA3":
                case "NAGAGATA4":
                case "LedgerFull":
                    {
                        mediaSizeUri = UriString.kxPrivate;
                        break;
                    }
                case "NorthAmericaTabloid":
                    {
                        if(_IsInboxDriver)
                        {
                            mediaSizeUri = UriString.kxPrivate;
                        }
                        else
                        {
                            mediaSizeUri = UriString.psk;
                        }
                        break;
                    }
                default:
                    {
                        mediaSizeUri = UriString.psk;
                        break;
                    }
            }
            return mediaSizeUri;
        }

        /// <summary>
        /// Snapshots every entry with its dimensions in microns and finds the selected one by
        /// enumType. If no element matches, null is passed on as the selection.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage stateStorage)
        {
            List<PageSizeElement> pageSizeAllList = new List<PageSizeElement>(PageSizeList.Select(x => new PageSizeElement
            {
                enumType = x.enumType,
                displayName = x.displayName,
                bIsCustom = x.bIsCustom,
                width = x.Width.Microns,
                height = x.Height.Microns
            }));
            PageSizeElement pageSize = pageSizeAllList.FirstOrDefault(x => x.enumType == this._PageSize.enumType);

            return HandleSaveStateFeatureTypeInclList(pageSize, pageSizeAllList, PageSizeAllProperty, PageSizeAllListProperty, stateStorage);
        }

        public override ErrStatus RestoreState(VMCPropertyStorage stateStorage, RestoreStateTypeEnum type)
        {
            // The default element carries only its key, because restoring matches elements by
            // enumType.
            PageSizeElement defaultPageSize = new PageSizeElement() { enumType = _PageSizeAllDefault };

            PageSizeElement pageSizeElementTmp = null;
            // When nothing is selected, pageSizeElementTmp stays null when it is handed to the
            // restore helper.
            if(_PageSize != null)
            {
                PageSizeElement pageSizeElementTmp1 = new PageSizeElement()
                {
                    enumType = _PageSize?.enumType,
                    displayName = _PageSize?.displayName,
                    bIsCustom = _PageSize?.bIsCustom ?? false,
                    width = _PageSize?.Width.Microns ?? 0,
                    height = _PageSize?.Height.Microns ?? 0
                };
                pageSizeElementTmp = pageSizeElementTmp1;
            }

            ObservableCollectionEx<PageSizeElement> pageSizeAllList = new ObservableCollectionEx<PageSizeElement>();

            // After this call, pageSizeAllList and pageSizeElementTmp are read as the restored
            // list and the restored selection.
            HandleRestoreStateFeatureTypeInclList(ref pageSizeElementTmp,
                                                  defaultPageSize,
                                                  ref pageSizeAllList,
                                                  PageSizeAllProperty,
                                                  PageSizeAllListProperty,
                                                  FVMValue.PageSize,
                                                  type,
                                                  stateStorage);
            // Existing predefined entries are kept as they are, and every custom entry is rebuilt
            // from the restored list. Custom entries that are not in the restored list are
            // therefore dropped.
            List<SinglePageSizeViewModel> updatedList = new List<SinglePageSizeViewModel>(PageSizeList.Where(x => !x.bIsCustom));
            foreach(PageSizeElement uploadedPageSize in pageSizeAllList.Where(x => x.bIsCustom))
            {
                string enumType = uploadedPageSize.enumType;
                string displayName = uploadedPageSize.displayName;
                LengthNumber width = new LengthNumber() { Microns = uploadedPageSize.width };
                LengthNumber height = new LengthNumber() { Microns = uploadedPageSize.height };
                SinglePageSizeViewModel newPagesize = new SinglePageSizeViewModel(
                    enumType,
                    null,
                    displayName,
                    width,
                    height,
                    _MediaSizeWidthMinValue,
                    _MediaSizeWidthMaxValue,
                    _MediaSizeHeightMinValue,
                    _MediaSizeHeightMaxValue,
                    GlobalSettings.Units,
                    true,
                    null,
                    SinglePageSizeChanged);
                newPagesize.CommitChange();
                updatedList.Add(newPagesize);
            }

            // The selection falls back through three steps. For example, if the restored key is
            // Custom_02 and no rebuilt entry has it, the default key such as ISOA4 is tried, and
            // after that the first entry.
            var newPageSizeViewModel = updatedList?.FirstOrDefault(x => x.enumType == pageSizeElementTmp.enumType)
                                        ?? updatedList?.FirstOrDefault(x => x.enumType == _PageSizeAllDefault)
                                        ?? updatedList?.First();

            // The selection is applied through the PageSize setter after the collection has been
            // refilled, because the setter ignores values that are not in PageSizeList.
            PageSizeList.RepopulateObservableCollectionForSingleSelect<SinglePageSizeViewModel>(updatedList, () => PageSize = newPageSizeViewModel);

            UpdateSummaryTree();

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Only the en-US culture gets NorthAmericaLetter. Every other culture gets ISOA4, and the
        /// status is always OK.
        /// </summary>
        protected virtual ErrStatus GetDefaultPageSize(out string defaultPageSize)
        {
            if(GlobalSettings.CultureName == "en-US")
            {
                defaultPageSize = PageSizeValue.NorthAmericaLetter.ToString();
            }
            else
            {
                defaultPageSize = PageSizeValue.ISOA4.ToString();
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Any default other than ISOA4, including one set through ChangeDefaultSetting, starts the
        /// new size at the Letter dimensions.
        /// </summary>
        protected virtual void AddNewCustomPageSize()
        {
            LengthNumber width = new LengthNumber();
            LengthNumber height = new LengthNumber();

            // NorthAmericaLetter : 8.5 * 11
            // ISOA4 : 210 mm * 297 mm
            if(_PageSizeAllDefault == PageSizeValue.ISOA4.ToString())
            {
                width.Microns = 210000;
                height.Microns = 297000;
            }
            else
            {
                width.Microns = 215900;
                height.Microns = 279400;
            }

            AddNewCustomPageSize(width, height);
        }

        /// <summary>
        /// The entry is added before it is selected because the setter requires list membership.
        /// The command refresh and the CanEditWidthHeight notification follow because the custom
        /// count has just changed.
        /// </summary>
        protected virtual void AddNewCustomPageSize(LengthNumber width, LengthNumber height)
        {
            if(CreateNewCustomPageSize(width, height, out var newPageSize) == ErrStatus.STATUS_OK)
            {
                PageSizeList.Add(newPageSize);
                _NewPageSizeCommand?.RaiseCanExecuteChanged();
                NotifyPropertyChange("CanEditWidthHeight");
                PageSize = newPageSize;
            }
        }

        /// <summary>
        /// Creates the entry but does not add it, leaving that to the caller. Returns
        /// STATUS_INVALID and null when MAX_CUSTOM_PAPERS custom entries already exist.
        /// </summary>
        protected virtual ErrStatus CreateNewCustomPageSize(LengthNumber width, LengthNumber height, out SinglePageSizeViewModel pageSize)
        {
            ErrStatus status = ErrStatus.STATUS_INVALID;
            pageSize = null;

            if(this.CustomPageSizeCount < MAX_CUSTOM_PAPERS)
            {
                string displayName = null;

                // Finding the smallest available number for displayName
                int i = 1;
                // Picks the smallest number whose display name no entry uses, predefined ones
                // included. For example, with the first and third custom names taken, the loop
                // stops at 2 and yields Resources.Custom_ followed by 02. Numbers 1 to 9 are
                // zero-padded and 10 is not.
                for(; i <= MAX_CUSTOM_PAPERS; i++)
                {
                    if(i < MAX_CUSTOM_PAPERS)
                    {
                        displayName = Resources.Custom_ + "0" + i.ToString();
                    }
                    else
                    {
                        displayName = Resources.Custom_ + i.ToString();
                    }
                    if(PageSizeList.FirstOrDefault(x => x.displayName == displayName) == null)
                    {
                        break;
                    }
                }

                // The bidi style always uses the literal prefix and a two-digit number, whatever
                // text the Custom_ resource holds.
                string bidiStyle = "Custom_" + i.ToString("00");
                string description = null;

                pageSize = new SinglePageSizeViewModel(
                    bidiStyle,
                    description,
                    displayName,
                    width,
                    height,
                    _MediaSizeWidthMinValue,
                    _MediaSizeWidthMaxValue,
                    _MediaSizeHeightMinValue,
                    _MediaSizeHeightMaxValue,
                    GlobalSettings.Units,
                    true,
                    null,
                    SinglePageSizeChanged);

                status = ErrStatus.STATUS_OK;
            }

            return status;
        }

        protected virtual ErrStatus RemoveSelectedCustomPageSize()
        {
            return RemoveCustomPageSize(_PageSize);
        }

        /// <summary>
        /// Only custom entries that are present in PageSizeList are removed; anything else returns
        /// STATUS_INVALID.
        /// </summary>
        protected virtual ErrStatus RemoveCustomPageSize(SinglePageSizeViewModel pageSize)
        {
            ErrStatus status = ErrStatus.STATUS_INVALID;

            if(pageSize?.bIsCustom == true && PageSizeList.Contains(pageSize))
            {
                // Update currently selected PageSize if pageSize to remove is selected
                SinglePageSizeViewModel newPageSize = _PageSize;
                if(_PageSize == pageSize)
                {
                    // When the removed entry is selected, the entry just before it is chosen if
                    // that one is custom. For example, in [Letter, A4, Custom_01, Custom_02],
                    // removing Custom_02 selects Custom_01. Removing Custom_01 falls through to
                    // the first other custom entry, Custom_02, then to the default, then to the
                    // first other entry.
                    int index = PageSizeList.IndexOf(pageSize) - 1;
                    if(index >= 0 && index < PageSizeList.Count - 1 && PageSizeList[index] != pageSize && PageSizeList[index].bIsCustom)
                    {
                        newPageSize = PageSizeList[index];
                    }
                    else
                    {
                        newPageSize = PageSizeList.FirstOrDefault(x => x.bIsCustom && x != pageSize) ??
                                (PageSizeList.FirstOrDefault(x => x.enumType == _PageSizeAllDefault && x != pageSize) ??
                                PageSizeList.First(x => x != pageSize));
                    }
                }

                // The selection moves before the removal, so the setter still finds the new entry
                // in the list and _PageSize never refers to an entry that has been removed.
                PageSize = newPageSize;

                PageSizeList.Remove(pageSize);
                _NewPageSizeCommand?.RaiseCanExecuteChanged();
                NotifyPropertyChange("CanEditWidthHeight");
                status = ErrStatus.STATUS_OK;
            }

            return status;
        }

        /// <summary>
        /// Commits every entry with pending edits, not only the selected one, and then has the
        /// PrintSize view model update itself against the committed sizes.
        /// </summary>
        protected virtual ErrStatus CommitChange()
        {
            foreach(var ps in PageSizeList)
            {
                if(ps.IsPendingCommit)
                {
                    ps.CommitChange();
                }
            }

            (viewModelContainer.GetFeatureViewModel(FeatureType.PrintSize) as PrintSizeViewModel)?.UpdatePrintSize();

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Called by entries when they change. It marks the feature as modified and refreshes the
        /// Save command, whose CanExecute depends on the selected entry's pending state.
        /// </summary>
        protected virtual void SinglePageSizeChanged(bool isPendingCommit)
        {
            _IsModified = true;
            _SavePageSizeCommand?.RaiseCanExecuteChanged();
        }

        #endregion ViewModel interface implementation

        #region Properties
        [SnapShotMember]
        public SinglePageSizeViewModel PageSize
        {
            get
            {
                return _PageSize;
            }
            // Null, the current entry and entries that are not in PageSizeList are all ignored.
            // For an accepted value, the previous entry is kept so listeners receive the new and
            // old values, and property notifications, command refreshes and the summary row update
            // follow.
            set
            {
                if(value != null && value != _PageSize)
                {
                    if(PageSizeList?.Contains(value) == true)
                    {
                        SinglePageSizeViewModel oldPageSize = _PageSize;
                        IsModified = true;
                        _PageSize = value;

                        FeatureChangeNotificationSend(FeatureVMFeatureType, new object[] { FVMValue.PageSize, value, oldPageSize });

                        NotifyPropertyChange("PageSize");
                        NotifyPropertyChange("CanEditWidthHeight");
                        _DeletePageSizeCommand?.RaiseCanExecuteChanged();
                        _SavePageSizeCommand?.RaiseCanExecuteChanged();

                        UpdateSummaryTree();
                    }
                }
            }
        }

        /// <summary>
        /// Stays null until initialization succeeds. CustomPageSizeCount and the setter guard
        /// against that.
        /// </summary>
        [SnapShotMember]
        public ObservableCollection<SinglePageSizeViewModel> PageSizeList { get; set; } = null;

        /// <summary>
        /// Gives default(LengthNumber) when nothing is selected.
        /// </summary>
        internal LengthNumber MediaSizeWidth
        {
            get
            {
                return _PageSize?.Width ?? default(LengthNumber);
            }
        }

        public LengthNumber MediaSizeWidthMinValue
        {
            get
            {
                return _MediaSizeWidthMinValue;
            }
        }

        public LengthNumber MediaSizeWidthMaxValue
        {
            get
            {
                return _MediaSizeWidthMaxValue;
            }
        }

        public LengthNumber MediaSizeHeight
        {
            get
            {
                return _PageSize?.Height ?? default(LengthNumber);
            }
        }

        public LengthNumber MediaSizeHeightMinValue
        {
            get
            {
                return _MediaSizeHeightMinValue;
            }
        }

        public LengthNumber MediaSizeHeightMaxValue
        {
            get
            {
                return _MediaSizeHeightMaxValue;
            }
        }

        /// <summary>
        /// Editing is enabled when not in a client-server environment and either a new custom size
        /// could be added or the selection is already custom. Add, remove and selection changes
        /// raise its notification.
        /// </summary>
        public bool CanEditWidthHeight => !GlobalSettings.IsClientServerEnvironment && (_NewPageSizeCommand?.CanExecute(null) == true || _PageSize?.bIsCustom == true);

        /// <summary>
        /// Counts custom entries and gives 0 while the list is null.
        /// </summary>
        protected int CustomPageSizeCount => PageSizeList?.Count(x => x.bIsCustom) ?? 0;

        public bool IsSimplePageSize
        {
            get
            {
                return _IsSimplePageSize;
            }
            protected set
            {
                if (_IsSimplePageSize != value)
                {
                    _IsSimplePageSize = value;
                    NotifyPropertyChange("IsSimplePageSize");
                }
            }
        }

        public bool IsAdvancedPageSize
        {
            get
            {
                return _IsAdvancedPageSize;
            }
            protected set
            {
                if (_IsAdvancedPageSize != value)
                {
                    _IsAdvancedPageSize = value;
                    NotifyPropertyChange("IsAdvancedPageSize");
                }
            }
        }

        public ICommand NewPageSizeCommand => _NewPageSizeCommand;

        public ICommand SavePageSizeCommand => _SavePageSizeCommand;

        public ICommand DeletePageSizeCommand => _DeletePageSizeCommand;

        public ICommand CommitCommand => _CommitCommand;

        #endregion Properties

        #region  ValidateCommands

        /// <summary>
        /// A null result lets the action proceed. A ValidateOptions result carries a message and
        /// the user choices, each mapped to a follow-up check. ValidateChangePageSize uses the same
        /// handler as NewPageSizeValidateCommand.
        /// </summary>
        public Func<ValidateOptions> NewPageSizeValidateCommand => _NewPageSizeValidateCommand;

        public Func<ValidateOptions> SavePageSizeValidateCommand => _SavePageSizeValidateCommand;

        public Func<ValidateOptions> CommitValidateCommand => _CommitValidateCommand;

        public Func<ValidateOptions> ValidateChangePageSize => _NewPageSizeValidateCommand;

        /// <summary>
        /// When the selection is a new custom size with unsaved edits, the user is asked whether to
        /// save. Yes validates and commits only when validation passes, returning any error. No
        /// removes the new entry, and Cancel has no handler. Any other selection is validated
        /// directly and committed if valid.
        /// </summary>
        private ValidateOptions _NewPageSizeValidateCommand()
        {
            if(_PageSize?.bIsCustom == true && _PageSize?.IsPendingCommit == true && _PageSize?.IsNewPaperSize == true)
            {
                ValidateOptions result = new ValidateOptions(Resources.SavePageSizeSettings,
                new Dictionary<UserOptions, Func<ValidateOptions>>() {
                {
                    //.Yes
                    UserOptions.Yes , () =>
                    {
                        ValidateOptions returnOptions = CustomPageSizeValidate();
                        if(returnOptions == null)
                        {
                            _PageSize?.CommitChange();
                        }
                        return returnOptions;
                    }
                },
                {
                    //.No
                    UserOptions.No , () =>
                    {
                        RemoveSelectedCustomPageSize();
                        return null;
                    }
                },
                {
                    // .Cancel
                    UserOptions.Cancel, null
                }
                });
                return result;
            }
            else
            {
                ValidateOptions result = CustomPageSizeValidate();
                if(result == null)
                {
                    _PageSize?.CommitChange();
                }
                return result;
            }
        }

        private ValidateOptions _SavePageSizeValidateCommand()
        {
            return CustomPageSizeValidate();
        }

        /// <summary>
        /// Like the new-size check, but No keeps an existing custom entry and undoes its edits,
        /// removing only a new one. No Cancel choice is offered.
        /// </summary>
        private ValidateOptions _CommitValidateCommand()
        {
            if(_PageSize?.bIsCustom == true && _PageSize?.IsPendingCommit == true)
            {
                return new ValidateOptions(Resources.SavePageSizeSettings,
                new Dictionary<UserOptions, Func<ValidateOptions>>() {
                    {
                        // .Yes
                        UserOptions.Yes , () =>
                        {
                            ValidateOptions returnOptions = CustomPageSizeValidate();
                            if(returnOptions == null)
                            {
                                _PageSize?.CommitChange();
                            }
                            return returnOptions;
                        }
                    },
                    {
                        //.No
                        UserOptions.No , () =>
                        {
                            if(_PageSize?.IsNewPaperSize == true)
                            {
                                RemoveSelectedCustomPageSize();
                            }
                            else
                            {
                                _PageSize?.UndoChange();
                            }
                            return null;
                        }
                    }
                });
            }
            else
            {
                return CustomPageSizeValidate();
            }
        }

        /// <summary>
        /// CustomPageSizeValidate
        /// Validates custom width and height fields before printing.
        /// Same function is shared by different commands.
        /// </summary>
        /// <returns></returns>
        public ValidateOptions CustomPageSizeValidate()
        {
            if(_PageSize?.bIsCustom == true && _PageSize?.IsPendingCommit == true)
            {
                if(PageSizeList?.Count(x => x.displayName == _PageSize?.displayName) > 1)
                {
                    return new ValidateOptions(Resources.CustomPageSizeDuplicateErrorMessage, new Dictionary<UserOptions, Func<ValidateOptions>>() { { UserOptions.Ok, null } });
                }
            }
            if(_PageSize?.bIsCustom == true && _PageSize?.IsPendingCommit == true && string.IsNullOrWhiteSpace(_PageSize.displayName))
            {
                return new ValidateOptions(Resources.CustomPageSizeBlankErrorMessage, new Dictionary<UserOptions, Func<ValidateOptions>>() { { UserOptions.Ok, null } });
            }
            UpdateSummaryTree();
            return null;
        }


        #endregion

        #region ITabResetFeature implementation

        /// <summary>
        /// Nothing to prepare, so the method always reports OK.
        /// </summary>
        public virtual ErrStatus InitializeDefaults()
        {
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Selects the entry for the current default key and leaves the selection alone when no
        /// entry matches. The summary row is refreshed even when the default was already selected,
        /// a case in which the setter does nothing.
        /// </summary>
        public virtual ErrStatus RestoreDefault()
        {
            SinglePageSizeViewModel newPageSize = PageSizeList.FirstOrDefault(x => (x.enumType == this._PageSizeAllDefault));
            if(newPageSize != null)
            {
                PageSize = newPageSize;
                UpdateSummaryTree();
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Only the key is taken from storage. Later fallbacks, RestoreDefault and the starting
        /// size of new custom entries all use it, and a missing stored element leaves the key
        /// unchanged.
        /// </summary>
        public virtual ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            PageSizeElement pageSizeElement = propertyStorage.RestorePropertyFeatureType(PageSizeAllProperty) as PageSizeElement;
            if(pageSizeElement != null)
            {
                _PageSizeAllDefault = pageSizeElement.GetUniquePropertyValue();
            }
            return ErrStatus.STATUS_OK;
        }

        #endregion

        #region DefaultSerializable and DefaultSettingInfo

        /// <summary>
        /// Serializable snapshot of one entry with its dimensions in microns. Identity for list
        /// lookups is enumType alone, through IsSame and GetUniquePropertyValue, while Equals
        /// compares all five values.
        /// </summary>
        [DataContract]
        public class PageSizeElement : IOListElement, INotifyPropertyChanged
        {
            [DataMember] public string enumType { get; set; }
            [DataMember]
            protected string _displayName = null;
            [DataMember] public string displayName
            {
                get
                {
                    return _displayName;
                }

                set
                {
                    if(_displayName != value)
                    {
                        _displayName = value;
                        NotifyPropertyChanged(displayNameProperty);
                    }
                }
            }


            [DataMember] public int width { get; set; }
            [DataMember] public int height { get; set; }
            [DataMember] public bool bIsCustom { get; set; }
            [DataMember]
            protected string displayNameProperty = "displayName";

            public override bool Equals(object obj)
            {
                PageSizeViewModel.PageSizeElement item = obj as PageSizeViewModel.PageSizeElement;
                if(item != null &&
                    item.enumType == enumType && item.displayName == displayName && item.width == width && item.height == height && item.bIsCustom == bIsCustom)
                {
                    return true;
                }
                return false;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Plain string equality, so the match is case-sensitive and ordinal.
            /// </summary>
            public bool IsSame(string uniqueValue)
            {
                if(this.enumType == uniqueValue)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Delegates to the other element's IsSame with this key, so that element's matching
            /// rule applies. A null element gives false.
            /// </summary>
            public bool IsSame(IOListElement element)
            {
                if(element != null && element.IsSame(this.enumType))
                {
                    return true;
                }
                return false;
            }

            public string GetUniquePropertyValue()
            {
                return this.enumType;
            }

            protected void NotifyPropertyChanged(string property)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Reports the default key as a resource-match profile item.
        /// </summary>
        public virtual ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            profileDetailList.AddBasicSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.PageSize, ProfileDetailType.ResourceMatch, _PageSizeAllDefault);

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Reads the stored list and stored default key, then picks the display name to report. It
        /// first uses the current entry with that key, then a stored custom entry whose width and
        /// height fall within the current limits inclusive, and finally the current entry for
        /// _PageSizeAllDefault. For example, a stored Custom_02 of 200,000 by 250,000 microns is
        /// reported by its stored name when it lies inside the limits.
        /// </summary>
        public virtual ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            string defaultPageSizeValue;
            ObservableCollectionEx<PageSizeElement> profileTrayList = new ObservableCollectionEx<PageSizeElement>();

            HandleRestoreStateFeatureTypeList(ref profileTrayList, PageSizeAllListProperty, propertyStorage);
            HandleGetDiffFromDefaultFeatureType(out defaultPageSizeValue, profileTrayList, PageSizeAllProperty, propertyStorage);

            List<PageSizeElement> pageSizeAllList = new List<PageSizeElement>(PageSizeList.Select(x => new PageSizeElement
            {
                enumType = x.enumType,
                displayName = x.displayName,
                bIsCustom = x.bIsCustom,
                width = x.Width.Microns,
                height = x.Height.Microns
            }));

            PageSizeElement pageSizeElement = OListUtil.GetElementFromList(pageSizeAllList, defaultPageSizeValue) as PageSizeElement;
            PageSizeElement profilePageSizeElement = OListUtil.GetElementFromList(profileTrayList, defaultPageSizeValue) as PageSizeElement;
            PageSizeElement currentPageSizeElement = OListUtil.GetElementFromList(pageSizeAllList, _PageSizeAllDefault) as PageSizeElement;
            if(pageSizeElement != null)
            {
                profileDetailList.AddBasicSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.PageSize, ProfileDetailType.String, pageSizeElement.displayName);
            }
            else if(profilePageSizeElement != null && profilePageSizeElement.bIsCustom && profilePageSizeElement.width >= _MediaSizeWidthMinValue.Microns
                && profilePageSizeElement.width <= _MediaSizeWidthMaxValue.Microns && profilePageSizeElement.height >= _MediaSizeHeightMinValue.Microns
                && profilePageSizeElement.height <= _MediaSizeHeightMaxValue.Microns)
            {
                profileDetailList.AddBasicSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.PageSize, ProfileDetailType.String, profilePageSizeElement.displayName);
            }
            else
            {
                profileDetailList.AddBasicSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.PageSize, ProfileDetailType.String, currentPageSizeElement.displayName);
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// This feature has no import handling of its own.
        /// </summary>
        public virtual ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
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

        /// <summary>
        /// Reset is possible when the stored default's key differs from the selected entry's key,
        /// compared case-insensitively under the current culture.
        /// </summary>
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            string defaultPageSizeValue = "";
            ObservableCollectionEx<PageSizeElement> profileTrayList = new ObservableCollectionEx<PageSizeElement>();

            HandleRestoreStateFeatureTypeList(ref profileTrayList, PageSizeAllListProperty, baseStorage);
            HandleGetDiffFromDefaultFeatureType(out defaultPageSizeValue, profileTrayList, PageSizeAllProperty, baseStorage);

            PageSizeElement pageSizeElement = OListUtil.GetElementFromList(profileTrayList, defaultPageSizeValue) as PageSizeElement;
            if (String.Compare(pageSizeElement.enumType, PageSize.enumType, StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                return true;
            }
            return false;
        }

        #region Helper Function

        /// <summary>
        /// Sets the page size row to the selected entry's display name and the row labelled by
        /// Resources.NameWithColon to Resources.Off.
        /// </summary>
        private void UpdateSummaryTree()
        {
            ViewModelContainer vmc = viewModelContainer;
            SummaryTreeViewModel summaryVM = vmc.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
            summaryVM.EditItemInSummaryTree(Resources.PageSize, _PageSize.displayName);
            summaryVM.EditItemInSummaryTree(Resources.NameWithColon, Resources.Off);
        }

        #endregion
    }

}
