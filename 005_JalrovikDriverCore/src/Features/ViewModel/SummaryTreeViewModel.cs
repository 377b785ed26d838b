/*
 * Keeps a flat list of rows, each with a name, a detail and a tab group, for a print-settings
 * summary, and sorts those rows into a fixed display order. Callers add, edit, remove and query
 * rows by name. One trailing colon, ASCII or full-width, is trimmed from the name before it is
 * stored or compared, so "Duplex:" and "Duplex" address the same row. FinalInitialization runs
 * ReorderItemsInSummaryTree before the base step. The reorder methods rank tab groups and items by
 * their position in the order lists below. The print-ticket and state overrides do no work and
 * report success.
 */
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Jalrovik.Driver.Core.Features.ViewModel
{
    /// <summary>
    /// Event data that carries which tab changed, as a TabEnum value.
    /// </summary>
    public class TabChangeEventArgs : System.EventArgs
    {
        public TabEnum TabChanged { get; set; }
    }

    public class SummaryTreeViewModel : FeatureViewModel
    {
        protected const string viewModelName = "SummaryTreeViewModel";

        #region Feature type subscription priorities
        /// <summary>
        /// These arrays have no initializer here, so each stays null until some code assigns it.
        /// The constructor passes their current values to the base constructor.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1;
        protected static FeatureType[] featureTypeSubscriptionPriority2;
        protected static FeatureType[] featureTypeSubscriptionPriority3;
        protected static FeatureType[] featureTypeSubscriptionPriority4;
        protected static FeatureType[] featureTypeSubscriptionPriority5;
        #endregion

        /// <summary>
        /// Rank of each tab group, which is its index in this list. ReorderQPItemsInSummaryTree
        /// sorts on this rank; a group that is not listed gets IndexOf -1 and sorts ahead of every
        /// listed group.
        /// </summary>
        private ObservableCollection<String> SummaryTreeListOrder = new ObservableCollection<string>()
        {
            Properties.Resources.QuickPrint,
            Properties.Resources.Basic,
            Properties.Resources.Layout,
            Properties.Resources.Finishing,
            Properties.Resources.Imaging,
            Properties.Resources.Publishing,
            Properties.Resources.Job,
            Properties.Resources.Profile
        };

        /// <summary>
        /// Rank of item names inside Quick Print. The entries are colon-free so they match the
        /// trimmed ItemName values. A name that is not listed gets -1 and sorts first.
        /// </summary>
        private ObservableCollection<String> SummaryTreeListQPOrder = new ObservableCollection<string>()
        {
            Properties.Resources.OrientationNoColon,
            Properties.Resources.ColorFeature,
            Properties.Resources.CollateNoColon,
            Properties.Resources.DuplexNoColon,
            Properties.Resources.NUpNoColon,
            Properties.Resources.EcoPrint,
            Properties.Resources.StapleNoColon,
            Properties.Resources.PunchNoColon
        };

        /// <summary>
        /// Item order within the Basic group. Names such as Duplex or EcoPrint also appear in other
        /// groups' lists, because the same setting can be shown under several tabs.
        /// </summary>
        private ObservableCollection<String> SummaryTreeListBasicOrder = new ObservableCollection<string>()
        {
            Properties.Resources.PrintSizeNoColon,
            Properties.Resources.PageSize,
            Properties.Resources.SourceNoColon,
            Properties.Resources.MediaTypeNoColon,
            Properties.Resources.DestinationNoColon,
            Properties.Resources.CopiesNoColon,
            Properties.Resources.CarbonCopy,
            Properties.Resources.CollateNoColon,
            Properties.Resources.OrientationNoColon,
            Properties.Resources.DuplexNoColon,
            Properties.Resources.ColorFeature,
            Properties.Resources.EcoPrint
        };

        /// <summary>
        /// Item order within Layout. For example, rows named Poster, NUp and an unlisted name get
        /// indexes 2, 0 and -1, so they end up as unlisted, NUp, Poster.
        /// </summary>
        private ObservableCollection<String> SummaryTreeListLayoutOrder = new ObservableCollection<string>()
        {
            Properties.Resources.NUpNoColon,
            Properties.Resources.ScalingNoColon,
            Properties.Resources.PosterNoColon
        };

        private ObservableCollection<String> SummaryTreeListFinishingOrder = new ObservableCollection<string>()
        {
            Properties.Resources.SeparationNoColon,
            Properties.Resources.FoldLabelNoColon,
            Properties.Resources.PunchNoColon,
            Properties.Resources.FinishingEdgeNoColon,
            Properties.Resources.StapleNoColon
        };

        private ObservableCollection<String> SummaryTreeListImagingOrder = new ObservableCollection<string>()
        {
            Properties.Resources.TrappingNoColon,
            Properties.Resources.GlossMode,
            Properties.Resources.EcoPrint,
            Properties.Resources.KIRNoColon,
            Properties.Resources.ColorFeature,
            Properties.Resources.TwoColorMode,
            Properties.Resources.ColorReproductionNoColon,
            Properties.Resources.ColorAdjustmentNoColon,
            Properties.Resources.PrintTextAsBlack,
            Properties.Resources.PrintGraysWithBlackToner,
            Properties.Resources.PrintGraphicsAsBlack
        };

        private ObservableCollection<String> SummaryTreeListPublishingOrder = new ObservableCollection<string>()
        {
            Properties.Resources.CoverModeNoColon,
            Properties.Resources.TransparencyInterleavingNoColon,
            Properties.Resources.PageInsertNoColon,
            Properties.Resources.ChapterPageInsertNoColon
        };

        private ObservableCollection<String> SummaryTreeListJobOrder = new ObservableCollection<string>()
        {
            Properties.Resources.JobStorageLabel,
            Properties.Resources.JobNameNoColon
        };

        /// <summary>
        /// Default constructor
        /// </summary>
        public SummaryTreeViewModel() { }

        public SummaryTreeViewModel(FeatureType featureType, ConstraintManager constraintManager,
            ViewModelContainer viewModelContainer, Helpers.HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
                featureTypeSubscriptionPriority1,
                featureTypeSubscriptionPriority2,
                featureTypeSubscriptionPriority3,
                featureTypeSubscriptionPriority4,
                featureTypeSubscriptionPriority5)
        {
            // Starts with an empty list. Rows appear only through AddToSummaryTree.
            SummaryTreeItemList = new ObservableCollection<SummaryTreeElement>();
        }

        public override ErrStatus FinalInitialization()
        {
            // Sorts whatever rows were added during initialization before the base class finishes
            // its own final step.
            ReorderItemsInSummaryTree();
            return base.FinalInitialization();
        }

        /// <summary>
        /// Appends a row without checking for duplicates. Calling it twice with the same name and
        /// group gives two rows. The new row is always placed at the end, and only a later reorder
        /// moves it into place.
        /// </summary>
        public void AddToSummaryTree(string name, string detail, string tabgroup)
        {
            SummaryTreeElement newElement = new SummaryTreeElement();

            // Strips exactly one trailing ASCII or full-width colon. "Copies:" becomes "Copies",
            // "A::" becomes "A:", and an empty name stays empty. A null name throws
            // NullReferenceException here.
            if (name.EndsWith(":") || name.EndsWith("："))
            {
                newElement.ItemName = name.Remove(name.Length - 1);
            }
            else
            {
                newElement.ItemName = name;
            }

            newElement.ItemDetail = detail;
            newElement.TabGroup = tabgroup;
            SummaryTreeItemList.Add(newElement);
        }

        /// <summary>
        /// Sets the detail of every row whose trimmed name matches, in all tab groups. A setting
        /// shown under both Quick Print and Basic is therefore updated in both places at once. If
        /// no row matches, nothing changes.
        /// </summary>
        public void EditItemInSummaryTree(string name, string detail)
        {
            string modName;
            if (name.EndsWith(":") || name.EndsWith("："))
            {
                modName = name.Remove(name.Length - 1);
            }
            else
            {
                modName = name;
            }

            var newElement =
            from x in SummaryTreeItemList
            where x.ItemName.Equals(modName)
            select x;

            // Copies the matches into a new collection, so the loop runs over a fixed snapshot.
            // The null check below is always true because the collection was just constructed.
            ObservableCollection<SummaryTreeElement> targetElement = new ObservableCollection<SummaryTreeElement>(newElement);

            if (targetElement != null)
            {
                for (int i = 0; i < targetElement.Count(); i++)
                {
                    // The ItemDetail setter raises PropertyChanged only when the value actually
                    // differs, so assigning the same detail notifies nothing.
                    targetElement[i].ItemDetail = detail;
                }
            }
        }

        /// <summary>
        /// Removes every row that matches both the trimmed name and the tab group, including
        /// duplicates. Rows with the same name in other groups are kept.
        /// </summary>
        public void RemoveItemInSummaryTree(string name, string tabgroup)
        {
            string modName;
            if (name.EndsWith(":") || name.EndsWith("："))
            {
                modName = name.Remove(name.Length - 1);
            }
            else
            {
                modName = name;
            }

            var removeElement =
            from x in SummaryTreeItemList
            where x.TabGroup.Equals(tabgroup)
            where x.ItemName.Equals(modName)
            select x;

            // Copies the matches before removing them. Removing while enumerating the deferred
            // query over SummaryTreeItemList itself would modify the collection during
            // enumeration, and that throws InvalidOperationException.
            ObservableCollection<SummaryTreeElement> targetRemoveElement = new ObservableCollection<SummaryTreeElement>(removeElement);

            foreach (SummaryTreeElement item in targetRemoveElement)
            {
                SummaryTreeItemList.Remove(item);
            }
        }

        /// <summary>
        /// Matches by name in all groups and returns true as soon as any matching row has exactly
        /// this detail. String == compares ordinally and case-sensitively. It returns false when no
        /// row matches.
        /// </summary>
        public bool IsCurrentValueInSummaryTree(string name, string detail)
        {
            string modName;
            if (name.EndsWith(":") || name.EndsWith("："))
            {
                modName = name.Remove(name.Length - 1);
            }
            else
            {
                modName = name;
            }

            var newElement =
            from x in SummaryTreeItemList
            where x.ItemName.Equals(modName)
            select x;

            ObservableCollection<SummaryTreeElement> targetElement = new ObservableCollection<SummaryTreeElement>(newElement);

            if (targetElement != null)
            {
                for (int i = 0; i < targetElement.Count(); i++)
                {
                    if (targetElement[i].ItemDetail == detail)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike IsCurrentValueInSummaryTree, this lookup is scoped to one tab group and ignores
        /// the detail.
        /// </summary>
        public bool IsInSummaryTree(string name, string tabgroup)
        {
            string modName;
            if (name.EndsWith(":") || name.EndsWith("："))
            {
                modName = name.Remove(name.Length - 1);
            }
            else
            {
                modName = name;
            }

            var findElementResult =
            from x in SummaryTreeItemList
            where x.TabGroup.Equals(tabgroup)
            where x.ItemName.Equals(modName)
            select x;

            ObservableCollection<SummaryTreeElement> SummaryTreeObject = new ObservableCollection<SummaryTreeElement>(findElementResult);

            if (SummaryTreeObject.Count != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing unless at least one Quick Print row exists. When one does, it re-sorts the
        /// whole list by group rank and then by Quick Print item rank. Rows in other groups are
        /// ranked against the Quick Print list too, so most of them get -1 and keep their relative
        /// order, because OrderBy and ThenBy are stable.
        /// </summary>
        public void ReorderQPItemsInSummaryTree()
        {
            int qpContents = SummaryTreeItemList.Where(x => x.TabGroup.Equals(Properties.Resources.QuickPrint)).Count();

            if (qpContents != 0)
            {
                var reorderQPItemsInSummaryTree =
                from s in SummaryTreeItemList
                orderby SummaryTreeListOrder.IndexOf(s.TabGroup),
                        SummaryTreeListQPOrder.IndexOf(s.ItemName)
                select s;

                // Refills the existing collection instance rather than assigning a new one, so
                // anything holding SummaryTreeItemList keeps the same object.
                SummaryTreeItemList.RepopulateObservableCollection(new ObservableCollection<SummaryTreeElement>(reorderQPItemsInSummaryTree));
            }
        }

        /// <summary>
        /// Builds the output group by group in the fixed sequence Quick Print, Basic, Layout,
        /// Finishing, Imaging, Publishing, Job, Profile. Each group's rows are sorted by that
        /// group's own name list. Rows whose TabGroup matches none of these eight groups are not
        /// copied into the result.
        /// </summary>
        public void ReorderItemsInSummaryTree()
        {
            // Takes a snapshot so the queries below read a stable copy while the output is
            // collected separately.
            ObservableCollection<SummaryTreeElement> stItemsToReOrder = new ObservableCollection<SummaryTreeElement>(SummaryTreeItemList);

            ObservableCollection<SummaryTreeElement> reorderSTItems = new ObservableCollection<SummaryTreeElement>();

            int qpContents = stItemsToReOrder.Where(x => x.TabGroup.Equals(Properties.Resources.QuickPrint)).Count();
            if (qpContents != 0)
            {
                // This translates to OrderBy(group rank), then Where, then a second OrderBy(item
                // rank). The filter leaves a single group, so the first ordering is constant. The
                // second, stable sort decides the order, and rows with equal rank keep their
                // insertion order.
                var reorderQick =
                from s in stItemsToReOrder
                orderby SummaryTreeListOrder.IndexOf(s.TabGroup)
                where s.TabGroup.Equals(Properties.Resources.QuickPrint)
                orderby SummaryTreeListQPOrder.IndexOf(s.ItemName)
                select s;

                foreach (SummaryTreeElement item in reorderQick)
                {
                    reorderSTItems.Add(item);
                }
            }

            int basicContents = stItemsToReOrder.Where(x => x.TabGroup.Equals(Properties.Resources.Basic)).Count();
            if (basicContents != 0)
            {
                var reorderBasic =
                from s in stItemsToReOrder
                orderby SummaryTreeListOrder.IndexOf(s.TabGroup)
                where s.TabGroup.Equals(Properties.Resources.Basic)
                orderby SummaryTreeListBasicOrder.IndexOf(s.ItemName)
                select s;

                foreach (SummaryTreeElement item in reorderBasic)
                {
                    reorderSTItems.Add(item);
                }
            }

            int layoutContents = stItemsToReOrder.Where(x => x.TabGroup.Equals(Properties.Resources.Layout)).Count();
            if (layoutContents != 0)
            {
                // Unlisted Layout names get -1 and therefore come before the listed ones.
                var reorderLayout =
                  from s in stItemsToReOrder
                  where s.TabGroup.Equals(Properties.Resources.Layout)
                  orderby SummaryTreeListLayoutOrder.IndexOf(s.ItemName)
                  select s;

                foreach (SummaryTreeElement item in reorderLayout)
                {
                    reorderSTItems.Add(item);
                }
            }

            int finishingContents = stItemsToReOrder.Where(x => x.TabGroup.Equals(Properties.Resources.Finishing)).Count();
            if (finishingContents != 0)
            {
                var reorderFinishing =
                from s in stItemsToReOrder
                where s.TabGroup.Equals(Properties.Resources.Finishing)
                orderby SummaryTreeListFinishingOrder.IndexOf(s.ItemName)
                select s;

                foreach (SummaryTreeElement item in reorderFinishing)
                {
                    reorderSTItems.Add(item);
                }
            }

            int imagingContents = stItemsToReOrder.Where(x => x.TabGroup.Equals(Properties.Resources.Imaging)).Count();
            if (imagingContents != 0)
            {
                var reorderImaging =
                from s in stItemsToReOrder
                where s.TabGroup.Equals(Properties.Resources.Imaging)
                orderby SummaryTreeListImagingOrder.IndexOf(s.ItemName)
                select s;

                foreach (SummaryTreeElement item in reorderImaging)
                {
                    reorderSTItems.Add(item);
                }
            }

            int publishingContents = stItemsToReOrder.Where(x => x.TabGroup.Equals(Properties.Resources.Publishing)).Count();
            if (publishingContents != 0)
            {
                var reorderPublishing =
                from s in stItemsToReOrder
                where s.TabGroup.Equals(Properties.Resources.Publishing)
                orderby SummaryTreeListPublishingOrder.IndexOf(s.ItemName)
                select s;

                foreach (SummaryTreeElement item in reorderPublishing)
                {
                    reorderSTItems.Add(item);
                }
            }


            int jobContents = stItemsToReOrder.Where(x => x.TabGroup.Equals(Properties.Resources.Job)).Count();
            if (jobContents != 0)
            {
                var reorderJob =
                from s in stItemsToReOrder
                where s.TabGroup.Equals(Properties.Resources.Job)
                orderby SummaryTreeListJobOrder.IndexOf(s.ItemName)
                select s;

                foreach (SummaryTreeElement item in reorderJob)
                {
                    reorderSTItems.Add(item);
                }
            }

            // Profile rows have no name list. They are appended last, in the order they currently
            // have in the list.
            int profileContents = stItemsToReOrder.Where(x => x.TabGroup.Equals(Properties.Resources.Profile)).Count();
            if (profileContents != 0)
            {
                var reorderProfile =
                from x in stItemsToReOrder
                where x.TabGroup.Equals(Properties.Resources.Profile)
                select x;

                foreach (SummaryTreeElement item in reorderProfile)
                {
                    reorderSTItems.Add(item);
                }
            }

            // Replaces the contents in place with the rebuilt sequence. Because of the filtering
            // above, the count can drop if some rows had an unknown group.
            SummaryTreeItemList.RepopulateObservableCollection(reorderSTItems);
        }

        /// <summary>
        /// The summary only mirrors settings that other features own, so it contributes nothing to
        /// the print ticket.
        /// </summary>
        public override ErrStatus WriteToPrintTicket()
        {
            // No writing to print ticket required
            return ErrStatus.STATUS_OK;
        }

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // No reading from print ticket required
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// No summary state is persisted. Rows are rebuilt from other features, not saved and
        /// restored here.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            return ErrStatus.KMPMC_RESULT_OK;
        }

        /// <summary>
        /// A summary row. Only ItemDetail raises PropertyChanged. ItemName and TabGroup are plain
        /// auto-properties, so a change to them after the row is bound is not announced.
        /// </summary>
        public class SummaryTreeElement : INotifyPropertyChanged
        {
            public string ItemName { get; set; }

            private string itemdetail;
            public string ItemDetail
            {
                get { return this.itemdetail; }
                set
                {
                    if (this.itemdetail != value)
                    {
                        this.itemdetail = value;
                        this.NotifyPropertyChanged("ItemDetail");
                    }
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            private void NotifyPropertyChanged(String propertyName)
            {
                // Copies the delegate into a local first, so an unsubscribe between the null check
                // and the call cannot leave a null to invoke.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(propertyName));
            }

            public string TabGroup { get; set; }
        }

        /// <summary>
        /// Rows in display order once a reorder has run. The setter is public, but the reorder
        /// methods refill this instance instead of replacing it.
        /// </summary>
        public ObservableCollection<SummaryTreeElement> SummaryTreeItemList { get; set; }
    }
}
