using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using System.Windows;
using System.Windows.Input;

namespace Jalrovik.Driver.DesktopApp.Features.View.Common
{
    /// <summary>
    /// Interaction logic for UnlockPasswordWindow.xaml
    /// </summary>
    public partial class UnlockPasswordWindow : Window
    {
        /// <summary>
        /// Profile VM
        /// </summary>
        protected ProfileViewModel profileVM;

        /// <summary>
        /// Unlock Password String
        /// </summary>
        public string UnlockPasswordString
        {
            // The password is read from the PasswordBox on each access and is never kept in a
            // field.
            get { return LockPassword.Password; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UnlockPasswordWindow()
        {
            // Arabic and Hebrew parent cultures get right-to-left layout, and every other culture
            // gets left-to-right.
            string currentLang = Core.Helpers.GlobalSettings.CurrentUICultureParentName;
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
            this.Icon = OEMHelper.GetWindowIcon();
        }

        /// <summary>
        /// Handles implementation of online Help
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyEventArgs</param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            //While user is in profile detail dialog open help for this instead of main app.
            Key key = (e.SystemKey == Key.None) ? e.Key : e.SystemKey;
            // When the key is handled as a system key, e.Key is System and the real key is in
            // SystemKey. Taking SystemKey in that case lets F1 still match.
            if (key == Key.F1)
            {
                if (Keyboard.FocusedElement != null)
                {
                    // Help opens only while some element has keyboard focus.
                    HelpProvider.DisplayHTML(HelpHTML.IDH_Profiles_Save);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Icon = OEMHelper.GetWindowIcon();
            // Focuses and clears the field on every load, so the dialog never opens with earlier
            // input.
            LockPassword.Focus();
            LockPassword.Password = string.Empty;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // unlock only with the administrator's password; a wrong one keeps the window open
            if ((DataContext as Core.ViewModelContainer).LockUnlock.Unlock(UnlockPasswordString))
            {
                // DataContext must be a Core.ViewModelContainer. Otherwise the cast yields null
                // and the call throws.
                DialogResult = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false closes the dialog and tells the caller the unlock was
            // cancelled.
            DialogResult = false;
        }

        private void WindowControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Reads SystemKey when set, so F1 is still recognised when it arrives as a system key.
            Key key = (e.SystemKey == Key.None) ? e.Key : e.SystemKey;
            if (key == Key.F1)
            {
                HelpProvider.DisplayHTML(HelpHTML.IDH_LockPasswordPE);
            }
        }
    }
}
