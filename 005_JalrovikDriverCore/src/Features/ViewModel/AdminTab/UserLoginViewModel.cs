/*
 * Lets a print job carry a user login: an on/off choice in the JobUserLogin feature of the print
 * ticket, plus a user name and password kept as base64 parameters beside it.
 * InitializeDataFromPrintTicketPrintCapabilities must run first. It fills the option list, the
 * current option and the decoded name and password, and registers IsTabChangeOK with the Admin
 * tab. The UI then edits through the properties, which mark the model modified. WriteToPrintTicket
 * encodes the values back, and SaveState and RestoreState carry the option, name and password
 * across view model state changes.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;

namespace Jalrovik.Driver.Core.Features.ViewModel.AdminTab
{
    /// <summary>
    /// Log in to the printer with a user name and password sent with the job (JobUserLogin)
    /// </summary>
    public class UserLoginViewModel : FeatureViewModelWithPTPCFeature
    {
        #region Enums
        /// <summary>
        /// Identifies this feature's value when handed to HandleValue and
        /// HandleRestoreStateFeatureType.
        /// </summary>
        public enum FVMValue
        {
            UserLogin
        }

        /// <summary>
        /// Option names of the login feature; WriteToPrintTicket writes enumType.ToString(), so a
        /// member's name is the option name looked up in the ticket, e.g. UseSpecificLogin.
        /// </summary>
        public enum UserLoginValue
        {
            Off,
            UseSpecificLogin
        }
        #endregion

        #region Constants
        /// <summary>
        /// Passed to the base constructor as this model's name.
        /// </summary>
        protected const string viewModelName = "UserLoginViewModel";
        /// <summary>
        /// Names raised in property change notifications and used as keys in the saved state; each
        /// matches a property below.
        /// </summary>
        protected const string UserLoginProperty = "UserLogin";
        protected const string UserLoginBoolProperty = "UserLoginBool";
        protected const string UserNameProperty = "UserName";
        protected const string PasswordProperty = "Password";
        #endregion

        #region Private Variables
        /// <summary>
        /// Current option; null until initialization finds the feature, and UserLoginBool reads
        /// false while it is null.
        /// </summary>
        protected FListElement<UserLoginValue> _UserLogin = null;
        /// <summary>
        /// Options the capabilities offer, filled by GetPTPCFeatureProperties; the UserLoginBool
        /// setter searches it.
        /// </summary>
        protected List<FListElement<UserLoginValue>> _UserLoginList = null;
        /// <summary>
        /// Plain text, decoded from the ticket's base64 at initialization; the setters store null
        /// as empty text.
        /// </summary>
        protected string _UserName = "";
        protected string _Password = "";

        /// <summary>
        /// One row per accepted feature name, its local name and namespace URI; the call that reads
        /// it also fills vmPTPCNameUsed and vmPTPCUriUsed.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[,]
        {
            { "JobUserLogin", UriString.kxPrivate }
        };
        protected string[,] vmPTPCUserNameName = new string[,]
        {
            { "JobUserLoginUserName", UriString.kxPrivate }
        };
        protected string[,] vmPTPCPasswordName = new string[,]
        {
            { "JobUserLoginPassword", UriString.kxPrivate }
        };
        /// <summary>
        /// Name, URI, capability definition and ticket entry of the user name parameter, filled by
        /// GetPTPCParameterInitString at initialization and reused by WriteToPrintTicket.
        /// </summary>
        protected string ptpcUserNameName;
        protected string ptpcUserNameUri;
        protected PSParameterDef paramUserNameFromCap;
        protected PSParameterInit paramUserNameFromTicket;
        /// <summary>
        /// The same four values for the password parameter.
        /// </summary>
        protected string ptpcPasswordName;
        protected string ptpcPasswordUri;
        protected PSParameterDef paramPasswordFromCap;
        protected PSParameterInit paramPasswordFromTicket;

        /// <summary>
        /// Static and passed unchanged to the base constructor, so every instance hands over the
        /// same arrays.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1;
        protected static FeatureType[] featureTypeSubscriptionPriority2;
        protected static FeatureType[] featureTypeSubscriptionPriority3;
        protected static FeatureType[] featureTypeSubscriptionPriority4;
        protected static FeatureType[] featureTypeSubscriptionPriority5;
        #endregion

        #region Constructors
        /// <summary>
        /// Only forwards to the base; the ticket is read later by
        /// InitializeDataFromPrintTicketPrintCapabilities.
        /// </summary>
        public UserLoginViewModel(FeatureType featureType,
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
            // Without the JobUserLogin feature the model reports STATUS_NOT_AVAILABLE and skips
            // the name, password and tab listener.
            if (GetPTPCFeatureProperties<UserLoginValue>(null, null, vmPTPCFeatureName,
                ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
                ref _UserLogin, out _UserLoginList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // user name and password are base64 text in the print ticket
            int minLength = 0;
            int maxLength = 0;
            string encodedValue = null;
            GetPTPCParameterInitString(null, vmPTPCUserNameName, ref ptpcUserNameName, ref ptpcUserNameUri,
                ref paramUserNameFromCap, ref paramUserNameFromTicket, ref encodedValue, ref minLength, ref maxLength);
            // A null value is given to the decoder as empty text.
            StringEncoding.ConvertBase64ToStringBytes(encodedValue ?? "", out _UserName);
            // Cleared again so that, if the password read leaves the ref untouched, the user
            // name's encoding is not decoded as the password.
            encodedValue = null;
            GetPTPCParameterInitString(null, vmPTPCPasswordName, ref ptpcPasswordName, ref ptpcPasswordUri,
                ref paramPasswordFromCap, ref paramPasswordFromTicket, ref encodedValue, ref minLength, ref maxLength);
            StringEncoding.ConvertBase64ToStringBytes(encodedValue ?? "", out _Password);

            // IsTabChangeOK is registered only after a successful read, so it runs for the Admin
            // tab only when the feature exists.
            helperContainer.TabChangeMgr.AddListenerToTab(TabEnum.Admin, IsTabChangeOK);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // With the login off only the option is written; the name and password parameters are
            // left as the ticket has them.
            if (!UserLoginBool)
            {
                // The Off option is looked up under the psk namespace, while the specific-login
                // option below is looked up under kxPrivate.
                return SetPTPCFeatureOption(UriString.psk, UserLogin.enumType.ToString(), featureFromCap, featureFromTicket);
            }
            // Its status is not checked; the method's result is the password write's.
            SetPTPCFeatureOption(UriString.kxPrivate, UserLogin.enumType.ToString(), featureFromCap, featureFromTicket);

            string encodedValue;
            // The user name is trimmed before encoding, so " user1 " is sent as "user1"; the
            // password below is encoded untrimmed.
            StringEncoding.ConvertStringBytesToBase64(_UserName.Trim(), out encodedValue);
            SetPTPCParameterString(ptpcUserNameName, ptpcUserNameUri, paramUserNameFromTicket, encodedValue);
            StringEncoding.ConvertStringBytesToBase64(_Password, out encodedValue);
            return SetPTPCParameterString(ptpcPasswordName, ptpcPasswordUri, paramPasswordFromTicket, encodedValue);
        }

        /// <summary>
        /// The admin tab is left only with a user name the printer takes
        /// </summary>
        public bool IsTabChangeOK(out string messageResourceName, out string titleResourceName)
        {
            // Both outputs stay null whenever the change is allowed.
            messageResourceName = null;
            titleResourceName = null;
            // With the login off the user name is not checked, so an empty or invalid name does
            // not block leaving the tab.
            if (!UserLoginBool)
            {
                return true;
            }

            // Each rejected case picks a message resource name; any result other than Valid and
            // the two character errors falls to the generic ID message.
            switch (LoginStringCheckUtility.CheckLoginString(_UserName, GlobalSettings.MaxUserNameLength))
            {
                case LoginStringCheckUtility.LoginStringCheckResult.Valid:
                    return true;
                case LoginStringCheckUtility.LoginStringCheckResult.UPNInvalidCharacterExists:
                    messageResourceName = "UserLoginInvalidUPN";
                    break;
                case LoginStringCheckUtility.LoginStringCheckResult.NonUPNInvalidCharacterExists:
                    messageResourceName = "UserLoginInvalidNonUPN";
                    break;
                default:
                    messageResourceName = "UserLoginInvalidID";
                    break;
            }
            // Title and message are resource names, not display text.
            titleResourceName = "Admin";
            return false;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// A two-state view of _UserLogin with no state of its own: true for any option except Off.
        /// </summary>
        public bool UserLoginBool
        {
            get
            {
                return (_UserLogin != null) && (_UserLogin.enumType != UserLoginValue.Off);
            }
            set
            {
                // true looks up UseSpecificLogin and false looks up Off among the options the
                // capabilities listed, then goes through the UserLogin setter.
                UserLogin = _UserLoginList.Find(x => x.enumType == (value ? UserLoginValue.UseSpecificLogin : UserLoginValue.Off));
            }
        }

        public FListElement<UserLoginValue> UserLogin
        {
            get
            {
                return _UserLogin;
            }
            set
            {
                // HandleValue also gets the list and the UserLoginBool property name, since
                // UserLoginBool is derived from this value.
                HandleValue(ref _UserLogin, ref _UserLoginList, UserLoginProperty, null, FVMValue.UserLogin, value, UserLoginBoolProperty);
            }
        }

        public List<FListElement<UserLoginValue>> UserLoginList
        {
            get
            {
                return _UserLoginList;
            }
        }

        public string UserName
        {
            get
            {
                return _UserName;
            }
            set
            {
                // Set on every assignment, whatever the value.
                IsModified = true;
                // null is stored as empty text, so Trim in WriteToPrintTicket and the login check
                // get a string.
                SetProperty(ref _UserName, value ?? "", UserNameProperty);
            }
        }

        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                IsModified = true;
                // Same as UserName: marks the model modified and stores null as empty text.
                SetProperty(ref _Password, value ?? "", PasswordProperty);
            }
        }
        #endregion

        #region ViewModelState Save/Restore
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Name and password are saved as plain text, not base64.
            HandleSaveStateFeatureType(_UserLogin, _UserLoginList, UserLoginProperty, propertyStorage);
            HandleSaveProperty(_UserName, UserNameProperty, propertyStorage);
            HandleSaveProperty(_Password, PasswordProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // The option is restored with UserLoginBoolProperty passed too, as in the UserLogin
            // setter.
            HandleRestoreStateFeatureType(ref _UserLogin, _UserLoginList, UserLoginProperty, FVMValue.UserLogin, type, propertyStorage, UserLoginBoolProperty);
            HandleRestoreProperty(ref _UserName, UserNameProperty, propertyStorage);
            HandleRestoreProperty(ref _Password, PasswordProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
