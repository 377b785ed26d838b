namespace Jalrovik.Driver.Core.Modules
{
    /// <summary>
    /// Asked before the tab is left; false keeps the user on the tab, with the names of the message and title resources to show.
    /// </summary>
    public delegate bool IsTabChangeOKDelegate(out string messageResourceName, out string titleResourceName);
}
