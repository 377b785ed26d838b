/*
 * Code-behind for a modal WPF dialog that edits watermarks. On load it takes the
 * WatermarkViewModel from the ViewModelContainer in the DataContext and subscribes to its close,
 * browse, focus and invalid-input events; on unload it unsubscribes them all. The text color combo
 * and a color picker share the fields replaceCustomColor and prevSelectedItem, so that choosing
 * the Custom entry opens the picker once and a cancel restores the earlier choice. Colors move
 * between the picker and the view model as "#AARRGGBB" hex strings. Changing the watermark list
 * selection is checked by the view model first. The value converters below map watermark values to
 * and from control values for bindings.
 */
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab;
using Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.EventArguments;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Helpers.Events;
using Jalrovik.Driver.DesktopApp.Features.View.Common;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Controls;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AppProperties = Jalrovik.Driver.Core.Properties;
using KeyBoard = System.Windows.Input.Keyboard;
using WatermarkFontStyle = Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.FontStyle;

namespace Jalrovik.Driver.DesktopApp.Features.View.AdvancedTab
{
    /// <summary>
    /// Interaction logic for WatermarkWindow.xaml
    /// </summary>
    public partial class WatermarkWindow : Window
    {
        /// <summary>
        /// Set by ShowColorPickerWindow once the picker is accepted.
        /// TextColorCombo_SelectionChanged then clears it and returns early one time for a Custom
        /// selection instead of opening the picker again.
        /// </summary>
        private bool replaceCustomColor;
        /// <summary>
        /// When true, the preview's offset-change-by-rotation event is marked Handled.
        /// </summary>
        private bool bDontUpdateOffset;
        /// <summary>
        /// When true, the preview's update-watermark event is marked Handled.
        /// </summary>
        private bool bDontUpdateWatermark;
        /// <summary>
        /// The last text color item the combo settled on; it is put back when the color picker is
        /// cancelled.
        /// </summary>
        protected FListElement<string> prevSelectedItem;
        /// <summary>
        /// Set in Window_Loaded and cleared in Window_Unloaded; handlers that use it assume the
        /// window is loaded.
        /// </summary>
        private WatermarkViewModel wvm;

        public WatermarkWindow()
        {
            // Arabic and Hebrew UI cultures get right-to-left layout; every other culture is
            // left-to-right.
            if (GlobalSettings.CurrentUICultureParentName == "ar" || GlobalSettings.CurrentUICultureParentName == "he")
            {
                FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = FlowDirection.LeftToRight;
            }

            InitializeComponent();

            ShowInTaskbar = false;
            // Owned by the main window and hidden from the taskbar, so the dialog stays tied to
            // the application window.
            Owner = Application.Current.MainWindow;
            replaceCustomColor = false;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing from the title bar leaves DialogResult null, so the cancel button's command
            // runs if it can, and closing acts like Cancel. When the view model has already set
            // DialogResult through wvm_CloseDialogEvent, this step is skipped and the command does
            // not run again.
            if (DialogResult == null
                && CancelButton?.Command?.CanExecute(CancelButton?.CommandParameter) == true)
            {
                CancelButton?.Command?.Execute(CancelButton?.CommandParameter);
            }
        }


        /// <summary>
        /// Event to handle browse button clicks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            BrowseDialog dlg = new BrowseDialog(BrowseDialog.DialogType.OpenFile);
            dlg.Description = AppProperties.Resources.BrowseImageWatermark;
            // The filter is description|pattern pairs; the first pair joins every supported
            // extension, and the others list each format on its own.
            dlg.Filter = AppProperties.Resources.AllSupportedImages + " (*.bmp,*.dib,*.jpeg,*.jpg,*.jpe,*.jfif,*.gif,*.png)|*.bmp;*.dib;*.jpeg;*.jpg;*.jpe;*.jfif;*.gif;*.png|" +
                         AppProperties.Resources.BitmapFiles + " (*.bmp,*.dib)|*.bmp;*.dib|" +
                         "JPEG (*.jpeg,*.jpg,*.jpe,*.jfif)|*.jpeg;*.jpg;*.jpe;*.jfif|" +
                         "GIF (*.gif)|*.gif|" +
                         "PNG (*.png)|*.png";

