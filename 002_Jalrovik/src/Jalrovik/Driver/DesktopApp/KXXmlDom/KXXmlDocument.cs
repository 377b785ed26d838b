/*
 * Wraps a System.Xml XmlDocument behind IKXXmlDocument. It loads and saves streams, runs XPath
 * lookups with a KXXmlNamespaceManager, and creates or imports nodes that other wrappers then
 * attach. Nodes made by CreateElement, CreateAttribute or ImportNode belong to this document but
 * stay detached until they are appended.
 */
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.DesktopApp.KXXmlDom
{
    public class KXXmlDocument : IKXXmlDocument
    {
        internal XmlDocument xmlDocument { get; set; }

        public KXXmlDocument()
        {
            xmlDocument = new XmlDocument();
        }

        public KXXmlDocument(XmlDocument xmlDocument)
        {
            this.xmlDocument = xmlDocument;
        }

        /// <summary>
        /// Parse errors from XmlDocument.Load propagate as exceptions, so true comes back only
        /// after a successful load.
        /// </summary>
        public bool Load(Stream stream)
        {
            xmlDocument.Load(stream);
            return true;
        }

        public IKXXmlNode SelectSingleNode(string xPath, IKXXmlNamespaceManager namespaceManager)
        {
            XmlNamespaceManager manager = ((KXXmlNamespaceManager)namespaceManager).namespaceManager;
            XmlNode selectedNode = xmlDocument.SelectSingleNode(xPath, manager);
            return selectedNode == null ? null : new KXXmlNode(selectedNode);
        }

        public bool Save(Stream stream)
        {
            xmlDocument.Save(stream);
            return true;
        }

        /// <summary>
        /// Runs Save on the thread pool; the document and the stream must not be touched until the
        /// task finishes.
        /// </summary>
        public Task<bool> SaveAsync(Stream stream)
        {
            return Task.Run(() => Save(stream));
        }

        public IKXXmlAttribute CreateAttribute(string prefix, string localName, string uri)
        {
            return new KXXmlAttribute(xmlDocument.CreateAttribute(prefix, localName, uri));
        }

        public IKXXmlElement CreateElement(string qualifiedName, string uri)
        {
            return new KXXmlElement(xmlDocument.CreateElement(qualifiedName, uri));
        }

        /// <summary>
        /// Only a KXXmlNode is copied; any other IKXXmlNode, including a KXXmlElement, gives null.
        /// </summary>
        public IKXXmlNode ImportNode(IKXXmlNode node, bool deep)
        {
            if (node is KXXmlNode nodeClassRef)
            {
                return new KXXmlNode(xmlDocument.ImportNode(nodeClassRef.xmlNode, deep));
            }
            return null;
        }
    }
}
