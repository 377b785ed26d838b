using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Jalrovik.Driver.Core.Features.Model;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.Core.Modules;

namespace Jalrovik.Driver.Core.Features.ViewModel
{
    /// <summary>
    /// The tabs of the printing preferences: which are shown, which is selected, leaving a tab and resetting it.
    /// </summary>
    public class TabViewModel : FeatureViewModelWithPTPCFeature
    {
        protected const string viewModelName = "TabViewModel";

        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;             // high priority update
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;             // medium priority update
        protected static FeatureType[] featureTypeSubscriptionPriority3 = null;             // normal update
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;             // not used
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;             // not used

        #region Constructors
        /// <summary>
        /// Tab view model of a container not initialized yet: only the first tab, nothing to reset.
        /// </summary>
        public TabViewModel(ViewModelContainer viewModelContainer)
            : base()
        {
            this.viewModelContainer = viewModelContainer;
        }

        public TabViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }
        #endregion

        #region Properties
        public FeaturesTabViewModel featureTabVM { get; set; }

        /// <summary>
        /// Result of the KX-NetManager initialization
        /// </summary>
        public ErrStatus res { get; set; }

        protected ObservableCollection<TabItem> _TabList = new ObservableCollection<TabItem>();
        /// <summary>
        /// The tabs shown, in the order of TabEnum
        /// </summary>
        public ObservableCollection<TabItem> TabList
        {
            get { return _TabList; }
        }

        protected TabEnum _SelectedTabInTabEnumType = TabEnum.QuickPrint;
        /// <summary>
        /// The selected tab. The tab is left only when the features on it accept their input.
        /// </summary>
        public TabEnum SelectedTabInTabEnumType
        {
            get
            {
                return _SelectedTabInTabEnumType;
            }
            set
            {
                if (value == _SelectedTabInTabEnumType)
                {
                    return;
                }
                if (!IsTabChangeOK())
                {
                    NotifyPropertyChange(nameof(SelectedTabInTabEnumType));
                    return;
                }
                _SelectedTabInTabEnumType = value;
                NotifyPropertyChange(nameof(SelectedTabInTabEnumType));
                InitializeCommandState();
            }
        }

        /// <summary>
        /// The printing defaults are there to reset to only when the settings are opened from an application
        /// </summary>
        public bool IsTabResetAvailable
        {
            get
            {
                return KXSystem.IsFromApplication(GlobalSettings.SourceApplication);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows the tab; a tab shows when one of its features is available.
        /// </summary>
        public void EnableGroup(TabEnum tab)
        {
            string name = tab.ToString();
            if (_TabList.Any(x => x.TabName == name))
            {
                return;
            }

            int index = 0;
            while (index < _TabList.Count && (TabEnum)Enum.Parse(typeof(TabEnum), _TabList[index].TabName) < tab)
            {
                index++;
            }
            _TabList.Insert(index, new TabItem() { TabName = name });
        }

        /// <summary>
        /// Last step of the container's initialization: the first tab shown is selected.
        /// </summary>
        public override ErrStatus Initialize()
        {
            if (_TabList.Count > 0)
            {
                _SelectedTabInTabEnumType = (TabEnum)Enum.Parse(typeof(TabEnum), _TabList[0].TabName);
                NotifyPropertyChange(nameof(SelectedTabInTabEnumType));
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Asks the features of the selected tab whether it may be left; if not, shows why.
        /// </summary>
        protected bool IsTabChangeOK()
        {
            TabChangeManager tabChangeMgr = viewModelContainer?.TabChangeMgr;
            string messageResourceName;
            string titleResourceName;
            if (tabChangeMgr == null || tabChangeMgr.NotifyTabChange(_SelectedTabInTabEnumType, out messageResourceName, out titleResourceName))
            {
                return true;
            }

            if (helperContainer?.MessageBox != null && messageResourceName != null)
            {
                string title = (titleResourceName != null) ? Properties.Resources.ResourceManager.GetString(titleResourceName) : null;
                helperContainer.MessageBox.ShowAsync(Properties.Resources.ResourceManager.GetString(messageResourceName), title, MessageBoxButton.MB_OK);
            }
            return false;
        }
        #endregion

        #region Reset command
        protected Command _ResetTabCommand;
        /// <summary>
        /// Resets the features of the selected tab to the printing defaults
        /// </summary>
        public ICommand ResetTabCommand
        {
            get
            {
                if (_ResetTabCommand == null)
                {
                    _ResetTabCommand = new Command(
                        x =>
                        {
                            viewModelContainer.TabReset.ResetTab(SelectedTabInTabEnumType);
                            InitializeCommandState();
                        },
                        x =>
                        {
                            return IsResetEnabled;
                        });
                }
                return _ResetTabCommand;
            }
        }

        protected bool _IsResetEnabled;
        /// <summary>
        /// A feature of the selected tab differs from the printing defaults
        /// </summary>
        public bool IsResetEnabled
        {
            get { return _IsResetEnabled; }
            protected set { SetProperty(ref _IsResetEnabled, value); }
        }

        /// <summary>
        /// Sets the state of the reset command for the selected tab.
        /// </summary>
        public void InitializeCommandState()
        {
            IsResetEnabled = IsTabResetAvailable && viewModelContainer?.featureVMListByFeatureType != null &&
                viewModelContainer.TabReset.CheckIfResetPossible(SelectedTabInTabEnumType);
            if (_ResetTabCommand != null)
            {
                _ResetTabCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region FeatureViewModel
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
