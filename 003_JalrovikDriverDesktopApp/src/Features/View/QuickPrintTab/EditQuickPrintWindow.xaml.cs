/*
 * Dialog that lets the user move quick-print features between the view model's visible and hidden
 * lists, and undoes the moves unless the user confirms with OK. Window_Loaded copies both lists
 * when the DataContext is a QuickPrintViewModel. The Add and Remove buttons move the selected item
 * through MoveFeature, which also sets its flag. Window_Closing rebuilds both lists from the
 * copies whenever DialogResult is not true. The DataContext must therefore be set before the
 * window loads, or no copy is taken and nothing is put back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Jalrovik.Driver.Core.Features.ViewModel.QuickPrintTab;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;

namespace Jalrovik.Driver.DesktopApp.Features.View.QuickPrintTab
{
    /// <summary>
    /// Interaction logic for EditQuickPrintWindow.xaml
    /// </summary>
    public partial class EditQuickPrintWindow : Window
    {
        /// <summary>
        /// The features shown when the window opened, put back on Cancel
        /// </summary>
        protected List<IQuickPrintable> _VisibleAtOpen;
        /// <summary>
        /// Hidden features at open, restored together with _VisibleAtOpen; both stay null when the
        /// DataContext was not a QuickPrintViewModel at load.
        /// </summary>
        protected List<IQuickPrintable> _HiddenAtOpen;

        /// <summary>
        /// Constructor
        /// </summary>
        public EditQuickPrintWindow()
        {
            string currentLang = Core.Helpers.GlobalSettings.CurrentUICultureParentName;
            // Only the Arabic and Hebrew parent cultures get a right-to-left layout; every other
            // language is left-to-right.
            if (currentLang == "ar" || currentLang == "he")
            {
                FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = FlowDirection.LeftToRight;
            }

            InitializeComponent();
            ShowInTaskbar = false;
            Owner = Application.Current.MainWindow;
        }

        #region User Action functions
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Icon = OEMHelper.GetWindowIcon();
            QuickPrintViewModel quickPrintVM = DataContext as QuickPrintViewModel;
            if (quickPrintVM != null)
            {
                // New lists, so the later Add and Remove calls on the observable collections leave
                // the snapshot unchanged; the items themselves are shared, which is why
                // Window_Closing resets their flags.
                _VisibleAtOpen = new List<IQuickPrintable>(quickPrintVM.VisibleQuickPrintFeatures);
                _HiddenAtOpen = new List<IQuickPrintable>(quickPrintVM.HiddenQuickPrintFeatures);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            HelpProvider.DisplayHelpIfHelpKeyIsPressed(sender, e, HelpHTML.IDH_EditQuickPrint);
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            QuickPrintViewModel quickPrintVM = DataContext as QuickPrintViewModel;
            if (quickPrintVM != null)
            {
                // With nothing selected the item is null and MoveFeature does nothing.
                MoveFeature(HiddenFeaturesListBox.SelectedItem as IQuickPrintable, quickPrintVM.HiddenQuickPrintFeatures, quickPrintVM.VisibleQuickPrintFeatures, true);
            }
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            QuickPrintViewModel quickPrintVM = DataContext as QuickPrintViewModel;
            if (quickPrintVM != null)
            {
                MoveFeature(VisibleFeaturesListBox.SelectedItem as IQuickPrintable, quickPrintVM.VisibleQuickPrintFeatures, quickPrintVM.HiddenQuickPrintFeatures, false);
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Not confirmed with OK: the features shown are those shown before.
            QuickPrintViewModel quickPrintVM = DataContext as QuickPrintViewModel;
            // DialogResult is null when the window is closed without a button, so this also undoes
            // moves on the close box; a null snapshot means nothing was recorded at load.
            if (DialogResult != true && quickPrintVM != null && _VisibleAtOpen != null)
            {
                quickPrintVM.VisibleQuickPrintFeatures.Clear();
                quickPrintVM.HiddenQuickPrintFeatures.Clear();
                // Re-adds in the order saved at load and rewrites each flag, since MoveFeature
                // changed the flags of the moved items.
                _VisibleAtOpen.ForEach(x => { x.IsMarkedForQuickPrint = true; quickPrintVM.VisibleQuickPrintFeatures.Add(x); });
                _HiddenAtOpen.ForEach(x => { x.IsMarkedForQuickPrint = false; quickPrintVM.HiddenQuickPrintFeatures.Add(x); });
            }
        }
        #endregion

        #region Helpers
        private void MoveFeature(IQuickPrintable feature, ObservableCollection<IQuickPrintable> from, ObservableCollection<IQuickPrintable> to, bool isMarked)
        {
            if (feature != null)
            {
                from.Remove(feature);
                to.Add(feature);
                feature.IsMarkedForQuickPrint = isMarked;
            }
        }
        #endregion
    }
}
