namespace Jalrovik.Driver.Core.InterfaceLibrary.Tools
{
    /// <summary>
    /// Image file access of the hosting application.
    /// </summary>
    public interface IImageFile
    {
    }
}
