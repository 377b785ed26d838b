/*
 * Wraps one Property element of a print schema document and reads or writes the text of its Value
 * child. The node, the namespace manager used for lookups (xmlNSMUse) and the choice between
 * capabilities and ticket all come from the KXPrintSchema base class. The five-argument
 * constructor passes both capabilities and ticket documents; the three-argument one passes
 * capabilities only.
 */
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：Propertyクラス
    /// </summary>
    public class PSProperty : KXPrintSchema
    {
        #region コンストラクタ

        /// <summary>
        /// デバイスサービス：Propertyクラスのコンストラクタ
        /// </summary>
        public PSProperty(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlDocument xmlTicket, IKXXmlNamespaceManager xmlNSMCapabilities, IKXXmlNamespaceManager xmlNSMTicket)
            : base(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket)
        {
        }

        /// <summary>
        /// デバイスサービス：Propertyクラスのコンストラクタ
        /// </summary>
        public PSProperty(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlNamespaceManager xmlNSMCapabilities)
            : base(xmlNode, xmlCapabilities, xmlNSMCapabilities)
        {
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// Valueタグの値 無い時はnull
        /// </summary>
        public string Value
        {
            // The Value child is looked up again on every read rather than cached, so the result
            // reflects any edit made to the same XML node elsewhere.
            get
            {
                IKXXmlNode valueNode = xmlNode.SelectSingleNode(PTPCString.GetInstance().Value, xmlNSMUse);
                if (valueNode == null)
                {
                    return null;
                }
                return valueNode.GetInnerText();
            }
            // When there is no Value child the assignment is dropped and no element is created, so
            // a later read still returns null.
            set
            {
                IKXXmlNode valueNode = xmlNode.SelectSingleNode(PTPCString.GetInstance().Value, xmlNSMUse);
                if (valueNode != null)
                {
                    valueNode.SetInnerText(value);
                }
            }
        }
        #endregion
    }
}
