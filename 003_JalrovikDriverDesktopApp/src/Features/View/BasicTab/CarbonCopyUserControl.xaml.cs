/*
 * Opens the carbon copy settings dialog from a button and sends key presses to the help provider.
 * The click handler takes the ViewModelContainer from DataContext and only continues when its
 * CarbonCopy feature view model is a CarbonCopyViewModel. It then saves state, shows the dialog
 * modally, and commits or restores state depending on the dialog result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.DesktopApp.Features.View.Common;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;

namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
    /// <summary>
    /// CarbonCopyUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class CarbonCopyUserControl : UserControl
    {
        /// <summary>
        /// CarbonCopyUserControl Class Constructor
        /// </summary>
        public CarbonCopyUserControl()
        {
            InitializeComponent();
        }

        #region User Action functions
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // HelpProvider checks the key event and decides whether to show the carbon copies help
            // topic.
            HelpProvider.DisplayHelpIfHelpKeyIsPressed(sender, e, HelpHTML.IDH_Carbon_Copies);
        }
        #endregion

        #region CarbonCopy Settings

        #region buttons
        /// <summary>
        /// Launch the carbon copy settings window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CarbonCopySettingsButton_Click(object sender, RoutedEventArgs e)
        {
            // This is a direct cast, so DataContext must be a ViewModelContainer when the button
            // is clicked.
            ViewModelContainer viewModel = (ViewModelContainer)DataContext;
            if (viewModel.GetFeatureViewModel(FeatureType.CarbonCopy) is CarbonCopyViewModel)
            {
                CarbonCopySettingsWindow carbonCopySettingsWindow = new CarbonCopySettingsWindow();
                carbonCopySettingsWindow.DataContext = viewModel;
                // Notifying and saving happen before ShowDialog, so SaveState runs before any edit
                // is made in the dialog.
                viewModel.NotifySubDialogOpen();
                viewModel.SaveState();
                bool? result = carbonCopySettingsWindow.ShowDialog();
                // Only an explicit true result commits. A false result, or a null result from
                // closing without one, takes the restore path.
                if (result.HasValue && result.HasValue && result.Value)
                {
                    viewModel.NotifySubDialogClose(true);
                    viewModel.CommitState();
                }
                else
                {
                    viewModel.NotifySubDialogClose(false);
                    viewModel.RestoreState();
                }
                // Clearing DataContext detaches the closed window's bindings from the shared view
                // model.
                carbonCopySettingsWindow.DataContext = null;
            }


        }
        #endregion
        #endregion

    }
}
