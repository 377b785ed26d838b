/*
 * Handles keeping a job in the printer's storage and the access code that goes with a private
 * print or a stored job. Initialization first reads the administrator's job tab lock and password
 * lock from the queue's property bag, then the storage option list and the access code parameter
 * from the capabilities and ticket. The feature is enabled only when the tab is not locked and
 * some option other than Off is free of a DeviceSettings constraint. For example, a list of Off
 * plus a QuickCopy constrained by DeviceSettings leaves it disabled. Unless other tabs are hidden,
 * the current value is added to the summary tree. Writing sends the chosen option and, for the two
 * kinds that need one, the access code; save and restore keep both values.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Features.ViewModel.JobTab
{
    /// <summary>
    /// Keep the job on the printer's storage (JobStorage); the job tab lock set by the administrator
    /// </summary>
    public class JobStorageViewModel : FeatureViewModelWithPTPCFeature
    {
        #region Enums
        public enum FVMValue
        {
            JobStorage
        }

        public enum JobStorageValue
        {
            Off,
            QuickCopy,
            ProofAndHold,
            PrivatePrint,
            StoredJob
        }
        #endregion

        #region Constants
        protected const string viewModelName = "JobStorageViewModel";
        protected const string JobStorageProperty = "JobStorage";
        protected const string AccessCodeProperty = "AccessCode";
        #endregion

        #region Private Variables
        protected FListElement<JobStorageValue> _JobStorage = null;
        protected List<FListElement<JobStorageValue>> _JobStorageList = null;
        /// <summary>
        /// Starts empty; the parameter lookup at initialization can replace it with the ticket's
        /// value.
        /// </summary>
        protected string _AccessCode = "";

        protected string[,] vmPTPCFeatureName = new string[,]
        {
            { "JobStorage", UriString.kxPrivate }
        };
        /// <summary>
        /// Name and namespace of the access code parameter; the lookup fills the name, URI and
        /// parameter fields declared just below.
        /// </summary>
        protected string[,] vmPTPCAccessCodeName = new string[,]
        {
            { "JobStorageAccessCode", UriString.kxPrivate }
        };
        protected string ptpcAccessCodeName;
        protected string ptpcAccessCodeUri;
        protected PSParameterDef paramAccessCodeFromCap;
        protected PSParameterInit paramAccessCodeFromTicket;

        protected static FeatureType[] featureTypeSubscriptionPriority1;
        protected static FeatureType[] featureTypeSubscriptionPriority2;
        protected static FeatureType[] featureTypeSubscriptionPriority3;
        protected static FeatureType[] featureTypeSubscriptionPriority4;
        protected static FeatureType[] featureTypeSubscriptionPriority5;
        #endregion

        #region Constructors
        public JobStorageViewModel(FeatureType featureType,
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
            // the job tab lock is read also when the model keeps no jobs: the job name follows it
            bool isLock = false;
            // These reads come before the feature lookup, so the lock flags are set even when
            // initialization returns not available.
            helperContainer?.QueuePropertyBag?.GetBool(Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.LockJobTab), out isLock);
            IsLockJobTab = isLock;
            // Reset between the two reads: when the property bag is absent, GetBool is not called,
            // and without the reset the first lock's value would carry over into the password
            // lock.
            isLock = false;
            helperContainer?.QueuePropertyBag?.GetBool(Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.LockPassword), out isLock);
            IsLockPassword = isLock;

            if (GetPTPCFeatureProperties<JobStorageValue>(null, null, vmPTPCFeatureName,
                ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
                ref _JobStorage, out _JobStorageList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            int minLength = 0;
            int maxLength = 0;
            // The status of this lookup is not checked, so the storage feature stays available
            // whether or not the access code parameter is found.
            GetPTPCParameterInitString(null, vmPTPCAccessCodeName, ref ptpcAccessCodeName, ref ptpcAccessCodeUri,
                ref paramAccessCodeFromCap, ref paramAccessCodeFromTicket, ref _AccessCode, ref minLength, ref maxLength);

            // the jobs are kept only on a storage device (hard disk, RAM disk, SSD, SD card) of the printer
            FVMIsEnabled = !IsLockJobTab && _JobStorageList.Find(x => (x.enumType != JobStorageValue.Off) && (x.constraint != ConstraintType.DeviceSettings)) != null;

            bool isHideOtherTabs = false;
            // As with the locks, a missing property bag leaves this flag false, and the summary
            // entry is then added.
            helperContainer?.QueuePropertyBag?.GetBool(Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs), out isHideOtherTabs);
            if (!isHideOtherTabs)
            {
                SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                summaryTree?.AddToSummaryTree(Resources.JobStorageLabel, ResourceHelper.GetStringFromResource(_JobStorage.enumType.ToString()), Resources.Job);
            }
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // Off is written under the psk namespace and returns that write's status; every other
            // option is written under the private namespace.
            if (JobStorage.enumType == JobStorageValue.Off)
            {
                return SetPTPCFeatureOption(UriString.psk, JobStorage.enumType.ToString(), featureFromCap, featureFromTicket);
            }
            SetPTPCFeatureOption(UriString.kxPrivate, JobStorage.enumType.ToString(), featureFromCap, featureFromTicket);
            // Only these two kinds write the access code; for QuickCopy and ProofAndHold the code
            // stays in the view model but is not put in the ticket.
            if (JobStorage.enumType == JobStorageValue.PrivatePrint || JobStorage.enumType == JobStorageValue.StoredJob)
            {
                SetPTPCParameterString(ptpcAccessCodeName, ptpcAccessCodeUri, paramAccessCodeFromTicket, _AccessCode);
            }
            // Returns OK whatever the option and parameter writes reported.
            return ErrStatus.STATUS_OK;
        }
        #endregion

        #region Public Properties
        public FListElement<JobStorageValue> JobStorage
        {
            get
            {
                return _JobStorage;
            }
            set
            {
                HandleValue(ref _JobStorage, ref _JobStorageList, JobStorageProperty, null, FVMValue.JobStorage, value);
                SummaryTreeViewModel summaryTree = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                // Keeps the summary entry added at initialization in step with the new value.
                summaryTree?.EditItemInSummaryTree(Resources.JobStorageLabel, ResourceHelper.GetStringFromResource(_JobStorage.enumType.ToString()));
            }
        }

        public List<FListElement<JobStorageValue>> JobStorageList
        {
            get
            {
                return _JobStorageList;
            }
        }

        /// <summary>
        /// Access code of a private print or stored job
        /// </summary>
        public string AccessCode
        {
            get
            {
                return _AccessCode;
            }
            set
            {
                // Marks the view model modified before SetProperty is called, even when the new
                // code equals the old one.
                IsModified = true;
                SetProperty(ref _AccessCode, value, AccessCodeProperty);
            }
        }

        /// <summary>
        /// The administrator locked the job tab
        /// </summary>
        public bool IsLockJobTab { get; protected set; }

        /// <summary>
        /// The lock is kept with a password
        /// </summary>
        public bool IsLockPassword { get; protected set; }
        #endregion

        #region ViewModelState Save/Restore
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            HandleSaveStateFeatureType(_JobStorage, _JobStorageList, JobStorageProperty, propertyStorage);
            // The access code is stored next to the storage option, so a restore brings back both.
            HandleSaveProperty(_AccessCode, AccessCodeProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            HandleRestoreStateFeatureType(ref _JobStorage, _JobStorageList, JobStorageProperty, FVMValue.JobStorage, type, propertyStorage);
            HandleRestoreProperty(ref _AccessCode, AccessCodeProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
