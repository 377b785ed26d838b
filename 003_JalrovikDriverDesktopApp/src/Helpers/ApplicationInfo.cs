using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.DesktopApp.Helpers
{
    /// <summary>
    /// Information on the desktop application for GlobalSettings (IApplicationInfo declares no member that the files call)
    /// </summary>
    public class ApplicationInfo : IApplicationInfo
    {
    }
}
