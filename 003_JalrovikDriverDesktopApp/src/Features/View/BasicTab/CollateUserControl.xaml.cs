/*
 * Code-behind for the collate options control. Apart from loading its XAML, it only passes key
 * presses to HelpProvider with the collate help topic, so that topic can be shown when the help
 * key is pressed while focus is inside the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.DesktopApp.Features.View.Common;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;

namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
    /// <summary>
    /// CollateUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class CollateUserControl : UserControl
    {
        /// <summary>
        /// CollateUserControl Class Constructor
        /// </summary>
        public CollateUserControl()
        {
            InitializeComponent();
        }

        #region User Action functions
        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            HelpProvider.DisplayHelpIfHelpKeyIsPressed(sender, e, HelpHTML.IDH_Collate);
        }
        #endregion
    }
}
