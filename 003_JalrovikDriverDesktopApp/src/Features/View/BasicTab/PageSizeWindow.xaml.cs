using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Printing;


using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.DesktopApp.Features.View.Common;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;


namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
	/// <summary>
    /// PageSizeWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class PageSizeWindow : Window
    {
        #region Constructors
        /// <summary>
        /// PageSizeWindow Class Constructor
        /// </summary>
        public PageSizeWindow()
        {
            //This should always override WPF's default flow direction which is LeftToRight
            if (GlobalSettings.CurrentUICultureParentName == "ar" || GlobalSettings.CurrentUICultureParentName == "he")
            {
                // Arabic and Hebrew UI cultures lay the window out right to left. The direction is
                // set before InitializeComponent builds the content.
                FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = FlowDirection.LeftToRight;
            }

            InitializeComponent();

            //since the very mechanism for setting global constant including this is global driver's (Kxinterface's) LocalizeDictionary
            //the following lines need to be executed after initialize

            this.ShowInTaskbar = false;

            // With the main window as owner, this dialog stays above it.
            this.Owner = Application.Current.MainWindow;
            this.Title = Jalrovik.Driver.Core.Properties.Resources.PageSizes;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// This method is called when the window is closing
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing from the title bar or system menu leaves DialogResult null. The cancel
            // command then runs so that this path matches pressing Cancel, provided the command
            // can execute.
            if (DialogResult == null &&
                CancelButton != null &&
                CancelButton?.Command?.CanExecute(CancelButton?.CommandParameter) == true)
            {
                CancelButton?.Command?.Execute(CancelButton?.CommandParameter);
            }
        }
        #endregion

        #region User Action functions
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            HelpProvider.DisplayHelpIfHelpKeyIsPressed(sender, e, HelpHTML.IDH_Page_Sizes);
        }
        private void PageSizeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Icon = OEMHelper.GetWindowIcon();
            // This scrolls the preselected size into view when the window opens.
            PageSizeListBox.ScrollIntoView(PageSizeListBox.SelectedItem);
            SetFocusToSelectedItem();
        }

        private void PageSizeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetFocusToSelectedItem();
        }
        #endregion

        #region Bring focus

        /// <summary>
        /// The work is queued on the dispatcher so it runs after the current selection change or
        /// load has finished.
        /// </summary>
        private void SetFocusToSelectedItem()
        {
            // Asynchronously capture focus.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate ()
                {
                    PageSizeListBox.ScrollIntoView(PageSizeListBox.SelectedItem);
                    ListBoxItem item = PageSizeListBox.ItemContainerGenerator.ContainerFromItem(PageSizeListBox.SelectedItem) as ListBoxItem;

                    // With a virtualized list, the container may not exist until layout runs after
                    // scrolling, so UpdateLayout forces it to be generated.
                    if (item == null)
                    {
                        ListBoxItem currentItem = null;
                        PageSizeListBox.UpdateLayout();

                        currentItem = PageSizeListBox.ItemContainerGenerator.ContainerFromItem(PageSizeListBox.SelectedItem) as ListBoxItem;
                    }
                }
            ));
        }

        #endregion

        #region dialog buttons
        /// <summary>
        /// Close the dialog box and retain selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window, and ShowDialog returns this value to
            // the caller, which commits on true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Close the dialog box and cancel the selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // A false result makes the caller restore the saved state.
            this.DialogResult = false;
        }
        #endregion
    }
}
