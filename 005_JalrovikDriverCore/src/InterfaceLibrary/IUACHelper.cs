namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// Tells whether the current user runs with administrator rights.
    /// </summary>
    public interface IUACHelper
    {
        bool IsUserAdmin();
    }
}
