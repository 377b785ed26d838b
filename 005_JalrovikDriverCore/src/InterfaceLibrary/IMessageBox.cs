using System.Threading.Tasks;

namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// Message box shown by the application hosting the view models.
    /// </summary>
    public interface IMessageBox
    {
        Task ShowAsync(string message, string title, MessageBoxButton button);
    }
}
