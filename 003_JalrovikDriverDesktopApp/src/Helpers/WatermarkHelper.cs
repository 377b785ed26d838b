using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.DesktopApp.Helpers
{
    /// <summary>
    /// Watermark helper handed to the view models (IWatermark declares no member that the files call)
    /// </summary>
    public class WatermarkHelper : IWatermark
    {
    }
}
