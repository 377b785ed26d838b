/*
 * Checks a login string against length and @-format rules and turns each outcome into a user
 * message. The constructor trims the login. CheckLoginString then tests, in order, emptiness,
 * total length, @ placement and the length of the part before the first @, and returns the first
 * failure found. The format and user-ID checks read the thread-static
 * GlobalSettings.UserNameAcceptsNonUPNOnly and IsExtendedUserLogin. Results therefore depend on
 * those being set on the calling thread, the first one by reading
 * GlobalSettings.MaxUserNameLength.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Helpers
{
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "XML support")]
    public class LoginStringCheckUtility
    {
        public enum LoginStringCheckResult
        {
            Valid = 0,
            ExceedMaxLengthUPN,
            ExceedMaxLengthNonUPN,
            ExceedMaxLengthLegacy,
            UPNInvalidCharacterExists,
            NonUPNInvalidCharacterExists,
        }
        public enum LoginStringCheckType
        {
            Legacy_16 = 0,
            Device_64,
            Device_Others,
        }
        private string login;
        private int maxLength;
        private LoginStringCheckType checkType;

        public LoginStringCheckUtility(string login, int maxLength, LoginStringCheckType checkType = LoginStringCheckType.Device_Others)
        {
            // Trimming runs before every check, so surrounding spaces never count toward length. A
            // null login throws here.
            this.login = login.Trim();
            this.maxLength = maxLength;
            this.checkType = checkType;
        }

        public static LoginStringCheckResult CheckLoginString(string login, int maxLength, LoginStringCheckType checkType = LoginStringCheckType.Device_Others)
        {
            LoginStringCheckUtility loginStringCheckUtility = new LoginStringCheckUtility(login, maxLength, checkType);
            return loginStringCheckUtility.CheckLoginString();
        }
        /// <summary>
        /// Returns an empty string for Valid and for any value without a case.
        /// </summary>
        public static string GetMessageString(LoginStringCheckResult result, int maxLength)
        {
            string messageString = string.Empty;

            switch (result)
            {
                case LoginStringCheckResult.ExceedMaxLengthUPN:
                    messageString = string.Format(Resources.UserLoginInvalidID, maxLength);
                    break;
                case LoginStringCheckResult.ExceedMaxLengthNonUPN:
                    // This message always shows 64, whatever maxLength was passed.
                    messageString = string.Format(Resources.UserLoginInvalidID, 64);
                    break;
                // 16-byte device is not supported in current driver... but still preserve the logic for them
                case LoginStringCheckResult.ExceedMaxLengthLegacy:
                    messageString = "Legacy device not supported!";
                    break;
                case LoginStringCheckResult.UPNInvalidCharacterExists:
                    messageString = Resources.UserLoginInvalidUPN;
                    break;
                case LoginStringCheckResult.NonUPNInvalidCharacterExists:
                    messageString = Resources.UserLoginInvalidNonUPN;
                    break;
                default: // valid
                    break;
            }

            return messageString;
        }

        public LoginStringCheckResult CheckLoginString()
        {
            // An empty or whitespace-only login is reported as ExceedMaxLengthUPN, so it shows the
            // UPN length message.
            if (checkIfEmpty())
                return LoginStringCheckResult.ExceedMaxLengthUPN;

            LoginStringCheckResult result;

            if (checkIfExceedMaxLength(out result))
                return result;

            if (checkIfInvalidFormat(out result))
                return result;

            if (checkIfUserIDLengthIsInvalid(out result))
                return result;

            return LoginStringCheckResult.Valid;
        }

        private bool checkIfEmpty()
        {
            return string.IsNullOrWhiteSpace(login);
        }

        private bool checkIfInvalidFormat(out LoginStringCheckResult result)
        {
            // Defaults to the UPN error so that each early return true below reports it.
            result = LoginStringCheckResult.UPNInvalidCharacterExists;
            if (login.Contains("@"))
            {
                // When only non-UPN names are accepted, any @ at all is rejected.
                if (GlobalSettings.UserNameAcceptsNonUPNOnly)
                {
                    result = LoginStringCheckResult.NonUPNInvalidCharacterExists;
                    return true;
                }

                if (login.StartsWith("@") || login.EndsWith("@")) return true;
                if (login.IndexOf("@") != login.LastIndexOf("@")) return true; //Too many @ sign
                if (login.EndsWith(".")) return true;
            }

            return false;
        }

        private bool checkIfUserIDLengthIsInvalid(out LoginStringCheckResult result)
        {
            result = LoginStringCheckResult.Valid;
            string[] userLogin_splitted = login.Split(new[] { "@" }, StringSplitOptions.None);
            string userID = userLogin_splitted[0];

            if (GlobalSettings.IsExtendedUserLogin)
            {
                if (userID.Length > 64)
                {
                    result = LoginStringCheckResult.ExceedMaxLengthNonUPN;
                    return true;
                }
            }
            else
            {
                if (userID.Length > 16)
                {
                    result = LoginStringCheckResult.ExceedMaxLengthLegacy;
                    return true;
                }
            }

            return false;
        }

        private bool checkIfExceedMaxLength(out LoginStringCheckResult result)
        {
            result = LoginStringCheckResult.Valid;

            if (login.Length > maxLength)
            {
                // Only a limit of exactly 64 gives the UPN result. For example, maxLength 32 with
                // a 40-character login yields ExceedMaxLengthNonUPN, whose message shows 64.
                result = maxLength == 64 ? LoginStringCheckResult.ExceedMaxLengthUPN : LoginStringCheckResult.ExceedMaxLengthNonUPN;
                return true;
            }

            return false;
        }
    }
}
