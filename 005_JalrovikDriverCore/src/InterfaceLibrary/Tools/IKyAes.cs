namespace Jalrovik.Driver.Core.InterfaceLibrary.Tools
{
    /// <summary>
    /// Encryption for old printers.
    /// </summary>
    public interface IKyAes
    {
    }
}
