namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// Reports the progress of loading the settings.
    /// </summary>
    public interface ILoadStatus
    {
    }
}
