/*
 * Exposes the job colour-reproduction print setting to the UI and writes it back to the print
 * ticket. Initialization reads the option list and current choice from capabilities and ticket,
 * then folds the None and ICM options into one added None_Advanced entry. The real None-or-ICM
 * choice behind that entry is kept in _ColorRepNoneICM and edited through ColorCorrectionList in a
 * sub-dialog that is opened and closed by events. Changes in the Color and TwoColor view models
 * enable or disable the setting; while disabled the selection is null, and WriteToPrintTicket
 * substitutes the default. State saving, profile and tab-reset members persist and compare both
 * the main selection and the inner None/ICM choice, and most changes also refresh the summary tree
 * row.
 */
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Properties;
using System;


using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
    /// <summary>
    /// Only the None_Advanced case gives this class behaviour beyond plain list selection, and that
    /// handling is spread over initialization, the ColorReproduction and ColorRepNoneICM setters,
    /// and WriteToPrintTicket.
    /// </summary>
    public class ColorReproductionViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
    {

        /// <summary>
        /// Name and namespace pairs handed to GetPTPCFeatureProperties; the single row looks the
        /// feature up as JobColorCorrection in the namespace held by UriString.kxPrivate.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[1, 2]
        {
            {"JobColorCorrection", UriString.kxPrivate}
        };

        protected const string viewModelName = "ColorReproductionViewModel";

        protected const string viewModelPTPCFeatureName = "JobColorCorrection";

        /// <summary>
        /// None and ICM come from the device list but are kept out of the main selector,
        /// None_Advanced is added by this class to stand for both, and ChinaRed is shown only when
        /// the queue reports it installed.
        /// </summary>
        public enum ColorReproductionValue
        {
            PrinterSettings,
            TextGraphics,
            TextPhotos,
            VividColors,
            Publications,
            LineArt,
            CustomTable,
            None,
            ICM,
            ChinaRed,
            None_Advanced
        }

        /// <summary>
        /// Tag sent as the first argument of this view model's change notifications so receivers
        /// can tell which value changed.
        /// </summary>
        public enum FVMValue
        {
            ColorReproduction,
        }

        /// <summary>
        /// Used wherever no selection exists: disabled state, ticket writing, reset and profile
        /// comparison; as an enum field it starts as PrinterSettings, the first member, until
        /// ChangeDefaultSetting assigns it.
        /// </summary>
        protected ColorReproductionValue _ColorReproductionDefault;

        protected const string ColorRepNoneICMProperty = "ColorRepNoneICM";

        /// <summary>
        /// Real None-or-ICM choice behind the None_Advanced entry; it is stored apart because the
        /// main selection only ever shows None_Advanced.
        /// </summary>
        protected ColorReproductionValue _ColorRepNoneICM = ColorReproductionValue.None;

        /// <summary>
        /// Assigning a new value marks the view model modified, re-points _ColorCorrection at the
        /// matching ColorCorrectionList entry so the dialog selection follows, and broadcasts
        /// (ColorReproduction, value) to subscribers; assigning the current value does nothing.
        /// </summary>
        public ColorReproductionViewModel.ColorReproductionValue ColorRepNoneICM
        {
            get
            {
                return this._ColorRepNoneICM;
            }
            set
            {
                if (value != this._ColorRepNoneICM)
                {
                    this.IsModified = true;
                    this._ColorRepNoneICM = value;
                    this.NotifyPropertyChange(ColorRepNoneICMProperty);
                    _ColorCorrection = ColorCorrectionList.Find(x => x.enumType == _ColorRepNoneICM);
                    this.FeatureChangeNotificationSend(this.FeatureVMFeatureType, new object[]
                    {
                        FVMValue.ColorReproduction,
                        value
                    });
                }
            }
        }
        
        protected const string ColorReproductionPropProperty = "ColorReproductionProp"; // Used for NotifyPropertyChange ONLY
        /// <summary>
        /// When the selection is null, as after disabling, the getter reports the default instead;
        /// the setter looks up the list element for the value and routes it through
        /// ColorReproduction so the same side effects run.
        /// </summary>
        public ColorReproductionValue ColorReproductionProp
        {
            get
            {
                return _ColorReproduction != null ? _ColorReproduction.enumType : _ColorReproductionDefault;
            }
            set
            {
                if (_ColorReproduction == null || value != _ColorReproduction.enumType)
                {
                    ColorReproduction = FListUtil.GetElementFromList(ColorReproductionList, value);
                    NotifyPropertyChange(ColorReproductionPropProperty);
                }
            }
        }

        /// <summary>
        /// Selected element of _ColorReproductionList, or null while the feature is disabled by
        /// monochrome or two-colour printing.
        /// </summary>
        protected FListElement<ColorReproductionValue> _ColorReproduction;

        protected const string ColorReproductionProperty = "ColorReproduction";
        public FListElement<ColorReproductionValue> ColorReproduction
        {
            get
            {
                return this._ColorReproduction;
            }
            set
            {
                // Elements are compared by reference, so assigning a different element object with
                // the same enum value still counts as a change.
                if ((object)value != (object)this._ColorReproduction)
                {
                    this.HandleValue(ref this._ColorReproduction, ref this._ColorReproductionList, ColorReproductionViewModel.ColorReproductionProperty, ColorReproductionViewModel.ColorReproductionListProperty, FVMValue.ColorReproduction, value, new string[] { ColorReproductionPropProperty });
                    // The checks from here read the field as HandleValue left it. Choosing
                    // None_Advanced resets the inner choice to None and tells bindings that
                    // ColorCorrection changed; for example, picking None_Advanced while ICM was
                    // stored leaves ColorRepNoneICM at None.
                    if (_ColorReproduction != null && _ColorReproduction.enumType == ColorReproductionValue.None_Advanced)
                    {
                        ColorRepNoneICM = ColorReproductionValue.None;
                        NotifyPropertyChange("ColorCorrection");
                    }
                    // With None_Advanced now selected this can open the correction dialog straight
                    // away.
                    UpdateIsColorReproSettingsButtonAvailable();
                    UpdateSummaryTree();
                }
            }
        }

        /// <summary>
        /// Full option list, still holding None, ICM, ChinaRed and the added None_Advanced; the
        /// main selector shows the filtered copy instead.
        /// </summary>
        protected List<FListElement<ColorReproductionValue>> _ColorReproductionList;

        protected const string ColorReproductionListProperty = "ColorReproductionList";
        public List<FListElement<ColorReproductionValue>> ColorReproductionList
        {
            get
            {
                return this._ColorReproductionList;
            }
            protected set
            {
                this.HandleList<ColorReproductionViewModel.ColorReproductionValue, ColorReproductionViewModel.FVMValue>(ref this._ColorReproduction, ref this._ColorReproductionList, ColorReproductionViewModel.ColorReproductionProperty, ColorReproductionViewModel.ColorReproductionListProperty, ref this._IsModified, ColorReproductionViewModel.FVMValue.ColorReproduction, value);
            }
        }

        /// <summary>
        /// Options for the main selector: _ColorReproductionList without None and ICM, and without
        /// ChinaRed unless the queue reports it installed.
        /// </summary>
        protected List<FListElement<ColorReproductionValue>> _ColorReproductionFilteredList;

        public List<FListElement<ColorReproductionValue>> ColorReproductionFilteredList
        {
            get => _ColorReproductionFilteredList;
            set => SetProperty(ref _ColorReproductionFilteredList, value);
        }

        /// <summary>
        /// Only the None and ICM entries, shown in the correction dialog; they are the same element
        /// objects that sit in _ColorReproductionList.
        /// </summary>
        public List<FListElement<ColorReproductionValue>> ColorCorrectionList { get; set; }

        protected FListElement<ColorReproductionValue> _ColorCorrection;

        public FListElement<ColorReproductionValue> ColorCorrection
        {
            get => _ColorCorrection;
            set
            {
                // Null assignments, such as a selector clearing its value, are ignored so the
                // inner choice is kept; a non-null element also updates ColorRepNoneICM, which
                // marks the change and broadcasts it.
                if (value != null)
                {
                    SetProperty(ref _ColorCorrection, value);
                    ColorRepNoneICM = value.enumType;
                }
            }
        }

        public ColorReproductionViewModel()
            : base()
        {
        }

        /// <summary>
        /// The five subscription arrays are static because a constructor initializer cannot read
        /// instance fields.
        /// </summary>
        public ColorReproductionViewModel(FeatureType featureType, 
                                           ConstraintManager constraintManager, 
                                           ViewModelContainer viewModelContainer,
                                           Helpers.HelperContainer helperContainer)
            : base(viewModelName, 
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
        }

        /// <summary>
        /// Loads options and selection, rebuilds the lists around None_Advanced, names the
        /// correction entries and adds the summary row. Example: options {PrinterSettings, None,
        /// ICM, ChinaRed} with ICM selected and no ChinaRed installed end as list {PrinterSettings,
        /// None, ICM, ChinaRed, None_Advanced}, selection None_Advanced, _ColorRepNoneICM ICM,
        /// filtered list {PrinterSettings, None_Advanced} and ColorCorrectionList {None, ICM}.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            if (GetPTPCFeatureProperties(null,
                                          null,
                                          this.vmPTPCFeatureName,
                                          ref this.vmPTPCNameUsed,
                                          ref this.vmPTPCUriUsed,
                                          ref this.featureFromCap,
                                          ref this.featureFromTicket,
                                          ref this._ColorReproduction,
                                          out this._ColorReproductionList) != ErrStatus.STATUS_OK)
            {
                // Without the feature the view model reports itself unavailable and none of the
                // list setup below runs.
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            bool isChinaRed = false;
            string chinaRedName = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.ChinaRedInstalled);
            // If the helper container or property bag is missing the call is skipped, isChinaRed
            // stays false and ChinaRed is filtered out.
            helperContainer?.QueuePropertyBag?.GetBool(chinaRedName, out isChinaRed);

            // Replaces ICM and None options with ColorCorrection options (None - Advanced, ICM - Advanced, None, ICM)
            if (_ColorReproductionList.FirstOrDefault(x => x.enumType == ColorReproductionValue.None || x.enumType == ColorReproductionValue.ICM && x.enumType != ColorReproductionValue.ChinaRed) != null)
            {
                // None_Advanced is appended only when None or ICM is offered, so devices without
                // either never see it.
                _ColorReproductionList.Add(new FListElement<ColorReproductionValue>(ColorReproductionValue.None_Advanced));
                // A current None or ICM choice moves into _ColorRepNoneICM and the visible
                // selection becomes None_Advanced; both fields are set directly, so no change
                // notification is raised here.
                if (_ColorReproduction.enumType == ColorReproductionValue.None || _ColorReproduction.enumType == ColorReproductionValue.ICM && _ColorReproduction.enumType != ColorReproductionValue.ChinaRed)
                {
                    _ColorRepNoneICM = _ColorReproduction.enumType;
                    _ColorReproduction = FListUtil.GetElementFromList(_ColorReproductionList, ColorReproductionValue.None_Advanced);
                }
            }

            if (!isChinaRed)
            {
                _ColorReproductionFilteredList = new List<FListElement<ColorReproductionValue>>(_ColorReproductionList.Where(
                 x => x.enumType != ColorReproductionValue.ICM && x.enumType != ColorReproductionValue.None && x.enumType != ColorReproductionValue.ChinaRed));
            }
            else
            {
                _ColorReproductionFilteredList = new List<FListElement<ColorReproductionValue>>(_ColorReproductionList.Where(
                 x => x.enumType != ColorReproductionValue.ICM && x.enumType != ColorReproductionValue.None));
            }

            ColorCorrectionList = new List<FListElement<ColorReproductionValue>>(_ColorReproductionList.Where(x => x.enumType == ColorReproductionValue.ICM || x.enumType == ColorReproductionValue.None));
            // Picks the dialog entry matching the stored inner choice; this is null when that
            // option is not offered.
            _ColorCorrection = ColorCorrectionList.Find(x => x.enumType == _ColorRepNoneICM);

            // These elements are shared with _ColorReproductionList, so the new None and ICM
            // display names appear there too.
            foreach (var item in ColorCorrectionList)
            {
                if (item.enumType == ColorReproductionValue.None)
                {
                    item.displayName = Resources.ICM_None;
                }
                else if (item.enumType == ColorReproductionValue.ICM)
                {
                    item.displayName = Resources.ICM_ICM;
                }
            }

            // Runs after the selection is final; with None_Advanced selected it can already raise
            // the open-dialog event if a handler is attached.
            UpdateIsColorReproSettingsButtonAvailable();

            bool hide = false;
            string hideName = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
            // A missing bag leaves hide false, so the summary row is added.
            helperContainer?.QueuePropertyBag?.GetBool(hideName, out hide);

            // Add to Summary Tree
            if (hide == false)
            {
                ViewModelContainer vmContainer = viewModelContainer;
                SummaryTreeViewModel stVM = vmContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;

                // A null selection is shown as Off in the summary.
                if (ColorReproduction != null)
                {
                    stVM.AddToSummaryTree(Resources.ColorReproduction, ColorReproduction.displayName, Resources.Imaging);
                }
                else
                {
                    stVM.AddToSummaryTree(Resources.ColorReproduction, Resources.Off, Resources.Imaging);
                }

            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Applies the colour mode once all view models exist: a monochrome Color value or
        /// two-colour on disables the feature and clears the field directly, so no change is
        /// broadcast, then bindings and the summary tree are refreshed. Nothing changes when no
        /// Color view model is registered.
        /// </summary>
        public override ErrStatus FinalInitialization()
        {
            Jalrovik.Driver.Core.Features.ViewModel.BasicTab.ColorViewModel colorVM = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as Jalrovik.Driver.Core.Features.ViewModel.BasicTab.ColorViewModel;
            Jalrovik.Driver.Core.Features.ViewModel.BasicTab.TwoColorViewModel twoVM = viewModelContainer.GetFeatureViewModel(FeatureType.TwoColor) as Jalrovik.Driver.Core.Features.ViewModel.BasicTab.TwoColorViewModel;

            if (colorVM != null)
            {
                if ((colorVM.Color.enumType == ColorViewModel.ColorValue.Monochrome) || (twoVM != null && twoVM.TwoColorBool))
                {
                    FVMIsEnabled = false;

                    _ColorReproduction = null;

                    NotifyPropertyChange(ColorReproductionProperty);

                    UpdateSummaryTree();
                }
                else
                {
                    FVMIsEnabled = true;
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Reacts to Color and TwoColor, the only types in the subscription arrays; any other type
        /// falls through and returns OK.
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, params object[] args)
        {
            Jalrovik.Driver.Core.Features.ViewModel.BasicTab.TwoColorViewModel twoVM = viewModelContainer.GetFeatureViewModel(FeatureType.TwoColor) as Jalrovik.Driver.Core.Features.ViewModel.BasicTab.TwoColorViewModel;
            Jalrovik.Driver.Core.Features.ViewModel.BasicTab.ColorViewModel colorVM = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as Jalrovik.Driver.Core.Features.ViewModel.BasicTab.ColorViewModel;
            switch (featureType)
            {
                // Watch Color List for selected colour options.
                case FeatureType.Color:
                    // ProcessFeatureChange gets the sender's arguments, the value to match
                    // (Monochrome) and the disable and enable callbacks.
                    ProcessFeatureChange(args[0], Jalrovik.Driver.Core.Features.ViewModel.BasicTab.ColorViewModel.FVMValue.Color,
                                         args[1], Jalrovik.Driver.Core.Features.ViewModel.BasicTab.ColorViewModel.ColorValue.Monochrome,
                                         this.DisableColorReproduction,
                                         this.EnableColorReproduction);
                    break;

                case FeatureType.TwoColor:
                    // With two-colour on, the TwoColor arguments are matched against On; otherwise
                    // the Color view model's current value decides, so turning two-colour off on a
                    // colour job re-enables the feature.
                    if (twoVM != null && twoVM.TwoColorBool)
                    {
                        ProcessFeatureChange(args[0], Jalrovik.Driver.Core.Features.ViewModel.BasicTab.TwoColorViewModel.FVMValue.TwoColor,
                                             args[1], Jalrovik.Driver.Core.Features.ViewModel.BasicTab.TwoColorViewModel.TwoColorValue.On,
                                             this.DisableColorReproduction,
                                             this.EnableColorReproduction);
                    }
                    else
                    {
                        if (colorVM.Color.enumType == ColorViewModel.ColorValue.Monochrome)
                        {
                            this.DisableColorReproduction();
                        }
                        else
                        {
                            this.EnableColorReproduction();
                        }
                    }
                    break;
            }
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // A disabled feature still writes a value: the default element is looked up and stored
            // back into the field.
            if (_ColorReproduction == null)
            {
                _ColorReproduction = _ColorReproductionList.Find(x => x.enumType == this._ColorReproductionDefault);
            }

            // "NONE" Advanced NONE is NONE which is based on user's choice.
            if (_ColorReproduction.enumType == ColorReproductionValue.None_Advanced)
            {
                this.SetPTPCFeatureOption(GetUri(this._ColorRepNoneICM), this._ColorRepNoneICM.ToString(), featureFromCap, featureFromTicket);
            }
            else
            {
                this.SetPTPCFeatureOption(GetUri(ColorReproduction.enumType), this.ColorReproduction.enumType.ToString(), featureFromCap, featureFromTicket);
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Only None lives in the psk namespace; every other option, including ICM and
        /// None_Advanced, maps to kxPrivate.
        /// </summary>
        protected string GetUri(ColorReproductionValue value)
        {
            if (value == ColorReproductionValue.None)
            {
                return UriString.psk;
            }
            else
            {
                return UriString.kxPrivate;
            }
        }

        /// <summary>
        /// Clearing through the ColorReproduction setter makes the button update see a null
        /// selection and change nothing, so the button flag is cleared here explicitly.
        /// </summary>
        protected virtual ErrStatus DisableColorReproduction()
        {
            FVMIsEnabled = false;
            ColorReproduction = null;
            IsColorReproSettingsButtonAvailable = false;
            return ErrStatus.STATUS_OK;
        }

        protected virtual ErrStatus EnableColorReproduction()
        {
            FVMIsEnabled = true;
            // Re-enabling selects the default option, not the choice held before the feature was
            // disabled.
            ColorReproduction = ColorReproductionList.Find(x => x.enumType == _ColorReproductionDefault);
            return ErrStatus.STATUS_OK;
        }

        protected void ExecuteColorCorrectionOpenDialogCommand(object parameter)
        {
            this.RaiseColorCorrectionOpenDialogEvent(this.viewModelContainer);
        }

        protected bool _canExecuteColorCorrectionOpenDialogCommand = true;

        /// <summary>
        /// Setting this raises CanExecuteChanged; reading ColorCorrectionOpenDialogCommand there
        /// creates the command if it does not exist yet.
        /// </summary>
        protected bool canExecuteColorCorrectionOpenDialogCommand
        {
            get
            {
                return this._canExecuteColorCorrectionOpenDialogCommand;
            }
            set
            {
                this._canExecuteColorCorrectionOpenDialogCommand = value;
                ((Command)this.ColorCorrectionOpenDialogCommand).RaiseCanExecuteChanged();
            }
        }

        protected bool CanExecuteColorCorrectionOpenDialogCommand(object parameter)
        {
            return this.canExecuteColorCorrectionOpenDialogCommand;
        }

        protected ICommand _ColorCorrectionOpenDialogCommand;

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public ICommand ColorCorrectionOpenDialogCommand
        {
            get
            {
                if (this._ColorCorrectionOpenDialogCommand == null)
                {
                    this._ColorCorrectionOpenDialogCommand = new Command(this.ExecuteColorCorrectionOpenDialogCommand, this.CanExecuteColorCorrectionOpenDialogCommand);
                }
                return this._ColorCorrectionOpenDialogCommand;
            }
        }

        public event EventHandler<ViewModelContainer> ColorCorrectionOpenDialogEvent;

        /// <summary>
        /// Nothing happens without a handler; otherwise the container state is saved, the container
        /// is told a sub-dialog opens, and then the handler runs, in that order.
        /// </summary>
        public void RaiseColorCorrectionOpenDialogEvent(ViewModelContainer e)
        {
            if (this.ColorCorrectionOpenDialogEvent != null)
            {
                this.viewModelContainer.SaveState();
                this.viewModelContainer.NotifySubDialogOpen();
                this.ColorCorrectionOpenDialogEvent(this, e);
            }
        }

        protected bool _IsColorReproSettingsButtonAvailable;

        public bool IsColorReproSettingsButtonAvailable
        {
            get => _IsColorReproSettingsButtonAvailable;
            set => SetProperty(ref _IsColorReproSettingsButtonAvailable, value);
        }

        /// <summary>
        /// Shows the settings button only for None_Advanced and opens the dialog at once in that
        /// case; with a null selection the flag and the dialog are left as they were.
        /// </summary>
        protected void UpdateIsColorReproSettingsButtonAvailable()
        {
            if (_ColorReproduction != null)
            {
                this.IsColorReproSettingsButtonAvailable = _ColorReproduction.enumType == ColorReproductionValue.None_Advanced;
                if (IsColorReproSettingsButtonAvailable)
                {
                    this.RaiseColorCorrectionOpenDialogEvent(viewModelContainer);
                }
            }
        }

        /// <summary>
        /// OK closes the correction dialog with true.
        /// </summary>
        protected void ExecuteColorCorrectionOKCommand(object parameter)
        {
            RaiseColorCorrectionCloseDialogEvent(true);
        }

        protected bool _canExecuteColorCorrectionOKCommand = true;

        /// <summary>
        /// Setting this raises CanExecuteChanged and creates the OK command on first use.
        /// </summary>
        protected bool canExecuteColorCorrectionOKCommand
        {
            get
            {
                return this._canExecuteColorCorrectionOKCommand;
            }
            set
            {
                this._canExecuteColorCorrectionOKCommand = value;
                ((Command)this.ColorCorrectionOKCommand).RaiseCanExecuteChanged();
            }
        }

        protected bool CanExecuteColorCorrectionOKCommand(object parameter)
        {
            return this.canExecuteColorCorrectionOKCommand;
        }

        protected ICommand _ColorCorrectionOKCommand;

        public ICommand ColorCorrectionOKCommand
        {
            get
            {
                if (this._ColorCorrectionOKCommand == null)
                {
                    this._ColorCorrectionOKCommand = new Command(this.ExecuteColorCorrectionOKCommand, this.CanExecuteColorCorrectionOKCommand);
                }
                return this._ColorCorrectionOKCommand;
            }
        }

        /// <summary>
        /// Cancel closes the correction dialog with false.
        /// </summary>
        protected void ExecuteColorCorrectionCancelCommand(object parameter)
        {
            RaiseColorCorrectionCloseDialogEvent(false);
        }

        protected bool _canExecuteColorCorrectionCancelCommand = true;

        /// <summary>
        /// Setting this raises CanExecuteChanged and creates the Cancel command on first use.
        /// </summary>
        protected bool canExecuteColorCorrectionCancelCommand
        {
            get
            {
                return this._canExecuteColorCorrectionCancelCommand;
            }
            set
            {
                this._canExecuteColorCorrectionCancelCommand = value;
                ((Command)this.ColorCorrectionCancelCommand).RaiseCanExecuteChanged();
            }
        }

        protected bool CanExecuteColorCorrectionCancelCommand(object parameter)
        {
            return this.canExecuteColorCorrectionCancelCommand;
        }

        protected ICommand _ColorCorrectionCancelCommand;

        public ICommand ColorCorrectionCancelCommand
        {
            get
            {
                if (this._ColorCorrectionCancelCommand == null)
                {
                    this._ColorCorrectionCancelCommand = new Command(this.ExecuteColorCorrectionCancelCommand, this.CanExecuteColorCorrectionCancelCommand);
                }
                return this._ColorCorrectionCancelCommand;
            }
        }

        public event EventHandler<Boolean> ColorCorrectionCloseDialogEvent;

        /// <summary>
        /// Without a handler nothing runs; otherwise the container processes the close with the
        /// OK/Cancel flag, is notified that the sub-dialog closed, and then the handler is called.
        /// </summary>
        public void RaiseColorCorrectionCloseDialogEvent(Boolean e)
        {
            if (this.ColorCorrectionCloseDialogEvent != null)
            {
                vmContainerProcessCloseDialog(e);
                viewModelContainer.NotifySubDialogClose(e);
                this.ColorCorrectionCloseDialogEvent(this, e);
            }
        }

        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        /// <summary>
        /// Only the third priority level lists feature types, Color and TwoColor; the other levels
        /// are null.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority3 = { FeatureType.Color, FeatureType.TwoColor };
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        /// <summary>
        /// The inner None/ICM choice is saved as its own property beside the main selection, so a
        /// saved None_Advanced can be restored with its real meaning.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage stateStorage)
        {
            this.HandleSaveProperty<ColorReproductionValue>(this._ColorRepNoneICM, ColorReproductionViewModel.ColorRepNoneICMProperty, stateStorage);
            return this.HandleSaveStateFeatureType<ColorReproductionValue>(this._ColorReproduction, this._ColorReproductionList, ColorReproductionViewModel.ColorReproductionProperty,
                                                          stateStorage);
        }

        public override ErrStatus RestoreState(VMCPropertyStorage stateStorage, RestoreStateTypeEnum type)
        {
            // The inner choice is restored first so the dialog selection can be resynced before
            // the main selection.
            this.HandleRestoreProperty<ColorReproductionValue, FVMValue>(ref this._ColorRepNoneICM, ColorReproductionViewModel.ColorRepNoneICMProperty, FVMValue.ColorReproduction,
                                                                      type, stateStorage);

            // Resyncs the dialog selection with the restored inner choice.
            _ColorCorrection = ColorCorrectionList.Find(x => x.enumType == _ColorRepNoneICM);
            
            this.HandleRestoreStateFeatureType<ColorReproductionValue, FVMValue>(ref this._ColorReproduction, this._ColorReproductionDefault, this._ColorReproductionList,
                                                                             ColorReproductionViewModel.ColorReproductionProperty, FVMValue.ColorReproduction, type,
                                                                             stateStorage, ColorReproductionPropProperty);
            
            // Set directly rather than through UpdateIsColorReproSettingsButtonAvailable, so
            // restoring never opens the dialog; this line reads enumType and so expects a non-null
            // selection after the restore.
            IsColorReproSettingsButtonAvailable = _ColorReproduction.enumType == ColorReproductionValue.None_Advanced;
            
            UpdateSummaryTree();

            return ErrStatus.STATUS_OK;
        }


        public ErrStatus InitializeDefaults()
        {
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Unlike RestoreState, this goes through the update method, so a default of None_Advanced
        /// opens the dialog when a handler is attached.
        /// </summary>
        public ErrStatus RestoreDefault()
        {
            ErrStatus status = this.HandleRestoreDefaultFeatureType(ref _ColorReproduction, _ColorReproductionDefault, _ColorReproductionList, 
                                                                    ColorReproductionProperty, ColorReproductionPropProperty);
            UpdateIsColorReproSettingsButtonAvailable();
            UpdateSummaryTree();
            return status;
        }

        public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            // The default field is handed over by reference together with the option list and
            // property name.
            return this.HandleChangeDefaultSettingFeatureType(ref _ColorReproductionDefault, ColorReproductionList, 
                                                              ColorReproductionProperty, propertyStorage);
        }

        /// <summary>
        /// Reports no default-setting details for this feature.
        /// </summary>
        public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            // Profile lines are added only when the stored selection can be read and differs from
            // the default.
            if (this.HandleGetDiffFromDefaultFeatureType(out ColorReproductionValue resultValue,
                                                         this.ColorReproductionList,
                                                         ColorReproductionProperty,
                                                         propertyStorage) == ErrStatus.STATUS_OK &&
                    resultValue != this._ColorReproductionDefault)
            {
                // None_Advanced is described by its stored inner choice: None gives one
                // ColorCorrection line with ICM_None, anything else gives a ColorReproduction line
                // with ICCProfile plus a ColorCorrection line with ICM_ICM.
                if (resultValue == ColorReproductionValue.None_Advanced)
                {
                    this.HandleGetDiffFromDefaultPropertyType(out ColorReproductionValue ColorRepNone_ICM, ColorRepNoneICMProperty, propertyStorage);
                    if (ColorRepNone_ICM == ColorReproductionValue.None)
                    {
                        profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.ColorCorrection, ProfileDetailType.ResourceMatch, ProfileItemDetailValue.ICM_None);
                    }
                    else
                    {
                        profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.ColorReproduction, ProfileDetailType.ResourceMatch, ProfileItemDetailValue.ICCProfile);
                        profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.ColorCorrection, ProfileDetailType.ResourceMatch, ProfileItemDetailValue.ICM_ICM);
                    }


                }
                else
                {
                    // Any other option is listed by its enum value.
                    profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.ColorReproduction, ProfileDetailType.Enum, resultValue);

                }

            }

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
        {
            // On a non-colour printer the colour-reproduction entry is removed from the import
            // storage, so it is not part of the import.
            if (viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.Color))
            {
                ColorViewModel colorVM = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                if (colorVM != null && !colorVM.IsColorPrinter)
                {
                    propertyStorage.RemoveProperty(ColorReproductionViewModel.ColorReproductionProperty);
                }
            }

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Only CheckProfileData is handled, with the import storage expected in obj[0]; any other
        /// request, or a non-storage argument, returns OK.
        /// </summary>
        public ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj)
        {

            ErrStatus status = ErrStatus.STATUS_OK;

            switch (request)
            {
                case ProfileRequestType.CheckProfileData:
                    VMCPropertyStorage importPropertyStorage = obj[0] as VMCPropertyStorage;
                    if (importPropertyStorage != null)
                    {
                        status = this.ProcessCheckProfileData(importPropertyStorage);
                    }
                    break;
            }

            return status;
        }

        /// <summary>
        /// Returns NG for a non-colour printer whose profile stores an option other than None; a
        /// profile without the property, or holding None, passes.
        /// </summary>
        protected virtual ErrStatus ProcessCheckProfileData(VMCPropertyStorage propertyStorage)
        {
            ErrStatus status = ErrStatus.STATUS_OK;

            if (this.viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.Color))
            {
                ColorViewModel colorVM = this.viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                if (colorVM != null && !colorVM.IsColorPrinter)
                {
                    if (GetColorReproductionFromStorage(propertyStorage, out ColorReproductionValue colorRep) == ErrStatus.STATUS_OK &&
                        colorRep != ColorReproductionValue.None)
                    {
                        status = ErrStatus.STATUS_NG;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Reads the stored selection without touching the view model; colorRep stays None and the
        /// result NG unless the stored object is an element of this option type.
        /// </summary>
        public static ErrStatus GetColorReproductionFromStorage(VMCPropertyStorage propertyStorage, out ColorReproductionValue colorRep)
        {
            ErrStatus status = ErrStatus.STATUS_NG;
            colorRep = ColorReproductionValue.None;
            if (propertyStorage.RestorePropertyFeatureType(ColorReproductionViewModel.ColorReproductionProperty) is FListElement<ColorReproductionValue> tColorRep)
            {
                colorRep = tColorRep.enumType;
                status = ErrStatus.STATUS_OK;
            }
            return status;

        }

        /// <summary>
        /// Checks the features contained in the ViewModel class against to baseStorage.
        /// </summary>
        /// <param name="tab">in: TabType</param>
        /// <param name="baseStorage">in: base to compare against </param>
        /// <returns>True if the ViewModel features are different from the baseStorage</returns>
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            // A difference in the main selection makes reset possible; a null current selection
            // skips this check.
            if (ErrStatus.STATUS_OK == this.HandleGetDiffFromDefaultFeatureType(out ColorReproductionValue resultValue,
                                                                         this.ColorReproductionList,
                                                                         ColorReproductionViewModel.ColorReproductionProperty,
                                                                         baseStorage))
            {
                if (this.ColorReproduction != null && this.ColorReproduction.enumType != resultValue)
                {
                    return true;
                }
            }

            // NONE Advanced
            if (ErrStatus.STATUS_OK == this.HandleGetDiffFromDefaultPropertyType(out ColorReproductionValue colorRepNone_ICM,
                ColorReproductionViewModel.ColorRepNoneICMProperty,
                baseStorage))
            {
                // The inner None/ICM choice is compared even when the main selection matches, so a
                // changed correction choice alone makes reset possible.
                if (this.ColorRepNoneICM != colorRepNone_ICM)
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Edits the existing summary row to the selection's display name, or Off when none, and
        /// always sets the NameWithColon row to Off; without a SummaryTree view model nothing
        /// happens.
        /// </summary>
        private void UpdateSummaryTree()
        {
            ViewModelContainer vmContainer = viewModelContainer;
            SummaryTreeViewModel stVM = vmContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
            if (stVM != null)
            {
                if (_ColorReproduction != null)
                {
                    stVM.EditItemInSummaryTree(Resources.ColorReproduction, _ColorReproduction.displayName);
                }
                else
                {
                    stVM.EditItemInSummaryTree(Resources.ColorReproduction, Resources.Off);
                }

                stVM.EditItemInSummaryTree(Resources.NameWithColon, Resources.Off);
            }
        }
    }
}
