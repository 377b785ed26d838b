using System;
using System.Linq;
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：ユーティリティクラス
    /// </summary>
    public class KXPSUtil
    {
        /// <summary>
        /// Prefixを返す
        /// </summary>
        /// <param name="str">修飾名</param>
        /// <returns>prefix 無い時はnull</returns>
        public static string GetPrefix(string str)
        {
            // For "psk:Foo" the split gives two parts, so the prefix is "psk". A name with no
            // colon, such as "Foo", returns null.
            string prefix = null;
            string[] list = str.Split(':');
            if (list.Count() > 1)
            {
                // Only the text before the first colon is taken, so "a:b:c" gives "a".
                prefix = list[0];
            }

            return prefix;
        }

        /// <summary>
        /// LocalNameを返す
        /// </summary>
        /// <param name="str">修飾名</param>
        /// <returns>localName</returns>
        public static string GetLocalName(string str)
        {
            string localName = null;
            string[] list = str.Split(':');
            // With no colon the whole string is the local name. "psk:Foo" gives "Foo".
            if (list.Count() == 1)
            {
                localName = list[0];
            }
            else
            {
                // Only the second part is returned, so "a:b:c" gives "b".
                localName = list[1];
            }
            return localName;
        }

        /// <summary>
        /// "uri:localName" 形式の名前を返す
        /// </summary>
        /// <typeparam name="T">Localnameの型</typeparam>
        /// <param name="uri">URI</param>
        /// <param name="localName">Localname</param>
        public static string MakeName<T>(string uri, T localName)
        {
            // The local name goes through ToString, so an enum value contributes its member name.
            return uri + ":" + localName.ToString();
        }

        /// <summary>
        /// "uri:localName" 形式の名前を返す
        /// </summary>
        /// <param name="uri">URI</param>
        /// <param name="localName">Localname</param>
        public static string MakeName(string uri , string localName)
        {
            return uri + ":" + localName;
        }
    }
}
