namespace Jalrovik.Driver.Core.Helpers.Storage
{
    /// <summary>
    /// Key/value storage of the current user.
    /// </summary>
    public interface IKXBagStorage
    {
        ErrStatus ReadString(KXDataStorageID id, out string data);

        ErrStatus WriteString(KXDataStorageID id, string data);
    }
}
