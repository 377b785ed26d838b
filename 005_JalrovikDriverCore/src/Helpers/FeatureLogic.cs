using System.Linq;

namespace Jalrovik.Driver.Core.Helpers
{
    public class FeatureLogic : IFeatureLogic
    {
        public int IsValidEmailAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return 1;
            }
            if (address.Any(c => char.IsWhiteSpace(c)))
            {
                return 2;
            }
            if (address.Any(c => c > 0x7F))
            {
                return 3;
            }
            int at = address.IndexOf('@');
            if (at <= 0 || at != address.LastIndexOf('@') || at == address.Length - 1)
            {
                return 4;
            }
            return 0;
        }

        /// <summary>
        /// Whether the model takes letters in job-storage access codes when its model data has no "JobStorageAlphaNumeric":
        /// such models take digits only, as the UPD library reads the same data.
        /// </summary>
        public static bool IsJobStorageAccessCodeAlphaNumeric(int vendorId, int groupId, bool extGroupIdFlag, int extGroupIdValue)
        {
            return false;
        }
    }
}
