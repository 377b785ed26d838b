using System.Threading.Tasks;

namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// Client of the NetManager server: login, then policy values by name.
    /// </summary>
    public interface IPMClient
    {
        Task<PMCLIENT_Result> Initialize(string serverName, string portNumber, string userName, string password, bool isWindowsAuth, bool forceInit);

        string Get(string policyName);

        void Destroy();
    }
}
