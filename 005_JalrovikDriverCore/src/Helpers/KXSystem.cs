using System.Diagnostics.CodeAnalysis;

namespace Jalrovik.Driver.Core.Helpers
{
    using Jalrovik.Driver.Core.Helpers.Storage;

    /// <summary>
    /// A class designed to encapsulate connections to underlying Windows system elements (Registry, File System, etc)
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "XML support.")]
    public class KXSystem
    {

        // A storage object that maps storage requests to the current system (could be registry, could be memory)
        // This object effectively switches based on the current context.
        public static IKXBagStorage GetDataStorage()
        {
            // Builds a new wrapper on every call around the current UserPropertyBag. Returns null
            // when none has been set, so callers must handle null.
            if (UserPropertyBag != null)
            {
                return new UserPropertyBagKXStorage(UserPropertyBag);
            }

            // will only encounter this if running without a version of a product that has UserPropertyBag
            // e.g., ScriptRunner and unit tests
            return null;
        }

        public static PropertyBagHelperWithWriteAccess UserPropertyBag { get; set; }

        /// <summary>
        /// Case-insensitive substring match. A source containing explorer.exe or printui.exe counts
        /// as not from an application. Null and any other source count as from an application.
        /// </summary>
        public static bool IsFromApplication(string sourceName)
        {
            if (sourceName != null)
            {
                string source = sourceName.ToLower();
                if (source.Contains("explorer.exe"))
                {
                    return false;
                }
                else
                if (source.Contains("printui.exe"))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
