/*
 * Carries the page-insert job setting between the print ticket, the settings UI and saved
 * view-model state: the insert option, the pages to insert before, and the media of the inserted
 * sheets. Initialization reads the option list and current option, then the pages and media
 * parameters, and adds a summary tree entry unless HideOtherTabs is set. It fills the list and
 * parameter entries that the PageInsertBool setter and WriteToPrintTicket use, so it has to run
 * first. The setters mark the view model modified and notify, the page list only after it passes
 * its checks. WriteToPrintTicket writes the pages and media only when inserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Features.ViewModel.PublishingTab
{
    /// <summary>
    /// Insert a sheet (blank or printed) before the listed pages (JobPageInsert)
    /// </summary>
    public class PageInsertViewModel : FeatureViewModelWithPTPCFeature
    {
        #region Enums
        /// <summary>
        /// Tags which value a change notification is about: PageInsert for the option chosen,
        /// PageInsertPages for the page list.
        /// </summary>
        public enum FVMValue
        {
            PageInsert,
            PageInsertPages
        }

        /// <summary>
        /// The enum name is written to the print ticket as the option name and looked up as the
        /// summary tree text, so renaming a member changes both; NoPageInsert is the one value
        /// PageInsertBool reads as off.
        /// </summary>
        public enum PageInsertValue
        {
            NoPageInsert,
            BlankPageInsert,
            PrintFront,
            PrintBack,
            PrintBoth
        }
        #endregion

        #region Constants
        protected const string viewModelName = "PageInsertViewModel";
        /// <summary>
        /// These names serve both as change-notification names and as the keys SaveState and
        /// RestoreState use, so changing one changes the key a saved state is read back under.
        /// </summary>
        protected const string PageInsertProperty = "PageInsert";
        protected const string PageInsertBoolProperty = "PageInsertBool";
        protected const string PageInsertPagesProperty = "PageInsertPages";
        protected const string PageInsertMediaProperty = "PageInsertMedia";

        // pages the print settings hold
        protected const int MaxPageCount = 50;
        #endregion

        #region Private Variables
        protected FListElement<PageInsertValue> _PageInsert = null;
        protected List<FListElement<PageInsertValue>> _PageInsertList = null;
        protected string _PageInsertPages = "";
        protected string _PageInsertMedia = "";

        /// <summary>
        /// Feature and parameter names in the print ticket, each row a name with its namespace URI;
        /// all three are read at initialization.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[,]
        {
            { "JobPageInsert", UriString.kxPrivate }
        };
        protected string[,] vmPTPCPagesName = new string[,]
        {
            { "JobPageInsertPageDescription", UriString.kxPrivate }
        };
        protected string[,] vmPTPCMediaName = new string[,]
        {
            { "JobPageInsertMedia", UriString.kxPrivate }
        };
        /// <summary>
        /// Pages parameter name, URI and capability and ticket entries as found at initialization;
        /// WriteToPrintTicket writes the pages back through them.
        /// </summary>
        protected string ptpcPagesName;
        protected string ptpcPagesUri;
        protected PSParameterDef paramPagesFromCap;
        protected PSParameterInit paramPagesFromTicket;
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
        public PageInsertViewModel(FeatureType featureType,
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
            // Without the feature option nothing else is read and the view model reports itself
            // not available.
            if (GetPTPCFeatureProperties<PageInsertValue>(null, null, vmPTPCFeatureName,
                ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
                ref _PageInsert, out _PageInsertList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Both parameter reads take these bounds by ref, and the values are not used
            // afterwards.
            int minLength = 0;
            int maxLength = 0;
            GetPTPCParameterInitString(null, vmPTPCPagesName, ref ptpcPagesName, ref ptpcPagesUri,
                ref paramPagesFromCap, ref paramPagesFromTicket, ref _PageInsertPages, ref minLength, ref maxLength);
            GetPTPCParameterInitString(null, vmPTPCMediaName, ref ptpcMediaName, ref ptpcMediaUri,
                ref paramMediaFromCap, ref paramMediaFromTicket, ref _PageInsertMedia, ref minLength, ref maxLength);

            bool isHideOtherTabs = false;
            // A missing helper or property bag leaves the flag false, so the summary tree entry is
            // then added.
            helperContainer?.QueuePropertyBag?.GetBool(Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs), out isHideOtherTabs);
            if (!isHideOtherTabs)
            {
                SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                summaryTree?.AddToSummaryTree(Resources.PageInsertNoColon, ResourceHelper.GetStringFromResource(_PageInsert.enumType.ToString()), Resources.Publishing);
            }
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // The option is always written; the pages and media parameters only when an insert
            // option is chosen, so with NoPageInsert they are not written. The write statuses are
            // not returned.
            SetPTPCFeatureOption(UriString.kxPrivate, PageInsert.enumType.ToString(), featureFromCap, featureFromTicket);
            if (PageInsertBool)
            {
                SetPTPCParameterString(ptpcPagesName, ptpcPagesUri, paramPagesFromTicket, _PageInsertPages);
                SetPTPCParameterString(ptpcMediaName, ptpcMediaUri, paramMediaFromTicket, _PageInsertMedia);
            }
            return ErrStatus.STATUS_OK;
        }
        #endregion

        #region Public Properties
        public bool PageInsertBool
        {
            get
            {
                return (_PageInsert != null) && (_PageInsert.enumType != PageInsertValue.NoPageInsert);
            }
            set
            {
                // Turning on picks the first option in list order other than NoPageInsert, e.g.
                // BlankPageInsert when it comes first; the list comes from initialization, which
                // must have run.
                PageInsert = value ? _PageInsertList.Find(x => x.enumType != PageInsertValue.NoPageInsert)
                                   : _PageInsertList.Find(x => x.enumType == PageInsertValue.NoPageInsert);
            }
        }

        public FListElement<PageInsertValue> PageInsert
        {
            get
            {
                return _PageInsert;
            }
            set
            {
                // PageInsertBoolProperty is passed along because the bool is derived from this
                // option; the summary tree entry is updated after the new value is stored.
                HandleValue(ref _PageInsert, ref _PageInsertList, PageInsertProperty, null,
                            FVMValue.PageInsert, value, PageInsertBoolProperty);
                SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                summaryTree?.EditItemInSummaryTree(Resources.PageInsertNoColon, ResourceHelper.GetStringFromResource(_PageInsert.enumType.ToString()));
            }
        }

        public List<FListElement<PageInsertValue>> PageInsertList
        {
            get
            {
                return _PageInsertList;
            }
        }

        /// <summary>
        /// Pages to insert before ("1-5,6,7-9"); kept as the list of single pages. A range not in that format,
        /// with page 0 or with too many pages is not taken.
        /// </summary>
        public string PageInsertPages
        {
            get
            {
                return _PageInsertPages;
            }
            set
            {
                // Pages must lie in 1..65535 and number at most MaxPageCount; null is parsed as
                // empty. Input failing any check is dropped without notice and the old value
                // stays.
                PageRangeParser parser = new PageRangeParser(value ?? "", 1, ushort.MaxValue, MaxPageCount);
                if (!parser.IsFormatValid || !parser.IsWithinMinMaxPageNumber || !parser.IsWithinMaxPageCount)
                {
                    return;
                }
                string oldValue = _PageInsertPages;
                // Example: "9,2-4" is stored as "2,3,4,9", pages sorted ascending. oldValue is
                // taken first so the change notification carries both values.
                _PageInsertPages = string.Join(",", parser.PageList.OrderBy(x => x));
                // IsModified is set even when the stored text comes out the same, as for "3,1"
                // after "1,3".
                IsModified = true;
                NotifyPropertyChange(PageInsertPagesProperty);
                FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.PageInsertPages, _PageInsertPages, oldValue);
            }
        }

        /// <summary>
        /// Media type or source of the inserted sheets
        /// </summary>
        public string PageInsertMedia
        {
            get
            {
                return _PageInsertMedia;
            }
            set
            {
                // IsModified is set whatever SetProperty finds, even for an unchanged value.
                IsModified = true;
                SetProperty(ref _PageInsertMedia, value, PageInsertMediaProperty);
            }
        }
        #endregion

        #region ViewModelState Save/Restore
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // The three values are stored under their property names; RestoreState must read the
            // same names.
            HandleSaveStateFeatureType(_PageInsert, _PageInsertList, PageInsertProperty, propertyStorage);
            HandleSaveProperty(_PageInsertPages, PageInsertPagesProperty, propertyStorage);
            HandleSaveProperty(_PageInsertMedia, PageInsertMediaProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            HandleRestoreStateFeatureType(ref _PageInsert, _PageInsertList, PageInsertProperty, FVMValue.PageInsert, type, propertyStorage, PageInsertBoolProperty);
            // Restored pages go into the field directly, not through the PageInsertPages setter,
            // so the parser's checks do not run on them.
            HandleRestoreProperty(ref _PageInsertPages, PageInsertPagesProperty, propertyStorage);
            HandleRestoreProperty(ref _PageInsertMedia, PageInsertMediaProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
