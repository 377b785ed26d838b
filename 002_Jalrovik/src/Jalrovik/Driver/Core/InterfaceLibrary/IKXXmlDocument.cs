/*
 * XML document contract: loading from and saving to streams (saving also as a Task), XPath lookup
 * of a single node through a namespace manager, and creating attributes and elements or importing
 * nodes.
 */
using System.IO;
using System.Threading.Tasks;

namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// XMLドキュメント
    /// </summary>
    public interface IKXXmlDocument
    {
        bool Load(Stream stream);

        IKXXmlNode SelectSingleNode(string xPath, IKXXmlNamespaceManager namespaceManager);

        bool Save(Stream stream);

        Task<bool> SaveAsync(Stream stream);

        IKXXmlAttribute CreateAttribute(string prefix, string localName, string uri);

        IKXXmlElement CreateElement(string qualifiedName, string uri);

        IKXXmlNode ImportNode(IKXXmlNode node, bool deep);
    }
}
