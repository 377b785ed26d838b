/*
 * Namespace manager contract: registers prefix and URI pairs and looks up either one from the
 * other.
 */
namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// XML名前空間の管理
    /// </summary>
    public interface IKXXmlNamespaceManager
    {
        bool AddNamespace(string prefix, string uri);

        string LookupPrefix(string uri);

        string LookupNamespace(string prefix);
    }
}
