/*
 * Adds a separate staple-count feature to the staple view model and keeps it in step with the
 * print ticket. Initialization reads the staple option and its full list, and disables the control
 * when no unconstrained option other than None exists. It then reads the count feature and copies
 * its value into _StapleCount, with None becoming zero. Writing reverses this: the staple option
 * is set first, then _StapleCount is matched back to a count option. Save and restore keep only
 * the staple option and _StapleCount, so the count option is rebuilt from that number when the
 * ticket is written.
 */
using System.Linq;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;

namespace Jalrovik.Driver.Core.Features.ViewModel.FinishingTab
{
    public class StapleInboxViewModel : StapleViewModel
    {
        /// <summary>
        /// Capability and ticket entries for the count feature, filled by the second
        /// GetPTPCFeatureProperties call and passed back when the count option is written.
        /// </summary>
        protected PSFeature featureStapleInboxCountFromCap;
        protected PSFeature featureStapleInboxCountFromTicket;

        /// <summary>
        /// Count option held for the ticket; WriteToPrintTicket reassigns it from _StapleCount
        /// before writing.
        /// </summary>
        private FListElement<StapleInboxCountValue> _StapleInboxCount;
        private List<FListElement<StapleInboxCountValue>> _StapleInboxCountList;

        /// <summary>
        /// Each member's numeric value is the count itself, so casting to int gives the count
        /// directly; None is 0 and no member has the value 1.
        /// </summary>
        public enum StapleInboxCountValue
        {
            None = 0,
            Every_2 = 2,
            Every_3 = 3,
            Every_4 = 4,
            Every_5 = 5,
            Every_6 = 6,
            Every_7 = 7,
            Every_8 = 8,
            Every_9 = 9,
            Every_10 = 10,
            Every_11 = 11,
            Every_12 = 12,
            Every_13 = 13,
            Every_14 = 14,
            Every_15 = 15,
            Every_16 = 16,
            Every_17 = 17,
            Every_18 = 18,
            Every_19 = 19,
            Every_20 = 20,
            Every_21 = 21,
            Every_22 = 22,
            Every_23 = 23,
            Every_24 = 24,
            Every_25 = 25,
            Every_26 = 26,
            Every_27 = 27,
            Every_28 = 28,
            Every_29 = 29,
            Every_30 = 30,
            Every_31 = 31,
            Every_32 = 32,
            Every_33 = 33,
            Every_34 = 34,
            Every_35 = 35,
            Every_36 = 36,
            Every_37 = 37,
            Every_38 = 38,
            Every_39 = 39,
            Every_40 = 40,
            Every_41 = 41,
            Every_42 = 42,
            Every_43 = 43,
            Every_44 = 44,
            Every_45 = 45,
            Every_46 = 46,
            Every_47 = 47,
            Every_48 = 48,
            Every_49 = 49,
            Every_50 = 50,
        }

        public StapleInboxViewModel()
        { }

        public StapleInboxViewModel(FeatureType featureType,
                             ConstraintManager constraintManager,
                             ViewModelContainer viewModelContainer,
                             Helpers.HelperContainer helperContainer)
                            : base(featureType, constraintManager, viewModelContainer, helperContainer)
        { }


       protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // If the staple feature can't be read, the whole feature reports as unavailable and
            // the count feature is never read.
            if (GetPTPCFeatureProperties<StapleValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _Staple, out _CompleteStapleList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Staple stays enabled only if some option other than None has no constraint. If every
            // other option carries a constraint, the control is disabled, and a selected staple is
            // forced back to None with count 0, marking the model modified.
            if (_CompleteStapleList.FindAll(x => x.constraint == ConstraintType.None).Find(x => x.enumType != StapleValue.None) == null)
            {
                FVMIsStapleEnabled = FVMIsEnabled = false;

                if (_Staple.enumType != StapleValue.None)
                {
                    IsModified = true;
                    _Staple = FListUtil.GetElementFromList(_CompleteStapleList, StapleValue.None);
                    _StapleCount = 0;
                }
            }
            else
            {
                FVMIsStapleEnabled = FVMIsEnabled = true;
            }

            // Its return status is not checked; the list and the current value are each tested for
            // null below instead.
            GetPTPCFeatureProperties(null, null, vmPTPCStapleCountname, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureStapleInboxCountFromCap, ref featureStapleInboxCountFromTicket, ref _StapleInboxCount, out _StapleInboxCountList);

            if (_StapleInboxCountList != null)
            {
                // Upper bound for the count is the largest option value; for example, a list
                // holding None, Every_2 and Every_10 gives 10.
                CurrentStapleCountMaxValue = _StapleInboxCountList.Max(x => (int)x.enumType);
            }

            if (_StapleInboxCount != null)
            {
                // The ticket's count option becomes the plain number kept in _StapleCount, with
                // None stored as 0.
                if (_StapleInboxCount.enumType == StapleInboxCountValue.None)
                {
                    _StapleCount = 0;
                }
                else
                {
                    _StapleCount = (int)_StapleInboxCount.enumType;
                }
            }

            // Initialize constraint values based on properties set in the printer device settings
            InitializeStapleOnDeviceConstraintValues();

            // None is removed before the selectable staple options are updated, so it is not
            // offered as a choice in that list.
            if (_CompleteStapleList != null)
            {
                List<FListElement<StapleValue>> tempList = new List<FListElement<StapleValue>>(_CompleteStapleList.Where(x => x.enumType != StapleValue.None));
                UpdateAvailableStapleList(tempList);
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Does no further work and always reports success.
        /// </summary>
        public override ErrStatus FinalInitialization()
        {
            ErrStatus eRet = ErrStatus.STATUS_OK;

            return eRet;
        }

        /// <summary>
        /// Change notifications from other features are ignored here.
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // The staple option is written with the base class URI for its value.
            SetPTPCFeatureOption(base.GetUri(Staple.enumType), Staple.enumType.ToString(), featureFromCap, featureFromTicket);

            // When the printer exposes no count feature, only the staple option is written.
            if (_StapleInboxCountList == null)
            {
                return ErrStatus.STATUS_OK;
            }

            if (_StapleCount == 0)
            {
                _StapleInboxCount = _StapleInboxCountList.Find(x => x.enumType == StapleInboxCountValue.None);
            }
            else
            {
                // The count is matched by numeric value; for example, _StapleCount 5 selects
                // Every_5.
                _StapleInboxCount = _StapleInboxCountList.Find(x => (int)x.enumType == _StapleCount);
            }

            // This class's GetUri is used so the namespace follows the count value.
            SetPTPCFeatureOption(this.GetUri(_StapleInboxCount.enumType), _StapleInboxCount.enumType.ToString(), featureStapleInboxCountFromCap, featureStapleInboxCountFromTicket);

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Only the staple option and the count number are stored; the count option element is
        /// rebuilt from _StapleCount at write time.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage stateStorage)
        {

            // Staple (filtered and not filtered)
            HandleSaveStateFeatureType(_Staple, _CompleteStapleList, StapleProperty, stateStorage);

            // StapleCount
            HandleSaveProperty(_StapleCount, StapleCountProperty, stateStorage);

            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage stateStorage, RestoreStateTypeEnum type)
        {

            // Staple (filtered and not filtered)
            HandleRestoreStateFeatureType(ref _Staple, _CompleteStapleList, StapleProperty, StapleViewModel.FVMValue.Staple, type, stateStorage, StapleFilteredProperty);

            // StapleCount
            HandleRestoreProperty(ref _StapleCount, StapleCountProperty, FVMValue.StapleCount, type, stateStorage);

            // Raises the change for the staple flag property so that anything bound to it
            // refreshes after a restore.
            NotifyPropertyChange(StapleBoolProperty);

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// None belongs to the psk namespace, while every count value uses kxPrivate.
        /// </summary>
        protected string GetUri(StapleInboxCountValue value)
        {
            string retUri = "";

            if (value == StapleInboxCountValue.None)
            {
                retUri = UriString.psk;
            }
            else
            {
                retUri = UriString.kxPrivate;
            }
            return retUri;
        }
    }
}