            bool? result = dlg.ShowDialog();
            if (result != null && result == true)
            {
                // Only an accepted dialog writes the path into the image box; a cancel leaves the
                // text as it was.
                WatermarkImageBox.Text = dlg.SelectedFilePath;
            }
        }


        /// <summary>
        /// Event to suppress offset changes coming from the preview rotation
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void Preview_PreviewOffsetChangeByRotation(object sender, PreviewOffsetChangeByRotationEventArgs e)
        {
            e.Handled = bDontUpdateOffset;
        }

        /// <summary>
        /// Event to suppress watermark updates coming from the preview
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void Preview_PreviewUpdateWatermark(object sender, PreviewUpdateWatermarkEventArgs e)
        {
            e.Handled = bDontUpdateWatermark;
        }

        /// <summary>
        /// Shows the color picker and stores the chosen custom text color.
        /// </summary>
        protected bool ShowColorPickerWindow()
        {
            var retVal = false;

            var ctrl = DataContext as ViewModelContainer;
            var vm = ctrl.GetFeatureViewModel(FeatureType.Watermark) as WatermarkViewModel;

            var dlg = new ColorPicker();

            // TextColorType.enumType holds "#AARRGGBB". Dropping '#' and parsing as hex gives a
            // 32-bit value that is split by shifts; for example "#FF336699" gives A=0xFF, R=0x33,
            // G=0x66, B=0x99. A string that is not hex makes uint.Parse throw.
            var color = uint.Parse(vm.TextColorType.enumType.Substring(1), NumberStyles.HexNumber);
            dlg.SelectedColor = Color.FromArgb((byte)(color >> 24), (byte)(color >> 16), (byte)(color >> 8), (byte)color);

            // Saved custom colors are loaded only when there are more than one; with none or one,
            // the palette is seeded with the current color alone.
            if (vm.Watermark.Text.CustomColors != null && vm.Watermark.Text.CustomColors.Count > 1)
            {
                foreach (var item in vm.Watermark.Text.CustomColors)
                {
                    var val = uint.Parse(item.Substring(1), NumberStyles.HexNumber);
                    var cr = Color.FromArgb((byte)(val >> 24), (byte)(val >> 16), (byte)(val >> 8), (byte)val);
                    dlg.CustomColors.Add(cr);
                }
            }
            else
            {
                dlg.CustomColors.Add(dlg.SelectedColor);
            }

            // On OK the old Custom entry is removed and a new one with the chosen color is added
            // and selected. replaceCustomColor is set first so the selection change this causes
            // does not reopen the picker.
            if (dlg.ShowDialog() == true)
            {
                retVal = true;
                replaceCustomColor = true;
                string strCustom = AppProperties.Resources.Custom.ToString();
                FListElement<string> highlightItem = vm.TextColorTypeList.Find(x => strCustom.Equals(x.displayName));
                vm.TextColorTypeList.Remove(highlightItem);
                // Alpha is always written as FF, whatever the picker returns; for example R=0x12,
                // G=0xAB, B=0x00 gives "#FF12AB00".
                var strColor = "#FF" + dlg.SelectedColor.R.ToString("X2") + dlg.SelectedColor.G.ToString("X2") + dlg.SelectedColor.B.ToString("X2");

                var item = new FListElement<string>(strColor, Jalrovik.Driver.Core.Modules.KXPrintSchema.ConstraintType.DEFAULT);
                item.displayName = strCustom;
                vm.TextColorTypeList.Add(item);
                vm.TextColorType = item;


                if (vm.Watermark.Text.CustomColors == null)
                {
                    vm.Watermark.Text.CustomColors = new System.Collections.Generic.List<string>();
                }

                // The stored palette is replaced as a whole by the dialog's palette, each entry in
                // the same "#FF" + RGB form.
                vm.Watermark.Text.CustomColors.Clear();
                foreach (var item1 in dlg.CustomColors)
                {
                    var strColor1 = "#FF" + item1.R.ToString("X2") + item1.G.ToString("X2") + item1.B.ToString("X2");
                    vm.Watermark.Text.CustomColors.Add(strColor1);
                }

                vm.Watermark.Text.CustomColorSelected = strColor;
            }
            // True only when the picker was accepted; callers use false to undo the selection.
            return retVal;
        }

