using Jalrovik.Driver.Core.InterfaceLibrary.Tools;

namespace Jalrovik.Driver.DesktopApp.Helpers.Tools
{
    /// <summary>
    /// Image file access handed to the view models (IImageFile declares no member that the files call)
    /// </summary>
    public class ImageFileImpl : IImageFile
    {
    }
}
