/*
 * XML node contract for walking and editing a tree. It covers attribute and first-child access,
 * removing and replacing children and attributes, inner text, the owner document, and XPath
 * selection of one node or a list through a namespace manager. The editing calls return a bool.
 */
namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// XMLノード
    /// </summary>
    public interface IKXXmlNode
    {
        IKXXmlAttribute GetAttribute(string attribute);

        IKXXmlNode GetFirstChild();

        bool RemoveChild(IKXXmlNode node);

        bool RemoveAttribute(IKXXmlAttribute attribute);

        bool ReplaceChild(IKXXmlNode newChild, IKXXmlNode oldChild);

        IKXXmlDocument GetOwnerDocument();

        string GetInnerText();

        bool SetInnerText(string value);

        bool AppendAttribute(IKXXmlAttribute attribute);

        bool AppendChild(IKXXmlNode child);

        IKXXmlNodeList SelectNodes(string xpath, IKXXmlNamespaceManager namespaceManager);

        IKXXmlNode SelectSingleNode(string xPath, IKXXmlNamespaceManager namespaceManager);
    }
}
