/*
 * Wraps one Option element of print capabilities or a print ticket. Constrained reads that
 * element's constrained attribute as text. SetAsOptionInPrintTicket puts a copy of the element,
 * without that attribute, into a ticket Feature in place of its selected option. GetScoredProperty
 * exposes the base class lookup on PSOption.
 */
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：Optionクラス
    /// </summary>
    public class PSOption : KXPrintSchema
    {
        #region コンストラクタ

        /// <summary>
        /// デバイスサービス：Optionクラスのコンストラクタ
        /// </summary>
        public PSOption(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlDocument xmlTicket, IKXXmlNamespaceManager xmlNSMCapabilities, IKXXmlNamespaceManager xmlNSMTicket)
            : base(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket)
        {
        }

        /// <summary>
        /// デバイスサービス：Optionクラスのコンストラクタ
        /// </summary>
        public PSOption(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlNamespaceManager xmlNSMCapabilities)
            : base(xmlNode, xmlCapabilities, xmlNSMCapabilities)
        {
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// constrained属性の値（例:"psk:DeviceSettings"）
        /// 属性が無い時は""
        /// </summary>
        public string Constrained
        {
            get
            {
                // An attribute that is present but empty also gives "", the same as an absent one.
                IKXXmlAttribute attribute = xmlNode.GetAttribute("constrained");
                if (attribute == null)
                {
                    return "";
                }
                return attribute.GetInnerText();
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// ScoredPropertyを返す
        /// </summary>
        /// <param name="scoredPropertyName">ScoredProperty名</param>
        /// <param name="uri">URI</param>
        /// <returns>PSScoredPropertyクラス 無い時はnull</returns>
        public new PSScoredProperty GetScoredProperty(string scoredPropertyName, string uri)
        {
            return base.GetScoredProperty(scoredPropertyName, uri);
        }

        /// <summary>
        /// PrintTicketのFeatureの選択Optionを自身（のコピー）に置き換える
        /// </summary>
        /// <param name="featureNode">PrintTicketのFeatureノード</param>
        /// <returns>ErrStatus列挙型</returns>
        public ErrStatus SetAsOptionInPrintTicket(IKXXmlNode featureNode)
        {
            if (featureNode == null)
            {
                return ErrStatus.STATUS_NG;
            }

            // ImportNode with deep set to true copies the element and its children into the
            // Feature's document, so the source Option stays unchanged.
            IKXXmlNode newOption = featureNode.GetOwnerDocument().ImportNode(xmlNode, true);
            // The constrained attribute is removed from the copy only; the source element keeps
            // it.
            IKXXmlAttribute constrained = newOption.GetAttribute("constrained");
            if (constrained != null)
            {
                newOption.RemoveAttribute(constrained);
            }

            // SelectSingleNode takes the first match, so when a Feature has several Option
            // children only the first is replaced.
            IKXXmlNode oldOption = featureNode.SelectSingleNode(PTPCString.GetInstance().Option, xmlNSMUse);
            if (oldOption != null)
            {
                featureNode.ReplaceChild(newOption, oldOption);
            }
            else
            {
                // A Feature with no Option gets the copy appended, so either way it ends up with
                // this option.
                featureNode.AppendChild(newOption);
            }
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
