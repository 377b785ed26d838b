using System.Windows;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.DesktopApp.Features.View;
using Jalrovik.Driver.DesktopApp.Features.View.AdvancedTab;

namespace Jalrovik.Driver.DesktopApp
{
    /// <summary>
    /// The printing preferences window: the tab pages over the ViewModelContainer (DataContext), OK and Cancel
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void WatermarkButton_Click(object sender, RoutedEventArgs e)
        {
            ShowSettingsWindow(new WatermarkWindow());
        }

        private void XPSSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            ShowSettingsWindow(new PDLSelectionWindow2());
        }

        /// <summary>
        /// A settings window over the ViewModelContainer; the settings come back unless it is left with OK
        /// </summary>
        private void ShowSettingsWindow(Window window)
        {
            ViewModelContainer viewModel = (ViewModelContainer)DataContext;
            window.DataContext = viewModel;
            viewModel.NotifySubDialogOpen();
            viewModel.SaveState();
            if (window.ShowDialog() == true)
            {
                viewModel.NotifySubDialogClose(true);
                viewModel.CommitState();
            }
            else
            {
                viewModel.NotifySubDialogClose(false);
                viewModel.RestoreState();
            }
            window.DataContext = null;
        }
    }
}
