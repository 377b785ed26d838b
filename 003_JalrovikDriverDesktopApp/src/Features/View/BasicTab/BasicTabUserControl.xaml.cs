using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.DesktopApp.Features.View.Common;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;


namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
    /// <summary>
    /// BasicTabUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class BasicTabUserControl : UserControl
    {
        /// <summary>
        /// BasicTabUserControl Class Constructor
        /// </summary>
        public BasicTabUserControl()
        {
            
            InitializeComponent();
        }

        /// <summary>
        /// The unlock button's margin depends on which application opened the driver UI. It is set
        /// on every Loaded event, so it is applied again whenever the control is reloaded.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (KXSystem.IsFromApplication(GlobalSettings.SourceApplication))
            {
                UnlockButton.Margin = new Thickness(0, 12, 110, 0);
                
            }
            else
            {
                UnlockButton.Margin = new Thickness(5, 12, 0, 0);
            }
        }


        #region BasicTabButtons
        #region Unlock Button
        /// <summary>
        /// Display the window to enter a password
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnlockButton_Click(object sender, RoutedEventArgs e)
        {
            UnlockPasswordWindow unlockPasswordWindow = new UnlockPasswordWindow();
            // Without a data context no dialog is shown. The window created above is still closed
            // below.
            if (DataContext != null)
            {
                unlockPasswordWindow.DataContext = DataContext;
                bool?  result = unlockPasswordWindow.ShowDialog();
                if (result == true)
                {
                    // After a confirmed unlock, focus moves to the next element in tab order.
                    TraversalRequest tNext = new TraversalRequest(FocusNavigationDirection.Next);
                    this.MoveFocus(tNext);
                }
            }
            unlockPasswordWindow.Close();
        }
        #endregion
        #endregion

        #region User Action functions
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System in Key and the real key in SystemKey, so
            // SystemKey takes precedence when set.
            Key selectedKey = (e.SystemKey == Key.None) ? e.Key : e.SystemKey;
            if (selectedKey == Key.F1)
            {
                // when the F1 key is pressed, get a UI element whose focus is created from the keyboard device.
                IInputElement elem = Keyboard.FocusedElement;
                // Help is shown only when some element has keyboard focus.
                if (elem != null)
                {
                    // when the F1 key of unlock button is pressed, display the help about unlock button. 
                    if ((elem as FrameworkElement).Name == "UnlockButton")
                    {
                        HelpProvider.DisplayHTML(HelpHTML.IDH_LockPasswordPE);
                    }
                    // display basic tab help at the time except for unlock button.
                    else
                    {
                        HelpProvider.DisplayHTML(HelpHTML.IDH_Basic);
                    }
                }
            }
        }
        #endregion
    }
}
