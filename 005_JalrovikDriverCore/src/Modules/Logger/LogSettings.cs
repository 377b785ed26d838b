namespace Jalrovik.Driver.Core.Modules.Logger
{
    /// <summary>
    /// Whether logging is on, and where it goes.
    /// </summary>
    public class LogSettings
    {
        public static bool LogEnabled { get; set; }

        public static LogWriterType WriterType { get; set; }
    }
}
