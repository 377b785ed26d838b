namespace Jalrovik.Driver.Core.Modules.Logger
{
    /// <summary>
    /// Creates the log writers of the hosting application.
    /// </summary>
    public interface ILogWriterFactory
    {
    }
}
