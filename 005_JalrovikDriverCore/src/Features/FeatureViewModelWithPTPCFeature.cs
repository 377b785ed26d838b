/*
 * Abstract base for feature view models that adds two PSFeature slots (one for the capability, one
 * for the ticket) and two PTPC strings for subclasses to fill. Its constructors pass their
 * arguments straight to FeatureViewModel. AddToSummaryTree lets a subclass place itself in the
 * settings summary and keeps that entry current afterwards.
 */
using System;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;  // PSFeature
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Features.ViewModel;


namespace Jalrovik.Driver.Core.Features
{
    public abstract class FeatureViewModelWithPTPCFeature : FeatureViewModel
    {
        protected PSFeature featureFromCap = null;
        protected PSFeature featureFromTicket = null;

        protected string vmPTPCNameUsed;
        protected string vmPTPCUriUsed;

        public FeatureViewModelWithPTPCFeature()
            : base()
        {

        }

        public FeatureViewModelWithPTPCFeature(string featureViewModelName, FeatureType featureType, ConstraintManager constraintManager,
                ViewModelContainer viewModelContainer, HelperContainer helperContainer,
                FeatureType[] featureChangeSubscriptionsPriority1,
                FeatureType[] featureChangeSubscriptionsPriority2,
                FeatureType[] featureChangeSubscriptionsPriority3,
                FeatureType[] featureChangeSubscriptionsPriority4,
                FeatureType[] featureChangeSubscriptionsPriority5)
            : base(featureViewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
                featureChangeSubscriptionsPriority1, featureChangeSubscriptionsPriority2,
                featureChangeSubscriptionsPriority3, featureChangeSubscriptionsPriority4,
                featureChangeSubscriptionsPriority5)
        {
        }

        /// <summary>
        /// Shows the feature in the settings summary of the given tab groups (Quick Print while it is shown, the others
        /// while the other tabs are shown) and keeps its detail up to date when the property changes.
        /// </summary>
        protected void AddToSummaryTree(string name, string propertyName, Func<string> detail, params string[] tabGroups)
        {
            // Without a container or a registered SummaryTreeViewModel, the feature is simply left
            // out of the summary.
            SummaryTreeViewModel summaryTree = viewModelContainer?.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
            if (summaryTree == null)
            {
                return;
            }

            // These defaults stay in effect when there is no helper container or property bag.
            bool showQuickPrint = true;
            bool hideOtherTabs = false;
            helperContainer?.QueuePropertyBag?.GetBool(Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.ShowQuickPrint), out showQuickPrint);
            helperContainer?.QueuePropertyBag?.GetBool(Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs), out hideOtherTabs);
            foreach (string tabGroup in tabGroups)
            {
                // The Quick Print group is shown only while Quick Print is on, and every other
                // group only while other tabs are not hidden. With Quick Print off and tabs not
                // hidden, groups {QuickPrint, Basic} add only Basic.
                if (tabGroup == Properties.Resources.QuickPrint ? showQuickPrint : !hideOtherTabs)
                {
                    summaryTree.AddToSummaryTree(name, detail(), tabGroup);
                }
            }
            // Each call adds one more handler. That handler re-reads detail and edits the entry by
            // name whenever propertyName changes.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == propertyName)
                {
                    summaryTree.EditItemInSummaryTree(name, detail());
                }
            };
        }
    }
}
