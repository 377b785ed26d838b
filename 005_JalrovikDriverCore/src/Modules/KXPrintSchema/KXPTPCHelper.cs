/*
 * Loads a printer's capabilities document and a print ticket into two XML DOMs, each with its own
 * namespace manager seeded from the same prefix table. It then hands out PSFeature,
 * PSParameterInit, PSParameterDef and PSProperty wrappers over nodes found by name. The
 * constructor must finish before any other member: it fills the shared PTPCString strings from the
 * capabilities namespaces, then finds the two root nodes, and every lookup runs a relative XPath
 * from one of those roots. Public overloads take a local name plus a namespace URI, turn the URI
 * into a prefix, and pass the qualified name to a protected overload that builds the XPath.
 * Additions and removals act on the in-memory ticket DOM, and Save or SaveAsync writes that DOM
 * back to the ticket's write stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.Core.Types;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：PrintCapabilitiesPrintTicket関連クラス
    /// </summary>
    public class KXPTPCHelper
    {

        #region プロテクトメンバー
        /// <summary>
        /// プリントチケット
        /// </summary>
        protected IPrintSchemaTicket psTicket = null;
        /// <summary>
        /// プリントオブジェクト
        /// </summary>
        protected IPrintSchemaCapabilities psCapabilities = null;
        /// <summary>
        /// ドキュメント オブジェクトチケット
        /// </summary>
        protected IKXXmlDocument xmlDocTicket = null;
        /// <summary>
        /// ドキュメント オブジェクト負荷
        /// </summary>
        protected IKXXmlDocument xmlDocCapabilities = null;
        /// <summary>
        /// 文書化するノードのチケット オブジェクト
        /// </summary>
        protected IKXXmlNode xmlNodeTicket = null;
        /// <summary>
        /// 文書化するノードのオブジェクト
        /// </summary>
        protected IKXXmlNode xmlNodeCapabilities = null;
        /// <summary>
        /// 名前空間のチケットを
        /// </summary>
        protected IKXXmlNamespaceManager xmlNSMTicket = null;
        /// <summary>
        /// 名前空間
        /// </summary>
        protected IKXXmlNamespaceManager xmlNSMCapabilitites = null;

        /// <summary>
        /// 名前空間リスト
        /// </summary>
        protected Dictionary<string, string> NSList = new Dictionary<string, string>()
        {
            {"psf","http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework"},
            {"xsi","http://www.w3.org/2001/XMLSchema-instance" },
            {"xsd","http://www.w3.org/2001/XMLSchema" },
            {"psk","http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords"},
            {"ns0000", "http://schemas.jalrovik.com/printers/KxDriver/v_1_0" }
        };
        #endregion

        #region コンストラクタ
        /// <summary>
        /// PTPCHelperのコンストラクタ
        /// </summary>
        /// <param name="psTicket">プリントチケットのオブジェクト</param>
        /// <param name="kxDomFactory">Dom解析のオブジェクト</param>
        /// <param name="ptStream">プリントチケットのストリームオブジェクト</param>
        public KXPTPCHelper(IPrintSchemaTicket psTicket, IKXDomFactory kxDomFactory, Stream ptStream = null)
        {
            // The ticket object is kept because Save and SaveAsync later ask it for the write
            // stream.
            this.psTicket = psTicket;
            // Capabilities are obtained through the ticket, so callers supply only the ticket and
            // a DOM factory.
            this.psCapabilities = psTicket.GetCapabilities();

            // PrintCapabilitiesの解析
            xmlDocCapabilities = kxDomFactory.CreateIKXXmlDocument();
            // The using block disposes the capabilities read stream as soon as Load has consumed
            // it.
            using (Stream stream = this.psCapabilities.GetReadStream())
            {
                xmlDocCapabilities.Load(stream);
            }
            xmlNSMCapabilitites = kxDomFactory.CreateIKXXmlNamespaceManager(xmlDocCapabilities);
            // Each prefix in NSList is registered with the capabilities manager, so XPath written
            // with psf, psk, xsd, xsi or ns0000 can be resolved against it.
            foreach (KeyValuePair<string, string> ns in NSList)
            {
                xmlNSMCapabilitites.AddNamespace(ns.Key, ns.Value);
            }

            // PrintCapabilitiesの解析結果から、PrintCapabilitiesとPrintTicketで共通の文字列データ（Xpath用）を
            // Singletonクラスに格納。
            PTPCString.Initialize(xmlNSMCapabilitites);

            // PrintTicketの解析
            xmlDocTicket = kxDomFactory.CreateIKXXmlDocument();

            //stream指定取得場合
            if ( ptStream != null){
                // A caller-supplied ticket stream is loaded in place of the ticket's own read
                // stream. It is not disposed here, so the caller keeps ownership of it, and Load
                // reads from whatever position the stream is at.
                xmlDocTicket.Load(ptStream);
            }
            //デフォルトの場合
            else
            {
                // Without a supplied stream, the ticket's own read stream is opened, loaded and
                // disposed by the using block.
                using (Stream stream = psTicket.GetReadStream())
                {
                    xmlDocTicket.Load(stream);
                }
            }

            // The ticket manager receives the same NSList entries, so each prefix in the table
            // maps to the same URI in both managers.
            xmlNSMTicket = kxDomFactory.CreateIKXXmlNamespaceManager(xmlDocTicket);
            foreach (KeyValuePair<string, string> ns in NSList)
            {
                xmlNSMTicket.AddNamespace(ns.Key, ns.Value);
            }

            // PrintCapabilitesからのルートノードを取得
            xmlNodeCapabilities = xmlDocCapabilities.SelectSingleNode(PTPCString.GetInstance().PrintCapabilities, xmlNSMCapabilitites);
            // PrintTicketからのルートノードを取得
            xmlNodeTicket = xmlDocTicket.SelectSingleNode(PTPCString.GetInstance().PrintTicket, xmlNSMTicket);
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Streamにプリントチケットを書くメソッド
        /// </summary>
        /// <returns>ErrStatus列挙型</returns>
        public ErrStatus Save()
        {
            // Serialises the whole in-memory ticket to the stream the ticket object hands out.
            // STATUS_OK is returned unconditionally, so any failure shows up only as an exception
            // from these calls.
            Stream stream = psTicket.GetWriteStream();
            xmlDocTicket.Save(stream);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Streamにプリントチケットを書くメソッド
        /// 非同期バージョン
        /// </summary>
        /// <returns>ErrStatus列挙型</returns>
        public async Task<ErrStatus> SaveAsync()
        {
            // Same as Save, but the status is returned only after the awaited save has completed.
            Stream stream = psTicket.GetWriteStream();
            await xmlDocTicket.SaveAsync(stream);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// プリントキャパビリティから取得したままの状態でFeatureListを返す
        /// 変更する事はできない
        /// </summary>
        /// <returns>PSFeatureListクラス</returns>
        public PSFeatureList GetFeatureListFromPrintCapabilities()
        {
            // Every direct Feature child of the capabilities root becomes a capabilities-only
            // PSFeature, built without the ticket document. The list keeps the order of the node
            // list.
            List<PSFeature> psFeatureList = new List<PSFeature>();

            // PrintCapabilitiesのFeatureノードのリスト（IKXXmlNodeList）を取得
            IKXXmlNodeList xmlNodeList = xmlNodeCapabilities.SelectNodes(PTPCString.GetInstance().Feature, xmlNSMCapabilitites);

            // FeatureノードのリストをPSFeatureクラスのリスト（PSFeatureList）にコピー
            foreach (IKXXmlNode xmlNode in xmlNodeList)
            {
                PSFeature psNode = CreateNewPCFeature(xmlNode);
                psFeatureList.Add(psNode);
            }

            return new PSFeatureList(psFeatureList);    
        }

        /// <summary>
        /// プリントキャパビリティからの名前で選択
        /// 変更する事はできない
        /// </summary>
        /// <param name="featureName">Feature名　xmlNSMへアクセスし呼び出し元で修飾して渡す　例:"ns0000:PageCount"</param>
        /// <returns>PSFeature型</returns>
        protected PSFeature GetFeatureFromPrintCapabilities(string featureName)
        {
            // With psf as the framework prefix, featureName ns0000:PageCount gives
            // psf:Feature[@name='ns0000:PageCount']. This matches only a direct Feature child of
            // the root whose name attribute has exactly that text. The attribute is compared as a
            // string, so a prefix different from the one written in the document does not match.
            string xpath = PTPCString.GetInstance().Feature + "[@name='" + featureName + "']";

            // PrintCapabilitiesのFeatureノードを、指定したフィーチャの名前で検索
            IKXXmlNode xmlNode = xmlNodeCapabilities.SelectSingleNode(xpath, xmlNSMCapabilitites);
            // When nothing matches, the node is null and CreateNewPCFeature turns it into a null
            // result.
            return CreateNewPCFeature(xmlNode);
        }

        /// <summary>
        /// プリントキャパビリティからの名前で選択
        /// 変更する事はできない
        /// </summary>
        /// <param name="featureName">Feature名</param>
        /// <param name="uri">URI</param>
        /// <returns>PSFeature型</returns>
        public PSFeature GetFeatureFromPrintCapabilities(string featureName, string uri)
        {
            // The URI is mapped to a prefix through the capabilities manager. For example, the
            // keywords URI with PageMediaSize gives psk:PageMediaSize when psk is the prefix
            // returned. A null prefix concatenates as empty, which gives :PageMediaSize.
            string prefix = xmlNSMCapabilitites.LookupPrefix(uri);
            string f_name = prefix + ":" + featureName;
            return GetFeatureFromPrintCapabilities(f_name);
        }



        /// <summary>
        /// プリントチケットから取得したままの状態でFeatureListを返す
        /// Add、Removeの操作が可能
        /// </summary>
        /// <returns>PSFeatureListクラス</returns>
        public PSFeatureList GetFeatureListFromPrintTicket()
        {
            // Ticket features are built with both documents and both managers, unlike the
            // capabilities features above.
            List<PSFeature> psFeatureList = new List<PSFeature>();

            // PrintTicketのFeatureノードのリスト（IKXXmlNodeList）を取得
            IKXXmlNodeList xmlNodeList = xmlNodeTicket.SelectNodes(PTPCString.GetInstance().Feature, xmlNSMTicket);
            // FeatureノードのリストをPSFeatureクラスのリスト（PSFeatureList）にコピー
            foreach (IKXXmlNode xmlNode in xmlNodeList)
            {
                PSFeature psNode = CreateNewPTFeature(xmlNode);
                psFeatureList.Add(psNode);
            }
            return new PSFeatureList(psFeatureList);
        }

        /// <summary>
        /// プリントチケットからの名前で選択
        /// Add、Removeの操作が可能
        /// </summary>
        /// <param name="featureName">Feature名</param>
        /// <param name="uri">URI</param>
        /// <returns>PSFeature型</returns>
        public PSFeature GetFeatureFromPrintTicket(string featureName, string uri)
        {
            // The prefix is taken from the capabilities manager even though the search then runs
            // in the ticket.
            string prefix = xmlNSMCapabilitites.LookupPrefix(uri);
            string f_name = prefix + ":" + featureName;
            return GetFeatureFromPrintTicket(f_name);
        }

        /// <summary>
        /// プリントチケットに書き込むためのFeatureを新規作成
        /// 箱を作るだけで、プリントチケットへの書き込みはしない
        /// 追加はFeatureクラスのAddSubFeatureでできる
        /// </summary>
        /// <param name="featureName">Feature名</param>
        /// <param name="uri">URI</param>
        /// <returns>PSFeature型 作成に失敗した場合はnullを返す</returns>
        public PSFeature CreateNewFeaturePrintTicket(string featureName, string uri)
        {
            // The new feature is a detached element in the ticket document. Constructing it may
            // also add namespace declarations, as described in PSFeature, so calling this can
            // change the ticket even if the feature is never attached.
            string prefix = xmlNSMCapabilitites.LookupPrefix(uri);
            string f_name = prefix + ":" + featureName;
            return new PSFeature(f_name, xmlDocCapabilities, xmlDocTicket, xmlNSMCapabilitites, xmlNSMTicket);
        }

        /// <summary>
        /// プリントチケットからの名前で選択
        /// Add、Removeの操作が可能
        /// 引数featureNameが無い場合はnullを返す
        /// </summary>
        /// <param name="featureName">Feature名</param>
        /// <returns>PSFeature型 PrintTicketに名前がない時はnull</returns>
        protected PSFeature GetFeatureFromPrintTicket(string featureName)
        {
            // Same XPath pattern as the capabilities lookup, but evaluated from the ticket root
            // with the ticket manager.
            string xpath = PTPCString.GetInstance().Feature + "[@name='" + featureName + "']";

            // PrintTicketのFeatureノードを、指定したフィーチャの名前で検索
            IKXXmlNode xmlNode = xmlNodeTicket.SelectSingleNode(xpath, xmlNSMTicket);
            // A missing Feature yields a null node and therefore a null result.
            return CreateNewPTFeature(xmlNode);
        }

        /// <summary>
        /// プリントチケットのParameterInit指定
        /// </summary>
        /// <param name="parameterInitName">ParameterInitの名前</param> 
        /// <param name="uri">URI</param> 
        /// <returns>PSParameterInitクラス</returns>
        public PSParameterInit GetParameterInitFromPrintTicket(string parameterInitName, string uri)
        {
            // The prefix comes from the capabilities manager, then the qualified name is searched
            // for in the ticket.
            string prefix = xmlNSMCapabilitites.LookupPrefix(uri);
            string f_name = prefix + ":" + parameterInitName;
            return GetParameterInitFromPrintTicket(f_name);
        }

        /// <summary>
        /// プリントチケットのParameterInitを返す
        /// </summary>
        /// <param name="parameterInitName">ParameterInitName 例:"psk:PageItemListPosition"</param> 
        /// <returns>PSParameterInitクラス 無い時はNULL</returns>
        protected PSParameterInit GetParameterInitFromPrintTicket(string parameterInitName)
        {
            // For example, this gives psf:ParameterInit[@name='psk:PageItemListPosition'] when psf
            // is the framework prefix. Only the first match is returned.
            string xpath = PTPCString.GetInstance().ParameterInit + "[@name='" + parameterInitName + "']";
            IKXXmlNode xmlNode = xmlNodeTicket.SelectSingleNode(xpath, xmlNSMTicket);
            // The wrapper is given both documents and both managers, so it can later be removed
            // from the ticket or edited there.
            return CreateNewPTParameterXxx(xmlNode);
        }

        /// <summary>
        /// PrintCapabilitiesのParameterDef取得
        /// </summary>
        /// <param name="parameterDefName">ParameterDefの名前</param>
        /// <param name="uri">URI</param>
        /// <returns>PSParameterDefクラス</returns>
        public PSParameterDef GetParameterDefFromPrintCapabilities(string parameterDefName, string uri)
        {
            // The prefix is resolved here, and the qualified name is searched for among the
            // capabilities ParameterDef children.
            string prefix = xmlNSMCapabilitites.LookupPrefix(uri);
            string f_name = prefix + ":" + parameterDefName;
            return GetParameterDefFromPrintCapabilities(f_name);
        }

        /// <summary>
        /// PrintCapabilitiesのParameterDefを返す
        /// </summary>
        /// <param name="parameterDefName">ParameterDefName 例:"psk:PageItemListPosition"</param> 
        /// <returns>PSParameterDefクラス 無い時はNULL</returns>
        protected PSParameterDef GetParameterDefFromPrintCapabilities(string parameterDefName)
        {
            string xpath = PTPCString.GetInstance().ParameterDef + "[@name='" + parameterDefName + "']";
            IKXXmlNode xmlNode = xmlNodeCapabilities.SelectSingleNode(xpath, xmlNSMCapabilitites);
            // Null when the capabilities root has no ParameterDef child with that name.
            return CreateNewPCParameterDef(xmlNode);
        }

        /// <summary>
        /// PrintCapabilitiesのProperty取得
        /// </summary>
        /// <param name="propertyName">Property名</param>
        /// <param name="uri">URI</param>
        /// <returns>PSPropertyクラス</returns>
        public PSProperty GetPropertyFromPrintCapabilities(string propertyName, string uri)
        {
            // The prefix comes from the capabilities manager, and the XPath follows the same
            // [@name='prefix:name'] pattern as the other lookups.
            string prefix = xmlNSMCapabilitites.LookupPrefix(uri);
            string f_name = prefix + ":" + propertyName;

            string xpath = PTPCString.GetInstance().Property + "[@name='" + f_name + "']";
            IKXXmlNode xmlNode = xmlNodeCapabilities.SelectSingleNode(xpath, xmlNSMCapabilitites);
            if (xmlNode != null)
            {
                // The Property wrapper gets only the capabilities document and manager.
                return new PSProperty(xmlNode, this.xmlDocCapabilities, this.xmlNSMCapabilitites);
            }
            return null;
        }

        /// <summary>
        /// PrintTicketのProperty指定
        /// </summary>
        /// <param name="propertyName">Property名</param>
        /// <param name="uri">URI</param>
        /// <returns>PSPropertyクラス</returns>
        public PSProperty GetPropertyFromPrintTicket(string propertyName, string uri)
        {
            // In this lookup the prefix comes from the ticket manager, not from the capabilities
            // manager.
            string prefix = xmlNSMTicket.LookupPrefix(uri);
            string f_name = prefix + ":" + propertyName;

            string xpath = PTPCString.GetInstance().Property + "[@name='" + f_name + "']";
            IKXXmlNode xmlNode = xmlNodeTicket.SelectSingleNode(xpath, xmlNSMCapabilitites);
            if (xmlNode != null)
            {
                // The ticket Property wrapper gets both documents and both managers.
                return new PSProperty(xmlNode, this.xmlDocCapabilities, this.xmlDocTicket, this.xmlNSMCapabilitites, this.xmlNSMTicket);
            }
            return null;
        }

        /// <summary>
        /// プリントチケットにParameterInitを追加する
        /// 同名のParameterInitがある時は削除してから追加する
        /// </summary>
        /// <param name="parameterInit">PSParameterInitクラス</param>
        /// <returns>ErrStatus列挙型</returns>
        public ErrStatus AddNewParameterInitToPrintTicket(PSParameterInit parameterInit)
        {
            // Removal runs first, so the first existing ParameterInit with the same name is
            // replaced. If none exists, the removal returns STATUS_NG, which is ignored, and the
            // add still runs. The method returns the status of the add.
            RemoveParameterInitFromPrintTicket(parameterInit.Name);
            return parameterInit.AddToPrintTicket(xmlNodeTicket);
        }

        /// <summary>
        /// プリントチケットからParameterInitを削除する
        /// </summary>
        /// <param name="parameterInitName">ParameterInit名</param>
        /// <param name="uri">URI</param>
        /// <returns>ErrStatus列挙型</returns>
        public ErrStatus RemoveParameterInitFromPrintTicket(string parameterInitName, string uri)
        {
            // The prefix is resolved, then the protected overload looks up the node and removes
            // it.
            string prefix = xmlNSMCapabilitites.LookupPrefix(uri);
            string f_name = prefix + ":" + parameterInitName;
            return RemoveParameterInitFromPrintTicket(f_name);
        }

        /// <summary>
        /// プリントチケットからParameterInitを削除する
        /// </summary>
        /// <param name="paramInit">PSParameterInitクラス</param>
        /// <returns>ErrStatus列挙型 paramInitがnullの時はSTATUS_NG</returns>
        public ErrStatus RemoveParameterInitFromPrintTicket(PSParameterInit paramInit)
        {
            // STATUS_NG is the default, so a null argument reports failure without touching the
            // ticket.
            ErrStatus ret = ErrStatus.STATUS_NG;
            if (paramInit != null)
            {
                // The wrapper removes its own node, with the ticket root passed as the parent.
                ret = paramInit.RemoveFromPrintTicket(xmlNodeTicket);
            }
            return ret;
        }

        /// <summary>
        /// プリントチケットからParameterInitを削除する
        /// </summary>
        /// <param name="parameterInitName">ParameterInitName 例:"psk:PageItemListPosition"</param>
        /// <returns>ErrStatus列挙型</returns>
        protected ErrStatus RemoveParameterInitFromPrintTicket(string parameterInitName)
        {
            // A null name returns STATUS_NG before any XPath is built.
            if (parameterInitName == null)
            {
                return ErrStatus.STATUS_NG;
            }
            // A name that is not found gives a null wrapper, which the overload above turns into
            // STATUS_NG.
            PSParameterInit parameterInit = GetParameterInitFromPrintTicket(parameterInitName);
            return RemoveParameterInitFromPrintTicket(parameterInit);
        }

        /// <summary>
        /// プリントチケットに追加するためのParameterInitを作る
        /// </summary>
        /// <param name="parameterInitName">ParameterInit名</param>
        /// <param name="uri">URI</param>
        /// <param name="valueType">ParameterInit属性secreo:Value attributeのopt名</param>
        /// <returns>PSParameterInitクラス</returns>
        public PSParameterInit CreateNewParameterInit(string parameterInitName, string uri, string valueType)
        {
            // The qualified name is built the same way as in the other URI overloads, and
            // valueType is passed through unchanged.
            string prefix = xmlNSMCapabilitites.LookupPrefix(uri);
            string f_name = prefix + ":" + parameterInitName;
            return CreateNewParameterInit(f_name, valueType);
        }

        /// <summary>
        /// プリントチケットに追加するためのParameterInitを作る
        /// </summary>
        /// <param name="parameterInitName">ParameterInit名</param>
        /// <param name="valueType">secreo:Value attributeのopt名 引数ない時はnullをセットする　openprinting仕様</param>
        /// <returns>ParameterInitのインスタンスが返る、メンバ名：PSParameterInitクラス</returns>
        protected PSParameterInit CreateNewParameterInit(string parameterInitName, string valueType)
        {
            // Builds a ParameterInit wrapper for the ticket that is not yet part of it. It stays
            // out of the ticket until it is passed to AddNewParameterInitToPrintTicket.
            return new PSParameterInit(parameterInitName, valueType, this.xmlDocCapabilities, this.xmlDocTicket, this.xmlNSMCapabilitites, this.xmlNSMTicket);
        }

        /// <summary>
        /// URIの取得
        /// </summary>
        /// <param name="prefix">Prefix</param>
        /// <returns>URI</returns>
        public string GetUri(string prefix)
        {
            // Resolves through the capabilities manager, which holds the NSList entries; for
            // example, ns0000 gives the private driver URI from that table.
            return xmlNSMCapabilitites.LookupNamespace(prefix);
        }

        /// <summary>
        /// Prefixの取得
        /// </summary>
        /// <param name="uri">URI</param>
        /// <returns>prefix</returns>
        public string GetPrefix(string uri)
        {
            // This is the inverse of GetUri, using the same capabilities manager.
            return xmlNSMCapabilitites.LookupPrefix(uri);
        }


        /// <summary>
        /// PrintCapabilityの本体？
        /// </summary>
        /// <param name="xmlNode">xmlNode</param>
        /// <returns>Featureクラス</returns>
        protected PSFeature CreateNewPCFeature(IKXXmlNode xmlNode)
        {
            // Shared null guard for the capabilities Feature lookups: a missing node becomes a
            // null PSFeature instead of a wrapper around null.
            if (xmlNode != null)
            {
                return new PSFeature(xmlNode, xmlDocCapabilities, xmlNSMCapabilitites);
            }
            return null;
        }

        /// <summary>
        /// プリントチケットの本体？
        /// </summary>
        /// <param name="xmlNode">xmlNode</param>
        /// <returns>Featureクラス</returns>
        protected PSFeature CreateNewPTFeature(IKXXmlNode xmlNode)
        {
            // Ticket counterpart of CreateNewPCFeature, passing both documents and both managers
            // so the feature can be edited.
            if (xmlNode != null)
            {
                return new PSFeature(xmlNode, xmlDocCapabilities, xmlDocTicket, xmlNSMCapabilitites, xmlNSMTicket);
            }
            return null;
        }


        /// <summary>
        /// PrintCapabilityのParameterInit定義（定義）オブジェクト
        /// </summary>
        /// <param name="xmlNode">xmlNode</param>
        /// <returns>ParameterInitクラス</returns>
        protected PSParameterInit CreateNewPCParameterXxx(IKXXmlNode xmlNode)
        {
            if (xmlNode != null)
            {
                // Capabilities-only ParameterInit wrapper; a null node gives null.
                return new PSParameterInit(xmlNode, xmlDocCapabilities, xmlNSMCapabilitites);
            }
            return null;
        }

        /// <summary>
        /// プリントチケットのParameterInit定義（定義）オブジェクト
        /// </summary>
        /// <param name="xmlNode">xmlNode</param>
        /// <returns>ParameterInitクラス</returns>
        protected PSParameterInit CreateNewPTParameterXxx(IKXXmlNode xmlNode)
        {
            if (xmlNode != null)
            {
                // Ticket-aware ParameterInit wrapper used by the ticket lookups; a null node gives
                // null.
                return new PSParameterInit(xmlNode, xmlDocCapabilities, xmlDocTicket, xmlNSMCapabilitites, xmlNSMTicket);
            }
            return null;
        }

        /// <summary>
        /// PrintCapabilitiesのParameterDef定義オブジェクト
        /// </summary>
        /// <param name="xmlNode">xmlNode</param>
        /// <returns>ParameterDefクラス</returns>
        protected PSParameterDef CreateNewPCParameterDef(IKXXmlNode xmlNode)
        {
            if (xmlNode != null)
            {
                // Capabilities-only ParameterDef wrapper; a null node gives null.
                return new PSParameterDef(xmlNode, xmlDocCapabilities, xmlNSMCapabilitites);
            }
            return null;
        }
        #endregion
    }
}
