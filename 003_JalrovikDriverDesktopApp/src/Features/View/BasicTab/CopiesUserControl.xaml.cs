/*
 * Code-behind for the copies control. Apart from loading its XAML, it only passes each key press
 * inside the control to HelpProvider with the copies help topic, and HelpProvider decides from the
 * event whether the help key was pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;

using Jalrovik.Driver.DesktopApp.Features.View.Common;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;

namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
    /// <summary>
    /// CopiesUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class CopiesUserControl : UserControl
    {
        /// <summary>
        /// CopiesUserControl Class Constructor
        /// </summary>
        public CopiesUserControl()
        {
            InitializeComponent();
        }

        #region User Action functions
        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            HelpProvider.DisplayHelpIfHelpKeyIsPressed(sender, e, HelpHTML.IDH_Copies);
        }
        #endregion



    }
}
