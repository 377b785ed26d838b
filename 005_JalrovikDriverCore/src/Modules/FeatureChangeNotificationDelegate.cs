using Jalrovik.Driver.Core.Features;

namespace Jalrovik.Driver.Core.Modules
{
    /// <summary>
    /// Tells a subscribed view model that a feature changed: which feature, its view model, and what changed.
    /// </summary>
    public delegate ErrStatus FeatureChangeNotificationDelegate(FeatureType featureType, FeatureViewModel feature, object[] args);
}
