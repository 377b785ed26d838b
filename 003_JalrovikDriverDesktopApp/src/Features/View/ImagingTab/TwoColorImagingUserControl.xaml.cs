/*
 * Code-behind for the two-color imaging control. F1, read from SystemKey when Alt is down, opens
 * the color combination help topic.
 */
using System.Windows.Input;
using Jalrovik.Driver.DesktopApp.Helpers.Help;

namespace Jalrovik.Driver.DesktopApp.Features.View.ImagingTab
{
    public partial class TwoColorImagingUserControl
    {
        public TwoColorImagingUserControl()
        {
            InitializeComponent();

        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.SystemKey == Key.None ? e.Key : e.SystemKey;

            if (key == Key.F1)
            {
                HelpProvider.DisplayHTML(HelpHTML.IDH_ColorCombination);
            }
        }
    }
}
