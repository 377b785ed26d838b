namespace Jalrovik.Driver.Core.Helpers.Storage
{
    /// <summary>
    /// IKXBagStorage over the user property bag: one string property per KXDataStorageID.
    /// </summary>
    public class UserPropertyBagKXStorage : IKXBagStorage
    {
        protected PropertyBagHelperWithWriteAccess userPropertyBag;

        public UserPropertyBagKXStorage(PropertyBagHelperWithWriteAccess userPropertyBag)
        {
            this.userPropertyBag = userPropertyBag;
        }

        //  An empty or missing property reads as STATUS_NG.
        public ErrStatus ReadString(KXDataStorageID id, out string data)
        {
            ErrStatus status = userPropertyBag.GetString(id.ToString(), out data);
            if (status == ErrStatus.STATUS_OK && string.IsNullOrEmpty(data))
            {
                status = ErrStatus.STATUS_NG;
            }
            return status;
        }

        public ErrStatus WriteString(KXDataStorageID id, string data)
        {
            return userPropertyBag.SetString(id.ToString(), data);
        }
    }
}
