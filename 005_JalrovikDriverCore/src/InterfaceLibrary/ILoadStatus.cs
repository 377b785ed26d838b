using System.Threading.Tasks;

namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// Reports the progress of loading the settings.
    /// </summary>
    public interface ILoadStatus
    {
        void Start();

        Task SetStatus(string status);

        void FinishedLoading();
    }
}
