/*
 * Wraps a ParameterInit element of a print ticket. It is either an element already in a document,
 * or one built by the string constructor with an optional typed Value child. Value reads and
 * writes that child's text, found through the cached node for a built element or by a search
 * otherwise. AddToPrintTicket and RemoveFromPrintTicket attach and detach the element, so a built
 * element is not part of the ticket until it is added.
 */
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：ParameterInitクラス（ParameterRefの参照先も表す）
    /// </summary>
    public class PSParameterInit : KXPrintSchema
    {
        /// <summary>
        /// 新規作成時のValueタグ
        /// </summary>
        protected IKXXmlNode xmlValueNode = null;

        #region コンストラクタ

        /// <summary>
        /// デバイスサービス：ParameterInitクラスのコンストラクタ
        /// </summary>
        public PSParameterInit(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlDocument xmlTicket, IKXXmlNamespaceManager xmlNSMCapabilities, IKXXmlNamespaceManager xmlNSMTicket)
            : base(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket)
        {
        }

        /// <summary>
        /// デバイスサービス：ParameterInitクラスのコンストラクタ
        /// </summary>
        public PSParameterInit(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlNamespaceManager xmlNSMCapabilities)
            : base(xmlNode, xmlCapabilities, xmlNSMCapabilities)
        {
        }

        /// <summary>
        /// PSParameterInitクラスのコンストラクタ（PrintTicketに追加する新規ParameterInit）
        /// </summary>
        /// <param name="parameterInitName">ParameterInit名 例:"ns0000:JobJobName"</param>
        /// <param name="valueType">Valueのxsi:type（"integer"、"string"…） nullの時はValueタグを作らない</param>
        /// <param name="xmlCapabilities">XMLドキュメントクラス(PrintCapabilities)</param>
        /// <param name="xmlTicket">XMLドキュメントクラス(PrintTicket)</param>
        /// <param name="xmlNSMCapabilities">名前空間(PrintCapabilities)</param>
        /// <param name="xmlNSMTicket">名前空間(PrintTicket)</param>
        public PSParameterInit(string parameterInitName, string valueType, IKXXmlDocument xmlCapabilities, IKXXmlDocument xmlTicket, IKXXmlNamespaceManager xmlNSMCapabilities, IKXXmlNamespaceManager xmlNSMTicket)
        {
            // The base fields are set here directly. xmlDocUse and xmlNSMUse point at the ticket,
            // which is where the element is created and where GetValueNode searches.
            this.xmlCapabilities = xmlCapabilities;
            this.xmlTicket = xmlTicket;
            this.xmlNSMCapabilities = xmlNSMCapabilities;
            this.xmlNSMTicket = xmlNSMTicket;
            this.xmlDocUse = xmlTicket;
            this.xmlNSMUse = xmlNSMTicket;

            PSType = KXPrintSchemaType.PrintSchemaType_PrintTicket;

            // The new tags take whatever prefix the ticket's namespace manager binds to the psf
            // URI; with prefix "psf", the element is named "psf:ParameterInit".
            string psfPrefix = xmlNSMTicket.LookupPrefix(UriString.psf);

            // CreateElement only creates the element in the ticket document; it is not inserted
            // until AddToPrintTicket is called.
            IKXXmlElement xmlElement = xmlDocUse.CreateElement(psfPrefix + ":ParameterInit", UriString.psf);
            xmlNode = xmlElement;
            xmlElement.SetAttributeNode("name", "");
            Name = parameterInitName;

            // A null valueType gives an element with no Value child, so Value then reads as null
            // and writes to it are ignored.
            if (valueType != null)
            {
                IKXXmlElement xmlValue = xmlDocUse.CreateElement(psfPrefix + ":Value", UriString.psf);
                // The type is built with the ticket's own prefixes: valueType "integer", with xsi
                // and xsd bound to those prefixes, gives xsi:type="xsd:integer".
                IKXXmlAttribute xmlType = xmlDocUse.CreateAttribute(xmlNSMTicket.LookupPrefix(UriString.xsi), "type", UriString.xsi);
                xmlType.SetValue(xmlNSMTicket.LookupPrefix(UriString.xsd) + ":" + valueType);
                xmlValue.AppendAttribute(xmlType);
                xmlElement.AppendChild(xmlValue);
                // The node is cached so GetValueNode returns it directly, without a search.
                xmlValueNode = xmlValue;
            }
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// Valueタグの値 無い時はnull
        /// </summary>
        public string Value
        {
            get
            {
                IKXXmlNode valueNode = GetValueNode();
                if (valueNode == null)
                {
                    // Null means there is no Value child; an empty Value child reads as "".
                    return null;
                }
                return valueNode.GetInnerText();
            }
            set
            {
                IKXXmlNode valueNode = GetValueNode();
                // Setting is a silent no-op when there is no Value child, because no child is
                // created here.
                if (valueNode != null)
                {
                    valueNode.SetInnerText(value);
                }
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 引数で指定したPrintTicketルートノードに自身を追加
        /// </summary>
        /// <param name="parent">PrintTicketルートノード</param>
        /// <returns>ErrStatus列挙型</returns>
        public ErrStatus AddToPrintTicket(IKXXmlNode parent)
        {
            if (parent == null)
            {
                return ErrStatus.STATUS_NG;
            }
            // The element is appended after the parent's existing children.
            parent.AppendChild(xmlNode);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// 引数で指定したPrintTicketルートノードから自身を削除
        /// </summary>
        /// <param name="parent">PrintTicketルートノード</param>
        /// <returns>ErrStatus列挙型</returns>
        public ErrStatus RemoveFromPrintTicket(IKXXmlNode parent)
        {
            if (parent == null)
            {
                return ErrStatus.STATUS_NG;
            }
            // Only a null parent gives STATUS_NG; whatever RemoveChild does, the method then
            // reports STATUS_OK.
            parent.RemoveChild(xmlNode);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Valueタグを返す
        /// </summary>
        /// <returns>IKXXmlNode 無い時はnull</returns>
        protected IKXXmlNode GetValueNode()
        {
            // The cached node comes first and exists only for elements built by the string
            // constructor; other instances search their own element with the namespace manager of
            // the document they came from.
            if (xmlValueNode != null)
            {
                return xmlValueNode;
            }
            // SelectSingleNode returns the first Value child, or null when there is none.
            return xmlNode.SelectSingleNode(PTPCString.GetInstance().Value, xmlNSMUse);
        }
        #endregion
    }
}
