namespace Jalrovik.Driver.Core.Modules.LockSettings
{
    /// <summary>
    /// A feature view model that the administrator lock can lock.
    /// </summary>
    public interface ILockFeature
    {
        bool IsLockIconVisible();

        void UnlockFeature();

        bool FinalInitializationLockSetting(VMCPropertyStorage vmcPropertyStorage);
    }
}