        /// <summary>
        /// Event to handle the edit button inside the text color item template
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextColorEditDataTemplate_Click(object sender, RoutedEventArgs e)
        {
            // The drop-down is closed before the picker or a new selection takes over.
            TextColorCombo.IsDropDownOpen = false;
            FListElement<string> selectedValue = TextColorCombo.SelectedItem as FListElement<string>;
            string strCustom = AppProperties.Resources.Custom.ToString();

            var ctrl = DataContext as ViewModelContainer;
            var vm = ctrl.GetFeatureViewModel(FeatureType.Watermark) as WatermarkViewModel;

            // For a non-Custom item the Custom entry is only selected here. That raises
            // TextColorCombo_SelectionChanged, which decides whether the picker opens.
            if (selectedValue.displayName != AppProperties.Resources.Custom)
            {
                TextColorCombo.SelectedItem = vm.TextColorTypeList.Find(x => strCustom.Equals(x.displayName));
                return;
            }

            ShowColorPickerWindow();
        }

        /// <summary>
        /// Event to open the color picker when the custom text color is chosen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextColorCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection the handler returns before prevSelectedItem is touched.
            if (TextColorCombo.SelectedItem == null)
            {
                return;
            }

            string selectedName = (TextColorCombo.SelectedItem as FListElement<string>).displayName;
            string strCustom = AppProperties.Resources.Custom.ToString();

            if (selectedName.Equals(strCustom))
            {
                // Only a focused combo opens the picker, so Custom selections made in code while
                // the combo lacks focus never show the dialog.
                if (!TextColorCombo.IsFocused)
                {
                    return;
                }

                // This consumes the one-time flag set after a picker was accepted.
                if (replaceCustomColor)
                {
                    replaceCustomColor = false;
                    return;
                }

                if (!ShowColorPickerWindow())
                {
                    // On cancel the earlier item is reselected. That raises this handler again,
                    // which records the restored item.
                    TextColorCombo.SelectedItem = prevSelectedItem;
                }
            }

