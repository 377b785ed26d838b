/*
 * View model for the job-accounting option. It reads the offered accounts and the current choice
 * from the PrintCapabilities and PrintTicket feature JobAccounting in the kxPrivate namespace,
 * shows the accounts by their resource names, and writes the choice back. One stored element has
 * two views: JobAccounting picks an account, and JobAccountingBool is true when any account other
 * than None is picked. Setting either property goes through HandleValueChange, while RestoreState
 * sends its own notification when the Boolean flips.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Properties.Strings;

namespace Jalrovik.Driver.Core.Features.ViewModel.AdminTab
{
    /// <summary>
    /// Job accounting: the account the job is counted on (JobAccounting, from the model's GPD)
    /// </summary>
    public class JobAccountingViewModel : FeatureViewModelWithPTPCFeature
    {
        #region Enums
        /// <summary>
        /// Keys used when value changes are reported through HandleValueChange and
        /// FeatureChangeNotificationSend.
        /// </summary>
        public enum FVMValue
        {
            JobAccounting,
            JobAccountingBool
        }

        /// <summary>
        /// None means no accounting, and Account_00000000 to Account_00000030 give 31 accounts.
        /// Member names become text through ToString for the PrintTicket option and for resource
        /// look-ups, so renaming a member changes what is written and shown.
        /// </summary>
        public enum JobAccountingValue
        {
            None,
            Account_00000000, Account_00000001, Account_00000002, Account_00000003, Account_00000004, Account_00000005,
            Account_00000006, Account_00000007, Account_00000008, Account_00000009, Account_00000010, Account_00000011,
            Account_00000012, Account_00000013, Account_00000014, Account_00000015, Account_00000016, Account_00000017,
            Account_00000018, Account_00000019, Account_00000020, Account_00000021, Account_00000022, Account_00000023,
            Account_00000024, Account_00000025, Account_00000026, Account_00000027, Account_00000028, Account_00000029,
            Account_00000030
        }
        #endregion

        #region Constants
        protected const string viewModelName = "JobAccountingViewModel";
        protected const string JobAccountingProperty = "JobAccounting";
        protected const string JobAccountingBoolProperty = "JobAccountingBool";
        #endregion

        #region Private Variables
        protected FListElement<JobAccountingValue> _JobAccounting = null;
        protected List<FListElement<JobAccountingValue>> _JobAccountingList = null;

        /// <summary>
        /// Feature name and namespace pairs that are looked up in the capabilities and the ticket;
        /// only the kxPrivate JobAccounting entry is listed.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[,]
        {
            { "JobAccounting", UriString.kxPrivate }
        };

        protected static FeatureType[] featureTypeSubscriptionPriority1;
        protected static FeatureType[] featureTypeSubscriptionPriority2;
        protected static FeatureType[] featureTypeSubscriptionPriority3;
        protected static FeatureType[] featureTypeSubscriptionPriority4;
        protected static FeatureType[] featureTypeSubscriptionPriority5;
        #endregion

        #region Constructors
        public JobAccountingViewModel(FeatureType featureType,
                                      ConstraintManager constraintManager,
                                      ViewModelContainer viewModelContainer,
                                      HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
                   featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2,
                   featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4,
                   featureTypeSubscriptionPriority5)
        {
        }
        #endregion

        #region PrintTicket Reads/Writes
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Fills featureFromCap, featureFromTicket, the current element and the list, and any
            // failure is reported as the feature being not available.
            if (GetPTPCFeatureProperties<JobAccountingValue>(null, null, vmPTPCFeatureName,
                ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
                ref _JobAccounting, out _JobAccountingList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // accounts are shown by their number
            foreach (FListElement<JobAccountingValue> element in _JobAccountingList)
            {
                // An entry without a JobResourceStrings entry keeps the display name the
                // FListElement constructor gave it.
                string name;
                if (JobResource.JobResourceStrings.TryGetValue(element.enumType.ToString(), out name))
                {
                    element.displayName = name;
                }
            }
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // The namespace follows the choice: an account is written in kxPrivate, while None is
            // written in psk. The option name is the member name, for example Account_00000003. A
            // current element is needed here, since its enumType is read.
            return SetPTPCFeatureOption(JobAccountingBool ? UriString.kxPrivate : UriString.psk, JobAccounting.enumType.ToString(), featureFromCap, featureFromTicket);
        }
        #endregion

        #region Public Properties
        public bool JobAccountingBool
        {
            get
            {
                // False both when no element is loaded and when None is chosen.
                return (_JobAccounting != null) && (_JobAccounting.enumType != JobAccountingValue.None);
            }
            set
            {
                // True picks the first non-None entry in list order, for example Account_00000000
                // if it is offered, and false picks None. Find gives null when no such entry
                // exists, and the list must already be loaded for this setter to run.
                JobAccounting = value ? _JobAccountingList.Find(x => x.enumType != JobAccountingValue.None)
                                      : _JobAccountingList.Find(x => x.enumType == JobAccountingValue.None);
            }
        }

        public FListElement<JobAccountingValue> JobAccounting
        {
            get
            {
                return _JobAccounting;
            }
            set
            {
                // The Boolean getter, keyed by FVMValue.JobAccountingBool, is passed with both
                // property names because changing the element can also change JobAccountingBool.
                HandleValueChange(ref _JobAccounting, value, _JobAccountingList,
                    new Dictionary<FVMValue, Func<object>>
                    {
                        { FVMValue.JobAccountingBool, () => JobAccountingBool },
                    },
                    JobAccountingProperty, JobAccountingBoolProperty);
            }
        }

        public List<FListElement<JobAccountingValue>> JobAccountingList
        {
            get
            {
                return _JobAccountingList;
            }
        }
        #endregion

        #region ViewModelState Save/Restore
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Only the element is saved, because JobAccountingBool is derived from it and needs no
            // entry of its own.
            HandleSaveStateFeatureType(_JobAccounting, _JobAccountingList, JobAccountingProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // The Boolean is read before and after the restore so that a flip between None and an
            // account is reported. For example, restoring None over Account_00000002 sends false
            // as the new value with true as the previous one.
            bool previous = JobAccountingBool;
            HandleRestoreStateFeatureType(ref _JobAccounting, _JobAccountingList, JobAccountingProperty, FVMValue.JobAccounting, type, propertyStorage, JobAccountingBoolProperty);
            if (previous != JobAccountingBool)
            {
                FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.JobAccountingBool, JobAccountingBool, previous);
            }
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
