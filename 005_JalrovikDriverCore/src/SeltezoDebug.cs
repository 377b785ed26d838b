/*
 * Debug output hooks with empty bodies. Because of [Conditional("DEBUG")], calls to WriteLine and
 * Fail, including the evaluation of their arguments, are dropped from builds that do not define
 * DEBUG.
 */
using System.Diagnostics;

namespace Jalrovik.Driver.Core
{
    public class SeltezoDebug
    {
        protected static string GetFunctionInfo()
        {
            // Always returns an empty string.
            return "";
        }

        [Conditional("DEBUG")]
        public static void WriteLine(string format, params object[] args)
        {
        }

        [Conditional("DEBUG")]
        public static void Fail(string format, params object[] args)
        {
        }
    }
}
