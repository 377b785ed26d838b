using Jalrovik.Driver.Core.InterfaceLibrary.Tools;

namespace Jalrovik.Driver.DesktopApp.Helpers.Tools
{
    /// <summary>
    /// Message box for profile import handed to the view models (IProfileImportMessageBox declares no member that the files call)
    /// </summary>
    public class ProfileImportMessageBox : IProfileImportMessageBox
    {
    }
}
