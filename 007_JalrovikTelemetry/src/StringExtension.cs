/*
 * URL-encodes text and clips it to a maximum length without splitting a percent escape.
 */
using System.Web;

namespace Jalrovik.Telemetry
{
    internal static class StringExtension
    {
        /// <summary>
        /// Google Analytics encoding. Clips at length.
        /// </summary>
        public static string GAEncode(this string s, int length) 
        {
            // Null or empty input is returned unchanged.
            if (!string.IsNullOrEmpty(s))
            {
                var result = HttpUtility.UrlEncode(s);

                if (!string.IsNullOrWhiteSpace(result) && (result.Length > length)) 
                {
                    // Checks the last three positions before the limit for '%'; e.g. limit 10 on
                    // "abcdefgh%2Cxy" finds '%' at index 8, lowers the limit to 8 and returns
                    // "abcdefgh".
                    for (int i = 1; i <= 3 && i < length; i++) 
                    {
                        // truncate before a partial escape sequence
                        if (result[length - i] == '%')
                        {
                            length = length - i;
                        }
                    }

                    return result.Substring(0, length);
                }
                else 
                {
                    return result;
                }
            }
            else 
            {
                return s;
            }
        }
    }
}
