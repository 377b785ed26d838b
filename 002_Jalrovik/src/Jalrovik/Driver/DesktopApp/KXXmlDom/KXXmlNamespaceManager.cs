/*
 * Wraps the XmlNamespaceManager that KXXmlDocument and KXXmlNode pass to XPath queries. Any prefix
 * used in an expression must first be registered here through AddNamespace.
 */
using System;
using System.Xml;
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.DesktopApp.KXXmlDom
{
    public class KXXmlNamespaceManager : IKXXmlNamespaceManager
    {
        internal XmlNamespaceManager namespaceManager { get; set; }

        public KXXmlNamespaceManager(IKXXmlDocument kxXmlDocument)
        {
            try
            {
                XmlDocument kyXmlDocumentClassRef = ((KXXmlDocument)kxXmlDocument).xmlDocument;
                // The manager is built on the wrapped document's name table, so the argument must
                // be a KXXmlDocument.
                namespaceManager = new XmlNamespaceManager(kyXmlDocumentClassRef.NameTable);
            }
            catch (Exception)
            {
            }
        }

        public bool AddNamespace(string prefix, string uri)
        {
            namespaceManager.AddNamespace(prefix, uri);
            return true;
        }

        public string GetNamespaceList()
        {
            throw new System.NotImplementedException();
        }

        public string LookupPrefix(string prefix)
        {
            return namespaceManager.LookupPrefix(prefix);
        }

        /// <summary>
        /// Returns null when the prefix has not been added.
        /// </summary>
        public string LookupNamespace(string prefix)
        {
            return namespaceManager.LookupNamespace(prefix);
        }
    }
}
