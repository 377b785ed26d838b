using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features.ViewModel.Common.EventArguments;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using System.ComponentModel;
using System.Windows;

namespace Jalrovik.Driver.DesktopApp.Features.View.Common
{
    /// <summary>
    /// Window to display Profile Details
    /// </summary>
    public partial class ProfileDetailsWindow : Window
    {
        /// <summary>
        /// Profile Save
        /// </summary>
        SaveEditProfileEventArgs vm;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataContextObject">Profile type whether Save or Edit</param>
        public ProfileDetailsWindow(SaveEditProfileEventArgs dataContextObject)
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
            // vm must be assigned before subscribing, because AddViewModelSubscriptionEvents
            // dereferences it.
            DataContext = vm = dataContextObject;
            AddViewModelSubscriptionEvents();
            this.Icon = OEMHelper.GetWindowIcon();
        }

        /// <summary>
        /// ClosingEvent fires when window closed with all reason such as ALT+F4 or window close
        /// Executes command to ensure clean up
        /// </summary>
        /// <param name="e">Cancel Event Arguments</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // If dialog window manually closed by pressing the X
            if (DialogResult == null)
            {
                // If the close button executes a command, execute the command
                if (CloseBtn?.Command?.CanExecute(CloseBtn?.CommandParameter) == true)
                {
                    // A null DialogResult means the window is closing without the view model's
                    // close event, for example via X or Alt+F4. The close command is run so the
                    // view model still does its cleanup.
                    CloseBtn?.Command?.Execute(CloseBtn?.CommandParameter);
                }
            }
        }

        /// <summary>
        /// Close window upon SaveEditCloseEvent is fired from the ViewModel.
        /// Also unsubscribed fired event as required.
        /// </summary>
        /// <param name="sender">Object that fires this event</param>
        /// <param name="e">True if DialogResult is true, else will be false</param>
        private void vm_SaveEditCloseEvent(object sender, bool e)
        {
            // Setting DialogResult closes the dialog. OnClosing then sees a non-null result and
            // does not run the close command a second time.
            DialogResult = e;
            // Detaches from the view model so it no longer holds a reference to this closed
            // window.
            RemoveViewModelSubscriptionEvents();
        }

        /// <summary>
        /// This function will subscribe all the required methods to base ViewModel events
        /// </summary>
        /// <returns>Error status result to indicate success or failure</returns>
        protected ErrStatus AddViewModelSubscriptionEvents()
        {
            // This must stay paired with the removal in RemoveViewModelSubscriptionEvents, or the
            // handler stays attached.
            vm.SaveEditCloseEvent += vm_SaveEditCloseEvent;
            return ErrStatus.SUCCESS;
        }

        /// <summary>
        /// This function will unsubscribe the event handlers to base ViewModel events
        /// </summary>
        /// <returns>Error status result to indicate success or failure</returns>
        protected ErrStatus RemoveViewModelSubscriptionEvents()
        {
            vm.SaveEditCloseEvent -= vm_SaveEditCloseEvent;
            return ErrStatus.SUCCESS;
        }

        private void profileDetailsWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
