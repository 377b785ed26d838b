using System.Threading.Tasks;
using System.Windows;
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.DesktopApp.Helpers
{
    /// <summary>
    /// Message box the view models show through IMessageBox, owned by the main window
    /// </summary>
    public class SeltezoMessageBox : IMessageBox
    {
        #region IMessageBox Members
        public Task ShowAsync(string message, string title, Core.InterfaceLibrary.MessageBoxButton button)
        {
            // MB_OK is the only button set the view models ask for
            return Application.Current.Dispatcher.InvokeAsync(() =>
            {
                Window owner = Application.Current.MainWindow;
                if (owner != null)
                {
                    MessageBox.Show(owner, message, title, System.Windows.MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show(message, title, System.Windows.MessageBoxButton.OK);
                }
            }).Task;
        }
        #endregion
    }
}
