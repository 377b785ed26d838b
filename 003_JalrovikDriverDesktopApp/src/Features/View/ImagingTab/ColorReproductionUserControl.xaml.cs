/*
 * Opens the color correction window as a modal dialog, then commits or restores the shared
 * ViewModelContainer state depending on its result. The window is started by the color
 * reproduction view model's event, which is re-hooked on each data context change. It is also
 * started from the combo box when the CustomTable entry is chosen: on drop-down close, on a
 * selection change while focused, on Return, or from the edit button. F1 shows this control's help
 * topic.
 */
using System;
using System.Windows.Input;
using System.Linq;
using System.Windows.Controls;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;
using Jalrovik.Driver.DesktopApp.Helpers.Help;

namespace Jalrovik.Driver.DesktopApp.Features.View.ImagingTab
{
    public partial class ColorReproductionUserControl
    {
        /// <summary>
        /// The color reproduction view model taken from the current data context, kept so that its
        /// event can be unhooked when the context changes.
        /// </summary>
        private ColorReproductionViewModel _ColorReproductionVM;

        public ColorReproductionUserControl()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Unhooking the old view model first stops a replaced one from still opening dialogs
            // through this control.
            if (_ColorReproductionVM != null)
            {
                _ColorReproductionVM.ColorCorrectionOpenDialogEvent -= _ColorReproductionVM_ColorCorrectionOpenDialogEvent;
            }

            _ColorReproductionVM = null;

            // The handler is hooked only when the new context is a ViewModelContainer that holds a
            // color reproduction entry; otherwise the field stays null.
            if (e.NewValue is ViewModelContainer && ((ViewModelContainer)e.NewValue).featureVMListByFeatureType.TryGetValue(FeatureType.ColorReproduction, out var viewModel))
            {
                _ColorReproductionVM = (ColorReproductionViewModel)viewModel;
                _ColorReproductionVM.ColorCorrectionOpenDialogEvent += _ColorReproductionVM_ColorCorrectionOpenDialogEvent;
            }
        }

        // "None - Advanced" chosen: the view model has saved the state and counted the sub dialog open;
        // the window offers the ICM / None choice, OK keeps it and Cancel brings the saved state back.
        private void _ColorReproductionVM_ColorCorrectionOpenDialogEvent(object sender, ViewModelContainer e)
        {
            ColorCorrectionWindow colorCorrectionWindow = new ColorCorrectionWindow();
            colorCorrectionWindow.DataContext = e;

            bool? result = colorCorrectionWindow.ShowDialog();
            // The close is reported before the state is committed or restored, in the same order
            // that ShowColorCorrectionWindow uses.
            e.NotifySubDialogClose(result == true);
            if (result == true)
            {
                e.CommitState();
            }
            else
            {
                e.RestoreState();
            }

            colorCorrectionWindow.DataContext = null;
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so
            // this picks whichever one carries the pressed key.
            Key key = e.SystemKey == Key.None ? e.Key : e.SystemKey;

            if (key == Key.F1)
            {
                HelpProvider.DisplayHTML(HelpHTML.IDH_Color_Reproduction);
            }
        }

        /// <summary>
        /// Requires a ViewModelContainer as DataContext. It counts the sub dialog open and saves
        /// state before showing the modal window. Afterwards it reports the close, then commits on
        /// OK or restores on Cancel or a null result, and returns that result.
        /// </summary>
        protected bool? ShowColorCorrectionWindow()
        {
            ViewModelContainer v = (ViewModelContainer)this.DataContext;

            ColorCorrectionWindow colorCorrectionWindow = new ColorCorrectionWindow();
            colorCorrectionWindow.DataContext = this.DataContext;

            v.NotifySubDialogOpen();
            v.SaveState();
            bool? result = colorCorrectionWindow.ShowDialog();
            if (result == true)
            {
                v.NotifySubDialogClose(true);
                v.CommitState();
            }
            else
            {
                v.NotifySubDialogClose(false);
                v.RestoreState();
            }

            colorCorrectionWindow.DataContext = null;
            return result;
        }

        private void ColorReproductionComboBox_DropDownClosed(object sender, EventArgs e)
        {
            // Reselecting CustomTable while it is already selected raises no SelectionChanged, so
            // closing the drop-down on it still opens the window.
            if (ColorReproductionComboBox.SelectedItem != null)
            {
                var selectedItem = ColorReproductionComboBox.SelectedItem as FListElement<ColorReproductionViewModel.ColorReproductionValue>;
                if (selectedItem != null &&
                    selectedItem.enumType == ColorReproductionViewModel.ColorReproductionValue.CustomTable)
                {
                    ShowColorCorrectionWindow();
                }
            }
        }

        private void ColorReproductionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItem = ColorReproductionComboBox.SelectedItem as FListElement<ColorReproductionViewModel.ColorReproductionValue>;
            // The IsFocused test stops selection changes made while the combo box lacks focus,
            // such as binding updates, from opening the window.
            if (selectedItem != null &&
                selectedItem.enumType == ColorReproductionViewModel.ColorReproductionValue.CustomTable &&
                ColorReproductionComboBox.IsFocused)
            {
                ShowColorCorrectionWindow();
            }
        }

        protected void ColorReproductionComboBox_KeyPressed(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if ((ColorReproductionComboBox.SelectedItem as FListElement<ColorReproductionViewModel.ColorReproductionValue>)?.enumType == ColorReproductionViewModel.ColorReproductionValue.CustomTable)
                { 
                    ShowColorCorrectionWindow();
                    e.Handled = true;
                }
            }
        }

        private void ColorReproductionComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            ColorReproductionComboBox_KeyPressed(e);
        }

        private void ColorReproductionEdit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ColorReproductionComboBox.IsDropDownOpen = false;

            var target = ColorReproductionComboBox.Items.OfType<FListElement<ColorReproductionViewModel.ColorReproductionValue>>().ToList().
                Find(x => x.enumType == ColorReproductionViewModel.ColorReproductionValue.CustomTable);

            // Selecting CustomTable leaves the opening to the selection handlers; when it is
            // already selected no selection change occurs, so the window is opened directly.
            if (ColorReproductionComboBox.SelectedItem != target)
            {
                ColorReproductionComboBox.SelectedItem = target;
            }
            else
            {
                ShowColorCorrectionWindow();
            }
        }
    }
}
