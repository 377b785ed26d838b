/*
 * Keeps one FeatureViewModel per FeatureType and passes subscribe and unsubscribe requests on to
 * it. RegisterFeatureChange must run for a type before subscriptions for that type take effect.
 * Until then, SubscribeToFeatureChange and UnsubscribeToFeatureChange return STATUS_OK without
 * doing anything.
 */
using Jalrovik.Driver.Core.Features;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.Modules
{
    public class ConstraintManager
    {
        /// <summary>
        /// Holds one entry per FeatureType and is filled only by RegisterFeatureChange.
        /// </summary>
        protected Dictionary<FeatureType, FeatureViewModel> featureViewModelList;

        public ConstraintManager()
        {
            featureViewModelList = new Dictionary<FeatureType, FeatureViewModel>();
        }

        public virtual ErrStatus SubscribeToFeatureChange(FeatureType featureType, int priority, FeatureChangeNotificationDelegate featureChangeNotification)
        {
            FeatureViewModel fvm;

            // An unregistered type is not treated as an error: the request is dropped and
            // STATUS_OK is returned, so callers cannot tell it was ignored.
            if (this.featureViewModelList.TryGetValue(featureType, out fvm) == false)
                return ErrStatus.STATUS_OK;
            if (fvm.AddFeatureChangeSubscriber(priority, featureChangeNotification) != ErrStatus.STATUS_OK)
                return ErrStatus.STATUS_NG;

            return ErrStatus.STATUS_OK;
        }

        public virtual ErrStatus UnsubscribeToFeatureChange(FeatureType featureType, int priority, FeatureChangeNotificationDelegate featureChangeNotification)
        {
            FeatureViewModel fvm;

            if (this.featureViewModelList.TryGetValue(featureType, out fvm) == false)
                return ErrStatus.STATUS_OK;
            if (fvm.RemoveFeatureChangeSubscriber(priority, featureChangeNotification) != ErrStatus.STATUS_OK)
                return ErrStatus.STATUS_NG;

            return ErrStatus.STATUS_OK;
        }

        public virtual ErrStatus RegisterFeatureChange(FeatureType featureType, FeatureViewModel featureViewModel)
        {
            try
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so the first view
                // model registered for a type stays in place. A later one is discarded, yet
                // STATUS_OK is still returned.
                this.featureViewModelList.Add(featureType, featureViewModel);
            }
            catch (System.ArgumentException)
            {
                //  nothing to do. Unlikely to happen. Just ignore it.
            }
            return ErrStatus.STATUS_OK;
        }
    }
}
