/*
 * Contract that looks up a string in the resources by its resource name.
 */
namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// リソースから文字列を取得する
    /// </summary>
    public interface IKXResourceHelper
    {
        string GetStringFromResource(string resourceName);
    }
}
