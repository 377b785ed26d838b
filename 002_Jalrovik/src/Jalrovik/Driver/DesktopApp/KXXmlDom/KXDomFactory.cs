/*
 * Creates the desktop DOM wrappers; a namespace manager made here must be given a KXXmlDocument,
 * because it reads that document's name table.
 */
using Jalrovik.Driver.Core.InterfaceLibrary;
namespace Jalrovik.Driver.DesktopApp.KXXmlDom
{
    public class KXDomFactory : IKXDomFactory
    {
        public IKXXmlDocument CreateIKXXmlDocument()
        {
            return new KXXmlDocument();
        }

        public IKXXmlNamespaceManager CreateIKXXmlNamespaceManager(IKXXmlDocument kxXmlDocument)
        {
            return new KXXmlNamespaceManager(kxXmlDocument);
        }
    }
}
