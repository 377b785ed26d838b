/*
 * XML attribute contract for reading its text and setting its text or value, each setter returning
 * a bool.
 */
namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// XML属性
    /// </summary>
    public interface IKXXmlAttribute
    {
        string GetInnerText();

        bool SetInnerText(string value);

        bool SetValue(string value);
    }
}
