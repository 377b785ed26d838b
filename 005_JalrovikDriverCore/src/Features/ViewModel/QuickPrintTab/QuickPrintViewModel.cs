using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Features.ViewModel.QuickPrintTab
{
    /// <summary>
    /// The Quick Print tab: the features shown on it, in their order, and those the user took off it.
    /// The user's choice is kept in the user property bag.
    /// </summary>
    public class QuickPrintViewModel : BindableBase
    {
        //  user property bag entry: the view model names of the features shown, comma separated
        protected const string QuickPrintFeaturesProperty = "QuickPrintFeatures";

        protected ViewModelContainer viewModelContainer;
        protected HelperContainer helperContainer;

        public ObservableCollection<IQuickPrintable> VisibleQuickPrintFeatures { get; protected set; }

        public ObservableCollection<IQuickPrintable> HiddenQuickPrintFeatures { get; protected set; }

        public QuickPrintViewModel(ViewModelContainer viewModelContainer, HelperContainer helperContainer)
        {
            this.viewModelContainer = viewModelContainer;
            this.helperContainer = helperContainer;
            VisibleQuickPrintFeatures = new ObservableCollection<IQuickPrintable>();
            HiddenQuickPrintFeatures = new ObservableCollection<IQuickPrintable>();

            IList<FeatureViewModel> fvmList;
            viewModelContainer.GetFVMListLoaded(out fvmList);
            List<FeatureViewModel> quickPrintList = fvmList.Where(x => x.IsAvailable && x is IQuickPrintable).ToList();

            string saved = null;
            if (helperContainer?.UserPropertyBag == null || helperContainer.UserPropertyBag.GetString(QuickPrintFeaturesProperty, out saved) != ErrStatus.STATUS_OK)
            {
                saved = null;
            }

            if (saved == null)
            {
                //  nothing chosen yet: every quick print feature is shown
                foreach (FeatureViewModel fvm in quickPrintList)
                {
                    VisibleQuickPrintFeatures.Add((IQuickPrintable)fvm);
                }
            }
            else
            {
                foreach (string name in saved.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    FeatureViewModel fvm = quickPrintList.FirstOrDefault(x => x.FeatureVMName == name);
                    if (fvm != null)
                    {
                        VisibleQuickPrintFeatures.Add((IQuickPrintable)fvm);
                    }
                }
                foreach (FeatureViewModel fvm in quickPrintList)
                {
                    if (!VisibleQuickPrintFeatures.Contains((IQuickPrintable)fvm))
                    {
                        HiddenQuickPrintFeatures.Add((IQuickPrintable)fvm);
                    }
                }
            }

            foreach (IQuickPrintable feature in VisibleQuickPrintFeatures)
            {
                feature.IsMarkedForQuickPrint = true;
            }
            foreach (IQuickPrintable feature in HiddenQuickPrintFeatures)
            {
                feature.IsMarkedForQuickPrint = false;
            }
        }

        /// <summary>
        /// Keeps the features shown on the tab, in their order, for the next time.
        /// </summary>
        public ErrStatus Save()
        {
            if (helperContainer?.UserPropertyBag == null)
            {
                return ErrStatus.STATUS_NG;
            }
            string names = string.Join(",", VisibleQuickPrintFeatures.Select(x => ((FeatureViewModel)x).FeatureVMName));
            return helperContainer.UserPropertyBag.SetString(QuickPrintFeaturesProperty, names);
        }
    }
}
