namespace Jalrovik.Driver.Core.InterfaceLibrary.Tools
{
    /// <summary>
    /// Message box shown while profiles are imported.
    /// </summary>
    public interface IProfileImportMessageBox
    {
    }
}
