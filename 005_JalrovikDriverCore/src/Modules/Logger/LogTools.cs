namespace Jalrovik.Driver.Core.Modules.Logger
{
    /// <summary>
    /// Log writers in use.
    /// </summary>
    public class LogTools
    {
        public static ILogWriterFactory LogWriterFactory { get; set; }
    }
}
