/*
 * Collects the installed system font family names through DirectWrite and returns them sorted,
 * with each name listed once. On any failure it returns whatever names were gathered before the
 * error, which may be none.
 */
using System.Collections.Generic;

using SharpDX.DirectWrite;

namespace Jalrovik.Driver.Core.Helpers
{
    public class EnumFontGDI32
    {
        private static string[] commonfontList = new string[] { "Arial", "Courier New", "Lucida Console", "Segoe UI", "Tahoma", "Times New Roman" };

        private static List<string> fontList = new List<string>();

        public static List<string> EnumFont_Win32()
        {
            // The list is static and is the same object every call returns, so clearing it here
            // also empties any list a caller kept from an earlier call.
            fontList.Clear();
            try
            {
                var factory = new SharpDX.DirectWrite.Factory();

                // Passing false asks DirectWrite not to check for font updates.
                var fontCollection = factory.GetSystemFontCollection(false);

                var count = fontCollection.FontFamilyCount;
                for (int i = 0; i < count; i++)
                {
                    // Get the font.
                    var fontFamily = fontCollection.GetFontFamily(i);

                    // Get the font name.
                    var fontName = fontFamily.FamilyNames.GetString(0);

                    // Several families can share their first name string, and this check keeps
                    // only one entry per name.
                    if (!fontList.Contains(fontName))
                    {
                        fontList.Add(fontName);
                    }
                }

                factory.Dispose();
            }
            catch
            {
                // ignore this
            }

            // Sorting also runs after a swallowed exception, so the caller gets a partial or empty
            // list rather than an error.
            fontList.Sort();
            return fontList;
        }
    }
}
