/*
 * Wraps a System.Xml attribute so that IKXXmlAttribute callers can read its name and read or write
 * its text. Other wrappers unwrap xmlAttribute directly, so only instances of this class work with
 * them.
 */
using System.Xml;
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.DesktopApp.KXXmlDom
{
    public class KXXmlAttribute : IKXXmlAttribute
    {
        internal XmlAttribute xmlAttribute { get; set; }

        public KXXmlAttribute(XmlAttribute xmlAttribute)
        {
            this.xmlAttribute = xmlAttribute;
        }

        public string GetInnerText()
        {
            return xmlAttribute.InnerText;
        }

        /// <summary>
        /// Both setters return true whenever they return; any failure surfaces as an exception.
        /// </summary>
        public bool SetInnerText(string value)
        {
            xmlAttribute.InnerText = value;
            return true;
        }

        public string GetValue()
        {
            return xmlAttribute.Value;
        }

        public bool SetValue(string value)
        {
            xmlAttribute.Value = value;
            return true;
        }

        public string GetName()
        {
            return xmlAttribute.Name;
        }
    }
}
