/*
 * Code-behind for the destination control. Apart from loading its XAML, it only passes key presses
 * inside the control to HelpProvider with the destination help topic, which is shown when the
 * event is the help key.
 */
using System;
using System.Windows;
using System.Windows.Controls;


using Jalrovik.Driver.DesktopApp.Features.View.Common;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;

namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
    /// <summary>
    /// DestinationUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class DestinationUserControl : UserControl
    {
        /// <summary>
        /// DestinationUserControl Class Constructor
        /// </summary>
        public DestinationUserControl()
        {
            InitializeComponent();
        }

        #region User Action functions
        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            HelpProvider.DisplayHelpIfHelpKeyIsPressed(sender, e, HelpHTML.IDH_Destination);
        }
        #endregion
    }
}
