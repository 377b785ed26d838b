/*
 * Backs the Admin tab's job e-mail notification setting: an on/off switch, a notification mode and
 * the address to notify. Initialization reads the offered modes and the current option from the
 * print capabilities and ticket, and decodes the Base64 address parameter. The queue property
 * bag's NotifyPrintCompleted flag and EmailAddress value then override both. WriteToPrintTicket
 * sends the mode back, plus a trimmed, Base64-encoded address only for UseSpecificEmailAddress.
 * Nonzero results from IsValidEmailAddress block leaving the Admin tab through IsTabChangeOK.
 * Saved state, reset and the revert command cover only the address.
 */
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Helpers.Events;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.TabReset;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace Jalrovik.Driver.Core.Features.ViewModel.AdminTab
{
    public class EmailNotificationViewModel : FeatureViewModelWithPTPCFeature, ITabResetFeature
    {
        /// <summary>
        /// Identifiers sent with change notifications; 'new' hides an inherited member of the same
        /// name.
        /// </summary>
        public new enum FVMValue
        {
            EmailNotificationBool,
            EmailNotification,
            EmailNotificationAddress,
        }

        /// <summary>
        /// Only Off maps to the psk namespace in GetUri, and only UseSpecificEmailAddress makes
        /// WriteToPrintTicket write an address parameter.
        /// </summary>
        public enum EmailNotificationValue
        {
            Off,
            UseSpecificEmailAddress,
            PromptOnly,
            PromptAndValidate,
            VerifyEmailAddress,
        }

        /// <summary>
        /// Alphanumeric range whose character string is exposed through
        /// ValidEmailNotificationCharacters; address validation in this class goes through
        /// IsValidEmailAddress instead.
        /// </summary>
        protected ValidCharacterRange validCharacterRange;
        protected string validCharacterRangeString;

        private IFeatureLogic _featureLogic = new FeatureLogic();

        /// <summary>
        /// Each row is a feature name and its namespace URI, handed to GetPTPCFeatureProperties to
        /// locate the notification feature.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[,]
        {
            { "JobEmailNotification", UriString.kxPrivate},
        };

        /// <summary>
        /// Same layout for the address parameter; WriteToPrintTicket falls back to row 0 when no
        /// name or URI was found during initialization.
        /// </summary>
        protected string[,] vmPTPCEmailNotificationAddressName = new string[,]
        {
            { "JobEmailNotificationAddress", UriString.kxPrivate},
        };

        protected const string viewModelName = "EmailNotificationViewModel";

        protected static FeatureType[] featureTypeSubscriptionPriority1;

        protected static FeatureType[] featureTypeSubscriptionPriority2;

        protected static FeatureType[] featureTypeSubscriptionPriority3;

        protected static FeatureType[] featureTypeSubscriptionPriority4;

        protected static FeatureType[] featureTypeSubscriptionPriority5;

        /// <summary>
        /// Name, URI and capability/ticket entries of the address parameter, filled by reference
        /// during initialization and reused by WriteToPrintTicket.
        /// </summary>
        protected string ptpcEmailNotificationAddressName;
        protected string ptpcEmailNotificationAddressUri;
        protected PSParameterDef paramEmailNotificationAddressFromCap;
        protected PSParameterInit paramEmailNotificationAddressFromTicket;

        /// <summary>
        /// Only sets up the character range; the revert command is assigned solely in the full
        /// constructor, so it is null for instances built this way.
        /// </summary>
        public EmailNotificationViewModel()
        {
            validCharacterRange = ValidCharacterRange.AlphaNumericInstance;
            validCharacterRangeString = validCharacterRange.GetValidCharacterString();
        }

        public EmailNotificationViewModel(FeatureType featureType, ConstraintManager constraintManager,
            ViewModelContainer viewModelContainer, HelperContainer helperContainer) :
            base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
                featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2,
                featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4,
                featureTypeSubscriptionPriority5)
        {
            validCharacterRange = ValidCharacterRange.AlphaNumericInstance;
            validCharacterRangeString = validCharacterRange.GetValidCharacterString();

            // The command can always execute; CanRevert separately tells whether reverting would
            // change anything.
            _RevertEmailAddressCommand = new Command(
                x => { RevertEmailAddress(); },
                y => true);
        }

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Fills the current option and the list of offered modes; on failure, no address,
            // queue or listener work is done.
            if (GetPTPCFeatureProperties<EmailNotificationValue>(null, null,
                vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed,
                ref featureFromCap, ref featureFromTicket,
                ref _EmailNotification, out _EmailNotificationList)
                != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            string encodedValue = null;
            // Reads the parameter's encoded string, its min/max lengths and its default, all by
            // reference; the returned status is not checked, so encodedValue may still be null.
            GetPTPCParameterInitString(
                null, vmPTPCEmailNotificationAddressName,
                ref ptpcEmailNotificationAddressName, ref ptpcEmailNotificationAddressUri,
                ref paramEmailNotificationAddressFromCap, ref paramEmailNotificationAddressFromTicket,
                ref encodedValue,
                ref _EmailNotificationAddressMinLength, ref _EmailNotificationAddressMaxLength,
                ref _EmailNotificationAddressDefault);

            // The ticket holds the address Base64-encoded, the same encoding WriteToPrintTicket
            // applies.
            StringEncoding.ConvertBase64ToStringBytes(encodedValue, out _EmailNotificationAddress);

            bool notifyPrintCompleted = false;
            string notifyPrintCompletedId = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.NotifyPrintCompleted);
            // If the helper container or property bag is missing, the flag stays false and
            // notification is treated as off.
            helperContainer?.QueuePropertyBag?.GetBool(notifyPrintCompletedId, out notifyPrintCompleted);
            if (notifyPrintCompleted)
            {
                // Writes the field directly, skipping the EmailNotification setter's checks. If
                // the picked entry is Off, setting EmailNotificationBool next asks for
                // UseSpecificEmailAddress; if it is another enabled mode such as PromptOnly, the
                // getter already reads true and nothing changes.
                _EmailNotification = EmailNotificationList.FirstOrDefault(x => x.enumType != EmailNotificationValue.UseSpecificEmailAddress);
                EmailNotificationBool = true;
            }
            else
            {
                // If the picked entry is an enabled mode, setting false next asks for Off; a null
                // pick (empty list, or only Off offered) already reads false, so the setter does
                // nothing.
                _EmailNotification = EmailNotificationList.FirstOrDefault(x => x.enumType != EmailNotificationValue.Off);
                EmailNotificationBool = false;
            }

            string strEmail = "";
            string strEmailId = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.EmailAddress);
            helperContainer?.QueuePropertyBag?.GetString(strEmailId, out strEmail);
            // Kept as the reference address for CanRevert and the revert command.
            QPBEmailAddress = strEmail;

            // Uses the queue address when the ticket had none, or when notification is on and the
            // decoded address fails validation (any result above zero). Going through the property
            // marks the feature modified, and a queue address rejected with result 2 leaves the
            // old value.
            if ((EmailNotificationAddress == null)
                || (EmailNotificationBool && _featureLogic.IsValidEmailAddress(_EmailNotificationAddress) > 0))
            {
                EmailNotificationAddress = QPBEmailAddress;
            }

            // Returning here comes before listener registration, so IsTabChangeOK, which
            // dereferences _EmailNotification unchecked, is only registered when a non-null mode
            // other than Off was selected.
            if ((_EmailNotification == null) || (_EmailNotification.enumType == EmailNotificationValue.Off))
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            helperContainer.TabChangeMgr.AddListenerToTab(
                TabEnum.Admin,
                new IsTabChangeOKDelegate(IsTabChangeOK));

            // CanRevert depends on both addresses, which were just assigned.
            NotifyPropertyChange(CanRevertProperty);

            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus FinalInitialization()
        {
            return base.FinalInitialization();
        }

        #region Notifiers & Notification Receivers
        /// <summary>
        /// Change notifications from other features are ignored.
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(
            FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            return ErrStatus.STATUS_OK;
        }

        #endregion

        #region PTPC<->VM

        public override ErrStatus WriteToPrintTicket()
        {
            // The enum name is used as the option name, and GetUri picks the namespace.
            SetPTPCFeatureOption(
                GetUri(EmailNotification.enumType), EmailNotification.enumType.ToString(),
                featureFromCap, featureFromTicket);

            if ((_EmailNotification != null)
                && (_EmailNotification.enumType == EmailNotificationValue.UseSpecificEmailAddress))
            {
                // Defaults come from row 0 of vmPTPCEmailNotificationAddressName.
                if ((ptpcEmailNotificationAddressName == null) || (ptpcEmailNotificationAddressUri == null))
                {
                    // use default name/uri for feature property
                    ptpcEmailNotificationAddressName = vmPTPCEmailNotificationAddressName[0, 0];
                    ptpcEmailNotificationAddressUri = vmPTPCEmailNotificationAddressName[0, 1];
                }

                // Base 64 encode possibly alphanumeric string value
                string encodedValue = null;
                // Leading and trailing whitespace is dropped before encoding, so the ticket never
                // stores it even when the property holds it.
                string trimmedValue = _EmailNotificationAddress.Trim();
                StringEncoding.ConvertStringBytesToBase64(trimmedValue, out encodedValue);

                SetPTPCParameterString(
                    ptpcEmailNotificationAddressName, ptpcEmailNotificationAddressUri,
                    paramEmailNotificationAddressFromTicket, encodedValue);
            }
            else
            {
                // clear emailaddress parameter from print ticket
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(paramEmailNotificationAddressFromTicket);
                // A later switch back to a specific address then passes no existing ticket entry
                // to SetPTPCParameterString.
                paramEmailNotificationAddressFromTicket = null;
            }

            return ErrStatus.STATUS_OK;
        }

        public bool IsTabChangeOK(out string messageResourceName, out string titleResourceName)
        {
            bool tabChangeOk = true;

            messageResourceName = null;
            titleResourceName = null;

            // Only the specific-address mode is validated; every other mode, Off included, allows
            // the change. The out values are resource names and stay null when the change is
            // allowed.
            if (_EmailNotification.enumType == EmailNotificationValue.UseSpecificEmailAddress)
            {
                // check email input validation
                int invalidInput = 0;
                // Any positive result blocks the change: 1, 2 and 3 pick dedicated messages, and
                // any other positive code, for example 4, gives EnterValidFormatMsg.
                if ((invalidInput = _featureLogic.IsValidEmailAddress(EmailNotificationAddress)) > 0)        //verify email input is valid
                {
                    tabChangeOk = false;
                    titleResourceName = "JobEmailNotificationTitle";

                    // empty email address not allowed
                    if (invalidInput == 1)
                    {
                        messageResourceName = "EnterEmailAdMsg";
                    }
                    // space is not allowed for email address
                    else if (invalidInput == 2)
                    {
                        messageResourceName = "EmailAddressNoSpace";
                    }
                    // non-ASCII email address is not allowed
                    else if (invalidInput == 3)
                    {
                        messageResourceName = "EmailAddressASCII";
                    }
                    //email address doesn't meet requirements(ex.multiple "@")
                    else
                    {
                        messageResourceName = "EnterValidFormatMsg";
                    }
                }
            }

            return tabChangeOk;
        }
        #endregion

        #region Event Management
        public event EventHandler<InvalidInputEventArgs> InvalidInputEvent;
        /// <summary>
        /// Raises only when a handler is attached, and always reports success.
        /// </summary>
        protected ErrStatus RaiseInvalidInputEvent(string invalidInputType)
        {
            if (InvalidInputEvent != null)
            {
                InvalidInputEvent(this, new InvalidInputEventArgs(invalidInputType));
            }

            return ErrStatus.STATUS_OK;
        }

        public event EventHandler<string> ValidInputEvent;
        public void RaiseValidInputEvent(string e)
        {
            if (ValidInputEvent != null)
            {
                ValidInputEvent(this, e);
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Off is the standard psk keyword; every other mode is a private option.
        /// </summary>
        protected string GetUri(EmailNotificationValue value)
        {
            string uri = "";

            switch (value)
            {
                case EmailNotificationValue.Off:
                    uri = UriString.psk;
                    break;
                default:
                    uri = UriString.kxPrivate;
                    break;
            }

            return uri;
        }
        #endregion

        #region Properties
        protected const string EmailNotificationBoolProperty = nameof(EmailNotificationBool);
        public bool EmailNotificationBool
        {
            // False when no mode is selected or the mode is Off; every other mode, not only
            // UseSpecificEmailAddress, reads true.
            get { return (_EmailNotification == null) ? false : (_EmailNotification.enumType == EmailNotificationValue.Off) ? false : true; }
            set
            {
                // Switching on always chooses UseSpecificEmailAddress, and switching off chooses
                // Off. If that entry is not offered, FirstOrDefault yields null, which the
                // EmailNotification setter ignores, so nothing changes.
                if (value != EmailNotificationBool)
                {
                    if (EmailNotificationList != null)
                    {
                        if (value == true)
                        {
                            EmailNotification = EmailNotificationList.FirstOrDefault(x => x.enumType == EmailNotificationValue.UseSpecificEmailAddress);
                        }
                        else
                        {
                            EmailNotification = EmailNotificationList.FirstOrDefault(x => x.enumType == EmailNotificationValue.Off);
                        }
                    }
                }
            }
        }

        protected EmailNotificationValue _EmailNotificationDefault = EmailNotificationValue.Off;
        protected FListElement<EmailNotificationValue> _EmailNotification = null;
        protected const string EmailNotificationProperty = nameof(EmailNotification);
        public FListElement<EmailNotificationValue> EmailNotification
        {
            get
            {
                return _EmailNotification;
            }
            set
            {
                // Ignores null, unchanged values and elements outside the offered list, so a mode
                // the capabilities did not report cannot be selected.
                if ((value != null)
                    && (value != _EmailNotification)
                    && (_EmailNotificationList != null)
                    && _EmailNotificationList.Contains(value))
                {
                    // The lambdas read the state when invoked, not when the dictionary is built;
                    // both property names are passed because a mode change can also flip the
                    // on/off value.
                    HandleValueChange(
                        ref _EmailNotification, value, _EmailNotificationList,
                        new Dictionary<FVMValue, Func<object>>
                        {
                        { FVMValue.EmailNotificationBool, () => EmailNotificationBool },
                        { FVMValue.EmailNotification, () => _EmailNotification?.enumType },
                        },
                        EmailNotificationBoolProperty,
                        EmailNotificationProperty);
                }
            }
        }

        private List<FListElement<EmailNotificationValue>> _EmailNotificationList;
        protected const string EmailNotificationListProperty = nameof(EmailNotificationList);
        public List<FListElement<EmailNotificationValue>> EmailNotificationList
        {
            get { return _EmailNotificationList; }
        }

        private string _EmailNotificationAddress = null;
        private string _EmailNotificationAddressDefault = null;
        protected const string EmailNotificationAddressProperty = nameof(EmailNotificationAddress);
        public string EmailNotificationAddress
        {
            get { return _EmailNotificationAddress; }
            set
            {
                if (value != _EmailNotificationAddress)
                {
                    string oldValue = _EmailNotificationAddress;
                    // Set before validation, so even a refused value counts as a modification.
                    IsModified = true;

                    if (_featureLogic.IsValidEmailAddress(value) == 2)
                    {
                        value = oldValue;
                    }

                    _EmailNotificationAddress = value;
                    FeatureChangeNotificationSend(FeatureVMFeatureType,
                        FVMValue.EmailNotificationAddress, value, oldValue);
                    NotifyPropertyChange(EmailNotificationAddressProperty);
                    NotifyPropertyChange(CanRevertProperty);
                }
            }
        }

        private string _QPBEmailAddress;
        public string QPBEmailAddress
        {
            get
            {
                return _QPBEmailAddress;
            }
            set
            {
                _QPBEmailAddress = value;
            }
        }

        /// <summary>
        /// Filled by reference from the parameter definition during initialization.
        /// </summary>
        private int _EmailNotificationAddressMinLength;
        public int EmailNotificationAddressMinLength
        {
            get { return _EmailNotificationAddressMinLength; }
            private set { _EmailNotificationAddressMinLength = value; }
        }

        private int _EmailNotificationAddressMaxLength;
        public int EmailNotificationAddressMaxLength
        {
            get { return _EmailNotificationAddressMaxLength; }
            private set { _EmailNotificationAddressMaxLength = value; }
        }

        public string ValidEmailNotificationCharacters
        {
            get { return validCharacterRangeString; }
        }

        /// <summary>
        /// Only the address is persisted; the mode and on/off state are not saved here.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            HandleSaveProperty(_EmailNotificationAddress, EmailNotificationAddressProperty, propertyStorage);

            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(
            VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // Writes the field directly, so a restored address skips validation, IsModified and
            // change notifications. The default comes from the parameter during initialization.
            HandleRestoreProperty(
                ref _EmailNotificationAddress,
                _EmailNotificationAddressDefault,
                EmailNotificationAddressProperty, propertyStorage);

            return ErrStatus.STATUS_OK;
        }

        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            string value;
            if ((HandleGetDiffFromDefaultPropertyType(out value,
                EmailNotificationAddressProperty, baseStorage) == ErrStatus.STATUS_OK)
                &&
                    (String.Compare(EmailNotificationAddress, value, StringComparison.OrdinalIgnoreCase) != 0))
            {
                return true;
            }

            return false;
        }

        private Command _RevertEmailAddressCommand;
        public ICommand RevertEmailAddressCommand => _RevertEmailAddressCommand;

        protected void RevertEmailAddress()
        {
            // Does nothing while no address is set; otherwise the queue address goes through the
            // setter, which refuses it on result 2.
            if (_EmailNotificationAddress != null)
            {
                EmailNotificationAddress = QPBEmailAddress;
            }
        }

        protected const string CanRevertProperty = nameof(CanRevert);
        public bool CanRevert
        {
            get
            {
                // Compares ignoring case, like IsResetPossible; two nulls compare equal, so
                // nothing is revertible, while null against a non-null address counts as
                // revertible.
                if (String.Compare(EmailNotificationAddress, QPBEmailAddress, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsAdminUser
        {
            get { return (HelperContainer.IsAdmin() || GlobalSettings.DriverInfo.IsInboxDriver); }
        }
        #endregion
    }
}
