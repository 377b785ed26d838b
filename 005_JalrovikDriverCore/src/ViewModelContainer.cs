/*
 * Creates and owns the feature view models for the driver UI, keyed both by feature type and by
 * name, and drives them through a fixed lifecycle. Initialize builds each view model through the
 * factory, initializes it, enables its GUI tabs, runs FinalInitialization, sets up the tab reset
 * and lock modules and can then apply network manager policies. SaveState and RestoreState copy
 * the available view models into VMCPropertyStorage objects and back, using a stack so that each
 * nested sub dialog can be rolled back or committed on its own. The profile variants do the same
 * but only for view models that implement IProfileFeature. CurrentState records which phase is
 * running and is set back to Idle when each phase ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Features.ViewModel;
using Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties;
using Jalrovik.Driver.Core.Features.ViewModel.QuickPrintTab;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KNetManager;
using Jalrovik.Driver.Core.Modules.LockSettings;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;

namespace Jalrovik.Driver.Core
{
    [SnapShotAttribute]
    public class ViewModelContainer
    {
        /// <summary>
        /// Points at the storage on top of propStorageStack while a sub dialog snapshot is being
        /// written or read.
        /// </summary>
        protected VMCPropertyStorage currentStorage;
        /// <summary>
        /// One entry per open sub dialog snapshot, innermost on top; it is null until Initialize
        /// runs, so the stack-based SaveState, RestoreState and CommitState need Initialize to have
        /// run first.
        /// </summary>
        protected Stack<VMCPropertyStorage> propStorageStack;

        /// <summary>
        /// Copied from the helper container in Initialize, so it stays null until then.
        /// </summary>
        private TabChangeManager _TabChangeMgr;
        /// <summary>
        /// Returns null if uninitialized otherwise return apropriate TabChangeManager
        /// </summary>
        public TabChangeManager TabChangeMgr
        {
            get { return _TabChangeMgr; }
            private set { _TabChangeMgr = value; }
        }

        /// <summary>
        /// Primary registry of loaded view models; every lifecycle loop below walks its Values, so
        /// a view model missing here is never saved, restored or written to the print ticket.
        /// </summary>
        [SnapShotMember(Name="Features")]
        public Dictionary<FeatureType, FeatureViewModel> featureVMListByFeatureType { get; protected set; }
        /// <summary>
        /// Same view models keyed by FeatureVMName, filled in the same step as the type map.
        /// </summary>
        public Dictionary<String, FeatureViewModel> featureVMListByString { get; protected set; }
        public HelperContainer helpCont { get; set; }

        private bool _isInitializationFinished;
        public bool IsInitializationFinished
        {
            get { return _isInitializationFinished; }
            // The setter only ever moves the flag to true; assigning false does nothing, which is
            // why ResolveStateConflicts clears the backing field directly.
            set
            {
                if (value)
                {
                    _isInitializationFinished = true;
                }
            }
        }

        protected TabViewModel _TabVM;
        public TabViewModel TabVM
        {
            get
            {
                // Lazily created on first read, but Initialize replaces it with a fully
                // constructed TabViewModel, so this fallback only serves reads made before
                // Initialize.
                if(_TabVM == null)
                {
                    _TabVM = new TabViewModel(this);
                }
                return _TabVM;
            }
            set { _TabVM = value; }
        }

        private bool _isPMClientAvailable;
        public bool isPMClientAvailable
        {
            get { return _isPMClientAvailable; }
            // Like IsInitializationFinished, this flag can only be turned on through the setter.
            set
            {
                if (value)
                {
                    _isPMClientAvailable = true;
                }
            }
        }

        public ViewModelContainer()
        {
        }

        /// <summary>
        /// Maps each requested feature to its ResetTabMember tabs, built from featuresToLoad
        /// whether or not the feature's view model is later created.
        /// </summary>
        public Dictionary<FeatureType, TabEnum[]> FeatureTypeToTabMap { get; protected set; }

        public virtual ErrStatus Initialize(FeatureTypeWithTab[] featuresToLoad, ConstraintManager constraintManager, HelperContainer helperContainer, Boolean executeInitializeNetManager = true)
        {
            CurrentState = ViewModelState.Initilizing;
            featureVMListByFeatureType = new Dictionary<FeatureType, FeatureViewModel>();
            featureVMListByString = new Dictionary<string, FeatureViewModel>();
            propStorageStack = new Stack<VMCPropertyStorage>();

            FeatureTypeToTabMap = new Dictionary<FeatureType, TabEnum[]>();
            // Dictionary.Add throws if featuresToLoad lists the same feature twice, and this loop
            // is outside any try, so the exception leaves Initialize.
            foreach (FeatureTypeWithTab ftwt in featuresToLoad)
            {
                FeatureTypeToTabMap.Add(ftwt.Feature, ftwt.ResetTabMember);
            }

            this.helpCont = helperContainer;
            TabChangeMgr = helperContainer.TabChangeMgr;

            // Create all XXXViewModels and make a list
            List<FeatureType> tabFeatureList = new List<FeatureType>();
            foreach (FeatureTypeWithTab vmType in featuresToLoad)
            {
                try
                {
                    // The factory may return null for a feature it cannot build; such entries, and
                    // any that throw, are skipped so the remaining features still load.
                    FeatureViewModel vm = FeatureViewModelFactory.GetFeatureViewModel(vmType.Feature, constraintManager, this, helperContainer);

                    if (vm != null)
                    {
                        // If the type is already registered, Add throws and the view model is
                        // dropped; if only the name clashes, it stays in the type map without its
                        // TabMember being set.
                        featureVMListByFeatureType.Add(vm.FeatureVMFeatureType, vm);
                        featureVMListByString.Add(vm.FeatureVMName, vm);
                        vm.TabMember = vmType.ResetTabMember;
                    }
                }
                catch (Exception exc)
                {
                    // consume error so that we can continue.
                }
            }

            // A live view over the type map; no view models are added after this point, so the
            // loops below can iterate it safely.
            Dictionary<FeatureType, FeatureViewModel>.ValueCollection vmList = this.featureVMListByFeatureType.Values;

            // Initialize the TabViewModel first.
            TabVM = new TabViewModel(FeatureType.TabViewModel, constraintManager, this, helperContainer);
            // The as cast leaves featureTabVM null when the FeaturesTab view model was not loaded
            // or has another type.
            TabVM.featureTabVM = GetFeatureViewModel(FeatureType.FeaturesTab) as FeaturesTabViewModel;

            //Check disabled features and enable tabs
            List<FeatureViewModel> featuresToDisable = new List<FeatureViewModel>();

            foreach (FeatureViewModel item in vmList)
            {
                try
                {
                    // A view model whose Initialize fails enables no tabs, but it stays in the
                    // maps and is still handled by the later loops whenever IsAvailable is true.
                    ErrStatus status = item.Initialize();

                    if (status != ErrStatus.STATUS_OK)
                    {
                        featuresToDisable.Add(item);
                    }
                    else
                    {
                        //not adding for enabling tab if UPD
                        if (item.IsAvailable && !tabFeatureList.Contains(item.FeatureVMFeatureType))
                        {
                            tabFeatureList.Add(item.FeatureVMFeatureType);
                            // Uses the first featuresToLoad entry for this feature type to find
                            // which GuiTabMember tabs to enable; tabFeatureList stops a type from
                            // enabling its tabs twice.
                            var enabledPair = featuresToLoad.FirstOrDefault(x => x.Feature == item.FeatureVMFeatureType);
                            if (enabledPair != null)
                            {
                                foreach (TabEnum singleTab in enabledPair.GuiTabMember)
                                {
                                    try
                                    {
                                        // Inbox drivers never get the QuickPrint tab from a
                                        // feature; for other drivers it is enabled unconditionally
                                        // just below.
                                        if(singleTab == TabEnum.QuickPrint && GlobalSettings.DriverInfo.IsInboxDriver)
                                            continue;
                                        
                                         TabVM.EnableGroup(singleTab);
                                    }
                                    catch (Exception exc) {
                                        // swallow error so we can move forward
                                    }
                                }
                            }
                        }
                    }
                }catch  (Exception exc){
                
                }
            }

            if (!GlobalSettings.DriverInfo.IsInboxDriver)
            {
                TabVM.EnableGroup(TabEnum.QuickPrint);
            }

            QuickPrintViewModel = new QuickPrintViewModel(this, helperContainer);

            //Additional Step: final initialization of the available features
            foreach (FeatureViewModel item in vmList)
            {
                // FinalInitialization runs only after every view model has run Initialize, so it
                // can rely on the state of the other features.
                if (item.IsAvailable)
                {
                    item.FinalInitialization();
                }
            }

            AboutViewModel = new AboutViewModel(this);

            // initialize the other modules
            TabReset.Initialize();
            // Reading LockUnlock (and TabReset above) creates the module on first access, so these
            // calls also construct them.
            LockUnlock.Initialize();
             //Finalize initialization through the tabs
            TabVM.Initialize();
            
            // Idle is set before the network manager step, so the state is Idle even when the
            // policy failure path returns early.
            CurrentState = ViewModelState.Idle;

            // KX-NM
            ErrStatus result = ErrStatus.KMPMC_RESULT_OK;

            // Retrieve the KX-NM VM object, if loaded
            if (executeInitializeNetManager && featureVMListByFeatureType.ContainsKey(FeatureType.KMNetManager))
            {
                // The as cast yields null if the registered view model is not a
                // KNetManagerViewModel, in which case the policy step is skipped.
                KNetManagerViewModel kNetManagerViewModel = featureVMListByFeatureType[FeatureType.KMNetManager] as KNetManagerViewModel;

                if (kNetManagerViewModel != null)
                {
                    // Policies are only initialized when the feature is available and its
                    // KNetManagerBool is set; otherwise result stays KMPMC_RESULT_OK.
                    if (kNetManagerViewModel.IsAvailable && kNetManagerViewModel.KNetManagerBool)
                    {
                        // Initialize KX-NM policy VM
                        result = kNetManagerViewModel.InitializePolicies();

                        // Successfully initialized KX-NM policy VM
                        if (result == ErrStatus.KMPMC_RESULT_OK)
                        {
                            kNetManagerViewModel.ApplyPolicies();

                            if (kNetManagerViewModel.IsRestrictPrint)
                            {
                                kNetManagerViewModel.ShowNetManagerRestrictPrintMessage();
                            }
                        }
                        else
                        {
                            // On policy failure the admin controls are made visible and the
                            // failing code is returned, so TabVM.res is not updated on this path.
                            TabVM.featureTabVM.AdminVisibility = "Visible";

                            return result;
                        }
                    }
                }

                // Reached when policies succeeded or were not attempted, so res holds
                // KMPMC_RESULT_OK unless InitializePolicies returned it otherwise.
                TabVM.res = result;
            }

            // Every path that does not return the policy error returns STATUS_OK, including when
            // individual features failed to load or initialize.
            return ErrStatus.STATUS_OK;
        }

        public virtual ErrStatus ResolveStateConflicts()
        {
            CurrentState = ViewModelState.FinalInitialization;
            IList<FeatureViewModel> vmList;

            if (GetFVMListLoaded(out vmList) == ErrStatus.STATUS_OK)
            {
                // Cleared through the field because the property setter ignores false;
                // IsInitializationFinished reads false while conflicts are being resolved.
                _isInitializationFinished = false;

                bool netManager = false;

                if (featureVMListByFeatureType.ContainsKey(FeatureType.KMNetManager))
                {
                    KNetManagerViewModel kNetManagerViewModel = featureVMListByFeatureType[FeatureType.KMNetManager] as KNetManagerViewModel;

                    netManager = kNetManagerViewModel.KNetManagerBool;
                }

                foreach (FeatureViewModel vm in vmList)
                {
                    if (vm.IsAvailable)
                    {
                        IKNetManagerFeature kxNM = vm as IKNetManagerFeature;

                        // With the network manager enabled, features implementing
                        // IKNetManagerFeature run ProcessChangeWithNetManager in place of
                        // FinalInitialization; all other available features run
                        // FinalInitialization.
                        if (netManager && (kxNM != null))
                        {
                            kxNM.ProcessChangeWithNetManager();
                        }
                        else
                        {
                            vm.FinalInitialization();
                        }
                    }
                }
                _isInitializationFinished = true;

                CurrentState = ViewModelState.Idle;
                return ErrStatus.STATUS_OK;
            }

            CurrentState = ViewModelState.Idle;
            return ErrStatus.STATUS_NG;
        }

        public ErrStatus GetFVMListLoaded(out IList<FeatureViewModel> fvm)
        {
            Dictionary<FeatureType, FeatureViewModel>.ValueCollection collection = featureVMListByFeatureType.Values;
            // Hands back a new list copied from the dictionary values, so callers can change the
            // list without touching the registry.
            fvm = fvm = new List<FeatureViewModel>(collection);
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus WriteToPrintTicket()
        {
            Dictionary<FeatureType, FeatureViewModel>.ValueCollection vmList = featureVMListByFeatureType.Values;
            foreach (FeatureViewModel vm in vmList)
            {
                if (vm.IsAvailable)
                {
                    // Only view models that are available and report IsModified write their
                    // settings, so untouched features leave the print ticket as it was.
                    if(vm.IsModified)
                    {
                        vm.WriteToPrintTicket();
                    }
                }
            }

            // QuickPrintViewModel is created only in Initialize, so before that only the feature
            // loop runs.
            if (QuickPrintViewModel != null)
            {
                QuickPrintViewModel.Save();
            }

            return ErrStatus.STATUS_OK;
        }

        [SnapShotMember]
        public AboutViewModel AboutViewModel { get; private set; }

        [SnapShotMember]
        public QuickPrintViewModel QuickPrintViewModel { get; private set; }

        [SnapShotMember]
        public ViewModelState CurrentState { get; protected set; }

        #region SubDialog Stack Operation-Restoring ViewModelState

        /* Method for Saving current state of all FVMs in property storage after initialization */
        public ErrStatus SaveState()
        {
            // Pushes a fresh storage for this sub dialog. Nested dialogs push more, e.g. outer S1
            // then inner S2; cancelling the inner dialog calls RestoreState, which restores S2 and
            // pops it, and confirming the outer one calls CommitState, which pops S1.
            CurrentState = ViewModelState.SaveState;
            currentStorage = new VMCPropertyStorage();
            propStorageStack.Push(currentStorage);

            Dictionary<FeatureType, FeatureViewModel>.ValueCollection vmList = featureVMListByFeatureType.Values;
            foreach (FeatureViewModel vm in vmList)
            {
                if (vm.IsAvailable)
                {
                    vm.SaveState(currentStorage);
                }
            }

            CurrentState = ViewModelState.Idle;
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Unlike the parameterless SaveState, this storage is not pushed on the stack; the caller
        /// keeps it and must pass it back to RestoreState(VMCPropertyStorage) itself.
        /// </summary>
        public ErrStatus SaveState(out VMCPropertyStorage propertyStorage)
        {
            CurrentState = ViewModelState.SaveState;
            propertyStorage = new VMCPropertyStorage();
            Dictionary<FeatureType, FeatureViewModel>.ValueCollection vmList = featureVMListByFeatureType.Values;

            foreach (FeatureViewModel vm in vmList)
            {
                if (vm.IsAvailable)
                {
                    vm.SaveState(propertyStorage);
                }
            }

            CurrentState = ViewModelState.Idle;
            return ErrStatus.STATUS_OK;
        }

        /* Restoring FVMs to last state depending on data present in propertyStorage */
        public ErrStatus RestoreState()
        {
            CurrentState = ViewModelState.RestoreState;
            // With no snapshot on the stack there is nothing to roll back to, so the call fails
            // and leaves the view models unchanged.
            if (propStorageStack.Count == 0)
            {
                CurrentState = ViewModelState.Idle;
                return ErrStatus.STATUS_NG;
            }
            // Peek rather than Pop keeps the snapshot on the stack until both restore passes have
            // finished; it is popped only at the end.
            currentStorage = propStorageStack.Peek();

            //
            // as we have two loops here, it is possible that
            // the RestoreState call is going to overwrite certain
            // information that is already restored in other
            // view models since it has to get reset to defaults first.
            //
            Dictionary<FeatureType, FeatureViewModel>.ValueCollection vmList = featureVMListByFeatureType.Values;
            foreach (FeatureViewModel vm in vmList)
            {
                if (vm.IsAvailable)
                {
                    vm.RestoreState(currentStorage, RestoreStateTypeEnum.SubDialog);
                }
            }

            // In the FinalInitialization stage, some VM would recalculate their state based on the restored
            // state. So some necessary process with the restored data can not be done before this process,
            // it needs the FVM to be finally initialized. This means that this process needs to be done
            // after the FinalInitialization process.
            foreach (FeatureViewModel vm in vmList)
            {
                if (vm.IsAvailable)
                {
                    // This second pass runs only after every view model has restored, so each one
                    // recalculates from the fully restored state of all features.
                    vm.FinalInitialization();
                }
            }

            propStorageStack.Pop();
            CurrentState = ViewModelState.Idle;
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Restores from a caller-held storage without touching the stack and without a
        /// FinalInitialization pass.
        /// </summary>
        public ErrStatus RestoreState(VMCPropertyStorage propertyStorage)
        {
            CurrentState = ViewModelState.RestoreState;

            Dictionary<FeatureType, FeatureViewModel>.ValueCollection vmList = featureVMListByFeatureType.Values;
            foreach (FeatureViewModel vm in vmList)
            {
                if (vm.IsAvailable)
                {
                    vm.RestoreState(propertyStorage, RestoreStateTypeEnum.SubDialog);
                }
            }

            CurrentState = ViewModelState.Idle;
            return ErrStatus.STATUS_OK;
        }        

        public void NotifySubDialogOpen()
        {
            // Counts opens minus closes, giving the current sub dialog nesting depth; it has no
            // floor, so an unmatched close makes it negative.
            SubDialogOpenState += 1;

            RaiseOpenSubDialogEvent();
        }

        public event EventHandler OpenSubDialogEvent;

        public void RaiseOpenSubDialogEvent()
        {
            // The null check skips raising the event when nothing is subscribed.
            if (OpenSubDialogEvent != null)
            {
                OpenSubDialogEvent(this, EventArgs.Empty);
            }
        }

        public void NotifySubDialogClose(bool state)
        {
            SubDialogOpenState -= 1;

            RaiseCloseSubDialogEvent(state);
        }

        public event EventHandler<bool> CloseSubDialogEvent;

        public void RaiseCloseSubDialogEvent(bool state)
        {
            if (CloseSubDialogEvent != null)
            {
                // Forwards the caller's flag unchanged to subscribers as the event argument.
                CloseSubDialogEvent(this, state);
            }
        }

        /* 
         * Method For removing last set of saved properties from the property storage once user has reverted to last state
         * for the parent window in case of sub dialog button cancels
         */
        public ErrStatus CommitState()
        {
            // Discards the innermost snapshot without applying it, keeping whatever values the
            // view models currently hold; an empty stack returns STATUS_NG.
            if (propStorageStack.Count == 0)
            {
                return ErrStatus.STATUS_NG;
            }
            propStorageStack.Pop();
            return ErrStatus.STATUS_OK;
        }

        #endregion


        #region New implementation for Current State

        /* Save method for Profile Feature */
        public ErrStatus ProfileSaveState(out VMCPropertyStorage propertyStorage)
        {
            CurrentState = ViewModelState.SaveState;
            propertyStorage = new VMCPropertyStorage();
            Dictionary<FeatureType, FeatureViewModel>.ValueCollection vmList = featureVMListByFeatureType.Values;

            foreach (FeatureViewModel vm in vmList)
            {
                // Only features that are both IProfileFeature and available are written, so a
                // profile storage holds a subset of what SaveState writes.
                if (vm is IProfileFeature && vm.IsAvailable)
                {
                    vm.SaveState(propertyStorage);
                }
            }

            CurrentState = ViewModelState.Idle;
            return ErrStatus.STATUS_OK;
        }

        /* Restore Method for Profile Feature */
        public ErrStatus ProfileRestoreState(VMCPropertyStorage propertyStorage)
        {
            CurrentState = ViewModelState.RestoreState;
            Dictionary<FeatureType, FeatureViewModel>.ValueCollection vmList = featureVMListByFeatureType.Values;

            foreach (FeatureViewModel vm in vmList)
            {
                if (vm is IProfileFeature && vm.IsAvailable)
                {
                    // Passes RestoreStateTypeEnum.Profile so each view model can tell a profile
                    // load from a sub dialog rollback.
                    vm.RestoreState(propertyStorage, RestoreStateTypeEnum.Profile);
                }
            }

            CurrentState = ViewModelState.Idle;
            return ErrStatus.STATUS_OK;
        }

        #endregion

        public FeatureViewModel GetFeatureViewModel(FeatureType viewModelType)
        {
            FeatureViewModel viewModel;
            // TryGetValue leaves viewModel null when the type was never loaded, so callers get
            // null rather than an exception.
            featureVMListByFeatureType.TryGetValue(viewModelType, out viewModel);
            return viewModel;
        }
        #region TabReset

        /// <summary>
        /// Protected backing field, so derived containers can change the depth without going
        /// through the notify methods.
        /// </summary>
        protected int _SubDialogOpenState;

        public int SubDialogOpenState
        {
            get { return _SubDialogOpenState; }
            protected set { _SubDialogOpenState = value; }
        }
        private TabResetModule _TabReset;
        public TabResetModule TabReset
        {
            get
            {
                if (_TabReset == null)
                {
                    // Created on first access with this container; Initialize reads it, so it
                    // exists after initialization even if nothing else asked for it.
                    _TabReset = new TabResetModule(this);
                }
                return _TabReset;
            }
        }

        #endregion
        #region Lock_UnLock
        private LockModule _LockUnlock;
        public LockModule LockUnlock
        {
            get
            {
                if (_LockUnlock == null)
                {
                    // Lazily created with this container on first read, in the same way as
                    // TabReset.
                    _LockUnlock = new LockModule(this);
                }
                return _LockUnlock;
            }
        }
        #endregion
    }
}
