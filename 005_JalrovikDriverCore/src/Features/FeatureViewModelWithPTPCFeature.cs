using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;  // PSFeature
using Jalrovik.Driver.Core.Helpers;


namespace Jalrovik.Driver.Core.Features
{
    public abstract class FeatureViewModelWithPTPCFeature : FeatureViewModel
    {
        protected PSFeature featureFromCap = null;
        protected PSFeature featureFromTicket = null;

        protected string vmPTPCNameUsed;
        protected string vmPTPCUriUsed;

        public FeatureViewModelWithPTPCFeature()
            : base()
        {

        }

        public FeatureViewModelWithPTPCFeature(string featureViewModelName, FeatureType featureType, ConstraintManager constraintManager,
                ViewModelContainer viewModelContainer, HelperContainer helperContainer,
                FeatureType[] featureChangeSubscriptionsPriority1,
                FeatureType[] featureChangeSubscriptionsPriority2,
                FeatureType[] featureChangeSubscriptionsPriority3,
                FeatureType[] featureChangeSubscriptionsPriority4,
                FeatureType[] featureChangeSubscriptionsPriority5)
            : base(featureViewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
                featureChangeSubscriptionsPriority1, featureChangeSubscriptionsPriority2,
                featureChangeSubscriptionsPriority3, featureChangeSubscriptionsPriority4,
                featureChangeSubscriptionsPriority5)
        {
        }
    }
}
