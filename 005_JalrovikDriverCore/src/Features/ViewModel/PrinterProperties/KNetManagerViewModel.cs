/*
 * Backs the admin screen for connecting the print driver to a KNetManager policy server through a
 * server address, port, user name, password and password token.
 * InitializeDataFromPrintTicketPrintCapabilities reads the on/off switch and the base64-encoded
 * string parameters from the print capabilities and ticket, and WriteToPrintTicket writes them
 * back once IsTabChangeOK allows it. The Verify command trims the fields and checks the user name,
 * then calls InitializePolicies on a worker task, which loads the server's policy dictionary into
 * KNetManager. Results are passed back to the UI thread, where ApplyPolicies and
 * NotifyPolicyChanged hand the policies to every loaded view model that implements
 * IKNetManagerFeature. The feature is disabled while JobAccounting or UserLogin is on, through
 * FinalInitialization and later change notifications from those two features.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;

using Jalrovik.Driver.Core.Helpers;

using Jalrovik.Driver.Core.Features.ViewModel.AdminTab;

using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using KXPrintSchema = Jalrovik.Driver.Core.Modules.KXPrintSchema;

using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.KNetManager;
using Jalrovik.Driver.Core.Modules.TabReset;

using Jalrovik.Driver.Core.Properties;


namespace Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties
{
    /// <summary>
    /// K-NET Manager View Model
    /// 
    /// Purpose:      Provides ability to change parameters under the K-NET Manager
    /// Instantiation:  Created at FeatureVM collection initialization
    /// UI Componenet:  Used by GUI as data source for K-NET Manager
    /// </summary>
    public class KNetManagerViewModel : FeatureViewModelWithPTPCFeature, ITabResetFeature
    {
        #region Class Properties
        /// <summary>
        /// Name handed to the base constructor to identify this view model.
        /// </summary>
        protected const string featureVMName = "KNetManagerViewModel";
        /// <summary>
        /// Server
        /// </summary>
        protected string ptpcNetManagerServerFeatureName;
        /// <summary>
        /// The name and URI fields for server, port, user name, password and token are assigned
        /// only in WriteToPrintTicket, copied from column 0 and column 1 of the matching
        /// vmPTPC...FeatureName array just before that parameter is removed from and re-added to
        /// the ticket.
        /// </summary>
        protected string ptpcNetManagerServerFeatureUri;

        /// <summary>
        /// Port
        /// </summary>
        protected string ptpcNetManagerPortFeatureName;
        protected string ptpcNetManagerPortFeatureUri;
        /// <summary>
        /// UserName
        /// </summary>
        protected string ptpcNetManagerUserNameFeatureName;
        protected string ptpcNetManagerUserNameFeatureUri;
        /// <summary>
        /// Password
        /// </summary>
        protected string ptpcNetManagerPasswordFeatureName;
        protected string ptpcNetManagerPasswordFeatureUri;
        /// <summary>
        /// Password token
        /// </summary>
        protected string ptpcNetManagerPasswordTokenFeatureName;
        protected string ptpcNetManagerPasswordTokenFeatureUri;

        /// <summary>
        /// DisplayNotifyOnPolicyConflict
        /// </summary>
        protected KXPrintSchema.PSFeature displayNotifyFeatureFromCap;
        /// <summary>
        /// Filled by GetPTPCFeatureProperties during initialization and passed back to
        /// SetPTPCFeatureOption in WriteToPrintTicket, so the capability/ticket pair written is the
        /// same one that was read.
        /// </summary>
        protected KXPrintSchema.PSFeature displayNotifyFeatureFromTicket;

        /// <summary>
        /// SuppressedNotifyAction
        /// </summary>
        protected KXPrintSchema.PSFeature suppressedNotifyActionFeatureFromCap;
        protected KXPrintSchema.PSFeature suppressedNotifyActionFeatureFromTicket;

        /// <summary>
        /// Shared scratch targets reused by all five GetPTPCParameterInitString calls; after
        /// initialization they hold whichever parameter was read last, and no other method reads
        /// them.
        /// </summary>
        protected KXPrintSchema.PSParameterDef paramFromCap;
        protected KXPrintSchema.PSParameterInit paramFromTicket;
        #endregion


        #region Class Attributes
        /// <summary>
        /// Constructor
        /// </summary>
        public KNetManagerViewModel()
        {
            
        }

        /// <summary>
        /// Of the five subscription lists only priority 3 is non-null, naming UserLogin and
        /// JobAccounting, the same two feature types that FeatureChangeNotificationReceiver
        /// handles.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority3 = new FeatureType[]{FeatureType.UserLogin,FeatureType.JobAccounting};
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;
        /// <summary>
        /// Constructor, mandatory for UIL feature and must not be removed.
        /// </summary>
        public KNetManagerViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, Core.Helpers.HelperContainer helperContainer)
            : base(featureVMName, featureType, constraintManager, viewModelContainer, helperContainer,
                   featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2,
                   featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4,
                   featureTypeSubscriptionPriority5)
        {
        }



        /// <summary>
        /// The enum member names matter: WriteToPrintTicket writes enumType.ToString(), so for
        /// example NetManagerValue.On is written as the option name "On".
        /// </summary>
        public enum SuppressPolicyConflictActionValue { ContinuePrinting, CancelPrinting };
        public enum DisplayNotifyOnPolicyConflictValue { Off, On };
        public enum NetManagerValue { Off, On };
        /// <summary>
        /// Tags which value changed in the FeatureChangeNotificationSend calls from the property
        /// setters and identifies each list-backed property to HandleValue, HandleList and
        /// HandleRestoreStateFeatureType.
        /// </summary>
        public enum FVMValue { NetManager, Address, Port, UserName, Password, DisplayNotifyOnPolicyConflict, SuppressedNotifyAction };

        #endregion

        /*****************  Feature Initialization Code Block *****************/
        #region Class Properties

        protected string[,] vmPTPCFeatureName = new string[,] { { "JobNetManager", UriString.kxPrivate } };
        /// <summary>
        /// Each array holds one row of {feature name, namespace URI}; the GetPTPC helpers take the
        /// whole array, while WriteToPrintTicket reads [0, 0] as the name and [0, 1] as the URI.
        /// </summary>
        protected string[,] vmPTPCNetManagerServerFeatureName = new string[,] { { "JobNetManagerServer", UriString.kxPrivate } };
        protected string[,] vmPTPCNetManagerPortFeatureName = new string[,] { { "JobNetManagerPort", UriString.kxPrivate } };
        protected string[,] vmPTPCNetManagerUserNameFeatureName = new string[,] { { "JobNetManagerUserName", UriString.kxPrivate } };
        protected string[,] vmPTPCNetManagerPasswordFeatureName = new string[,] { { "JobNetManagerPassword", UriString.kxPrivate } };
        protected string[,] vmPTPCNetManagerPasswordTokenFeatureName = new string[,] { { "JobNetManagerPasswordToken", UriString.kxPrivate}};
        protected string[,] vmPTPCDisplayNotifyFeatureName = new string[,] { { "JobNetManagerDisplayNotifyOnPolicyConflict", UriString.kxPrivate}};
        protected string[,] vmPTPCSuppressedNotifyActionFeatureName = new string[,] { { "JobNetManagerSuppressedPolicyConflictAction", UriString.kxPrivate } };



        // Address Max Length
        protected int _MaxAddressLength = 260;
        // Port Max Length
        protected int _MaxPortLength = 16;
        // UserName Max Length
        protected int _MaxUserNameLength = GlobalSettings.MaxUserNameLength;
        // Password Max Length
        protected int _MaxPasswordLength = GlobalSettings.MaxPasswordLength;

        /// <summary>
        /// Starts true and is cleared during initialization when either policy-conflict feature
        /// cannot be read; the UI reads it through PolicyConflictNotificationIsAvailable.
        /// </summary>
        protected bool _policyConflictNotificationIsAvailable = true;

        /// <summary>
        /// Default handed to RestoreState for DisplayNotifyOnPolicyConflict when no stored value is
        /// restored.
        /// </summary>
        protected DisplayNotifyOnPolicyConflictValue _DisplayNotifyOnPolicyConflictDefault = DisplayNotifyOnPolicyConflictValue.On;
        protected bool _SuppressNotifyOnPolicyConflictBoolDefault = true;   
        #endregion


        /// <summary>
        /// Each step must succeed in order or the whole feature reports STATUS_NOT_AVAILABLE. The
        /// policy-conflict features are the exception: if they fail, only
        /// _policyConflictNotificationIsAvailable is cleared. On success it sets IsAvailable,
        /// disables Verify and registers the Admin tab-change check.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Without NetManager support in msoContainer nothing is read, and the feature stays
            // unavailable.
            if (!msoContainer.IsSupportNetManager)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // The feature is offered only for PCLXL output; when OutputDocumentType is null the
            // check is skipped and reading continues.
            var outputTypeVm = viewModelContainer.GetFeatureViewModel(FeatureType.OutputDocumentType) as OutputDocumentTypeViewModel;
            if(outputTypeVm.OutputDocumentType != null && outputTypeVm.OutputDocumentType.enumType != OutputDocumentTypeViewModel.OutputDocumentTypeValue.PCLXL)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Reads the on/off switch into featureFromCap/featureFromTicket and fills _NetManager
            // and _NetManagerList, which KNetManagerBool and WriteToPrintTicket rely on later.
            if (GetPTPCFeatureProperties(null, null,
                                     this.vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed,
                                     ref featureFromCap, ref featureFromTicket,
                                     ref _NetManager, out _NetManagerList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }


            
            // These locals are reset before every parameter read so that a value decoded for one
            // parameter cannot carry over into the next when a read leaves them untouched.
            string valueBase64 = "";
            string result = "";
            int minSizeUsedInBytes = 0;
            int minSizeUsedInBytes1 = 0;
            // The server address comes back base64-encoded in valueBase64 and is decoded into
            // Address. Assigning through the property setter also marks the view model modified,
            // recomputes the Verify state and sends an FVMValue.Address notification.
            if (GetPTPCParameterInitString(null,
                                     this.vmPTPCNetManagerServerFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed,
                                     ref paramFromCap, ref paramFromTicket,
                                     ref valueBase64, ref minSizeUsedInBytes, ref minSizeUsedInBytes1,
                                      ref this._AddressDefault) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            StringEncoding.ConvertBase64ToStringBytes(valueBase64, out result);
            Address = result;

            valueBase64 = "";
            result = "";
            minSizeUsedInBytes = 0;
            minSizeUsedInBytes1 = 0;
            if (GetPTPCParameterInitString(null,
                                     this.vmPTPCNetManagerPortFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed,
                                     ref paramFromCap, ref paramFromTicket,
                                     ref valueBase64, ref minSizeUsedInBytes, ref minSizeUsedInBytes1,
                                     ref this._PortDefault) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            // Unlike the other fields, an empty port value falls back to _PortDefault rather than
            // being decoded, so Port is never set from an empty encoded string.
            if (valueBase64 == "")
            {
                Port = _PortDefault;
            }
            else
            {
                StringEncoding.ConvertBase64ToStringBytes(valueBase64, out result);
                Port = result;
            }

            valueBase64 = "";
            result = "";
            minSizeUsedInBytes = 0;
            minSizeUsedInBytes1 = 0;
            if (GetPTPCParameterInitString(null,
                                     this.vmPTPCNetManagerUserNameFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed,
                                     ref paramFromCap, ref paramFromTicket,
                                     ref valueBase64, ref minSizeUsedInBytes, ref minSizeUsedInBytes1,
                                     ref this._UserNameDefault) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            StringEncoding.ConvertBase64ToStringBytes(valueBase64, out result);
            UserName = result;

            valueBase64 = "";
            result = "";
            minSizeUsedInBytes = 0;
            minSizeUsedInBytes1 = 0;
            if(GetPTPCParameterInitString(null,
                                     this.vmPTPCNetManagerPasswordFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed,
                                     ref paramFromCap, ref paramFromTicket,
                                     ref valueBase64, ref minSizeUsedInBytes, ref minSizeUsedInBytes1,
                                     ref _PasswordDefault) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            StringEncoding.ConvertBase64ToStringBytes(valueBase64, out result);
            Password = result;

            valueBase64 = "";
            result = "";
            minSizeUsedInBytes = 0;
            minSizeUsedInBytes1 = 0;
            // The token read takes no default argument, and its decoded value is assigned to
            // PasswordToken only after the two feature reads below. Those reads do not take
            // valueBase64, so it still holds the token at that point.
            if (GetPTPCParameterInitString(null,
                                     this.vmPTPCNetManagerPasswordTokenFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed,
                                     ref paramFromCap, ref paramFromTicket,
                                     ref valueBase64, ref minSizeUsedInBytes, ref minSizeUsedInBytes1) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // A missing DisplayNotifyOnPolicyConflict feature is tolerated: initialization
            // continues and only the policy-conflict availability flag is cleared.
            if (GetPTPCFeatureProperties(null, null,
                         this.vmPTPCDisplayNotifyFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed,
                         ref displayNotifyFeatureFromCap, ref displayNotifyFeatureFromTicket,
                         ref _DisplayNotifyOnPolicyConflict, out _DisplayNotifyOnPolicyConflictList) != ErrStatus.STATUS_OK)
            {
                // NOTE: Allow returning OK here with partial implementation of this feature.  That is fine - we will not crash, as this is known
                //       not to be available
                this._policyConflictNotificationIsAvailable = false;
            }

            if (GetPTPCFeatureProperties(null, null,
                                         this.vmPTPCSuppressedNotifyActionFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed,
                                         ref suppressedNotifyActionFeatureFromCap, ref suppressedNotifyActionFeatureFromTicket,
                                         ref _SuppressedNotifyAction, out _SuppressedNotifyActionList) != ErrStatus.STATUS_OK)
            {
                // NOTE: Allow returning OK here with partial implementation of this feature.  That is fine - we will not crash, as this is known
                //       not to be available
                this._policyConflictNotificationIsAvailable = false;
            }

            // Cached once during initialization; the setter raises IsAdminUser only when the value
            // differs.
            IsAdminUser = HelperContainer.IsAdmin();

            // The title resource is picked by GlobalSettings.IsOEM: false gives
            // NetManagerWithColon, true gives AQRateWithColon.
            if (GlobalSettings.IsOEM == false)
            {
                NetManagerTitle = Resources.NetManagerWithColon;
            }
            else
            {
                NetManagerTitle = Resources.AQRateWithColon;
            }

            // valueBase64 still holds the password token read above, because the intervening
            // feature reads do not touch it.
            StringEncoding.ConvertBase64ToStringBytes(valueBase64, out result);
            PasswordToken = result;

            IsAvailable = true;
            // The Address, Port, UserName and Password setters above may have enabled Verify when
            // all four values were non-blank. Resetting it here keeps IsTabChangeOK from reporting
            // NetManagerNotVerified for settings that were only loaded and not edited.
            canExecuteVerifyNetManagerCommand = false;

            // Registers IsTabChangeOK with the tab-change manager for the Admin tab, so the same
            // checks that gate WriteToPrintTicket are also applied when the user leaves that tab.
            helperContainer.TabChangeMgr.AddListenerToTab(TabEnum.Admin, IsTabChangeOK);

            return ErrStatus.STATUS_OK;
        }


        /// <summary>
        /// Enabled by default, then disabled when either JobAccounting or UserLogin is already on.
        /// Both view models are looked up lazily through jobAcctVm and userLoginVm and may be null,
        /// in which case they do not disable the feature.
        /// </summary>
        public override ErrStatus FinalInitialization()
        {
            FVMIsEnabled = true;

            if (jobAcctVm != null && jobAcctVm.JobAccountingBool == true)
            {
                FVMIsEnabled = false;
            }
            if (userLoginVm != null && userLoginVm.UserLoginBool == true )
            {
                FVMIsEnabled = false;
            }

            return base.FinalInitialization();
        }


        /// <summary>
        /// Runs when UserLogin or JobAccounting changes. args[0] carries that feature's FVMValue
        /// and args[1] its new value, so at least two arguments are expected. ProcessFeatureChange
        /// receives each feature's off value (false or UserLoginValue.Off) together with two
        /// callbacks: EnableNetManager, which only re-enables the feature, and TurnOffAndDisable,
        /// which also switches it off. The title style depends on FVMIsEnabled, so its change is
        /// raised after either case.
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, params object[] args)
        {
            switch (featureType)
            {
                case FeatureType.JobAccounting:
                    this.ProcessFeatureChange<JobAccountingViewModel.FVMValue, bool>(
                        args[0], JobAccountingViewModel.FVMValue.JobAccountingBool, args[1], false,
                        () => { return EnableNetManager(); },
                        () => { return TurnOffAndDisable(); }
                        );
                    NotifyPropertyChange("IsCustomizeTitleTextBlockStyle");
                    break;
                case FeatureType.UserLogin:
                    this.ProcessFeatureChange<UserLoginViewModel.FVMValue, UserLoginViewModel.UserLoginValue>(
                        args[0], UserLoginViewModel.FVMValue.UserLogin, args[1], UserLoginViewModel.UserLoginValue.Off,
                        () => { return EnableNetManager(); },
                        () => { return TurnOffAndDisable(); }
                        );
                    NotifyPropertyChange("IsCustomizeTitleTextBlockStyle");
                    break;
            }
            return ErrStatus.STATUS_OK;
        }


        /// <summary>
        /// Setting KNetManagerBool to false goes through its setter: it selects the Off element,
        /// which clears any loaded policies and notifies features when KNetManager exists, and it
        /// disables Verify.
        /// </summary>
        protected ErrStatus TurnOffAndDisable()
        {
            this.KNetManagerBool = false;
            this.FVMIsEnabled = false;
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Only re-enables the control; it does not turn NetManager back on.
        /// </summary>
        protected ErrStatus EnableNetManager()
        {
            this.FVMIsEnabled = true;
            return ErrStatus.STATUS_OK;
        }


        /// <summary>
        /// Writes nothing when IsTabChangeOK fails, for example when the switch is on but Verify is
        /// still pending or a field is blank, yet it still returns STATUS_OK. Each string parameter
        /// is first removed from the ticket and re-added base64-encoded only when NetManager is On,
        /// so turning it Off leaves none of the five parameters in the ticket.
        /// </summary>
        public override ErrStatus WriteToPrintTicket()
        {
            string messageResourceName = null;
            string titleResourceName = null;

            if (IsTabChangeOK(out messageResourceName, out titleResourceName))
            {
                // Writes the on/off switch as a psk-namespace option named after the enum value,
                // for example "Off" or "On".
                SetPTPCFeatureOption(UriString.psk, NetManager.enumType.ToString(), featureFromCap, featureFromTicket);

                var base64String = string.Empty;

                ptpcNetManagerServerFeatureName = vmPTPCNetManagerServerFeatureName[0, 0];
                ptpcNetManagerServerFeatureUri = vmPTPCNetManagerServerFeatureName[0, 1];

                // Removal comes before the On check so that a value written on an earlier pass
                // does not remain once NetManager is Off.
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcNetManagerServerFeatureName, ptpcNetManagerServerFeatureUri);
                if (NetManager.enumType == NetManagerValue.On)
                {
                    KXPrintSchema.PSParameterInit tValueStr = kxPTPCHelper.CreateNewParameterInit(ptpcNetManagerServerFeatureName,
                                                                                                   ptpcNetManagerServerFeatureUri,
                                                                                                   KXPrintSchema.ValueString.stringVal);
                    StringEncoding.ConvertStringBytesToBase64(Address, out base64String);
                    tValueStr.Value = base64String;
                    kxPTPCHelper.AddNewParameterInitToPrintTicket(tValueStr);
                }

                base64String = string.Empty;
                ptpcNetManagerPortFeatureName = vmPTPCNetManagerPortFeatureName[0, 0];
                ptpcNetManagerPortFeatureUri = vmPTPCNetManagerPortFeatureName[0, 1];
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcNetManagerPortFeatureName, ptpcNetManagerPortFeatureUri);
                if (NetManager.enumType == NetManagerValue.On)
                {
                    KXPrintSchema.PSParameterInit tValueStr = kxPTPCHelper.CreateNewParameterInit(ptpcNetManagerPortFeatureName,
                                                                                                   ptpcNetManagerPortFeatureUri,
                                                                                                   KXPrintSchema.ValueString.stringVal);
                    StringEncoding.ConvertStringBytesToBase64(Port, out base64String);
                    tValueStr.Value = base64String;
                    kxPTPCHelper.AddNewParameterInitToPrintTicket(tValueStr);
                }
                

                base64String = string.Empty;
                ptpcNetManagerUserNameFeatureName = vmPTPCNetManagerUserNameFeatureName[0, 0];
                ptpcNetManagerUserNameFeatureUri = vmPTPCNetManagerUserNameFeatureName[0, 1];
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcNetManagerUserNameFeatureName, ptpcNetManagerUserNameFeatureUri);
                if (NetManager.enumType == NetManagerValue.On)
                {
                    KXPrintSchema.PSParameterInit tValueStr = kxPTPCHelper.CreateNewParameterInit(ptpcNetManagerUserNameFeatureName,
                                                                                                   ptpcNetManagerUserNameFeatureUri,
                                                                                                   KXPrintSchema.ValueString.stringVal);
                    StringEncoding.ConvertStringBytesToBase64(UserName, out base64String);
                    tValueStr.Value = base64String;
                    kxPTPCHelper.AddNewParameterInitToPrintTicket(tValueStr);
                }


                base64String = string.Empty;
                ptpcNetManagerPasswordFeatureName = vmPTPCNetManagerPasswordFeatureName[0, 0];
                ptpcNetManagerPasswordFeatureUri = vmPTPCNetManagerPasswordFeatureName[0, 1];
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcNetManagerPasswordFeatureName, ptpcNetManagerPasswordFeatureUri);
                if (NetManager.enumType == NetManagerValue.On)
                {
                    KXPrintSchema.PSParameterInit tValueStr = kxPTPCHelper.CreateNewParameterInit(ptpcNetManagerPasswordFeatureName,
                                                                                                   ptpcNetManagerPasswordFeatureUri,
                                                                                                   KXPrintSchema.ValueString.stringVal);
                    StringEncoding.ConvertStringBytesToBase64(Password, out base64String);
                    tValueStr.Value = base64String;
                    kxPTPCHelper.AddNewParameterInitToPrintTicket(tValueStr);
                }


                base64String = string.Empty;
                ptpcNetManagerPasswordTokenFeatureName = vmPTPCNetManagerPasswordTokenFeatureName[0, 0];
                ptpcNetManagerPasswordTokenFeatureUri = vmPTPCNetManagerPasswordTokenFeatureName[0, 1];
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcNetManagerPasswordTokenFeatureName, ptpcNetManagerPasswordTokenFeatureUri);
                if (NetManager.enumType == NetManagerValue.On)
                {
                    KXPrintSchema.PSParameterInit tValueStr = kxPTPCHelper.CreateNewParameterInit(ptpcNetManagerPasswordTokenFeatureName,
                                                                                                   ptpcNetManagerPasswordTokenFeatureUri,
                                                                                                   KXPrintSchema.ValueString.stringVal);

                    // Refreshes PasswordToken from the most recently loaded policies before
                    // encoding it; when no policy supplies a token, the value read from the ticket
                    // at initialization is written back unchanged.
                    GetPasswordToken();

                    StringEncoding.ConvertStringBytesToBase64(PasswordToken, out base64String);
                    tValueStr.Value = base64String;
                    kxPTPCHelper.AddNewParameterInitToPrintTicket(tValueStr);
                }

                // Both policy-conflict features may be missing from the capabilities, so each is
                // written only when its current element exists. The display option uses the psk
                // namespace and the action option uses kxPrivate.
                if (DisplayNotifyOnPolicyConflict != null)
                {
                    SetPTPCFeatureOption(UriString.psk, DisplayNotifyOnPolicyConflict.enumType.ToString(), displayNotifyFeatureFromCap, displayNotifyFeatureFromTicket);
                }
                if (SuppressedNotifyAction != null)
                {
                    SetPTPCFeatureOption(UriString.kxPrivate, SuppressedNotifyAction.enumType.ToString(), suppressedNotifyActionFeatureFromCap, suppressedNotifyActionFeatureFromTicket);
                }
            }
            return ErrStatus.STATUS_OK;

        }


        #region Save/Restore             ***********************************
        /// <summary>
        /// Stores each value under a string key. The same keys must be used in RestoreState and
        /// IsResetPossible, or a stored value will not be found. PasswordToken, IsWindowsAuth and
        /// the loaded policies are not saved.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)  
        { 
            // Store the private variables we need to save
            HandleSaveStateFeatureType<NetManagerValue>(this._NetManager, this._NetManagerList, "NetManager", propertyStorage);
            HandleSaveProperty<bool>(this.KNetManagerBool, "KNetManagerBool", propertyStorage);
            HandleSaveProperty<string>(this._Address, "Address", propertyStorage);
            HandleSaveProperty<string>(this._Port, "Port", propertyStorage);
            HandleSaveProperty<string>(this._UserName, "UserName", propertyStorage);
            HandleSaveProperty<string>(this._Password, "Password", propertyStorage);
            HandleSaveStateFeatureType<DisplayNotifyOnPolicyConflictValue>(this._DisplayNotifyOnPolicyConflict, this._DisplayNotifyOnPolicyConflictList, "DisplayNotifyOnPolicyConflict", propertyStorage);
            HandleSaveStateFeatureType<SuppressPolicyConflictActionValue>(this._SuppressedNotifyAction, this._SuppressedNotifyActionList, "SuppressedNotifyAction", propertyStorage);
            return ErrStatus.STATUS_OK;
        }
        

        /// <summary>
        /// Restores into the backing fields by reference, so the property setters and their
        /// notifications and Verify updates do not run. The two policy-conflict entries pass the
        /// same extra property names that their setters give to HandleValue. Verify is disabled
        /// afterwards, so restored credentials count as already verified for IsTabChangeOK.
        /// </summary>
        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            HandleRestoreStateFeatureType<NetManagerValue, FVMValue>(ref this._NetManager, _NetManagerDefault, this._NetManagerList, "NetManager", FVMValue.NetManager, type, propertyStorage);
            HandleRestoreProperty<bool>(ref _KNetManagerBool, _KNetManagerBoolDefault, "KNetManagerBool", propertyStorage);
            HandleRestoreProperty<string>(ref this._Address, this._AddressDefault, "Address", propertyStorage);
            HandleRestoreProperty<string>(ref this._Port, this._PortDefault, "Port", propertyStorage);
            HandleRestoreProperty<string>(ref this._UserName, this._UserNameDefault, "UserName", propertyStorage);
            HandleRestoreProperty<string>(ref this._Password, this._PasswordDefault, "Password", propertyStorage);
            HandleRestoreStateFeatureType<DisplayNotifyOnPolicyConflictValue, FVMValue>(ref this._DisplayNotifyOnPolicyConflict, _DisplayNotifyOnPolicyConflictDefault, _DisplayNotifyOnPolicyConflictList, "DisplayNotifyOnPolicyConflict", FVMValue.DisplayNotifyOnPolicyConflict, type, propertyStorage, "SuppressNotifyOnPolicyConflictBool");
            HandleRestoreStateFeatureType<SuppressPolicyConflictActionValue, FVMValue>(ref this._SuppressedNotifyAction, _SuppressNotifyActionDefault, _SuppressedNotifyActionList, "SuppressedNotifyAction", FVMValue.SuppressedNotifyAction, type, propertyStorage, "SuppressedNotifyActionProp");

            canExecuteVerifyNetManagerCommand = false;

            return ErrStatus.STATUS_OK;
        }
        #endregion


        #region K-NET Manager related methods
        /// <summary>
        /// Replaced with a new instance on each InitializePolicies call that has a PMClient, and
        /// null until the first such call. Its KNetPolicies dictionary is still read after Destroy
        /// by GetPasswordToken, IsRestrictPrint, NotifyPolicyChanged and the NetManager setter.
        /// </summary>
        public KNetManagerMain KNetManager { get; private set; }

        /// <summary>
        /// True only when the most recent InitializePolicies call loaded policies; every call first
        /// resets it to false.
        /// </summary>
        public bool Status { get; private set; }

        /// <summary>
        /// Trims the fields, connects with the current credentials and, on success, loads the
        /// policies, releases the connection and pushes the policies to all IKNetManagerFeature
        /// view models. Without a PMClient the result is INTERNAL_ERROR. The client result is then
        /// mapped one-to-one onto ErrStatus, and any unlisted result becomes
        /// KMPMC_RESULT_CONNECTION_ERROR. For example, PMCLIENT_RESULT_SERVER_LICENSE_INVALID
        /// returns KMPMC_RESULT_SERVER_LICENSE_INVALID, which
        /// ShowNetManagerIncorrectCredentialsMessage then shows as the general error. It is called
        /// from a worker task in AuthenticateAndApplyPolicies.
        /// </summary>
        public ErrStatus InitializePolicies()
        {
            PMCLIENT_Result pmResult = PMCLIENT_Result.PMCLIENT_RESULT_CONNECTION_ERROR;
            Status = false;

            if (helperContainer.PMClient != null)
            {
                KNetManager = new KNetManagerMain(helperContainer.PMClient);
                RemoveParametersWhiteSpaces();
                pmResult = KNetManager.Initialize(Address, Port, UserName, Password, IsWindowsAuth, true);

                if (pmResult == PMCLIENT_Result.PMCLIENT_RESULT_OK)
                {
                    KNetManager.LoadPolicies();
                    Status = true;
                    KNetManager.Destroy();
                    NotifyPolicyChanged();
                }
            }
            else
            {
                pmResult = PMCLIENT_Result.PMCLIENT_RESULT_INTERNAL_ERROR;
            }

            switch (pmResult)
            {
                case PMCLIENT_Result.PMCLIENT_RESULT_OK:
                    return ErrStatus.KMPMC_RESULT_OK;

                case PMCLIENT_Result.PMCLIENT_RESULT_CONNECTION_ERROR:
                    return ErrStatus.KMPMC_RESULT_CONNECTION_ERROR;

                case PMCLIENT_Result.PMCLIENT_RESULT_AUTHENTICATION_ERROR:
                    return ErrStatus.KMPMC_RESULT_AUTHENTICATION_ERROR;

                case PMCLIENT_Result.PMCLIENT_RESULT_ACCOUNT_LOCKED_ERROR:
                    return ErrStatus.KMPMC_RESULT_ACCOUNT_LOCKED_ERROR;

                case PMCLIENT_Result.PMCLIENT_RESULT_INTERNAL_ERROR:
                    return ErrStatus.KMPMC_RESULT_INTERNAL_ERROR;

                case PMCLIENT_Result.PMCLIENT_RESULT_ARGUMENT_ERROR:
                    return ErrStatus.KMPMC_RESULT_ARGUMENT_ERROR;

                case PMCLIENT_Result.PMCLIENT_RESULT_SERVER_INTERNAL_ERROR:
                    return ErrStatus.KMPMC_RESULT_SERVER_INTERNAL_ERROR;

                case PMCLIENT_Result.PMCLIENT_RESULT_SERVER_LICENSE_INVALID:
                    return ErrStatus.KMPMC_RESULT_SERVER_LICENSE_INVALID;

                case PMCLIENT_Result.PMCLIENT_RESULT_SERVER_LICENSE_TRIAL_EXPIRED:
                    return ErrStatus.KMPMC_RESULT_SERVER_LICENSE_TRIAL_EXPIRED;

                default:
                    return ErrStatus.KMPMC_RESULT_CONNECTION_ERROR;
            }
        }

        /// <summary>
        /// Assigns only when trimming actually shortened the value, so the setters' side effects
        /// (modified flag, Verify state, change notification) fire only for a real change. For
        /// example, Port " 9000 " has length 6 and trims to "9000" with length 4, so Port is
        /// reassigned. Password is deliberately left untrimmed.
        /// </summary>
        private void RemoveParametersWhiteSpaces()
        {
            var address = Address.Trim();
            if (address.Length != Address.Length)
            {
                Address = Address.Trim();
            }

            var port = Port.Trim();
            if (port.Length != Port.Length)
            {
                Port = Port.Trim();
            }

            var userName = UserName.Trim();
            if (userName.Length != UserName.Length)
            {
                UserName = UserName.Trim();
            }
        }

        /// <summary>
        /// Lets every loaded IKNetManagerFeature react to the new policies via
        /// ProcessChangeWithNetManager; it returns STATUS_OK even when the view model list could
        /// not be fetched.
        /// </summary>
        public ErrStatus ApplyPolicies()
        {
            IList<FeatureViewModel> fvmList = null;
            var ret = viewModelContainer.GetFVMListLoaded(out fvmList);
            if (ret == ErrStatus.STATUS_OK)
            {
                foreach (var fvm in fvmList)
                {
                    var knetManagerFeature = fvm as IKNetManagerFeature;
                    if (knetManagerFeature != null)
                    {
                        knetManagerFeature.ProcessChangeWithNetManager();
                    }
                }
            }

            return ErrStatus.STATUS_OK;
        }

        #region Commands

        protected bool _canExecuteVerifyNetManagerCommand;
        protected ICommand _VerifyNetManagerCommand;
        /// <summary>
        /// The command is created on first access and binds Execute and CanExecute to the methods
        /// below; the canExecuteVerifyNetManagerCommand setter also reaches it through this getter.
        /// </summary>
        public ICommand VerifyNetManagerCommand
        {
            get
            {
                if (_VerifyNetManagerCommand == null)
                {
                    _VerifyNetManagerCommand = new Command(ExecuteVerifyNetManagerCommand,
                                                 CanExecuteVerifyNetManagerCommand);
                }
                return _VerifyNetManagerCommand;
            }
        }

        /// <summary>
        /// The setter raises CanExecuteChanged on every assignment, even when the value is
        /// unchanged, so bound buttons always re-query CanExecuteVerifyNetManagerCommand.
        /// </summary>
        protected bool canExecuteVerifyNetManagerCommand
        {
            get { return _canExecuteVerifyNetManagerCommand; }
            set
            {
                _canExecuteVerifyNetManagerCommand = value;
                ((Command)VerifyNetManagerCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// First tells subscribers that NetManager went Off and then On, then starts the background
        /// verification, then shows the progress message. The worker hides that message through the
        /// UI context when it finishes.
        /// </summary>
        protected void ExecuteVerifyNetManagerCommand(object parameter)
        {
            ResetNetManagerPoliciesInFeatures();
            AuthenticateAndApplyPolicies();
            ShowProcessingMessage();
        }

        protected bool CanExecuteVerifyNetManagerCommand(object parameter)
        {
            return canExecuteVerifyNetManagerCommand;
        }

        /// <summary>
        /// Trimming happens on the calling thread before the task starts, so the worker reads the
        /// trimmed values. All UI work from inside the task, such as hiding progress and showing
        /// results, is marshalled through UIThreadExecutionContext. A user name that fails the
        /// format check ends the task after the format message, without contacting the server.
        /// </summary>
        private void AuthenticateAndApplyPolicies()
        {
            RemoveParametersWhiteSpaces();
            Task.Run(() =>
                {
                    var ret = ErrStatus.KMPMC_RESULT_CONNECTION_ERROR;

                    if (ValidateUserLoginStringFormat() == false)
                    {
                        HideProcessingMessageUsingUIContext();
                        return;
                    }

                
                        ret = InitializePolicies();
                        HideProcessingMessageUsingUIContext();

                    if (ret == ErrStatus.KMPMC_RESULT_OK)
                    {
                        ExecuteNetManagerVerifySuccessInUIContext();
                    }
                    else
                    {
                        ExecuteNetManagerVerifyFailInUIContext(ret);
                    }
                });
        }

        /// <summary>
        /// Checks UserName against MaxUserNameLength using the Device_Others rules; any result
        /// other than Valid shows a message and returns false.
        /// </summary>
        private bool ValidateUserLoginStringFormat()
        {
            LoginStringCheckUtility.LoginStringCheckResult checkLoginFormatResult = LoginStringCheckUtility.CheckLoginString(UserName, MaxUserNameLength, LoginStringCheckUtility.LoginStringCheckType.Device_Others);
            if (checkLoginFormatResult != LoginStringCheckUtility.LoginStringCheckResult.Valid)
            {
                ShowInvalidLoginFormatMessage(checkLoginFormatResult);

                return false;
            }

            return true;
        }

        /// <summary>
        /// The message text is built on the calling worker thread, and only the message box itself
        /// is shown through the UI context.
        /// </summary>
        private void ShowInvalidLoginFormatMessage(LoginStringCheckUtility.LoginStringCheckResult checkLoginFormatResult)
        {
            string message = LoginStringCheckUtility.GetMessageString(checkLoginFormatResult, MaxUserNameLength);
            helperContainer.UIThreadExecutionContext.Execute( () =>
            {
                helperContainer.MessageBox.ShowAsync(message, Resources.Admin, MessageBoxButton.MB_OK);
            });
        }

        /// <summary>
        /// On success it shows the result, lets the features apply the loaded policies and disables
        /// Verify. While Verify is disabled, IsTabChangeOK no longer reports NetManagerNotVerified.
        /// </summary>
        private void ExecuteNetManagerVerifySuccessInUIContext()
        {
            helperContainer.UIThreadExecutionContext.Execute(() =>
                {
                    ShowNetManagerSuccessMessage();
                    ApplyPolicies();
                    DisableVerifyCommand();
                });
            
        }

        /// <summary>
        /// The second paragraph depends on IsRestrictPrint, which reads the policies just loaded: a
        /// restriction policy set to On adds the print-restriction warning, and otherwise the
        /// print-cancel note is added.
        /// </summary>
        private void ShowNetManagerSuccessMessage()
        {
            string message = null;
            if (IsRestrictPrint)
            {
                message = Resources.NetManagerCorrectCredentials + "\n\n" + Resources.PrintRestrictionWarning;
            }
            else
            {
                message = Resources.NetManagerCorrectCredentials + "\n\n" + Resources.NetManagerPrintCancel;
            }
            helperContainer.MessageBox.ShowAsync(message, Resources.Admin, MessageBoxButton.MB_OK);
            
        }

        private void DisableVerifyCommand()
        {
            canExecuteVerifyNetManagerCommand = false;
        }

        /// <summary>
        /// Public so callers outside this class can mark the credentials as needing verification
        /// again.
        /// </summary>
        public void EnableVerifyCommand()
        {
            canExecuteVerifyNetManagerCommand = true;
        }

        private void ShowProcessingMessage()
        {
            helperContainer.ProgressMessage.ShowProgressMessage(Resources.ProgressMessageDefault, true);
        }

        /// <summary>
        /// Re-enabling Verify lets the user retry, and it also keeps IsTabChangeOK blocking the tab
        /// change as unverified.
        /// </summary>
        private void ExecuteNetManagerVerifyFailInUIContext(ErrStatus ret)
        {
            helperContainer.UIThreadExecutionContext.Execute(() =>
            {
                EnableVerifyCommand();
                ShowNetManagerIncorrectCredentialsMessage(ret);
            });
        }

        /// <summary>
        /// Connection, authentication and account-lockout errors each get their own message.
        /// Internal errors and every other status get a loading or general message, chosen by
        /// GlobalSettings.IsOEM; the default branch also covers the argument, server-internal and
        /// license results that InitializePolicies can return.
        /// </summary>
        private void ShowNetManagerIncorrectCredentialsMessage(ErrStatus ret)
        {
            var message = Resources.NetManagerIncorrectCredentials;
            switch (ret)
            {
                case ErrStatus.KMPMC_RESULT_CONNECTION_ERROR:
                    message = Resources.NetManagerErrorConnection;
                    break;

                case ErrStatus.KMPMC_RESULT_AUTHENTICATION_ERROR:
                    message = Resources.NetManagerErrorUserNamePassword;
                    break;

                case ErrStatus.KMPMC_RESULT_ACCOUNT_LOCKED_ERROR:
                    message = Resources.NetManagerErrorAccountLockout;
                    break;

                case ErrStatus.KMPMC_RESULT_INTERNAL_ERROR:
                    message = (Core.Helpers.GlobalSettings.IsOEM == false) ? Resources.NetManagerErrorLoading : Resources.AQRateErrorLoading;
                    break;

                default:
                    message = (Core.Helpers.GlobalSettings.IsOEM == false) ? Resources.NetManagerErrorGeneral : Resources.AQRateErrorGeneral;
                    break;
            }

#pragma warning disable 162
            if (Core.Helpers.GlobalSettings.IsOEM == false)
            {
                helperContainer.MessageBox.ShowAsync(message, Resources.Admin, MessageBoxButton.MB_OK);
            }
            else
            {
                helperContainer.MessageBox.ShowAsync(message, Resources.Admin, MessageBoxButton.MB_OK);
            }
#pragma warning restore 162
        }

        private void HideProcessingMessage()
        {
            helperContainer.ProgressMessage.HideProgressMessage();
        }

        /// <summary>
        /// Called from the worker task, so the hide call is sent to the UI thread through the
        /// execution context.
        /// </summary>
        private void HideProcessingMessageUsingUIContext()
        {
            helperContainer.UIThreadExecutionContext.Execute(() =>
            {
                helperContainer.ProgressMessage.HideProgressMessage();
            });
            
           
        }

        /// <summary>
        /// Sends an Off and then an On notification for FVMValue.NetManager, so subscribers see the
        /// switch cycle before new credentials are tested; the NetManager value of this view model
        /// is not changed.
        /// </summary>
        private void ResetNetManagerPoliciesInFeatures()
        {
            FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.NetManager, NetManagerValue.Off);
            FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.NetManager, NetManagerValue.On);
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Returns false together with resource names for the title and message, which the caller
        /// resolves. Pending verification is checked first, so with the switch on and Verify
        /// enabled the result is NetManagerNotVerified whatever the field values. Otherwise the
        /// first blank field is reported in the order server, port, user name, password. When the
        /// switch is off or the feature is unavailable, it always returns true.
        /// </summary>
        public bool IsTabChangeOK(out string messageResourceName, out string titleResourceName)
        {
            bool output = true;
            messageResourceName = null;
            titleResourceName = null;
            if (IsAvailable && KNetManagerBool && canExecuteVerifyNetManagerCommand)
            {
                titleResourceName = "Admin";
                messageResourceName = "NetManagerNotVerified";
                output = false;
            }
            else if (IsAvailable && KNetManagerBool)
            {
                if (string.IsNullOrWhiteSpace(Address))
                {
                    titleResourceName = "Admin";
                    messageResourceName = "NetManagerInvalidServer";
                    output = false;
                }
                else if (string.IsNullOrWhiteSpace(Port))
                {
                    titleResourceName = "Admin";
                    messageResourceName = "NetManagerInvalidPort";
                    output = false;
                }
                else if (string.IsNullOrWhiteSpace(UserName))
                {
                    titleResourceName = "Admin";
                    messageResourceName = "NetManagerInvalidUserName";
                    output = false;
                }
                else if (string.IsNullOrWhiteSpace(Password))
                {
                    titleResourceName = "Admin";
                    messageResourceName = "NetManagerInvalidPassword";
                    output = false;
                }
            }

            return output;
        }

        /// <summary>
        /// Overwrites PasswordToken only when NetManager is On and the loaded policies contain a
        /// DriverAccessPasswordToken entry; in every other case the current token is kept.
        /// </summary>
        private void GetPasswordToken()
        {
            if (NetManager.enumType == NetManagerValue.On)
            {
                if (KNetManager != null)
                {
                    if (KNetManager.KNetPolicies != null && KNetManager.KNetPolicies.ContainsKey(Policies.DriverAccessPasswordToken))
                    {
                        PasswordToken = (string)KNetManager.KNetPolicies[Policies.DriverAccessPasswordToken];
                    }
                }
            }
        }
        #endregion

        private Core.Features.ViewModel.AdminTab.JobAccountingViewModel _jobAcctVm;
        private Core.Features.ViewModel.AdminTab.UserLoginViewModel _userLoginVm;

        /// <summary>
        /// Looked up lazily through GetFeature with the cached instance passed in, and cast with
        /// as, so the result is null when the JobAccounting view model is not present.
        /// </summary>
        private Core.Features.ViewModel.AdminTab.JobAccountingViewModel jobAcctVm
        {
            get
            {
                _jobAcctVm = GetFeature(FeatureType.JobAccounting, _jobAcctVm) as JobAccountingViewModel;
                return _jobAcctVm;
            }
        }
        /// <summary>
        /// Resolved the same way as jobAcctVm, for the UserLogin view model.
        /// </summary>
        private Core.Features.ViewModel.AdminTab.UserLoginViewModel userLoginVm
        {
            get
            {
                _userLoginVm = GetFeature(FeatureType.UserLogin, _userLoginVm) as UserLoginViewModel;
                return _userLoginVm;
            }
        }

        /// <summary>
        /// Compares each current value with the one stored in baseStorage and returns true at the
        /// first difference; values whose stored copy cannot be retrieved are skipped. The strings
        /// are compared with String.Compare, which is case-sensitive and treats two nulls as equal.
        /// For example, Address "srv" against a stored "srv " gives a non-zero result, so a reset
        /// is possible.
        /// </summary>
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {

            NetManagerValue netMan;
            if (this.HandleGetDiffFromDefaultFeatureType<NetManagerValue>(out netMan, this.NetManagerList, "NetManager", baseStorage) == ErrStatus.STATUS_OK)
            {
                if (NetManager.enumType != netMan)
                {
                    return true;
                }
            }


            bool isNetManager;
            if (this.HandleGetDiffFromDefaultPropertyType<bool>(out isNetManager, "KNetManagerBool", baseStorage) == ErrStatus.STATUS_OK)
            {
                if (KNetManagerBool != isNetManager)
                {
                    return true;
                }
            }

            string addr;
            if (this.HandleGetDiffFromDefaultPropertyType<string>(out addr, "Address", baseStorage) == ErrStatus.STATUS_OK)
            {
                if (String.Compare(Address, addr) != 0)
                {
                    return true;
                }
            }

            string port;
            if (this.HandleGetDiffFromDefaultPropertyType<string>(out port, "Port", baseStorage) == ErrStatus.STATUS_OK)
            {
                if (String.Compare(Port, port) != 0)
                {
                    return true;
                }
            }

            string userNm;
            if (this.HandleGetDiffFromDefaultPropertyType<string>(out userNm, "UserName", baseStorage) == ErrStatus.STATUS_OK)
            {
                if (String.Compare(UserName, userNm) != 0)
                {
                    return true;
                }
            }

            string pwd;
            if (this.HandleGetDiffFromDefaultPropertyType<string>(out pwd, "Password", baseStorage) == ErrStatus.STATUS_OK)
            {
                if (String.Compare(Password, pwd) != 0)
                {
                    return true;
                }
            }

            DisplayNotifyOnPolicyConflictValue displayNotify;
            if (this.HandleGetDiffFromDefaultFeatureType<DisplayNotifyOnPolicyConflictValue>(out displayNotify, this.DisplayNotifyOnPolicyConflictList, "DisplayNotifyOnPolicyConflict", baseStorage) == ErrStatus.STATUS_OK)
            {
                if (DisplayNotifyOnPolicyConflict.enumType != displayNotify)
                {
                    return true;
                }
            }
            SuppressPolicyConflictActionValue sendData;
            if (this.HandleGetDiffFromDefaultFeatureType<SuppressPolicyConflictActionValue>(out sendData, this.SuppressedNotifyActionList, "SuppressedNotifyAction", baseStorage) == ErrStatus.STATUS_OK)
            {
                if (SuppressedNotifyAction.enumType != sendData)
                {
                    return true;
                }
            }

            return false;
        }

        #region Current Policies

        /// <summary>
        /// After HandleValue updates the selection, switching to Off also empties the loaded policy
        /// dictionary, if any, and tells every IKNetManagerFeature, so policies from an earlier
        /// verification stop applying.
        /// </summary>
        public FListElement<NetManagerValue> NetManager
        {
            get
            {
                return _NetManager;
            }

            set
            {
                this.HandleValue<NetManagerValue, FVMValue>(ref this._NetManager, ref this._NetManagerList, "NetManager", NetManagerListProperty, FVMValue.NetManager, value);
                if (_NetManager.enumType == NetManagerValue.Off && KNetManager != null)
                {
                    KNetManager.KNetPolicies.Clear();
                    NotifyPolicyChanged();
                }
            }
        }
        /// <summary>
        /// Used by RestoreState as the fallback when no stored NetManager value is restored.
        /// </summary>
        protected NetManagerValue _NetManagerDefault;
        private FListElement<NetManagerValue> _NetManager;
        private List<FListElement<NetManagerValue>> _NetManagerList = null;
        /// <summary>
        /// The options read from the capabilities; KNetManagerBool picks its On and Off elements
        /// from this list by enum value.
        /// </summary>
        public List<FListElement<NetManagerValue>> NetManagerList
        {
            get
            {
                return this._NetManagerList;
            }
            protected set
            {
                this.HandleList<NetManagerValue, FVMValue>(ref this._NetManager, ref this._NetManagerList, "NetManager", NetManagerListProperty, FVMValue.NetManager, value);
            }
        }
        protected const string NetManagerListProperty = "NetManagerList";

        /// <summary>
        /// Cache for KNetManagerBool. The getter rewrites it from NetManager whenever NetManager
        /// exists, and RestoreState restores it directly.
        /// </summary>
        protected bool _KNetManagerBool = false;
        protected bool _KNetManagerBoolDefault;
        /// <summary>
        /// A two-state wrapper over NetManager for the UI. Switching it on selects the On element
        /// and enables Verify only when all four fields are non-blank. Switching it off selects the
        /// Off element and disables Verify. Both cases raise the dependent
        /// IsCustomizeTextBlockStyle property.
        /// </summary>
        public bool KNetManagerBool
        {
            get
            {
                if (NetManager != null)
                {
                    if (NetManager.enumType == NetManagerValue.Off)
                    {
                        _KNetManagerBool = false;
                    }
                    else
                    {
                        _KNetManagerBool = true;
                    }
                }

                return _KNetManagerBool;
            }
            set
            {
                if (_KNetManagerBool == value)
                {
                    return;
                }

                if (value)
                {
                    NetManager = NetManagerList.Find(x => x.enumType == NetManagerValue.On);
                    canExecuteVerifyNetManagerCommand = UpdateVerifyButtonState();
                }
                else
                {
                    NetManager = NetManagerList.Find(x => x.enumType == NetManagerValue.Off);
                    canExecuteVerifyNetManagerCommand = false;
                }

                NotifyPropertyChange("KNetManagerBool");
                NotifyPropertyChange("IsCustomizeTextBlockStyle");
            }
        }


        

        /// <summary>
        /// The *Default fields are passed by reference to GetPTPCParameterInitString during
        /// initialization and serve as fallbacks in RestoreState.
        /// </summary>
        protected string _Address = null;
        protected string _AddressDefault = null;
        protected string _Port = null;
        protected string _PortDefault = null;
        protected string _UserName = null;
        protected string _UserNameDefault = null;
        protected string _Password = null;
        protected string _PasswordDefault = null;
        protected bool _IsWindowsAuth;

        /// <summary>
        /// Hands the current KNetManager policy dictionary to every loaded IKNetManagerFeature. It
        /// is called after a successful load and after the dictionary is cleared, so KNetManager is
        /// already set at both call sites.
        /// </summary>
        protected void NotifyPolicyChanged()
        {
            IList<FeatureViewModel> fvmList = null;
            var ret = viewModelContainer.GetFVMListLoaded(out fvmList);
            if (ret == ErrStatus.STATUS_OK)
            {
                foreach (var fvm in fvmList)
                {
                    var knetManagerFeature = fvm as IKNetManagerFeature;
                    if (knetManagerFeature != null)
                    {
                        knetManagerFeature.PoliciesChanged(KNetManager.KNetPolicies);
                    }
                }
            }
        }

        #endregion
        #region Max lengths

        public int MaxAddressLength
        {
            get
            {
                return this._MaxAddressLength;
            }
            set
            {
                SetProperty<int>(ref _MaxAddressLength, value, "MaxAddressLength");
            }
        }

        /// <summary>
        /// The setter marks the view model modified only when the value differs, but it always
        /// stores the value, recomputes the Verify state and sends an FVMValue.Address notification
        /// carrying both the new and the old value. Port, UserName and Password below follow the
        /// same pattern.
        /// </summary>
        public string Address
        {
            get
            {
                return _Address;
            }
            set
            {
                var oldValue = _Address;
                if(value != _Address)
                {
                    _IsModified = true;
                }
                SetProperty<string>(ref _Address, value, "Address");
                canExecuteVerifyNetManagerCommand = UpdateVerifyButtonState();
                FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.Address, value, oldValue);
            }
        }

        public int MaxPortLength
        {
            get
            {
                return this._MaxPortLength;
            }
            set
            {
                SetProperty<int>(ref _MaxPortLength, value, "MaxPortLength");
            }
        }

        /// <summary>
        /// Same pattern as Address, reporting FVMValue.Port.
        /// </summary>
        public string Port
        {
            get
            {
                return _Port;
            }
            set
            {
                var oldValue = _Port;
                if (value != _Port)
                {
                    _IsModified = true;
                }
                SetProperty<string>(ref _Port, value, "Port");
                canExecuteVerifyNetManagerCommand = UpdateVerifyButtonState();
                FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.Port, value, oldValue);
            }
        }

        /// <summary>
        /// Besides being exposed to the UI, this limit is passed to the login-string check and to
        /// its error message.
        /// </summary>
        public int MaxUserNameLength
        {
            get
            {
                return this._MaxUserNameLength;
            }
            set
            {
                SetProperty<int>(ref _MaxUserNameLength, value, "MaxUserNameLength");
            }
        }

        /// <summary>
        /// Same pattern as Address, reporting FVMValue.UserName; this is the value checked by
        /// ValidateUserLoginStringFormat.
        /// </summary>
        public string UserName
        {
            get
            {
                return _UserName;
            }
            set
            {
                var oldValue = _UserName;
                if (value != _UserName)
                {
                    _IsModified = true;
                }
                SetProperty<string>(ref _UserName, value, "UserName");
                canExecuteVerifyNetManagerCommand = UpdateVerifyButtonState();
                FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.UserName, value, oldValue);
            }
        }

        public int MaxPasswordLength
        {
            get
            {
                return this._MaxPasswordLength;
            }
            set
            {
                SetProperty<int>(ref _MaxPasswordLength, value, "MaxPasswordLength");
            }
        }
		
        /// <summary>
        /// Same pattern as Address, reporting FVMValue.Password; unlike the other three fields it
        /// is never trimmed.
        /// </summary>
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                var oldValue = _Password;
                if (value != _Password)
                {
                    _IsModified = true;
                }
                SetProperty<string>(ref _Password, value, "Password");
                canExecuteVerifyNetManagerCommand = UpdateVerifyButtonState();
                FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.Password, value, oldValue);
            }
        }

        /// <summary>
        /// Verify is allowed only when all four fields contain something other than whitespace. For
        /// example, Address "host" with Port " " returns false at the port check.
        /// </summary>
        private bool UpdateVerifyButtonState()
        {
            if (string.IsNullOrWhiteSpace(Address))
            {
                return false;
            }
            else if (string.IsNullOrWhiteSpace(Port))
            {
                return false;
            }
            else if (string.IsNullOrWhiteSpace(UserName))
            {
                return false;
            }
            else if (string.IsNullOrWhiteSpace(Password))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set from the ticket during initialization and refreshed from the policies by
        /// GetPasswordToken before each ticket write; it is not part of the saved state.
        /// </summary>
        public string PasswordToken { get; set; }

        /// <summary>
        /// Passed to KNetManager.Initialize when connecting; it is not read from or written to the
        /// ticket or the saved state.
        /// </summary>
        public bool IsWindowsAuth
        {
            get
            {
                return this._IsWindowsAuth;
            }
            set
            {
                SetProperty<bool>(ref _IsWindowsAuth, value, "IsWindowsAuth");
            }
        }
        #endregion

        #region Policy Conflicts

        public bool PolicyConflictNotificationIsAvailable
        {
            get
            {
                return _policyConflictNotificationIsAvailable;
            }
        }

        public FListElement<DisplayNotifyOnPolicyConflictValue> DisplayNotifyOnPolicyConflict
        {
            get
            {
                return this._DisplayNotifyOnPolicyConflict;
            }

            // Passes the extra name SuppressNotifyOnPolicyConflictBool to HandleValue, alongside
            // the property and list names.
            set
            {
                this.HandleValue<DisplayNotifyOnPolicyConflictValue, FVMValue>(ref this._DisplayNotifyOnPolicyConflict, ref this._DisplayNotifyOnPolicyConflictList, "DisplayNotifyOnPolicyConflict", "DisplayNotifyOnPolicyConflictList", FVMValue.DisplayNotifyOnPolicyConflict, value, "SuppressNotifyOnPolicyConflictBool");
            }
        }
        private FListElement<DisplayNotifyOnPolicyConflictValue> _DisplayNotifyOnPolicyConflict = null;
        private List<FListElement<DisplayNotifyOnPolicyConflictValue>> _DisplayNotifyOnPolicyConflictList = null;
        public List<FListElement<DisplayNotifyOnPolicyConflictValue>> DisplayNotifyOnPolicyConflictList
        {
            get
            {
                return this._DisplayNotifyOnPolicyConflictList;
            }
            protected set
            {
                this.HandleList<DisplayNotifyOnPolicyConflictValue, FVMValue>(ref this._DisplayNotifyOnPolicyConflict, ref this._DisplayNotifyOnPolicyConflictList, "DisplayNotifyOnPolicyConflict", "DisplayNotifyOnPolicyConflictList", FVMValue.DisplayNotifyOnPolicyConflict, value);
            }
        }

        protected bool _SuppressNotifyOnPolicyConflictBool;
        /// <summary>
        /// Inverse view of DisplayNotifyOnPolicyConflict: Off, or no element at all, reads as true,
        /// and On reads as false. The setter only selects the matching element and raises nothing
        /// itself; it relies on the extra name that the DisplayNotifyOnPolicyConflict setter passes
        /// to HandleValue.
        /// </summary>
        public bool SuppressNotifyOnPolicyConflictBool
        {
            get
            {
                if (DisplayNotifyOnPolicyConflict != null)
                {
                    if (DisplayNotifyOnPolicyConflict.enumType == DisplayNotifyOnPolicyConflictValue.Off)
                    {
                        _SuppressNotifyOnPolicyConflictBool = true;
                    }
                    else
                    {
                        _SuppressNotifyOnPolicyConflictBool = false;
                    }
                }
                else
                {
                    _SuppressNotifyOnPolicyConflictBool = true;
                }
                return _SuppressNotifyOnPolicyConflictBool;
            }
            set
            {
                if (_SuppressNotifyOnPolicyConflictBool == value)
                {
                    return;
                }

                if (value)
                {
                    DisplayNotifyOnPolicyConflict = DisplayNotifyOnPolicyConflictList.Find(x => x.enumType == DisplayNotifyOnPolicyConflictValue.Off);
                }
                else
                {
                    DisplayNotifyOnPolicyConflict = DisplayNotifyOnPolicyConflictList.Find(x => x.enumType == DisplayNotifyOnPolicyConflictValue.On);
                }

                
            }
        }



        public FListElement<SuppressPolicyConflictActionValue> SuppressedNotifyAction
        {
            get
            {
                return this._SuppressedNotifyAction;
            }

            set
            {
                this.HandleValue<SuppressPolicyConflictActionValue, FVMValue>(ref this._SuppressedNotifyAction, ref this._SuppressedNotifyActionList, "SuppressedNotifyAction", "SuppressedNotifyActionList", FVMValue.SuppressedNotifyAction, value, "SuppressedNotifyActionProp");
            }
        }
        private FListElement<SuppressPolicyConflictActionValue> _SuppressedNotifyAction = null;
        protected SuppressPolicyConflictActionValue _SuppressNotifyActionDefault;
        private List<FListElement<SuppressPolicyConflictActionValue>> _SuppressedNotifyActionList = null;
        public List<FListElement<SuppressPolicyConflictActionValue>> SuppressedNotifyActionList
        {
            get
            {
                return this._SuppressedNotifyActionList;
            }
            protected set
            {
                this.HandleList<SuppressPolicyConflictActionValue, FVMValue>(ref this._SuppressedNotifyAction, ref this._SuppressedNotifyActionList, "SuppressedNotifyActionList", "SuppressedNotifyActionList", FVMValue.SuppressedNotifyAction, value);
            }
        }


        /// <summary>
        /// Nullable wrapper over SuppressedNotifyAction for binding. A missing element reads as
        /// ContinuePrinting. A new value is applied only when it differs from the current one and
        /// the list holds a matching element, so a value absent from the list, or null, leaves the
        /// selection unchanged.
        /// </summary>
        public SuppressPolicyConflictActionValue? SuppressedNotifyActionProp
        {
            get
            {
                return this._SuppressedNotifyAction != null
                    ? (SuppressPolicyConflictActionValue?)this._SuppressedNotifyAction.enumType
                    : SuppressPolicyConflictActionValue.ContinuePrinting;
            }
            set
            {
                SuppressPolicyConflictActionValue? newValue = value;
                SuppressPolicyConflictActionValue? oldValue = this.SuppressedNotifyActionProp;
                if (newValue != oldValue && this._SuppressedNotifyActionList.Find(x => x.enumType == value) != null)
                {
                    this.SuppressedNotifyAction = (this._SuppressedNotifyActionList.Find(x => x.enumType == value));
                }
            }
        }

        #endregion


        /// <summary>
        /// Set only during initialization from HelperContainer.IsAdmin(); the change is raised only
        /// when the value differs.
        /// </summary>
        public bool IsAdminUser
        {
            get { return _IsAdminUser; }
            private set
            {
                if(value != this._IsAdminUser)
                {
                    this._IsAdminUser = value;
                    NotifyPropertyChange(IsAdminUserProperty);
                }
            }
        }

        private bool _IsAdminUser;
        protected const string IsAdminUserProperty = "IsAdminUser";



        /// <summary>
        /// Set during initialization to the NetManager or AQRate title resource, depending on
        /// IsOEM.
        /// </summary>
        public string NetManagerTitle
        {
            get { return _NetManagerTitle; }
            set
            {
                SetProperty<string>(ref _NetManagerTitle, value, NetManagerTitleProperty);
            }
        }

        private string _NetManagerTitle = null;
        protected const string NetManagerTitleProperty = "NetManagerTitle";

        /// <summary>
        /// Check whether "ECO Print" is "Restriction Mode".
        /// </summary>
        /// <remarks>
        /// return value : true, "ECO Print" is "Restriction Mode".
        /// return value : false, "ECO Print" is "Non-restriction mode".
        /// </remarks>
        public bool IsRestrictPrint
        {
            // Recomputed on every read from the loaded policies: only a DREcoPrintRestriction
            // entry equal to OnOffEnum.On gives true. It is read in ShowNetManagerSuccessMessage
            // after a successful load has set KNetManager.
            get
            {
                _isRestrictPrint = false;
                if (KNetManager.KNetPolicies != null && KNetManager.KNetPolicies.ContainsKey(Policies.DREcoPrintRestriction))
                {
                    var ecoPrint = (OnOffEnum)KNetManager.KNetPolicies[Policies.DREcoPrintRestriction];

                    if ((ecoPrint == OnOffEnum.On))
                    {
                        _isRestrictPrint = true;
                    }
                }
                return (bool)_isRestrictPrint;
            }
        }


        /// <summary>
        /// Public, and shows the print-restriction warning on its own, without the
        /// credential-success text.
        /// </summary>
        public void ShowNetManagerRestrictPrintMessage()
        {
            helperContainer.MessageBox.ShowAsync(Resources.PrintRestrictionWarning, Resources.Admin, MessageBoxButton.MB_OK);
        }

        /// <summary>
        /// True while the switch is off; the KNetManagerBool setter raises this property whenever
        /// the switch changes.
        /// </summary>
        public bool IsCustomizeTextBlockStyle
        {
            get
            {
                if (KNetManagerBool == false)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True while the feature is disabled; FeatureChangeNotificationReceiver raises it after
        /// JobAccounting or UserLogin changes.
        /// </summary>
        public bool IsCustomizeTitleTextBlockStyle
        {
            get
            {
                if (FVMIsEnabled == false)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Written and read only inside the IsRestrictPrint getter, which resets it to false on
        /// each read.
        /// </summary>
        private bool? _isRestrictPrint;

        #endregion
    }
}
