/*
 * Controls whether the Admin tab page is shown, through a visibility string that it sets when the
 * base class initializes from the ticket data. The value comes only from GlobalSettings.IsAdmin
 * and is read at that point, and PropertyChanged is raised through SetProperty only when the
 * string actually changes. Writing the ticket, saving state and restoring state all do nothing and
 * return OK, so cancelling the dialog leaves this value as it is.
 */
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;

namespace Jalrovik.Driver.Core.Features.ViewModel
{
    /// <summary>
    /// State of the tab pages themselves: the Admin tab shows for an administrator, or when KX-NetManager could not start.
    /// </summary>
    public class FeaturesTabViewModel : FeatureViewModelWithPTPCFeature
    {
        protected const string viewModelName = "FeaturesTabViewModel";

        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;             // high priority update
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;             // medium priority update
        protected static FeatureType[] featureTypeSubscriptionPriority3 = null;             // normal update
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;             // not used
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;             // not used

        public FeaturesTabViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        #region Properties
        /// <summary>
        /// Starts as "Collapsed", so the tab stays hidden until the ticket initialization runs.
        /// </summary>
        protected string _AdminVisibility = "Collapsed";
        public string AdminVisibility
        {
            get { return _AdminVisibility; }
            // SetProperty raises no notification when the value is the same; setting "Collapsed"
            // over "Collapsed" changes nothing.
            set { SetProperty(ref _AdminVisibility, value); }
        }
        #endregion

        #region FeatureViewModel
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Gives "Visible" when IsAdmin is true, otherwise "Collapsed".
            AdminVisibility = GlobalSettings.IsAdmin ? "Visible" : "Collapsed";
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// The visibility is not stored in the property storage, so a later RestoreState cannot
        /// change it.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
