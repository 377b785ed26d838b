using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.LockSettings;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Helpers.Events;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Features.ViewModel.JobTab
{
    /// <summary>
    /// View model class for JobName.
    /// </summary>
    public class JobNameViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature, ILockFeature
    {
        #region Private Members

        /// <summary>
        /// Name of the view model. Used in logging.
        /// </summary>
        protected const string viewModelName = "JobNameViewModel";

        #region JobName Parameters

        /// <summary>
        /// PrintTicket Print Capability Feature Name
        /// </summary>
        protected string[,] vmPTPCFeatureName = { { "JobJobName", UriString.kxPrivate } };

        /// <summary>
        /// PrintTicket Parameter Name from Print Capability
        /// </summary>
        protected string ptpcNoApplicationNameName = "";

        /// <summary>
        /// PrintTicket Parameter Uri from Print Capability
        /// </summary>
        protected string ptpcNoApplicationNameUri = "";

        /// <summary>
        /// Actual parameter data stored in Print capabilities object
        /// </summary>
        protected PSParameterDef paramNoApplicationNameFromCap = null;

        /// <summary>
        /// Actual parameter data to be modified in the Print Ticket object
        /// </summary>
        protected PSParameterInit paramNoApplicationNameFromTicket = null;

        /// <summary>
        /// PrintTicket Parameter Name from Print Capability
        /// </summary>
        protected string[,] vmPTPCNoApplicationNameName = { { "JobNameNoApplicationName", UriString.kxPrivate } };
        #endregion

        #region OverwriteMode Parameters
        /// <summary>
        /// PrintTicket Parameter Name from Print Capability
        /// </summary>
        protected string ptpcOverwriteModeName = "";

        /// <summary>
        /// PrintTicket Parameter Uri from Print Capability
        /// </summary>
        protected string ptpcOverwriteModeUri = "";

        /// <summary>
        /// Actual parameter data stored in Print capabilities object
        /// </summary>
        protected PSParameterDef paramOverwriteModeFromCap = null;

        /// <summary>
        /// Actual parameter data to be modified in the Print Ticket object
        /// </summary>
        protected PSParameterInit paramOverwriteModeFromTicket = null;

        /// <summary>
        /// PrintTicket Parameter Name from Print Capability
        /// </summary>
        protected string[,] vmPTPCOverwriteModeName = { { "JobNameOverwriteMode", UriString.kxPrivate } };
        #endregion

        #region CustomName Parameters
        /// <summary>
        /// PrintTicket Parameter Name from Print Capability
        /// </summary>
        protected string ptpcCustomNameName = "";

        /// <summary>
        /// PrintTicket Parameter Uri from Print Capability
        /// </summary>
        protected string ptpcCustomNameUri = "";

        /// <summary>
        /// Actual parameter data stored in Print capabilities object
        /// </summary>
        protected PSParameterDef paramCustomNameFromCap = null;

        /// <summary>
        /// Actual parameter data to be modified in the Print Ticket object
        /// </summary>
        protected PSParameterInit paramCustomNameFromTicket = null;

        /// <summary>
        /// PrintTicket Parameter Name from Print Capability
        /// </summary>
        protected string[,] vmPTPCCustomNameName = { { "JobNameCustomName", UriString.kxPrivate } };
        #endregion

        /// <summary>
        /// These are static and shared by all instances; the constructor hands them to the base as
        /// subscription priorities 1 to 5.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1;

        protected static FeatureType[] featureTypeSubscriptionPriority2;

        protected static FeatureType[] featureTypeSubscriptionPriority3;

        protected static FeatureType[] featureTypeSubscriptionPriority4;

        protected static FeatureType[] featureTypeSubscriptionPriority5;

        #endregion

        #region Feature Values

        /// <summary>
        /// Feature Values for JobName Feature
        /// </summary>
        public enum FVMValue
        {
            /// <summary>
            /// These values identify which part of the feature changed in the notifications sent to
            /// other features.
            /// </summary>
            JobName,
            OverwriteMode,
            NoApplicationName,
            CustomName
        };

        #region JobName
        /// <summary>
        /// Name of the JobNameProp property.
        /// </summary>
        protected const string JobNamePropProperty = "JobNameProp";

        /// <summary>
        /// Type of JobName
        /// </summary>
        public enum JobNameValue
        {
            /// <summary>Enum for Application Defined.</summary>
            ApplicationDefined,
            /// <summary>Enum for Custom Job Name.</summary>
            CustomJobName
        };

        /// <summary>
        /// Data member to store JobName Value
        /// </summary>
        private FListElement<JobNameValue> _JobName;

        /// <summary>
        /// Default for Type of JobName.
        /// </summary>
        protected JobNameValue _JobNameDefault;

        /// <summary>
        /// Name of the JobName property.
        /// </summary>
        protected const string JobNameProperty = "JobName";

        /// <summary>
        /// Data member to store JobName List
        /// </summary>
        private List<FListElement<JobNameValue>> _JobNameList;

        /// <summary>
        /// Name of the JobNameList property.
        /// </summary>
        protected const string JobNameListProperty = "JobNameList";
        #endregion
        #region NoApplicationName
        /// <summary>
        /// Enums for NoApplicationName
        /// </summary>
        public enum NoApplicationNameValue
        {
            /// <summary>Off.</summary>           
            Off,
            /// <summary>On.</summary>           
            On
        };

        /// <summary>
        ///  Default Setting of No Application Name
        /// </summary>
        protected bool _NoApplicationNameDefault = true;

        /// <summary>
        /// Data member to store NoApplicationName Value
        /// </summary>
        private bool _NoApplicationName;

        /// <summary>
        /// Name of the NoApplicationName property.
        /// </summary>
        protected const string NoApplicationNameProperty = "NoApplicationName";
        #endregion

        #region OverwriteMode
        /// <summary>
        /// Enums for OverwriteMode
        /// </summary>
        public enum OverwriteModeValue
        {
            /// <summary>Enum for Append Date and Time.</summary>
            AppendDateTime,
            
            /// <summary>Enum for Allow Overwrite.</summary>
            AllowOverwrite
        };

        /// <summary>
        /// Data member to store OverwriteMode Value
        /// </summary>
        private FListElement<OverwriteModeValue> _OverwriteMode;

        /// <summary>
        /// Default for Type of OverwriteMode.
        /// </summary>
        protected OverwriteModeValue _OverwriteModeDefault;

        /// <summary>
        /// Name of the OverwriteMode property.
        /// </summary>
        protected const string OverwriteModeProperty = "OverwriteMode";

        /// <summary>
        /// Data member to store OverwriteMode List
        /// </summary>
        private List<FListElement<OverwriteModeValue>> _OverwriteModeList;

        /// <summary>
        /// Name of the OverwriteModeList property.
        /// </summary>
        protected const string OverwriteModeListProperty = "OverwriteModeList";
        #endregion

        #region CustomName
        /// <summary>
        /// This holds the custom name while ApplicationDefined is selected, so it can be restored
        /// on switching back.
        /// </summary>
        private string _CustomNameTemp = "";

        /// <summary>
        /// Data member to store CustomName Value
        /// </summary>
        private string _CustomName;

        /// <summary>
        /// Default for Type of CustomName.
        /// </summary>
        protected string _CustomNameDefault = "";

        /// <summary>
        /// Name of the CustomName property.
        /// </summary>
        protected const string CustomNameProperty = "CustomName";

        /// <summary>
        /// Minimum supported lenght of CustomName
        /// </summary>
        private int _CustomNameMinLength;

        /// <summary>
        /// Maximum supported lenght of CustomName
        /// </summary>
        private int _CustomNameMaxLength;
        #endregion

        /// <summary>
        /// Data member to store ApplicationDefined Button Availability
        /// </summary>
        protected bool _ApplicationDefinedOptionAvailable = false;

        /// <summary>
        /// Data member to store CustomName Button Availability
        /// </summary>
        protected bool _CustomNameOptionAvailable = false;

        /// <summary>
        /// This is the property name announced whenever FVMIsEnabled changes.
        /// </summary>
        protected const string CanModifyFeatureProperty = "CanModifyFeature";
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JobNameViewModel"/> class.
        /// </summary>
        public JobNameViewModel() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JobNameViewModel"/> class.
        /// </summary>
        /// <param name="featureType">Type of the feature.</param>
        /// <param name="constraintManager">Constraint Manager object.</param>
        /// <param name="viewModelContainer">View Model Container object.</param>
        /// <param name="helperContainer">Helper Container object.</param>
        public JobNameViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1,  featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// This method is used to populate JobTab Feature values from PrintTicket and PrintCapability.
        /// </summary>        
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            #region JobName Feature Code

            // A failure here stops initialization before any sub-parameter is read. The results of
            // the three parameter lookups below are not checked.
            if (GetPTPCFeatureProperties<JobNameValue>(null,
                                                       null,
                                                       vmPTPCFeatureName,
                                                        ref vmPTPCNameUsed,
                                                        ref vmPTPCUriUsed,
                                                        ref featureFromCap,
                                                        ref featureFromTicket,
                                                        ref _JobName,
                                                        out _JobNameList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Overwrite choices are built from the enum itself, not from capabilities. Every entry
            // is unconstrained, and its display name is the resource keyed by the enum name, such
            // as "AppendDateTime".
            _OverwriteModeList = new List<FListElement<OverwriteModeValue>>();
            foreach (OverwriteModeValue v in Enum.GetValues(typeof(OverwriteModeValue)))
            {
                var i = new FListElement<OverwriteModeValue>(v, ConstraintType.None);
                
                i.displayName = ResourceHelper.GetStringFromResource(v.ToString());
                _OverwriteModeList.Add(i);
            }
                      
            // The same two counters are reused by the NoApplicationName lookup below, so their
            // values afterwards reflect that later call.
            int defaultCount = 0, custParaCount = 0;
            // Any stored value other than AllowOverwrite, compared case-insensitively, selects
            // AppendDateTime. This includes an empty or unknown value.
            string defaultVal = OverwriteModeValue.AppendDateTime.ToString ();
            GetPTPCParameterInitString(null,
                            vmPTPCOverwriteModeName,
                            ref ptpcOverwriteModeName,
                            ref ptpcOverwriteModeUri,
                            ref paramOverwriteModeFromCap,
                            ref paramOverwriteModeFromTicket,
                            ref defaultVal,
                            ref defaultCount,
                            ref custParaCount);
 
            if (String.Equals(defaultVal, OverwriteModeValue.AllowOverwrite.ToString(), StringComparison.OrdinalIgnoreCase)){
                // OverwriteModeList was just built from every enum value, so Find always returns
                // an entry here.
                _OverwriteMode = OverwriteModeList.Find(x => x.enumType == OverwriteModeValue.AllowOverwrite);
            } else {
                _OverwriteMode = OverwriteModeList.Find(x => x.enumType == OverwriteModeValue.AppendDateTime);
            }

            // Only "On", compared case-insensitively, turns NoApplicationName on; anything else,
            // or nothing, leaves it off.
            string noAppNameSetVal = NoApplicationNameValue.Off.ToString();
            GetPTPCParameterInitString(null,
                            vmPTPCNoApplicationNameName,
                            ref ptpcNoApplicationNameName,
                            ref ptpcNoApplicationNameUri,
                            ref paramNoApplicationNameFromCap,
                            ref paramNoApplicationNameFromTicket,
                            ref noAppNameSetVal,
                            ref defaultCount,
                            ref custParaCount); 
            _NoApplicationName = (String.Equals(noAppNameSetVal, NoApplicationNameValue.On.ToString(), StringComparison.OrdinalIgnoreCase) ? true : false);
            string customNameVal = null;
            // The two trailing ref ints, which the calls above use for defaultCount and
            // custParaCount, fill _CustomNameMinLength and _CustomNameMaxLength for this
            // parameter.
            GetPTPCParameterInitString(null,
                            vmPTPCCustomNameName,
                            ref ptpcCustomNameName,
                            ref ptpcCustomNameUri,
                            ref paramCustomNameFromCap,
                            ref paramCustomNameFromTicket,
                            ref customNameVal,
                            ref _CustomNameMinLength,
                            ref _CustomNameMaxLength);
          
            // The custom name is kept in the ticket as Base64 and decoded here. WriteToPrintTicket
            // encodes it again with ConvertStringBytesToBase64, so the two must stay symmetric.
            StringEncoding.ConvertBase64ToStringBytes(customNameVal, out _CustomName);

            // When the job name is application defined, the "_Undefined" marker is cleared,
            // compared case-insensitively. This goes through the CustomName setter, not the field,
            // so it sets _IsModified, notifies bindings and other features, and raises
            // ValidInputEvent.
            if(_JobName.enumType == JobNameValue.ApplicationDefined && String.Equals(_CustomName, "_Undefined", StringComparison.OrdinalIgnoreCase)) {
                           CustomName = "";
            }

            // The loaded name is stashed so that switching from ApplicationDefined to
            // CustomJobName can bring it back (see the JobName setter).
            _CustomNameTemp = _CustomName;

            // IsTabChangeOK is registered so the Job tab cannot be left while the custom type has
            // an empty name.
            helperContainer.TabChangeMgr.AddListenerToTab(TabEnum.Job, IsTabChangeOK);
            // The CustomJobName entry is relabelled with CustomString because the summary code
            // below, and UpdateSummaryTree, spot the custom type by comparing displayName with
            // CustomString. This relabel must therefore run before any summary update. The list
            // from capabilities must contain CustomJobName, since tempName is dereferenced without
            // a check.
            FListElement<JobNameValue> tempName = _JobNameList.Find(x => x.enumType == JobNameValue.CustomJobName);
            tempName.displayName = Properties.Resources.CustomString;

            UpdateOptionsAvailable();

            // JobStorage must be registered as a JobStorageViewModel; the result of the as-cast is
            // dereferenced directly.
            var jobStorage = viewModelContainer.GetFeatureViewModel(FeatureType.JobStorage) as JobStorageViewModel;
            if (jobStorage.IsLockJobTab)
            {
                // When the Job tab is locked the feature starts disabled, and CanModifyFeature is
                // announced so bound controls refresh.
                FVMIsEnabled = false;
                NotifyPropertyChange(CanModifyFeatureProperty);
            }

            // If the property bag or queue is absent, bHide stays false and the summary entry is
            // still added.
            bool bHide = false;
            string name = System.Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
            helperContainer?.QueuePropertyBag?.GetBool(name, out bHide);
            if (!bHide)
            {
                var featureViewModelContainer = viewModelContainer;
                var summaryTreeViewModel = featureViewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;

                string summaryName;
                if (_JobName.displayName.Equals(Properties.Resources.CustomString))
                {
                    summaryName = Properties.Resources.CustomJobName;
                }
                else
                {
                    summaryName = _JobName.displayName;
                }

                string summaryValueStr;
                // Exactly one trailing colon is dropped, either ASCII ":" or full-width "：".
                // Example: "Custom Job Name:" becomes "Custom Job Name".
                if (summaryName.EndsWith(":") || summaryName.EndsWith("："))
                {
                    summaryValueStr = summaryName.Remove(summaryName.Length - 1);
                }
                else
                {
                    summaryValueStr = summaryName;
                }

                // At initialization the entry is added. Later changes go through
                // UpdateSummaryTree, which edits the existing entry.
                summaryTreeViewModel.AddToSummaryTree(Properties.Resources.JobName, summaryValueStr, Properties.Resources.Job);
            }
            #endregion

            return ErrStatus.STATUS_OK;
        }
        #endregion

        #region Receive a notification

        /// <summary>
        /// This method will get notification if there is any change in another feature
        /// and act based on notification.
        /// </summary>
        /// <param name="featureType">Identifier for FeatureType whose View Model calls this function.</param>
        /// <param name="feature">View Model provides current feature.</param>
        /// <param name="args">Array of variable number of arguments passed specific to specialised FeatureViewModel.</param>
        /// <returns>Returns status whether change is handled or not.</returns>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, params object[] args)
        {
            // Changes in other features do not affect this one.
            return ErrStatus.STATUS_OK;
        }
        #endregion

        /// <summary>
        /// This method is used to write values to PrintTicket and PrintCapability.
        /// </summary>
        public override ErrStatus WriteToPrintTicket()
        {
            ErrStatus functionRetValue = ErrStatus.STATUS_NG;

            if (IsSettingValid())
            {
                if ((_JobName.enumType == JobNameValue.CustomJobName) && (CustomName.Length == 0))
                {                   
                    _JobName = _JobNameList.FirstOrDefault(x => x.enumType == JobNameValue.ApplicationDefined );
                }
                
                functionRetValue = SetPTPCFeatureOption(GetUri(_JobName.enumType), _JobName.enumType.ToString(), featureFromCap, featureFromTicket);

                functionRetValue = SetPTPCParameterString(vmPTPCOverwriteModeName[0, 0],
                                                           vmPTPCOverwriteModeName[0, 1],
                                                           paramOverwriteModeFromTicket,
                                                           _OverwriteMode.enumType.ToString());

                // Only the parameter that belongs to the chosen type is written: NoApplicationName
                // for ApplicationDefined, the Base64 custom name for CustomJobName.
                if (_JobName.enumType == JobNameValue.ApplicationDefined)
                {

                    functionRetValue = SetPTPCParameterString(vmPTPCNoApplicationNameName[0, 0],
                                                              vmPTPCNoApplicationNameName[0, 1],
                                                              paramNoApplicationNameFromTicket,
                                                              NoApplicationName ? NoApplicationNameValue.On.ToString () : NoApplicationNameValue.Off.ToString ());
                }
                else if (_JobName.enumType == JobNameValue.CustomJobName)
                {
                    string encodedStr = null;
                    // Base64 encoding mirrors the decode done at initialization.
                    StringEncoding.ConvertStringBytesToBase64(CustomName, out encodedStr);
                    SetPTPCParameterString(vmPTPCCustomNameName[0, 0],
                                                                vmPTPCCustomNameName[0, 1],
                                                                paramCustomNameFromTicket,
                                                                encodedStr);
            
                }
            }
            else
            {
                // An invalid setting (CustomJobName with an empty name) is written as
                // ApplicationDefined, with overwrite mode and NoApplicationName, and no custom
                // name. Only the ticket falls back; _JobName in the view model is left as it was.
                functionRetValue = SetPTPCFeatureOption(GetUri(JobNameValue.ApplicationDefined), JobNameValue.ApplicationDefined.ToString(), featureFromCap, featureFromTicket);
                functionRetValue = SetPTPCParameterString(vmPTPCOverwriteModeName[0, 0],
                                                           vmPTPCOverwriteModeName[0, 1],
                                                           paramOverwriteModeFromTicket,
                                                           _OverwriteMode.enumType.ToString());
                functionRetValue = SetPTPCParameterString(vmPTPCNoApplicationNameName[0, 0],
                                                              vmPTPCNoApplicationNameName[0, 1],
                                                              paramNoApplicationNameFromTicket,
                                                              NoApplicationName ? NoApplicationNameValue.On.ToString() : NoApplicationNameValue.Off.ToString());
                
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// The tab-change rule is reused as the validity test; its message and title outputs are
        /// discarded.
        /// </summary>
        private bool IsSettingValid()
        {
            string messageResourceString;
            string titleResourceString;

            return IsTabChangeOK(out messageResourceString, out titleResourceString);
        }

        /// <summary>
        /// Gets the URI based on the JobName
        /// </summary> 
        /// <param name="value">Feature value.</param>
        protected string GetUri(JobNameValue value)
        {
            // Every job name type maps to the private namespace URI.
            string uri = "";
            
                uri = UriString.kxPrivate;
            
            return uri;
        }

        /// <summary>
        /// Method to provide information if the tab change is ok or not.
        /// </summary>
        /// <param name="messageResourceName">To pass message resource name for invalid settings.</param>
        /// <param name="titleResourceName">To pass title resource name for invalid settings.</param>
        public bool IsTabChangeOK(out string messageResourceName, out string titleResourceName)
        {
            bool result = true;

            //setting  the output parameters to null
            messageResourceName = null;
            titleResourceName = null;

            // This is the single invalid state for the feature: the custom type with a zero-length
            // name. It blocks leaving the Job tab and makes WriteToPrintTicket fall back.
            if ((_JobName.enumType == JobNameValue.CustomJobName) && (CustomName.Length == 0))
            {
                // These are resource names, not display text; the caller resolves them.
                titleResourceName = "Job";
                messageResourceName = "InvalidCustomJobName";
                result = false;
            }

            return result;
        }


        #region ValidInput Event
        /// <summary>
        /// To notify JobName value has been changed to the valid Job Name value.
        /// </summary>
        /// <param name="e">Valid Job Name value</param>
        public event EventHandler<string> ValidInputEvent;
        /// <summary>
        /// Raise ValidInput 
        /// </summary>
        public void RaiseValidInputEvent(string e)
        {
            // The delegate is copied to a local so that a handler removed between the null check
            // and the call cannot leave a null invoke.
            EventHandler<string> validInputEventListener = this.ValidInputEvent;
            if (validInputEventListener != null)
            {
                validInputEventListener(this, e);
            }
        }
        #endregion

        #region InvalidInputEvent
        /// <summary>
        /// To notify JobName value has been changed to invalid Job Name value.
        /// </summary>  
        public event EventHandler<InvalidInputEventArgs> InvalidInputEvent;
        /// <summary>
        /// Raise InvalidInputEvent 
        /// </summary>
        /// <param name="invalidInputType">Invalid input type</param>
        protected ErrStatus RaiseInvalidInputEvent(string invalidInputType)
        {
            // The same local-copy pattern applies as in RaiseValidInputEvent; the method always
            // reports STATUS_OK.
            EventHandler<InvalidInputEventArgs> invalidInputEventListener = this.InvalidInputEvent;
            if (invalidInputEventListener != null)
            {
                invalidInputEventListener(this, new InvalidInputEventArgs(invalidInputType));
            }

            return ErrStatus.STATUS_OK;
        }
        #endregion

        #region Properties

        public JobNameValue JobNameProp
        {
            get
            {
                // Before initialization _JobName is null, and the getter reports
                // ApplicationDefined.
                if (_JobName == null)
                {
                    return JobNameValue.ApplicationDefined;
                }
                return _JobName.enumType;
            }

            set
            {
                // The setter dereferences _JobName, so it is usable only after initialization.
                if (value != _JobName.enumType)
                {
                    JobName = _JobNameList.GetElementFromList<JobNameValue>(value);
                    // CustomName is announced again because the JobName setter may have blanked or
                    // restored it.
                    NotifyPropertyChange(CustomNameProperty);
                }
            }
        }

        public FListElement<JobNameValue> JobName 
        {
            get
            {
                return _JobName ;
            }


            set
            {
                this.HandleValue<JobNameValue, FVMValue>(ref _JobName, ref _JobNameList, JobNameProperty, JobNameListProperty, FVMValue.JobName, value, JobNamePropProperty);
                
                UpdateSummaryTree();

                // Leaving for ApplicationDefined stashes the current name before blanking it.
                // Choosing CustomJobName restores the stash. Example: CustomName "Report" becomes
                // stash "Report" and CustomName "" under ApplicationDefined, then "Report" again
                // under CustomJobName. Swapping the two lines in this branch would lose the name.
                if (_JobName.enumType == JobNameValue.ApplicationDefined)
                {
                    _CustomNameTemp = _CustomName;
                    CustomName = "";
                }
                else
                {
                    CustomName = _CustomNameTemp;
                }
                // This must run after _JobName is updated, because it reads JobName.enumType.
                UpdateOptionsAvailable();
            }
        }
        /// <summary>
        /// Allowed values for the JobName property
        /// </summary>
        public List <FListElement<JobNameValue>> JobNameList
        {
            get
            {
                return _JobNameList;
            }

            protected set
            {
                // HandleList keeps _JobName and _JobNameList consistent when the list is replaced.
                this.HandleList<JobNameValue, FVMValue>(ref _JobName, ref _JobNameList, JobNameProperty, JobNameListProperty, ref _IsModified, FVMValue.JobName, value);
                
            }
        }


        public bool NoApplicationName
        {
            get
            {
                return _NoApplicationName;
            }
            set
            {
                if (value != _NoApplicationName)
                {
                    _IsModified = true;
                    _NoApplicationName = value;
                    NotifyPropertyChange(NoApplicationNameProperty);
                    // Since the value changed, the old value is always !value.
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.NoApplicationName, (object)value, (object)!value);
                }
            }
        }
        
        public FListElement<OverwriteModeValue> OverwriteMode
        {
            get
            {
                return _OverwriteMode;
            }
            set
            {
             
                if (value != _OverwriteMode)
                {
                    // The previous element is kept so that the notification carries both the new
                    // and the old setting.
                    FListElement<OverwriteModeValue> oldSetting = _OverwriteMode;                    
                    _IsModified = true;
                    _OverwriteMode = value;
                    
                    NotifyPropertyChange(OverwriteModeProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.OverwriteMode, (object)value, (object)oldSetting);
                }
            }
        }

        /// <summary>
        /// Allowed values for the OverwriteMode property
        /// </summary>
        public List <FListElement<OverwriteModeValue>> OverwriteModeList
        {
            get
            {
                return _OverwriteModeList;
            }

            protected set
            {
                this.HandleList<OverwriteModeValue, FVMValue>(ref _OverwriteMode, ref _OverwriteModeList, OverwriteModeProperty, OverwriteModeListProperty, ref _IsModified, FVMValue.OverwriteMode, value);
            }
        }

        public string CustomName
        {
            get
            {
                return _CustomName;
            }          
            set
            {
                // value must be non-null, because its Length is read before any comparison. An
                // empty name while CustomJobName is selected is still stored and notified, but it
                // is flagged invalid.
                bool validInput = true;
                if ((_JobName.enumType == JobNameValue.CustomJobName) && (value.Length == 0))
                {
                    _CustomName = value;
                    NotifyPropertyChange(CustomNameProperty);
                    validInput = false;
                }
                
                // In the empty-name case the field was already updated above, so oldsetting equals
                // value and the block below is skipped, leaving _IsModified as it was.
                string oldsetting = _CustomName;
                if (value != _CustomName)
                {
                    
                    _IsModified = true;
                    _CustomName = value;

                    NotifyPropertyChange(CustomNameProperty);          
                }

                // Other features are notified on every assignment, even when the value did not
                // change.
                FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.CustomName, value, oldsetting);

                // Listeners get "CustomJobName" as the input type on both the valid and the
                // invalid path.
                if (validInput)
                {
                    RaiseValidInputEvent(JobNameValue.CustomJobName.ToString());
                }
                else
                {
                    RaiseInvalidInputEvent(JobNameValue.CustomJobName.ToString());
                }
            }

        }

        /// <summary>
        /// This is filled during initialization by the CustomName parameter lookup.
        /// </summary>
        public int CustomNameMinLength
        {
            get
            {
                return _CustomNameMinLength;
            }
            private set
            {
                _CustomNameMinLength = value;
            }
        }

        public int CustomNameMaxLength
        {
            get
            {
                return _CustomNameMaxLength;
            }
            private set
            {
                _CustomNameMaxLength = value;
            }
        }
 
        #endregion
       

        #region IProfileFeature Methods

        /// <summary>
        /// This method is used to Save required state of the feature. 
        /// </summary>        
        /// <param name="propertyStorage">Variable in which to save the feature state.</param>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Only these four values are persisted; the _CustomNameTemp stash is not saved.
            this.HandleSaveStateFeatureType(_JobName, _JobNameList, JobNameProperty, propertyStorage);
            this.HandleSaveStateFeatureType(_OverwriteMode, _OverwriteModeList, OverwriteModeProperty, propertyStorage);
            this.HandleSaveProperty(_CustomName, CustomNameProperty, propertyStorage);
            this.HandleSaveProperty(_NoApplicationName, NoApplicationNameProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }


        /// <summary>
        /// This method is used to Restore the required state of the feature. 
        /// </summary>
        /// <param name="propertyStorage">Contains required state values of the feature.</param>
        /// <param name="type">Sets which values to restore (Json/UI/All/Custom...)</param>
        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            ErrStatus functionRetValue = ErrStatus.STATUS_OK;

            var jobStorage = viewModelContainer.GetFeatureViewModel(FeatureType.JobStorage) as JobStorageViewModel;
            // Only extension imports are ignored while the Job tab is locked. Other restore types
            // still apply.
            if (type == RestoreStateTypeEnum.EXTENTION_IMPORT && jobStorage.IsLockJobTab)
            {
                return functionRetValue;
            }

            // The fields are restored by ref. The summary tree is refreshed after all four so it
            // shows the restored job name type.
            this.HandleRestoreStateFeatureType(ref _JobName, _JobNameDefault, _JobNameList, JobNameProperty, FVMValue.JobName, type, propertyStorage, JobNamePropProperty);
            this.HandleRestoreStateFeatureType(ref _OverwriteMode, _OverwriteModeList, OverwriteModeProperty, FVMValue.OverwriteMode, type, propertyStorage);
            this.HandleRestoreProperty(ref _CustomName, _CustomNameDefault, CustomNameProperty, propertyStorage);
            this.HandleRestoreProperty(ref _NoApplicationName, _NoApplicationNameDefault, NoApplicationNameProperty, propertyStorage);
            UpdateSummaryTree();
            return functionRetValue;

        }

        /// <summary>
        /// This method is used to initialize the default state of the feature. 
        /// </summary>
        public ErrStatus InitializeDefaults()
        {
            
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// This method is used to Restore default state of the feature. 
        /// </summary>
        /// <returns>Contain the status weather it restore properly or not (Cannot restore default while job can change)</returns>
        public ErrStatus RestoreDefault()
        {
            ErrStatus functionRetValue = ErrStatus.STATUS_OK;

            var jobStorage = viewModelContainer.GetFeatureViewModel(FeatureType.JobStorage) as JobStorageViewModel;
            // While the Job tab is locked, defaults are not applied and the call still reports
            // STATUS_OK.
            if (jobStorage.IsLockJobTab)
            {
                return functionRetValue;
            }

            this.HandleRestoreDefaultFeatureType(ref _JobName, _JobNameDefault, _JobNameList, JobNameProperty, JobNamePropProperty);
            this.HandleRestoreDefaultFeatureType(ref _OverwriteMode, _OverwriteModeDefault, _OverwriteModeList, OverwriteModeProperty);
            this.HandleRestoreDefaultPropertyType(ref _CustomName, _CustomNameDefault, CustomNameProperty);
            this.HandleRestoreDefaultPropertyType(ref _NoApplicationName, _NoApplicationNameDefault, NoApplicationNameProperty);
            UpdateSummaryTree();
            return functionRetValue;

        }

        /// <summary>
        /// This method is used to Change the default settings of the feature. 
        /// </summary>
        /// <param name="propertyStorage">Contains state values of the feature.</param> 
        public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            this.HandleChangeDefaultSettingFeatureType(ref _JobNameDefault, _JobNameList, JobNameProperty, propertyStorage);
            this.HandleChangeDefaultSettingFeatureType(ref _OverwriteModeDefault, _OverwriteModeList, OverwriteModeProperty, propertyStorage);
            this.HandleChangeDefaultSettingPropertyType(ref _CustomNameDefault, CustomNameProperty, propertyStorage);
            this.HandleChangeDefaultSettingPropertyType(ref _NoApplicationNameDefault, NoApplicationNameProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Gets the default settings information.
        /// </summary>
        /// <param name="profileDetailList">To get default Settings informations</param>        
        public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            // This feature does not take part in this profile operation.
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// This method is used to diff from Default information of Sections. 
        /// </summary>        
        /// <param name="propertyStorage">It Contains settings values of the feature.</param>
        /// <param name="profileDetailList">To get default Settings informations</param>        
        public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// This method is used to Handle Import profile. 
        /// </summary>        
        /// <param name="propertyStorage">Contains settings values of the feature.</param> 
        public ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// This method is used to Handle Export profile. 
        /// </summary>        
        /// <param name="propertyStorage">Contains settings values of the feature.</param> 
        public ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// This method is used to for ProfileManager Request. 
        /// </summary>
        /// <param name="request">Request for Get State/Set State/Get isModified/Apply settings.</param> 
        /// <param name="obj">Optional data for specific request.</param> 
        public ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }
        #endregion

        #region Update Options Availability

        /// <summary>
        /// Method to set this flag to true or false to denote whether the application defined option is Available or not.
        /// </summary>
        public bool ApplicationDefinedOptionAvailable
        {
            get
            {
                return _ApplicationDefinedOptionAvailable;
            }
            set
            {
                SetProperty(ref _ApplicationDefinedOptionAvailable, value);
            }
        }

        /// <summary>
        /// Method to set this flag to true or false to denote whether the custom name option is Available or not.
        /// </summary>
        public bool CustomNameOptionAvailable
        {
            get
            {
                return _CustomNameOptionAvailable;
            }
            set
            {
                SetProperty(ref _CustomNameOptionAvailable, value);
            }
        }

        protected void UpdateOptionsAvailable()
        {
            // Both flags are cleared first, so at most one is true afterwards. A job name type
            // outside the two cases leaves both false.
            ApplicationDefinedOptionAvailable = false;
            CustomNameOptionAvailable = false;

            switch (this.JobName.enumType)
            {
                case JobNameValue.ApplicationDefined:
                    ApplicationDefinedOptionAvailable = true;
                    break;

                case JobNameValue.CustomJobName:
                    CustomNameOptionAvailable = true;
                    break;
               
            }
        }

        #endregion


        #region ITabResetFeature Methods

        /// <summary>
        /// Method to check if resetting is possible for this feature.
        /// </summary>
        /// <param name="tab">Determines which tab to process, Layout/Input/Output</param>
        /// <param name="baseStorage">Contains state values to check for.</param>
        /// <returns>True if resetting is possible, otherwise False.</returns>

        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            // ** Begin Feature Code **            
            JobNameValue jobNameValue;
            // The method returns true at the first value that differs from baseStorage. A value
            // that cannot be read from baseStorage is skipped, not counted as a difference.
            if (HandleGetDiffFromDefaultFeatureType(out jobNameValue, _JobNameList, JobNameProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                if (JobName.enumType != jobNameValue)
                {
                    return true;
                }
            }

            OverwriteModeValue overwriteModeValue;
            if (HandleGetDiffFromDefaultFeatureType(out overwriteModeValue, _OverwriteModeList, OverwriteModeProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                if (OverwriteMode.enumType != overwriteModeValue)
                {
                    return true;
                }
            }

            String customNameValue;
            if (HandleGetDiffFromDefaultPropertyType(out customNameValue, CustomNameProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                // String.Compare here is case-sensitive and culture-sensitive, so names differing
                // only in case count as changed.
                if (String.Compare(CustomName, customNameValue) != 0)
                {
                    return true;
                }
            }

            bool noApplicationName;
            if (HandleGetDiffFromDefaultPropertyType(out noApplicationName, NoApplicationNameProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                if (NoApplicationName != noApplicationName)
                {
                    return true;
                }
            }
           
            // ** End Feature Code **

            return false;
        }
        #endregion

        #region ILockFeature Methods
        /// <summary>
        /// This mirrors FVMIsEnabled, which is cleared at initialization when the Job tab is locked
        /// and set again by UnlockFeature.
        /// </summary>
        public bool CanModifyFeature
        {
            get
            {
                return FVMIsEnabled;
            }
        }

        public bool IsLockIconVisible()
        {
            var jobStorage = viewModelContainer.GetFeatureViewModel(FeatureType.JobStorage) as JobStorageViewModel;

            // The lock icon appears only when the Job tab is locked and password protected.
            if (jobStorage.IsLockJobTab && jobStorage.IsLockPassword)
            {
                return true;
            }
            return false;
        }

        public void UnlockFeature()
        {
            // Re-enabling is announced through CanModifyFeature so bound controls become editable.
            FVMIsEnabled = true;
            NotifyPropertyChange(CanModifyFeatureProperty);
        }

        public bool FinalInitializationLockSetting(VMCPropertyStorage vmcPropertyStorage)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// This mirrors the summary naming in initialization and must match it. It also resets the
        /// NameWithColon entry to Off. It requires a SummaryTreeViewModel in the container.
        /// </summary>
        private void UpdateSummaryTree()
        {
            var featureViewModelContainer = viewModelContainer;

            var summaryTreeViewModel = featureViewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;

            string summaryName;
            if (_JobName.displayName.Equals(Properties.Resources.CustomString))
            {
                summaryName = Properties.Resources.CustomJobName;
            }
            else
            {
                summaryName = _JobName.displayName;
            }

            string summaryValueStr;
            if (summaryName.EndsWith(":") || summaryName.EndsWith("："))
            {
                summaryValueStr = summaryName.Remove(summaryName.Length - 1);
            }
            else
            {
                summaryValueStr = summaryName;
            }

            summaryTreeViewModel.EditItemInSummaryTree(Properties.Resources.JobName, summaryValueStr);
            summaryTreeViewModel.EditItemInSummaryTree(Properties.Resources.NameWithColon,Properties.Resources.Off);
        }
    }
}
