using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.DesktopApp.Helpers.Help
{
    /// <summary>
    /// Opens the help pages: Help\&lt;id&gt;.htm beside the program, Help\OEM\&lt;id&gt;.htm for an OEM driver
    /// </summary>
    public static class HelpProvider
    {
        #region Fields
        private static string _HelpFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");
        #endregion

        #region Methods
        /// <summary>
        /// Chooses the help pages for the driver (its OEMID property)
        /// </summary>
        public static void Intialize(PropertyBagHelper driverPropertyBag)
        {
            bool isOEM = false;
            if (driverPropertyBag != null && driverPropertyBag.GetBool("OEMID", out isOEM) == ErrStatus.STATUS_OK && isOEM)
            {
                _HelpFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "OEM");
            }
            else
            {
                _HelpFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");
            }
        }

        /// <summary>
        /// Opens the page of id in the default browser, when the page is installed
        /// </summary>
        public static void DisplayHTML(HelpHTML id)
        {
            string page = Path.Combine(_HelpFolder, id.ToString() + ".htm");
            if (File.Exists(page))
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(page);
                startInfo.UseShellExecute = true;
                Process.Start(startInfo);
            }
        }

        /// <summary>
        /// Opens the page of id when the key pressed is F1
        /// </summary>
        public static void DisplayHelpIfHelpKeyIsPressed(object sender, KeyEventArgs e, HelpHTML id)
        {
            Key key = e.SystemKey == Key.None ? e.Key : e.SystemKey;

            if (key == Key.F1)
            {
                DisplayHTML(id);
            }
        }
        #endregion
    }
}
