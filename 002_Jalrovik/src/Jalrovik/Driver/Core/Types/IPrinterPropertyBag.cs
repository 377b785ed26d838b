/*
 * Named printer properties: an indexer that returns a PrinterProperty, typed get and set pairs for
 * bool, int, string and byte arrays, and a read or write stream for each property name.
 */
using System.IO;

namespace Jalrovik.Driver.Core.Types
{
    public interface IPrinterPropertyBag
    {
        PrinterProperty this[string name] { get; }
        bool GetBool(string propertyName);
        void SetBool(string propertyName, bool value);
        int GetInt(string propertyName);
        void SetInt(string propertyName, int value);
        string GetString(string propertyName);
        void SetString(string propertyName, string value);
        byte[] GetBytes(string propertyName);
        void SetBytes(string propertyName, byte[] value);
        Stream GetReadStream(string propertyName);
        Stream GetWriteStream(string propertyName);
    }
}
