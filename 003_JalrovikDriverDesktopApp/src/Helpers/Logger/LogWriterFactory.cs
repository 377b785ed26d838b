using Jalrovik.Driver.Core.Modules.Logger;

namespace Jalrovik.Driver.DesktopApp.Helpers.Logger
{
    /// <summary>
    /// Log writer factory of the desktop application (ILogWriterFactory declares no member that the files call)
    /// </summary>
    public class LogWriterFactory : ILogWriterFactory
    {
    }
}
