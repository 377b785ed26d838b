namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// Information on the hosting application.
    /// </summary>
    public interface IApplicationInfo
    {
    }
}
