/*
 * Builds qualified XML names; for example, prefix "ns" and "item" give "ns:item".
 */
namespace Jalrovik.Driver.DesktopApp.KXXmlDom
{
    public class KXXmlDomHelper
    {
        public static string CreateQualifiedName(string prefix, string localName) 
        {
            return prefix + ":" + localName;
        }
    }
}
