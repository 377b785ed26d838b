namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// Watermark helper of the hosting application.
    /// </summary>
    public interface IWatermark
    {
    }
}
