using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// A helper class providing convenient methods related to managed resources.
    /// </summary>
    public class ResourceHelper
    {   
        /// <summary>
        /// Gets the localized string stored in the resource based on global culture.
        /// </summary>
        /// <param name="resourceName">the name of the managed resource</param>
        /// <returns>the corresponding string value in a specific culture or the resource name if the resource name is not found</returns>
        public static string GetStringFromResource(string resourceName)
        {
            // When Resources.Culture is null, ResourceManager uses the current UI culture. A
            // missing key falls back to the key itself, so a non-null name never yields null.
            string resourceValue = Resources.ResourceManager.GetString(resourceName, Resources.Culture);

            // If the requested string is not found in the resource, the resource name will be used
            if (resourceValue == null)
            {
                resourceValue = resourceName;
            }

            return resourceValue;
        }
    }
}
