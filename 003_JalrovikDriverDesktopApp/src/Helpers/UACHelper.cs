using System.Security.Principal;
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.DesktopApp.Helpers
{
    /// <summary>
    /// Tells whether the current process runs with administrator rights (an elevated token under UAC)
    /// </summary>
    public class UACHelper : IUACHelper
    {
        #region IUACHelper Members
        public bool IsUserAdmin()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
        #endregion
    }
}
