namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// Progress message shown while a long operation runs.
    /// </summary>
    public interface IProgressMessage
    {
        void ShowProgressMessage(string message, bool isIndeterminate);

        void HideProgressMessage();
    }
}
