/*
 * Wraps one ScoredProperty element of a print schema document. It reads or writes the text of its
 * Value child and, on the print ticket side, follows its ParameterRef to the matching
 * ParameterInit. It relies on members of the KXPrintSchema base class: xmlNode, xmlNSMUse, PSType
 * and GetParameterInit. A ScoredProperty that carries a ParameterRef has no Value child, so Value
 * gives null for it.
 */
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：ScoredPropertyクラス
    /// </summary>
    public class PSScoredProperty : KXPrintSchema
    {
        #region コンストラクタ

        /// <summary>
        /// デバイスサービス：ScoredPropertyクラスのコンストラクタ
        /// </summary>
        public PSScoredProperty(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlDocument xmlTicket, IKXXmlNamespaceManager xmlNSMCapabilities, IKXXmlNamespaceManager xmlNSMTicket)
            : base(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket)
        {
        }

        /// <summary>
        /// デバイスサービス：ScoredPropertyクラスのコンストラクタ
        /// </summary>
        public PSScoredProperty(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlNamespaceManager xmlNSMCapabilities)
            : base(xmlNode, xmlCapabilities, xmlNSMCapabilities)
        {
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// Valueタグの値
        /// ParameterRefを持つScoredPropertyの時はnull
        /// </summary>
        public string Value
        {
            // Each read queries the node afresh; a missing Value element yields null rather than
            // an empty string.
            get
            {
                IKXXmlNode valueNode = xmlNode.SelectSingleNode(PTPCString.GetInstance().Value, xmlNSMUse);
                if (valueNode == null)
                {
                    return null;
                }
                return valueNode.GetInnerText();
            }
            // Nothing is written when the Value child is missing, which is the case for a
            // ScoredProperty that uses ParameterRef.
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

        #region メソッド

        /// <summary>
        /// ParameterRefが参照するPrintTicketのParameterInitを返す
        /// </summary>
        /// <returns>PSParameterInitクラス 無い時はnull</returns>
        public PSParameterInit GetParameterRefFromPrintTicket()
        {
            // Only an instance whose PSType is PrintTicket resolves the reference. Any other type
            // returns null without examining the node, even when a ParameterRef is present.
            if (PSType != KXPrintSchemaType.PrintSchemaType_PrintTicket)
            {
                return null;
            }

            // Both the ParameterRef element and its name attribute must exist. The attribute's
            // inner text is the only key handed to GetParameterInit.
            IKXXmlNode parameterRefNode = xmlNode.SelectSingleNode(PTPCString.GetInstance().ParameterRef, xmlNSMUse);
            if (parameterRefNode == null || parameterRefNode.GetAttribute("name") == null)
            {
                return null;
            }
            return GetParameterInit(parameterRefNode.GetAttribute("name").GetInnerText());
        }
        #endregion
    }
}