            // Reached for every non-Custom selection and after an accepted picker, so the field
            // always holds the last settled choice.
            prevSelectedItem = TextColorCombo.SelectedItem as FListElement<string>;
        }

        protected void TextColorCombo_KeyPressed(KeyEventArgs e)
        {
            // Pressing Enter on the Custom entry reopens the picker; marking the event Handled
            // stops further key processing.
            if (e.Key == Key.Return)
            {
                FListElement<string> selectedValue = TextColorCombo.SelectedItem as FListElement<string>;
                if (selectedValue != null && selectedValue.displayName == AppProperties.Resources.Custom)
                {
                    ShowColorPickerWindow();
                    e.Handled = true;
                }
            }
        }

        private void TextColorCombo_KeyDown(object sender, KeyEventArgs e)
        {
            TextColorCombo_KeyPressed(e);
        }

        /// <summary>
        /// Event to show help on F1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // With Alt held, WPF reports the key in SystemKey and sets Key to System, so SystemKey
            // is used whenever it is set.
            Key key = e.SystemKey == Key.None ? e.Key : e.SystemKey;
            if (key != Key.F1)
            {
                return;
            }

            IInputElement focused = KeyBoard.FocusedElement;
            if (focused == null)
            {
                return;
            }

            // The unlock button gets the password help topic; any other focused element gets the
            // watermark topic.
            if ((focused as FrameworkElement).Name == "UnlockButton")
            {
                HelpProvider.DisplayHTML(HelpHTML.IDH_LockPasswordPE);
                return;
            }

            HelpProvider.DisplayHTML(HelpHTML.IDH_Watermark);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Title and icon are set at load time from resources and OEMHelper.
            Title = AppProperties.Resources.WatermarkTitle;
            Icon = OEMHelper.GetWindowIcon();

            var ctrl = DataContext as ViewModelContainer;
            wvm = ctrl.GetFeatureViewModel(FeatureType.Watermark) as WatermarkViewModel;
            // Close and browse handlers are attached before InitializeUIState runs; the focus and
            // invalid-input handlers are attached only after the list is scrolled and focus is
            // queued.
            wvm.CloseDialogEvent += wvm_CloseDialogEvent;
            wvm.BrowseDialogOpenEvent += wvm_BrowseDialogOpenEvent;
            wvm.InitializeUIState();

            WatermarkList.ScrollIntoView(wvm.Watermark);
            SetFocusToSelectedItem();

            wvm.SetWatermarkFocusEvent += wvm_SetWatermarkFocusEvent;
            wvm.InvalidInputEvent += wmVM_InvalidInputEvent;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Every handler attached in Window_Loaded is detached, and the view model reference is
            // dropped.
            wvm.CloseDialogEvent -= wvm_CloseDialogEvent;
            wvm.BrowseDialogOpenEvent -= wvm_BrowseDialogOpenEvent;
            wvm.SetWatermarkFocusEvent -= wvm_SetWatermarkFocusEvent;
            wvm.InvalidInputEvent -= wmVM_InvalidInputEvent;
            wvm = null;
        }

        private void wvm_CloseDialogEvent(object sender, bool e)
        {
            // Setting DialogResult closes the modal window; OnClosing then sees a non-null result
            // and skips the cancel command.
            DialogResult = e;
        }

        /// <summary>
        /// Event to let the user pick an image file for the watermark
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wvm_BrowseDialogOpenEvent(object sender, ImageFileEventArgs e)
        {
            BrowseDialog dlg = new BrowseDialog(BrowseDialog.DialogType.OpenFile);
            dlg.Description = AppProperties.Resources.BrowseImageWatermark;
            dlg.Filter = AppProperties.Resources.AllSupportedImages + " (*.bmp,*.dib,*.jpeg,*.jpg,*.jpe,*.jfif,*.gif,*.png)|*.bmp;*.dib;*.jpeg;*.jpg;*.jpe;*.jfif;*.gif;*.png|" +
                         AppProperties.Resources.BitmapFiles + " (*.bmp,*.dib)|*.bmp;*.dib|" +
                         "JPEG (*.jpeg,*.jpg,*.jpe,*.jfif)|*.jpeg;*.jpg;*.jpe;*.jfif|" +
                         "GIF (*.gif)|*.gif|" +
                         "PNG (*.png)|*.png";

            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                // The chosen path goes back through the event arguments; on cancel ImageFileName
                // stays unchanged.
                e.ImageFileName = dlg.SelectedFilePath;
            }
        }

        /// <summary>
        /// Event to validate the previous watermark before switching to another one
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void WatermarkList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler detaches itself so that setting SelectedItem below does not re-enter it.
            // Selection changes made while the await is pending are not checked.
            WatermarkList.SelectionChanged -= WatermarkList_SelectionChanged;

            // Only a real switch, with one item added and one removed, is checked; a first
            // selection or a cleared selection passes through.
            if (wvm != null && e.AddedItems.Count > 0 && e.RemovedItems.Count > 0)
            {
                // A result other than None means the watermark being left needs correcting: it is
                // reselected and focus goes to the field named by the result.
                WatermarkViewFocus focus = await wvm.ProcessSelectionChanged((Watermark)e.RemovedItems[0], wvm.PrevWatermark);
                if (focus != WatermarkViewFocus.None)
                {
                    WatermarkList.SelectedItem = e.RemovedItems[0];
                    SetViewFocus(focus);
                }
            }

            WatermarkList.SelectionChanged += WatermarkList_SelectionChanged;
        }

        private void SetFocusToSelectedItem()
        {
            // This is queued on the dispatcher so list item containers can exist first. If there
            // is still none, UpdateLayout forces them to be created and the lookup is tried again;
            // if it still fails, nothing gets focus.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                var listItem = WatermarkList.ItemContainerGenerator.ContainerFromItem(WatermarkList.SelectedItem) as ListBoxItem;
                if (listItem == null)
                {
                    WatermarkList.UpdateLayout();
                    listItem = WatermarkList.ItemContainerGenerator.ContainerFromItem(WatermarkList.SelectedItem) as ListBoxItem;
                }

                if (listItem != null)
                {
                    listItem.Focus();
                }
            }));
        }

        private void wvm_SetWatermarkFocusEvent(object sender, WatermarkViewFocus e)
        {
            SetViewFocus(e);
        }

        protected void SetViewFocus(WatermarkViewFocus focus)
        {
            // SelectAll before Focus leaves the whole field selected, ready to be typed over; None
            // and any other value change nothing.
            switch (focus)
            {
                case WatermarkViewFocus.Text:
                    WatermarkTextBox.SelectAll();
                    WatermarkTextBox.Focus();
                    break;
                case WatermarkViewFocus.Image:
                    WatermarkImageBox.SelectAll();
                    WatermarkImageBox.Focus();
                    break;
                case WatermarkViewFocus.Name:
                    WatermarkName.SelectAll();
                    WatermarkName.Focus();
                    break;
            }
        }

        private void wmVM_InvalidInputEvent(object sender, InvalidInputEventArgs e)
        {
            // Only the page-list input type raises an exception, with the list description as its
            // message; every other invalid input type is ignored here.
            if (e.InvalidInputType == PageSelectionValue.PageList.ToString())
            {
                throw new ApplicationException(AppProperties.Resources.ListDescription);
            }
        }

        /// <summary>
        /// Event to set the text's font style from the bold and italic toggles together
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FontStyle_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable; an indeterminate toggle counts as unchecked. Both checked
            // gives BoldItalic, and neither gives Regular.
            bool bold = FontBold.IsChecked == true;
            bool italic = FontItalic.IsChecked == true;
            wvm.Watermark.Text.FontStyle = bold ? (italic ? WatermarkFontStyle.BoldItalic : WatermarkFontStyle.Bold) : (italic ? WatermarkFontStyle.Italic : WatermarkFontStyle.Regular);
        }

        /// <summary>
        /// Event to keep the name typed into the name box; the list shows it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Pushes the name box text to its bound source right away, whatever update trigger the
            // binding uses.
            WatermarkName.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// Event to show the unlock password dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnlockButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new UnlockPasswordWindow();
            // With no DataContext the password dialog is never shown; Close runs either way. After
            // a successful unlock, focus moves to the next element.
            if (DataContext != null)
            {
                dlg.DataContext = DataContext;
                if (dlg.ShowDialog() == true)
                {
                    MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            dlg.Close();
        }
    }

    #region Value Converters

    [ValueConversion(typeof(Watermark), typeof(bool))]
    public class IsWatermarkSelected : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, or a watermark whose ItemType is New, gives false; any other watermark gives
            // true.
            if (value == null)
                return false;

            if ((value as Watermark).ItemType == WatermarkItemType.New)
                return false;

            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    [ValueConversion(typeof(WatermarkFontStyle), typeof(bool))]
    public class FontStyleHasPart : IValueConverter
    {
        #region IValueConverter Members

        // the style has the part (Bold, Italic) named by the parameter
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
                return false;

            // This is a plain substring test on the enum name: "BoldItalic" contains both "Bold"
            // and "Italic", and "Regular" contains neither.
            return value.ToString().Contains(parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    [ValueConversion(typeof(PrintOnCoverValue), typeof(bool))]
    public class PrintOnCoverBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a boxed On, including null, gives false.
            return value is PrintOnCoverValue && (PrintOnCoverValue)value == PrintOnCoverValue.On;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true maps to On; false, null or a non-bool value maps to Off.
            return (value is bool && (bool)value) ? PrintOnCoverValue.On : PrintOnCoverValue.Off;
        }

        #endregion
    }

    [ValueConversion(typeof(double), typeof(double))]
    public class DivideDoubleByHundred : IValueConverter
    {
        #region IValueConverter Members


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value gives 0.25; otherwise the value is a percentage scaled to a fraction,
            // so 50.0 becomes 0.5. A value that is not a double makes the cast throw.
            if (value == null)
            {
                return 0.25;
            }
            return ((double)value / 100.00);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is the reverse scaling: 0.5 becomes 50.0.
            return (double)value * 100;
        }

        #endregion
    }
    [ValueConversion(typeof(int), typeof(double))]
    public class DivideIntByHundred : IValueConverter
    {
        #region IValueConverter Members


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return 0.25;
            }
            // An int percentage becomes a double fraction, so 75 becomes 0.75. Null gives 0.25.
            return ((int)value / 100.00);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast truncates toward zero, so 0.333 becomes 33.3 and then 33.
            return (int)((double)value * 100);
        }

        #endregion
    }

    [ValueConversion(typeof(string), typeof(bool))]
    public class ConvertImageColor : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;

            // True only when the string equals the name of ImageColorValue.Color; the comparison
            // is case-sensitive and uses the current culture.
            if (String.Compare((string)value, ImageColorValue.Color.ToString()) == 0)
                return true;

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    #endregion
}
