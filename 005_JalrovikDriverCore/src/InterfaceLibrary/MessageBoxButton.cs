namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// Buttons of a message box shown through IMessageBox.
    /// </summary>
    public enum MessageBoxButton
    {
        MB_OK
    }
}
