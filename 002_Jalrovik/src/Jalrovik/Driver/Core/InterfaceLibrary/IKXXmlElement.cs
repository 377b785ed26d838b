/*
 * XML node that can also set an attribute by local name and namespace URI.
 */
namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// XML要素（ノードとしても使う）
    /// </summary>
    public interface IKXXmlElement : IKXXmlNode
    {
        IKXXmlAttribute SetAttributeNode(string localName, string uri);
    }
}
