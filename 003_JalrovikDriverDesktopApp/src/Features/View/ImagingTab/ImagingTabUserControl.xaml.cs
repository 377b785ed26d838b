/*
 * Code-behind for the imaging tab. The unlock button opens a modal password window on the tab's
 * data context, and the button margin is set on load according to the source application. F1 shows
 * help for the unlock button or for the tab, depending on the focused element.
 */
using System.Windows;
using System.Windows.Input;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using Jalrovik.Driver.DesktopApp.Features.View.Common;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.DesktopApp.Features.View.ImagingTab
{
    public partial class ImagingTabUserControl
    {
        public ImagingTabUserControl()
        {
            InitializeComponent();
        }
        private void UnlockButton_Click(object sender, RoutedEventArgs e)
        {
            UnlockPasswordWindow window = new UnlockPasswordWindow();

            // Without a DataContext the window is never shown, only closed below.
            if (this.DataContext != null)
            {
                window.DataContext = this.DataContext;

                bool? result = window.ShowDialog();

                if (result == true)
                {
                    // After a successful unlock, focus moves from this control to the next
                    // focusable element.
                    TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
                    this.MoveFocus(request);
                }
            }
            window.Close();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // When the IsFromApplication check passes, the button gets a right margin of 110;
            // otherwise it gets a left margin of 5. The top margin is 12 in both cases.
            if(KXSystem.IsFromApplication(GlobalSettings.SourceApplication))
            {
                UnlockButton.Margin = new System.Windows.Thickness(0, 12, 110, 0);
            }
            else
            {
                UnlockButton.Margin = new System.Windows.Thickness(5, 12, 0, 0);
            }
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.SystemKey == Key.None ? e.Key : e.SystemKey;
            if (key == Key.F1)
            {
                // get the focused element on the page
                IInputElement element = Keyboard.FocusedElement;

                // With no focused element, F1 shows no help.
                if (element != null)
                {
                    // the focus is on the unlock button
                    if ((element as FrameworkElement).Name == "UnlockButton")
                    {
                        HelpProvider.DisplayHTML(HelpHTML.IDH_LockPasswordPE);
                    }
                    else
                    {
                        HelpProvider.DisplayHTML(HelpHTML.IDH_Imaging); 
                    }
                }
            }
        }
    }
}
