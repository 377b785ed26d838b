using System.Collections.Generic;
using Jalrovik.Driver.Core.Features;

namespace Jalrovik.Driver.Core.Modules.LockSettings
{
    /// <summary>
    /// The settings an administrator locked (ILockFeature view models) and their unlocking with the lock password.
    /// </summary>
    public class LockModule
    {
        //  queue property bag entry holding the password set by the administrator
        protected const string LockPasswordValueProperty = "LockPasswordValue";

        protected ViewModelContainer vmc;
        protected List<ILockFeature> lockFeatureList = new List<ILockFeature>();

        public LockModule(ViewModelContainer vmc)
        {
            this.vmc = vmc;
        }

        public ErrStatus Initialize()
        {
            lockFeatureList.Clear();
            IList<FeatureViewModel> fvmList;
            vmc.GetFVMListLoaded(out fvmList);
            foreach (FeatureViewModel fvm in fvmList)
            {
                ILockFeature lockFeature = fvm as ILockFeature;
                if (fvm.IsAvailable && lockFeature != null)
                {
                    lockFeatureList.Add(lockFeature);
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Lets the locked features settle against the printing defaults (null when there are none).
        /// </summary>
        public ErrStatus FinalInitializationLockSettings(VMCPropertyStorage tabResetData)
        {
            foreach (ILockFeature lockFeature in lockFeatureList)
            {
                lockFeature.FinalInitializationLockSetting(tabResetData);
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// A feature shows the lock icon
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return lockFeatureList.Exists(x => x.IsLockIconVisible());
            }
        }

        /// <summary>
        /// Unlocks the locked features when the password is the administrator's.
        /// </summary>
        public bool Unlock(string password)
        {
            if (!IsLockPasswordCorrect(password))
            {
                return false;
            }
            foreach (ILockFeature lockFeature in lockFeatureList)
            {
                if (lockFeature.IsLockIconVisible())
                {
                    lockFeature.UnlockFeature();
                }
            }
            return true;
        }

        protected bool IsLockPasswordCorrect(string password)
        {
            string lockPassword = null;
            if (vmc.helpCont?.QueuePropertyBag == null ||
                vmc.helpCont.QueuePropertyBag.GetString(LockPasswordValueProperty, out lockPassword) != ErrStatus.STATUS_OK ||
                string.IsNullOrEmpty(lockPassword))
            {
                return false;
            }
            return password == lockPassword;
        }
    }
}
