/*
 * Wraps one Print Schema Feature element and exposes its sub-features, options and properties
 * through the KXPrintSchema base class, adding operations that edit a print ticket. A feature
 * either wraps an existing node, as a capabilities-only or ticket-aware object, or is built from a
 * qualified name as a new psf:Feature element in the ticket document. Editing works by moving XML
 * nodes. A child feature appends or removes its own node under the parent node it is given, and
 * selecting an option hands this feature's node to the option.
 */
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：Featureクラス
    /// </summary>
    public class PSFeature : KXPrintSchema
    {
        #region コンストラクタ

        /// <summary>
        /// デバイスサービス：Featureクラスのコンストラクタ
        /// </summary>
        public PSFeature()
        {
        }

        /// <summary>
        /// デバイスサービス：Featureクラスのコンストラクタ
        /// </summary>
        public PSFeature(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlDocument xmlTicket, IKXXmlNamespaceManager xmlNSMCapabilities, IKXXmlNamespaceManager xmlNSMTicket)
            : base(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket)
        {
        }

        /// <summary>
        /// デバイスサービス：Featureクラスのコンストラクタ
        /// </summary>
        public PSFeature(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlNamespaceManager xmlNSMCapabilities)
            : base(xmlNode, xmlCapabilities, xmlNSMCapabilities)
        {
        }

        /// <summary>
        /// PSFeatureクラスのコンストラクタ（PrintTicket 指定時のみ使用する）
        /// </summary>
        /// <param name="featureName">Featureクラス名</param>
        /// <param name="xmlCapabilities">XMLドキュメントクラス(PrintCapabilities)</param>
        /// <param name="xmlTicket">XMLドキュメントクラス(PrintTicket)</param>
        /// <param name="xmlNSMCapabilities">名前空間(PrintCapabilities)</param>
        /// <param name="xmlNSMTicket">名前空間(PrintTicket)</param>
        public PSFeature(string featureName, IKXXmlDocument xmlCapabilities, IKXXmlDocument xmlTicket, IKXXmlNamespaceManager xmlNSMCapabilities, IKXXmlNamespaceManager xmlNSMTicket)
        {
            // Both documents and managers are stored, but the ticket is made the working document
            // and manager, since a feature built from a name exists only in the ticket.
            this.xmlCapabilities = xmlCapabilities;
            this.xmlTicket = xmlTicket;
            this.xmlNSMCapabilities = xmlNSMCapabilities;
            this.xmlNSMTicket = xmlNSMTicket;
            this.xmlDocUse = xmlTicket;
            this.xmlNSMUse = xmlNSMTicket;

            // Marking the type as PrintTicket is what lets GetSelectedOption return an option for
            // a feature built this way.
            PSType = KXPrintSchemaType.PrintSchemaType_PrintTicket;

            // Prefixes are looked up in the ticket manager; a null result means that URI has no
            // prefix there.
            string psfPrefix = xmlNSMTicket.LookupPrefix(UriString.psf);
            string xsiPrefix = xmlNSMTicket.LookupPrefix(UriString.xsi);
            string xsdPrefix = xmlNSMTicket.LookupPrefix(UriString.xsd);

            // When the psf URI has no prefix, an xmlns:psf declaration is appended to the base
            // class's xmlRootNodeUse node and psf is used as the prefix from then on. The xsi and
            // xsd blocks below follow the same steps.
            if (psfPrefix == null)
            {
                IKXXmlAttribute xmlAttribute = xmlDocUse.CreateAttribute("xmlns", "psf", UriString.psf);
                xmlAttribute.SetValue(UriString.psf);
                xmlRootNodeUse.AppendAttribute(xmlAttribute);
                psfPrefix = "psf";
            }

            if (xsiPrefix == null)
            {
                IKXXmlAttribute xmlAttribute = xmlDocUse.CreateAttribute("xmlns", "xsi", UriString.xsi);
                xmlAttribute.SetValue(UriString.xsi);
                xmlRootNodeUse.AppendAttribute(xmlAttribute);
                xsiPrefix = "xsi";
            }

            if (xsdPrefix == null)
            {
                IKXXmlAttribute xmlAttribute = xmlDocUse.CreateAttribute("xmlns", "xsd", UriString.xsd);
                xmlAttribute.SetValue(UriString.xsd);
                xmlRootNodeUse.AppendAttribute(xmlAttribute);
                xsdPrefix = "xsd";
            }

            // The element is created in the ticket document under the psf URI but is not inserted
            // anywhere. It stays detached until a parent appends it.
            IKXXmlElement xmlElement = xmlDocUse.CreateElement(psfPrefix + ":Feature", UriString.psf);
            xmlNode = xmlElement;
            // The name attribute is created empty and then set to the qualified name passed in,
            // for example ns0000:PageCount.
            IKXXmlAttribute xmlAttribute2 = xmlElement.SetAttributeNode("name", "");
            xmlAttribute2.SetValue(featureName);
        }
        #endregion

        #region メソッド

        /// <summary>
        /// SubFeature（Featureタグ）リストを返す
        /// </summary>
        /// <returns>PSFeatureListクラス 
        /// PrintCapabilitiesのSubFeatureが無い時はCount = 0</returns> 
        public PSFeatureList GetFeatureList()
        {
            return base.GetFeatureList();
        }

        /// <summary>
        /// 特定の SubFeature（Featureタグ）を返す
        /// </summary>
        /// <param name="featureName">Feature名</param>
        /// <param name="uri">URI</param>
        /// <returns>PSFeatureクラス</returns>
        public new PSFeature GetFeature(string featureName, string uri)
        {
            return base.GetFeature(featureName, uri);
        }

        /// <summary>
        /// SubOption（Optionタグ）リストを返す
        /// </summary>
        /// <returns>PSOptionListクラス
        /// PrintTicket からの呼び出しでSubOptionが無い時はnull 
        /// PrintCapabilities からの呼び出しでSubOptionが無い時はParameteRefで参照追加する必要がある</returns>
        public PSOptionList GetOptionList()
        {
            return base.GetOptionList();
        }

        /// <summary>
        /// 
        /// Optionタグを返す
        /// </summary>
        /// <param name="optionName">Option名</param>
        /// <param name="uri">URI</param>
        /// <returns>PSOptionクラス
        /// 該当するSubOption（Optionタグ）がない時はnull</returns>
        public new PSOption GetOption(string optionName, string uri)
        {
            return base.GetOption(optionName, uri);
        }

        /// <summary>
        /// ScoredPropertyの値を指定してOptionを得る
        /// </summary>
        /// <param name="scoredPropertyName">ScoredProperty [name]</param>
        /// <param name="uri">URI</param>
        /// <param name="value">ScoredPropety [Value]</param>
        /// <returns>PSOptionクラス
        /// 該当するSubOption（Optionタグ）がない時はnull</returns>
        public PSOption GetNamelessOption(string scoredPropertyName, string uri, string value)
        {
            // Scans the options in document order and returns the first one whose named
            // ScoredProperty has exactly the given value. The comparison is case-sensitive string
            // equality, so 5 and 05 do not match.
            PSOptionList optionList = GetOptionList();
            foreach (PSOption option in optionList)
            {
                PSScoredProperty scoredProperty = option.GetScoredProperty(scoredPropertyName, uri);
                if (scoredProperty.Value == value)
                {
                    return (CreateNewOption(option));
                }
            }
            return null;
        }

        /// <summary>
        /// Propertyのリストを返す
        /// </summary>
        /// <returns>PSPropertyListクラス
        /// Propertyが無い時はCount = 0</returns>
        public PSPropertyList GetPropertyList()
        {
            return base.GetPropertyList();
        }

        /// <summary>
        /// 
        /// Propertyを返す
        /// </summary>
        /// <param name="propertyName">Property名</param>
        /// <param name="uri">URI</param>
        /// <returns>PSPropertyクラス
        /// 該当するPropertyが無い時はnull</returns>
        public new PSProperty GetProperty(string propertyName, string uri)
        {
            return base.GetProperty(propertyName, uri);
        }

        /// <summary>
        /// 実態はSubOptionの取得結果とほとんど同じ
        /// </summary>
        /// <returns>PSOptionクラス
        /// Optionが無い時はnull
        /// 通常は1番目のOption</returns>
        public PSOption GetSelectedOption()
        {
            PSOption option = null;
            // Only ticket features report a selected option; a capabilities feature always returns
            // null.
            if (PSType == KXPrintSchemaType.PrintSchemaType_PrintTicket)
            {
                option = GetFirstOption();
            }
            return option;
        }

        /// <summary>
        /// 選択Optionを指定する
        /// </summary>
        /// <param name="option">PSOptionクラス</param>
        /// <returns>ErrStatus列挙型</returns>
        public ErrStatus SetSelectedOption(PSOption option)
        {
            ErrStatus ret = ErrStatus.STATUS_NG;
            // The option places itself in the ticket using this feature's node. Its status
            // replaces the STATUS_NG initial value.
            ret = option.SetAsOptionInPrintTicket(xmlNode);
            return ret;
        }

        /// <summary>
        /// 
        /// 自Featureクラスの下にSubFeatureを追加する
        /// </summary>
        /// <param name="feature">PSFeatureクラス</param>
        /// <returns>ErrStatus列挙型</returns>
        public ErrStatus AddSubFeature(PSFeature feature)
        {
            // The argument feature appends its own node under this feature's node, for example a
            // feature from CreateNewFeaturePrintTicket whose element was created in the ticket
            // document.
            return feature.AddSubFeatureSelf(xmlNode);
        }

        /// <summary>
        /// 
        /// PrintTicket専用
        /// 引数で指定したParentに自身を追加
        /// </summary>
        /// <param name="parent">PrintTicketノードの引数だけ ParentNodeはIKXXmlNode</param>
        /// <returns>ErrStatus列挙型</returns>
        protected ErrStatus AddSubFeatureSelf(IKXXmlNode parent)
        {
            if (parent != null)
            {
                // A null parent is skipped, yet STATUS_OK is still returned.
                parent.AppendChild(xmlNode);
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// PrintTicket専用
        /// 自Featureクラスの下のSubFeatureを削除する
        /// </summary>
        /// <param name="featureName">Feature名</param>
        /// <param name="uri">URI</param>
        /// <returns>ErrStatus列挙型</returns>
        public ErrStatus RemoveSubFeature(string featureName, string uri)
        {
            // The sub-feature is found among this feature's children by name and URI; if it is
            // absent, the method returns STATUS_NG.
            PSFeature feature = GetFeature(featureName, uri);
            if (feature == null)
            {
                return ErrStatus.STATUS_NG;
            }
            // The status from the removal is not checked; STATUS_OK is returned once the
            // sub-feature has been found.
            feature.RemoveSubFeatureSelf(xmlNode);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// PrintTicket専用
        /// 自Featureクラスの下のSubFeatureを削除する
        /// </summary>
        /// <param name="feature">PSFeatureクラス</param>
        /// <returns>ErrStatus列挙型</returns>
        public ErrStatus RemoveSubFeature(PSFeature feature)
        {
            // A null feature returns STATUS_NG. Otherwise that feature's node is removed from this
            // feature's node without first checking that it is a child.
            if (feature == null)
            {
                return ErrStatus.STATUS_NG;
            }
            feature.RemoveSubFeatureSelf(xmlNode);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// PrintTicket専用
        /// Featureクラスの引数で指定したParentから自身を削除する
        /// </summary>
        /// <param name="parent">IKXXmlNode</param>
        /// <returns>ErrStatus列挙型</returns>
        protected ErrStatus RemoveSubFeatureSelf(IKXXmlNode parent)
        {
            if (parent != null)
            {
                // Removal is done on the parent node, so this feature's node is detached but the
                // object keeps referring to it.
                parent.RemoveChild(xmlNode);
            }
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
