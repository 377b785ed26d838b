/*
 * Code-behind of a carbon-copy settings dialog that the application's main window owns and that
 * stays out of the taskbar. It lays out right to left for an Arabic or Hebrew UI, takes its icon
 * once loaded, opens the carbon-copies help topic on the help key, and closes through OK or Cancel
 * by setting DialogResult.
 */
using System.Windows;
using System.Windows.Input;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;

namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
    /// <summary>
    /// Interaction logic for CarbonCopySettingsWindow.xaml
    /// </summary>
    public partial class CarbonCopySettingsWindow : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CarbonCopySettingsWindow()
        {
            string currentLang = Core.Helpers.GlobalSettings.CurrentUICultureParentName;
            // Only the parent culture name is compared, so a regional culture such as ar-SA
            // matches as well as plain ar.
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
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            HelpProvider.DisplayHelpIfHelpKeyIsPressed(sender, e, HelpHTML.IDH_Carbon_Copies);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, and the value becomes
            // what ShowDialog returns.
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion
    }
}
