using System;
using System.Text;

namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// Free text travels in the print ticket as base64 of its UTF-16 (little endian) bytes.
    /// </summary>
    public class StringEncoding
    {
        public static ErrStatus ConvertStringBytesToBase64(string value, out string base64)
        {
            base64 = null;
            if (value == null)
            {
                return ErrStatus.STATUS_NG;
            }
            base64 = Convert.ToBase64String(Encoding.Unicode.GetBytes(value));
            return ErrStatus.STATUS_OK;
        }

        public static ErrStatus ConvertBase64ToStringBytes(string base64, out string value)
        {
            value = null;
            if (base64 == null)
            {
                return ErrStatus.STATUS_NG;
            }
            try
            {
                value = Encoding.Unicode.GetString(Convert.FromBase64String(base64));
            }
            catch (FormatException)
            {
                // text that was never encoded (e.g. a default of the capabilities) is taken as it is
                value = base64;
                return ErrStatus.STATUS_NG;
            }
            return ErrStatus.STATUS_OK;
        }
    }
}
