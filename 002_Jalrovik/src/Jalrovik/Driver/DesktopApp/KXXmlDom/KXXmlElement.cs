/*
 * Wraps a System.Xml XmlElement behind IKXXmlElement and adds attribute and child editing on top
 * of the node operations. Child removal, appending an IKXXmlNode and both XPath queries wrap the
 * same element in a temporary KXXmlNode and delegate, so they share KXXmlNode's behaviour.
 * Arguments are cast to the concrete wrappers, so passing another implementation throws
 * InvalidCastException.
 */
using System;
using System.Xml;
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.DesktopApp.KXXmlDom
{
    public class KXXmlElement : IKXXmlElement
    {
        internal XmlElement xmlElement { get; set; }

        public KXXmlElement(XmlElement xmlElement)
        {
            this.xmlElement = xmlElement;
        }

        /// <summary>
        /// Gets the attribute for localName in namespace uri and creates it on the element when it
        /// is absent, so a caller can set its value afterwards.
        /// </summary>
        public IKXXmlAttribute SetAttributeNode(string localName, string uri)
        {
            return new KXXmlAttribute(xmlElement.SetAttributeNode(localName, uri));
        }

        public IKXXmlAttribute GetAttribute(string attribute)
        {
            XmlAttribute attributeNode = xmlElement.GetAttributeNode(attribute);
            if (attributeNode is null)
                return null;
            return new KXXmlAttribute(attributeNode);
        }

        /// <summary>
        /// index must lie between 0 and GetAttributeCount() minus one.
        /// </summary>
        public IKXXmlAttribute GetAttributeAtIndex(int index)
        {
            return new KXXmlAttribute(xmlElement.Attributes[index]);
        }

        public bool RemoveAttribute(IKXXmlAttribute attribute)
        {
            KXXmlAttribute attributeClassRef = (KXXmlAttribute)attribute;
            xmlElement.RemoveAttributeNode(attributeClassRef.xmlAttribute);
            return true;
        }

        public int GetAttributeCount()
        {
            return xmlElement.Attributes.Count;
        }

        public IKXXmlNode GetFirstChild()
        {
            if (xmlElement.FirstChild is null)
                return null;
            return new KXXmlNode(xmlElement.FirstChild);
        }

        public bool RemoveChild(IKXXmlNode node)
        {
            return new KXXmlNode(xmlElement).RemoveChild(node);
        }

        public string GetInnerText()
        {
            return xmlElement.InnerText;
        }

        public bool SetInnerText(string value)
        {
            xmlElement.InnerText = value;
            return true;
        }

        /// <summary>
        /// The attribute should come from this document's CreateAttribute; an existing attribute
        /// with the same name is replaced.
        /// </summary>
        public bool AppendAttribute(IKXXmlAttribute attribute)
        {
            KXXmlAttribute attributeClassRef = (KXXmlAttribute)attribute;
            xmlElement.Attributes.Append(attributeClassRef.xmlAttribute);
            return true;
        }

        public bool AppendChild(IKXXmlElement child)
        {
            KXXmlElement childClassRef = (KXXmlElement)child;
            xmlElement.AppendChild(childClassRef.xmlElement);
            return true;
        }

        public bool AppendChild(IKXXmlNode child)
        {
            return new KXXmlNode(xmlElement).AppendChild(child);
        }

        /// <summary>
        /// Both arguments must be KXXmlNode instances, so passing a KXXmlElement throws
        /// InvalidCastException; oldChild must be a direct child.
        /// </summary>
        public bool ReplaceChild(IKXXmlNode newChild, IKXXmlNode oldChild)
        {
            KXXmlNode newChildClassRef = (KXXmlNode)newChild;
            KXXmlNode oldChildClassRef = (KXXmlNode)oldChild;
            xmlElement.ReplaceChild(newChildClassRef.xmlNode, oldChildClassRef.xmlNode);
            return true;
        }

        /// <summary>
        /// Each call returns a new wrapper around the same XmlDocument, so edits made through it
        /// change this element's tree.
        /// </summary>
        public IKXXmlDocument GetOwnerDocument()
        {
            return new KXXmlDocument(xmlElement.OwnerDocument);
        }

        /// <summary>
        /// XmlNode.Clone copies the whole subtree; the copy has no parent and comes back as a
        /// KXXmlNode, not a KXXmlElement.
        /// </summary>
        public IKXXmlNode Clone()
        {
            return new KXXmlNode(xmlElement.Clone());
        }

        public IKXXmlNodeList SelectNodes(string xpath, IKXXmlNamespaceManager namespaceManager)
        {
            return new KXXmlNode(xmlElement).SelectNodes(xpath, namespaceManager);
        }

        public IKXXmlNode SelectSingleNode(string xPath, IKXXmlNamespaceManager namespaceManager)
        {
            return new KXXmlNode(xmlElement).SelectSingleNode(xPath, namespaceManager);
        }
    }
}
