/*
 * Wraps any System.Xml XmlNode behind IKXXmlNode and is the common path for tree edits and XPath:
 * KXXmlElement delegates several calls here, and KXXmlDocument wraps query results in it.
 * RemoveChild and AppendChild accept either a KXXmlNode or a KXXmlElement and unwrap the matching
 * field, while other methods cast to one concrete wrapper. Every call returns a new wrapper, and
 * all wrappers share the same underlying node.
 */
using System.Xml;
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.DesktopApp.KXXmlDom
{
    public class KXXmlNode : IKXXmlNode
    {
        internal XmlNode xmlNode { get; set; }

        public KXXmlNode(XmlNode xmlNode)
        {
            this.xmlNode = xmlNode;
        }

        /// <summary>
        /// Attributes is null on nodes that are not elements, so this node must be an element; a
        /// name that is not present gives null.
        /// </summary>
        public IKXXmlAttribute GetAttribute(string attribute)
        {
            if (xmlNode.Attributes[attribute] is null)
                return null;
            else
                return new KXXmlAttribute(xmlNode.Attributes[attribute]);
        }

        public IKXXmlAttribute GetAttributeAtIndex(int index)
        {
            return new KXXmlAttribute(xmlNode.Attributes[index]);
        }

        /// <summary>
        /// No error arises if the attribute is not present; true is returned either way.
        /// </summary>
        public bool RemoveAttribute(IKXXmlAttribute attribute)
        {
            KXXmlAttribute attributeClassRef = (KXXmlAttribute)attribute;
            xmlNode.Attributes.Remove(attributeClassRef.xmlAttribute);
            return true;
        }

        public int GetAttributeCount()
        {
            return xmlNode.Attributes.Count;
        }

        public IKXXmlNode GetFirstChild()
        {
            if (xmlNode.FirstChild is null)
                return null;
            return new KXXmlNode(xmlNode.FirstChild);
        }

        /// <summary>
        /// Any IKXXmlNode other than these two wrappers is left alone and true is still returned; a
        /// node that is not a child of this one makes XmlNode.RemoveChild throw.
        /// </summary>
        public bool RemoveChild(IKXXmlNode node)
        {
            if (node is KXXmlNode nodeClassRef)
            {
                xmlNode.RemoveChild(nodeClassRef.xmlNode);
            }
            else if (node is KXXmlElement nodeClassRefIKXXmlElement)
            {
                xmlNode.RemoveChild(nodeClassRefIKXXmlElement.xmlElement);
            }
            return true;
        }

        public string GetInnerText()
        {
            return xmlNode.InnerText;
        }

        public bool SetInnerText(string value)
        {
            xmlNode.InnerText = value;
            return true;
        }

        /// <summary>
        /// Follows the same rules as KXXmlElement.AppendAttribute and needs this node to be an
        /// element.
        /// </summary>
        public bool AppendAttribute(IKXXmlAttribute attribute)
        {
            KXXmlAttribute attributeClassRef = (KXXmlAttribute)attribute;
            xmlNode.Attributes.Append(attributeClassRef.xmlAttribute);
            return true;
        }

        public bool AppendChild(IKXXmlElement child)
        {
            KXXmlElement childClassRef = (KXXmlElement)child;
            xmlNode.AppendChild(childClassRef.xmlElement);
            return true;
        }

        /// <summary>
        /// Appending a node that is already in the tree moves it; a node from another document must
        /// first pass through KXXmlDocument.ImportNode.
        /// </summary>
        public bool AppendChild(IKXXmlNode child)
        {
            if (child is KXXmlNode childClassRef)
            {
                xmlNode.AppendChild(childClassRef.xmlNode);
            }
            else if (child is KXXmlElement childClassRefIKXXmlElement)
            {
                xmlNode.AppendChild(childClassRefIKXXmlElement.xmlElement);
            }
            return true;
        }

        public bool ReplaceChild(IKXXmlNode newChild, IKXXmlNode oldChild)
        {
            KXXmlNode newChildClassRef = (KXXmlNode)newChild;
            KXXmlNode oldChildClassRef = (KXXmlNode)oldChild;
            xmlNode.ReplaceChild(newChildClassRef.xmlNode, oldChildClassRef.xmlNode);
            return true;
        }

        public IKXXmlDocument GetOwnerDocument()
        {
            return new KXXmlDocument(xmlNode.OwnerDocument);
        }

        public IKXXmlNode Clone()
        {
            return new KXXmlNode(xmlNode.Clone());
        }

        /// <summary>
        /// namespaceManager must be a non-null KXXmlNamespaceManager; a null library result stays
        /// null, and any other result is copied into a KXXmlNodeList.
        /// </summary>
        public IKXXmlNodeList SelectNodes(string xpath, IKXXmlNamespaceManager namespaceManager)
        {
            KXXmlNamespaceManager namespaceManagerClassRef = (KXXmlNamespaceManager)namespaceManager;
            XmlNodeList nodesList = xmlNode.SelectNodes(xpath, namespaceManagerClassRef.namespaceManager);
            if (nodesList is null)
            {
                return null;
            }
            return new KXXmlNodeList(nodesList);
        }

        public IKXXmlNode SelectSingleNode(string xPath, IKXXmlNamespaceManager namespaceManager)
        {
            KXXmlNamespaceManager namespaceManagerClassRef = (KXXmlNamespaceManager)namespaceManager;
            // The local variable shadows the field, hence the use of this.xmlNode.
            XmlNode xmlNode = this.xmlNode.SelectSingleNode(xPath, namespaceManagerClassRef.namespaceManager);
            if (xmlNode is null)
                return null;
            else
                return new KXXmlNode(xmlNode);
        }
    }
}
