/*
 * Factory contract for a KX XML document and a namespace manager tied to that document.
 */
namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// XML DOMのオブジェクトを作るファクトリー
    /// </summary>
    public interface IKXDomFactory
    {
        IKXXmlDocument CreateIKXXmlDocument();

        IKXXmlNamespaceManager CreateIKXXmlNamespaceManager(IKXXmlDocument kxXmlDocument);
    }
}
