using System.Windows;
using System.Windows.Media;

namespace Jalrovik.Driver.DesktopApp.Helpers
{
    /// <summary>
    /// Window look that follows the main window (which carries the OEM or own icon)
    /// </summary>
    public static class OEMHelper
    {
        #region Methods
        /// <summary>
        /// Icon for a dialog: the icon of the main window, or none (the default) while there is no main window
        /// </summary>
        public static ImageSource GetWindowIcon()
        {
            Window mainWindow = Application.Current == null ? null : Application.Current.MainWindow;
            return mainWindow == null ? null : mainWindow.Icon;
        }
        #endregion
    }
}
