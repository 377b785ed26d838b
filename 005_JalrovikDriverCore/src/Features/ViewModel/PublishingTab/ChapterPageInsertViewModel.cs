/*
 * Exposes the private JobChapterPageInsert feature as an on/off choice plus a page list.
 * Initialization reads the feature, failing if it is absent, then the string parameter for the
 * pages, and adds the choice to the summary tree unless other tabs are hidden. The
 * ChapterPageInsert setter keeps that summary entry in step, the pages setter validates and
 * normalizes input, WriteToPrintTicket writes both, and SaveState/RestoreState persist them.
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
    /// Insert a chapter sheet printed on its front before the listed pages (JobChapterPageInsert)
    /// </summary>
    public class ChapterPageInsertViewModel : FeatureViewModelWithPTPCFeature
    {
        #region Enums
        /// <summary>
        /// Identifies the changed value in feature change notifications.
        /// </summary>
        public enum FVMValue
        {
            ChapterPageInsert,
            ChapterPageInsertPages
        }

        /// <summary>
        /// Option names written with the private namespace through ToString; ChapterPageInsertBool
        /// treats any value other than NoChapterPageInsert as on.
        /// </summary>
        public enum ChapterPageInsertValue
        {
            NoChapterPageInsert,
            PrintFront
        }
        #endregion

        #region Constants
        protected const string viewModelName = "ChapterPageInsertViewModel";
        protected const string ChapterPageInsertProperty = "ChapterPageInsert";
        protected const string ChapterPageInsertBoolProperty = "ChapterPageInsertBool";
        protected const string ChapterPageInsertPagesProperty = "ChapterPageInsertPages";

        // pages the print settings hold
        protected const int MaxPageCount = 100;
        #endregion

        #region Private Variables
        protected FListElement<ChapterPageInsertValue> _ChapterPageInsert = null;
        protected List<FListElement<ChapterPageInsertValue>> _ChapterPageInsertList = null;
        /// <summary>
        /// Normalized comma list of single pages, such as "1,2,3,5"; written to the ticket only
        /// when the insert is on.
        /// </summary>
        protected string _ChapterPageInsertPages = "";

        protected string[,] vmPTPCFeatureName = new string[,]
        {
            { "JobChapterPageInsert", UriString.kxPrivate }
        };
        protected string[,] vmPTPCPagesName = new string[,]
        {
            { "JobChapterPageInsertPageDescription", UriString.kxPrivate }
        };
        /// <summary>
        /// Name and namespace the pages parameter was found under, reused when writing it.
        /// </summary>
        protected string ptpcPagesName;
        protected string ptpcPagesUri;
        protected PSParameterDef paramPagesFromCap;
        protected PSParameterInit paramPagesFromTicket;

        /// <summary>
        /// All null: this view model subscribes to no other feature's changes.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1;
        protected static FeatureType[] featureTypeSubscriptionPriority2;
        protected static FeatureType[] featureTypeSubscriptionPriority3;
        protected static FeatureType[] featureTypeSubscriptionPriority4;
        protected static FeatureType[] featureTypeSubscriptionPriority5;
        #endregion

        #region Constructors
        public ChapterPageInsertViewModel(FeatureType featureType,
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
            if (GetPTPCFeatureProperties<ChapterPageInsertValue>(null, null, vmPTPCFeatureName,
                ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
                ref _ChapterPageInsert, out _ChapterPageInsertList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            int minLength = 0;
            int maxLength = 0;
            // The length bounds are read but not kept; the pages setter limits input by page count
            // instead.
            GetPTPCParameterInitString(null, vmPTPCPagesName, ref ptpcPagesName, ref ptpcPagesUri,
                ref paramPagesFromCap, ref paramPagesFromTicket, ref _ChapterPageInsertPages, ref minLength, ref maxLength);

            // The flag stays false when the container, the bag or the entry is missing, so the
            // summary entry is then added. The label reads _ChapterPageInsert, which must have
            // been set by the lookup above.
            bool isHideOtherTabs = false;
            helperContainer?.QueuePropertyBag?.GetBool(Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs), out isHideOtherTabs);
            if (!isHideOtherTabs)
            {
                SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                summaryTree?.AddToSummaryTree(Resources.ChapterPageInsertNoColon, ResourceHelper.GetStringFromResource(_ChapterPageInsert.enumType.ToString()), Resources.Publishing);
            }
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // Both options are private, so the URI is fixed. The pages are written only when
            // inserting is on, and STATUS_OK is returned whatever the writes report.
            SetPTPCFeatureOption(UriString.kxPrivate, ChapterPageInsert.enumType.ToString(), featureFromCap, featureFromTicket);
            if (ChapterPageInsertBool)
            {
                SetPTPCParameterString(ptpcPagesName, ptpcPagesUri, paramPagesFromTicket, _ChapterPageInsertPages);
            }
            return ErrStatus.STATUS_OK;
        }
        #endregion

        #region Public Properties
        public bool ChapterPageInsertBool
        {
            get
            {
                return (_ChapterPageInsert != null) && (_ChapterPageInsert.enumType != ChapterPageInsertValue.NoChapterPageInsert);
            }
            set
            {
                // On picks the first element that is not off, which with this enum is PrintFront;
                // off picks NoChapterPageInsert.
                ChapterPageInsert = value ? _ChapterPageInsertList.Find(x => x.enumType != ChapterPageInsertValue.NoChapterPageInsert)
                                   : _ChapterPageInsertList.Find(x => x.enumType == ChapterPageInsertValue.NoChapterPageInsert);
            }
        }

        public FListElement<ChapterPageInsertValue> ChapterPageInsert
        {
            get
            {
                return _ChapterPageInsert;
            }
            set
            {
                // No list property name is passed; ChapterPageInsertBool is named because it
                // derives from this value.
                HandleValue(ref _ChapterPageInsert, ref _ChapterPageInsertList, ChapterPageInsertProperty, null,
                            FVMValue.ChapterPageInsert, value, ChapterPageInsertBoolProperty);
                // The summary tree entry added at initialization is updated on every set, even
                // when the value stays the same.
                SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                summaryTree?.EditItemInSummaryTree(Resources.ChapterPageInsertNoColon, ResourceHelper.GetStringFromResource(_ChapterPageInsert.enumType.ToString()));
            }
        }

        public List<FListElement<ChapterPageInsertValue>> ChapterPageInsertList
        {
            get
            {
                return _ChapterPageInsertList;
            }
        }

        /// <summary>
        /// Pages to insert before ("1-5,6,7-9"); kept as the list of single pages. A range not in that format,
        /// with page 0 or with too many pages is not taken.
        /// </summary>
        public string ChapterPageInsertPages
        {
            get
            {
                return _ChapterPageInsertPages;
            }
            set
            {
                // Pages must lie in 1 to 65535 and number at most MaxPageCount; null is parsed as
                // an empty string. Rejected input keeps the old value and sends nothing.
                PageRangeParser parser = new PageRangeParser(value ?? "", 1, ushort.MaxValue, MaxPageCount);
                if (!parser.IsFormatValid || !parser.IsWithinMinMaxPageNumber || !parser.IsWithinMaxPageCount)
                {
                    return;
                }
                string oldValue = _ChapterPageInsertPages;
                // Stored as the sorted single pages, so "5,1-3" becomes "1,2,3,5"; the stored text
                // can differ from what was typed.
                _ChapterPageInsertPages = string.Join(",", parser.PageList.OrderBy(x => x));
                IsModified = true;
                NotifyPropertyChange(ChapterPageInsertPagesProperty);
                FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.ChapterPageInsertPages, _ChapterPageInsertPages, oldValue);
            }
        }
        #endregion

        #region ViewModelState Save/Restore
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            HandleSaveStateFeatureType(_ChapterPageInsert, _ChapterPageInsertList, ChapterPageInsertProperty, propertyStorage);
            HandleSaveProperty(_ChapterPageInsertPages, ChapterPageInsertPagesProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // Unlike the option, the pages are restored without the restore type or an FVMValue.
            HandleRestoreStateFeatureType(ref _ChapterPageInsert, _ChapterPageInsertList, ChapterPageInsertProperty, FVMValue.ChapterPageInsert, type, propertyStorage, ChapterPageInsertBoolProperty);
            HandleRestoreProperty(ref _ChapterPageInsertPages, ChapterPageInsertPagesProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
