namespace Jalrovik.Driver.Core.Helpers.Storage
{
    /// <summary>
    /// The per-user data storage of the application (profiles, colour adjustment presets).
    /// </summary>
    public class KXDataStorage
    {
        //  null when there is no user property bag.
        public IKXBagStorage KXBagStorage { get; protected set; }

        public KXDataStorage()
        {
            KXBagStorage = KXSystem.GetDataStorage();
        }
    }
}
