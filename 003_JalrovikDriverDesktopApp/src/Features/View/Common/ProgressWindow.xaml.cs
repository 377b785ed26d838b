/*
 * Shows a modal progress dialog through IProgressMessage. ShowProgressMessage sets the text and
 * mode and then blocks in ShowDialog until HideProgressMessage hides the window. Progress moves
 * the bar only for values from 0 to 100.
 */
using System;
using System.Windows;

using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.DesktopApp.Features.View.Common
{
    public partial class ProgressWindow : Window, IProgressMessage
    {
        private int _Progress;
        private bool _IsIndeterminate;

        public ProgressWindow()
        {
            String UIParentName = GlobalSettings.CurrentUICultureParentName;
            if (UIParentName == "ar" || UIParentName == "he")
            {
                FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = System.Windows.FlowDirection.LeftToRight;
            }
            InitializeComponent();
        }

        public void ShowProgressMessage(string message, bool isIndeterminate)
        {
            Owner = Application.Current.MainWindow;
            if (String.IsNullOrEmpty(message))
            {
                // Null or empty messages fall back to the default progress text from the
                // resources.
                message = Core.Properties.Resources.ProgressMessageDefault;
            }
            Message.Text = message;
            this.ProgressUI.IsIndeterminate = this._IsIndeterminate = isIndeterminate;
            // ShowDialog blocks the caller until the window is hidden or closed, so ChangeMessage,
            // Progress and HideProgressMessage must be called from code that runs while the dialog
            // is open.
            ShowDialog();
        }

        public void ChangeMessage(string message)
        {
            Message.Text = message;
        }

        public void HideProgressMessage()
        {
            Hide();
        }

        public int Progress 
        {
            get { return _Progress; }
            set 
            {
                // Values outside 0 to 100 are ignored: setting 150 or -1 leaves both the stored
                // value and the bar unchanged.
                if (value >= 0 && value <= 100)
                {
                    _Progress = value;
                    this.ProgressUI.Value = value;
                }
            } 
        }

        public bool IsIndeterminate
        {
            get { return _IsIndeterminate; }
            // Only the flag is stored; the bar's mode changes only through ShowProgressMessage.
            set { _IsIndeterminate = value; }
        }
    }
}
