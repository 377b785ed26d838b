using System.Collections.Generic;

namespace Jalrovik.Driver.Core.Modules.KNetManager
{
    /// <summary>
    /// A feature view model that the NetManager policies restrict.
    /// </summary>
    public interface IKNetManagerFeature
    {
        void PoliciesChanged(Dictionary<Policies, object> kNetPolicies);

        ErrStatus ProcessChangeWithNetManager();

        bool IsFeatureConstrained();
    }
}
