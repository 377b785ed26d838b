/*
 * Wraps a ParameterDef element of print capabilities, which describes what a parameter may hold.
 * GetProperty exposes the base class lookup so callers receive these values as PSProperty. The
 * five-argument constructor also passes the ticket document and its namespace manager to the base
 * class; the three-argument one passes only the capabilities side.
 */
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：ParameterDefクラス（PrintCapabilities）
    /// </summary>
    public class PSParameterDef : KXPrintSchema
    {
        #region コンストラクタ

        /// <summary>
        /// デバイスサービス：ParameterDefクラスのコンストラクタ
        /// </summary>
        public PSParameterDef(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlDocument xmlTicket, IKXXmlNamespaceManager xmlNSMCapabilities, IKXXmlNamespaceManager xmlNSMTicket)
            : base(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket)
        {
        }

        /// <summary>
        /// デバイスサービス：ParameterDefクラスのコンストラクタ
        /// </summary>
        public PSParameterDef(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlNamespaceManager xmlNSMCapabilities)
            : base(xmlNode, xmlCapabilities, xmlNSMCapabilities)
        {
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Property（DefaultValue、MinValue、MaxValue、MinLength、MaxLength…）を返す
        /// </summary>
        /// <param name="propertyName">Property名</param>
        /// <param name="uri">URI</param>
        /// <returns>PSPropertyクラス 無い時はnull</returns>
        public new PSProperty GetProperty(string propertyName, string uri)
        {
            // There are no checks here; both the null result and the lookup itself come from the
            // base class.
            return base.GetProperty(propertyName, uri);
        }
        #endregion
    }
}
