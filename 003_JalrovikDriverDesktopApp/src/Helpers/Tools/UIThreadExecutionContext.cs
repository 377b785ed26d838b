using System;
using System.Windows;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;

namespace Jalrovik.Driver.DesktopApp.Helpers.Tools
{
    /// <summary>
    /// Runs an action of the view models on the WPF UI thread and waits for it
    /// </summary>
    public class UIThreadExecutionContext : IUIThreadExecutionContext
    {
        #region IUIThreadExecutionContext Members
        public void Execute(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }
        #endregion
    }
}
