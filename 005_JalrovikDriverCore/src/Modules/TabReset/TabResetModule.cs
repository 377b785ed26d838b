/*
 * Resets a tab's settings to a saved snapshot of the view model container. Initialize must run
 * first: it records the snapshot used as the reset baseline and groups available features by the
 * tabs they belong to. CheckIfResetPossible asks a tab's features whether they differ from the
 * baseline. ResetTab restores them from it, then re-runs constraint handling or final
 * initialization for all available features. ChangeResetData swaps in a new baseline.
 */
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Features.ViewModel.QuickPrintTab;
using Jalrovik.Driver.Core.Modules.KNetManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalrovik.Driver.Core.Modules.TabReset
{
    public class TabResetModule
    {
        /// <summary>
        /// Built only by Initialize. ChangeResetData and CheckIfResetPossible index it, so they
        /// fail until Initialize has run. Feature availability is captured at that time.
        /// </summary>
        private Dictionary<TabEnum, List<FeatureViewModel>> featureByTab;
        private ViewModelContainer vm;
        /// <summary>
        /// The baseline that features compare against and restore from.
        /// </summary>
        private VMCPropertyStorage propertyStorage;

        public TabResetModule(ViewModelContainer vm)
        {
            this.vm = vm;
        }

        public ErrStatus Initialize()
        {
            this.vm.SaveState(out this.propertyStorage);

            this.featureByTab = new Dictionary<TabEnum, List<FeatureViewModel>>();
            foreach (var tab in Enum.GetValues(typeof(TabEnum)))
            {
                this.featureByTab.Add((TabEnum)tab, new List<FeatureViewModel>());
            }

            IList<FeatureViewModel> fvmList;
            this.vm.GetFVMListLoaded(out fvmList);
            foreach (FeatureViewModel fvm in fvmList)
            {
                if (fvm.IsAvailable)
                {
                    // A feature that belongs to several tabs is listed under each of them.
                    foreach (TabEnum tab in fvm.TabMember)
                    {
                        this.featureByTab[tab].Add(fvm);
                    }
                }
            }

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus ChangeResetData(VMCPropertyStorage storage)
        {
            // A null storage keeps the current baseline, but the Duplex feature is still notified.
            if(storage != null)
            {
                this.propertyStorage = storage;
            }
            // Only the Basic tab's Duplex feature is told about the new baseline. IsResetPossible
            // is called for its side effect, and its result is ignored. The loop ends at the first
            // Duplex feature, whether or not that feature is available.
            foreach (FeatureViewModel fvm in this.featureByTab[TabEnum.Basic])
            {
                if (fvm.FeatureVMFeatureType == FeatureType.Duplex)
                {
                    ITabResetFeature resetFeature = fvm as ITabResetFeature;
                    if (fvm.IsAvailable && resetFeature != null)
                    {
                        resetFeature.IsResetPossible(TabEnum.Basic, this.propertyStorage);//For change reset data
                    }
                    break;
                }
            }
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus ResetTab(TabEnum tab)
        {
            IList<FeatureViewModel> fvmList;
            this.vm.GetFVMListLoaded(out fvmList);
            if (tab == TabEnum.QuickPrint)
            {
                // QuickPrint is reset through the visible quick print features rather than through
                // TabMember.
                foreach (IQuickPrintable qpfvm in this.vm.QuickPrintViewModel.VisibleQuickPrintFeatures)
                {
                    // Types are matched exactly, so subclasses do not match. AutoColor also
                    // restores PrintGraysWithBlackToner, and AutoTwoColor also restores TwoColor,
                    // before the quick print feature itself is restored.
                    if(qpfvm.GetType() == typeof(AutoColorViewModel))
                    {
                        fvmList.FirstOrDefault(x => x.GetType() == typeof(Features.ViewModel.ImagingTab.PrintGraysWithBlackTonerViewModel))?.RestoreState(this.propertyStorage, RestoreStateTypeEnum.TabReset);
                    }
                    else if (qpfvm.GetType() == typeof(AutoTwoColorViewModel))
                    {
                        fvmList.FirstOrDefault(x => x.GetType() == typeof(Features.ViewModel.ImagingTab.PrintGraysWithBlackTonerViewModel))?.RestoreState(this.propertyStorage, RestoreStateTypeEnum.TabReset);
                        fvmList.FirstOrDefault(x => x.GetType() == typeof(Features.ViewModel.BasicTab.TwoColorViewModel))?.RestoreState(this.propertyStorage, RestoreStateTypeEnum.TabReset);
                    }
                    (qpfvm as FeatureViewModel)?.RestoreState(this.propertyStorage, RestoreStateTypeEnum.TabReset);
                }
            }
            else
            {
                // Uses the list loaded now rather than featureByTab, so availability is judged at
                // the time of the reset.
                foreach (FeatureViewModel fvm in fvmList)
                {
                    if (fvm.IsAvailable)
                    {
                        foreach (TabEnum targetTab in fvm.TabMember)
                        {
                            if (tab == targetTab)
                            {
                                fvm.RestoreState(this.propertyStorage, RestoreStateTypeEnum.TabReset);
                            }
                        }
                    }
                }
            }

            // Runs over every available feature, not only those of the reset tab, so features on
            // other tabs that depend on restored values are brought up to date. Constrained
            // net-manager features go through ProcessChangeWithNetManager instead of
            // FinalInitialization.
            foreach (FeatureViewModel fvm in fvmList)
            {
                if (fvm.IsAvailable)
                {
                    IKNetManagerFeature knetFeature = fvm as IKNetManagerFeature;
                    if (knetFeature != null && knetFeature.IsFeatureConstrained())
                    {
                        knetFeature.ProcessChangeWithNetManager();
                    }
                    else
                    {
                        fvm.FinalInitialization();
                    }
                }
            }

            return ErrStatus.STATUS_OK;
        }

        public Boolean CheckIfResetPossible(TabEnum tab)
        {
            if (tab == TabEnum.QuickPrint)
            {
                foreach (IQuickPrintable qpFeature in this.vm.QuickPrintViewModel.VisibleQuickPrintFeatures)
                {
                    // A quick print item that is not an ITabResetFeature yields null, which does
                    // not equal true, so it is skipped.
                    if((qpFeature as ITabResetFeature)?.IsResetPossible(tab, this.propertyStorage) == true)
                    {
                        return true;
                    }
                }
            }
            else
            {
                foreach (FeatureViewModel fvm in this.featureByTab[tab])
                {
                    ITabResetFeature resetFeature = fvm as ITabResetFeature;
                    // Returns on the first feature that reports a difference, so features after it
                    // are not asked.
                    if (fvm.IsAvailable && resetFeature != null && resetFeature.IsResetPossible(tab, this.propertyStorage) == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
