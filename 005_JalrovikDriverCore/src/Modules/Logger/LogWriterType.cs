namespace Jalrovik.Driver.Core.Modules.Logger
{
    /// <summary>
    /// Where log lines are written.
    /// </summary>
    public enum LogWriterType
    {
        OUTPUTDEBUGSTRING
    }
}
