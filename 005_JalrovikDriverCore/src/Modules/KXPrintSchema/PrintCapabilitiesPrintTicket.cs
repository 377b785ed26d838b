/*
 * Keeps the XPath fragments and qualified names used throughout the print schema code in a
 * process-wide singleton, built from the prefixes a namespace manager reports for the framework,
 * XML Schema and keyword URIs. Fixed namespace URIs and value type names sit alongside it.
 * KXPTPCHelper's constructor calls Initialize with its capabilities manager before its first
 * GetInstance call. GetInstance returns null until then, and each Initialize replaces the
 * instance, so the strings reflect the most recently constructed helper.
 */
using Jalrovik.Driver.Core.InterfaceLibrary;


namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：PrintCapabilitiesPrintTicket文字列宣言クラス
    /// </summary>
    public class PTPCString
    {
        /// <summary>
        /// 自己参照プロパティ
        /// </summary>
        private static PTPCString ptpcString = null;
        /// <summary>
        /// 初期化のフラグ
        /// </summary>
        private static bool isInitialized = false;

        /// <summary>
        /// PTPCStringのプライベートコンストラクタ
        /// </summary>
        /// <param name="xmlnsManager">名前空間</param>
        private PTPCString(IKXXmlNamespaceManager xmlnsManager)
        {
            //xmlnsManager から各々のPrefix取得
            string psfPrefix = xmlnsManager.LookupPrefix(UriString.psf);
            // The xsi URI is not looked up, because no string built here uses it.
            string xsdPrefix = xmlnsManager.LookupPrefix(UriString.xsd);
            string pskPrefix = xmlnsManager.LookupPrefix(UriString.psk);

            //PrefixからXpathにハードコードしている部分を取得
            PrintTicket = "/" + psfPrefix + ":" + "PrintTicket";
            // The two root paths are absolute and start with a slash; for example, psf gives
            // /psf:PrintCapabilities. The element names below have no slash and are evaluated
            // relative to a context node.
            PrintCapabilities = "/" + psfPrefix + ":" + "PrintCapabilities";

            // For example, psf:Feature. Used as a single child step, it matches only direct
            // children of the node it is evaluated from.
            Feature = psfPrefix + ":" + "Feature";
            ParameterInit = psfPrefix + ":" + "ParameterInit";
            ParameterDef = psfPrefix + ":" + "ParameterDef";
            ParameterRef = psfPrefix + ":" + "ParameterRef";
            Option = psfPrefix + ":" + "Option";
            Property = psfPrefix + ":" + "Property";
            ScoredProperty = psfPrefix + ":" + "ScoredProperty";
            Value = psfPrefix + ":" + "Value";

            // Qualified XML Schema type names, such as xsd:integer when xsd is the prefix
            // returned.
            QNameType = xsdPrefix + ":" + "QName";
            IntegerType = xsdPrefix + ":" + "integer";
            StringType = xsdPrefix + ":" + "string";

            // Keyword names use the psk prefix, for example psk:None. A null prefix concatenates
            // as empty, which gives :None.
            None = pskPrefix + ":" + "None";
            PrintTicketSettings = pskPrefix + ":" + "PrintTicketSettings";
            DeviceSettings = pskPrefix + ":" + "DeviceSettings";
        }

        /// <summary>
        /// 初期化済みのインスタンスを返すstaticメソッド
        /// </summary>
        /// <returns>PTPCStringクラス 未初期化の時はnull</returns>
        public static PTPCString GetInstance()
        {
            // Before the first Initialize this returns null. KXPTPCHelper dereferences the result
            // directly, so its lookups depend on its constructor having run first.
            if (!isInitialized)
            {
                return null;
            }
            
            return ptpcString;
        }

        /// <summary>
        /// XmlNamespaceManagerから必要な情報を保持しておくstaticメソッド
        /// </summary>
        /// <param name="xmlnsManager">XmlNamespaceManager</param>
        /// <returns>ErrStatus列挙型</returns>
        public static ErrStatus Initialize
            (IKXXmlNamespaceManager xmlnsManager)
        {
            // The flag is set before the instance is built. Each call builds a new instance,
            // replacing the previous one for every later GetInstance caller.
            isInitialized = true;
            ptpcString = new PTPCString(xmlnsManager);
            // STATUS_OK is returned unconditionally.
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// PrintTicket
        /// </summary>
        public string PrintTicket { get; private set; }

        /// <summary>
        /// PrintCapabilities
        /// </summary>
        public string PrintCapabilities { get; private set; }

        /// <summary>
        /// Feature
        /// </summary>
        public string Feature { get; private set; }

        /// <summary>
        /// ParameterInit
        /// </summary>
        public string ParameterInit { get; private set; }

        /// <summary>
        /// Parameterdef
        /// </summary>
        public string ParameterDef { get; private set; }

        /// <summary>
        /// Parameterref
        /// </summary>
        public string ParameterRef { get; private set; }

        /// <summary>
        /// option
        /// </summary>
        public string Option { get; private set; }

        /// <summary>
        /// property
        /// </summary>
        public string Property { get; private set; }

        /// <summary>
        /// scoredproperty
        /// </summary>
        public string ScoredProperty { get; private set; }

        /// <summary>
        /// value
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// qname型
        /// </summary>
        public string QNameType { get; private set; }

        /// <summary>
        /// integer型
        /// </summary>
        public string IntegerType { get; private set; }

        /// <summary>
        /// string型
        /// </summary>
        public string StringType { get; private set; }

        //psk:None へのパス
        public string None { get; private set; }

        //psk:PrintTicketSettings へのパス
        public string PrintTicketSettings { get; private set; }

        //psk:DeviceSettings へのパス
        public string DeviceSettings { get; private set; }
    }

    /// <summary>
    /// 名前空間
    /// </summary>
    public class UriString
    {
        /// <summary>
        /// インスタンス化禁止
        /// </summary>
        private UriString() { }
        /// <summary>
        ///  PrintSchemaFrameworkのスキーマ
        /// </summary>
        public static readonly string psf = 
            "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";
        /// <summary>
        /// XMLスキーマインスタンスのスキーマ
        /// </summary>
        public static readonly string xsi = 
            "http://www.w3.org/2001/XMLSchema-instance";
        /// <summary>
        /// XMLスキーマ定義機能のスキーマ
        /// </summary>
        public static readonly string xsd = 
            "http://www.w3.org/2001/XMLSchema";
        /// <summary>
        /// PSKのスキーマ
        /// </summary>
        public static readonly string psk = 
            "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords";
        /// <summary>
        /// プライベートのスキーマ
        /// </summary>
        public static readonly string kxPrivate =
            "http://schemas.jalrovik.com/printers/KxDriver/v_1_0";
    }

    /// <summary>
    /// 各データ型
    /// </summary>
    public class ValueString
    {
        /// <summary>
        /// インスタンス化禁止
        /// </summary>
        private ValueString() { }
        /// <summary>
        /// Integerのデータ型
        /// </summary>
        public static readonly string integerVal = "integer";
        /// <summary>
        /// Decimalのデータ型
        /// </summary>
        public static readonly string decimalVal = "decimal";
        /// <summary>
        /// Stringのデータ型
        /// </summary>
        public static readonly string stringVal = "string";
        /// <summary>
        /// Qnameのデータ型
        /// </summary>
        public static readonly string qnameVal = "QName";
    }
}
