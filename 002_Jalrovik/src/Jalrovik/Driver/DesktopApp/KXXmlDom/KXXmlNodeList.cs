/*
 * Turns an XmlNodeList into a fixed list of KXXmlNode wrappers that callers can enumerate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.DesktopApp.KXXmlDom
{
    public class KXXmlNodeList : IKXXmlNodeList
    {
        protected List<IKXXmlNode> kxXmlNodeList = null;

        /// <summary>
        /// The list is filled once here, so later enumeration sees the nodes found at construction,
        /// though each wrapper still points at the live node.
        /// </summary>
        public KXXmlNodeList(XmlNodeList xmlNodeList)
        {
            kxXmlNodeList = new List<IKXXmlNode>();
            foreach (XmlNode node in xmlNodeList)
            {
                kxXmlNodeList.Add(new KXXmlNode(node));
            }
        }

        public IEnumerator<IKXXmlNode> GetEnumerator()
        {
            return kxXmlNodeList.AsEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return kxXmlNodeList.AsEnumerable().GetEnumerator();
        }
    }
}
