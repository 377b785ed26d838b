/*
 * Translates the job user login setting between a variable-length UPDData record and Print Ticket
 * entries. The ticket side is an Off/UseSpecificLogin feature whose second option references a
 * user name parameter and a password string parameter. The feature is added only when
 * IsSupportUserLogin is true. The record starts with a word for the option, followed by words for
 * the two strings. The base helpers ReadStringParameters and WriteStringParameters handle that
 * string storage.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates User Login Print Ticket generation and conversion functionality.
    /// User name and password are base64 text in the Print Ticket.
    /// </summary>
    internal class UserLoginFeature : BaseModelFeature
    {
        private const string Feature = "JobUserLogin";
        private const string UseSpecificLogin = "UseSpecificLogin";
        private const string LoginUserName = "LoginUserName";
        private const string LoginPassword = "LoginPassword";
        private const string JobUserLoginUserName = "JobUserLoginUserName";
        private const string JobUserLoginPassword = "JobUserLoginPassword";

        /// <summary>
        /// Reading and writing pass this same array to the string helpers, so its order, user name
        /// before password, applies in both directions.
        /// </summary>
        private static readonly string[] Parameters = { JobUserLoginUserName, JobUserLoginPassword };

        /// <summary>
        /// Any name not listed throws NotSupportedException; only Off is Public.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case UseSpecificLogin:
                case LoginUserName:
                case LoginPassword:
                case JobUserLoginUserName:
                case JobUserLoginPassword:
                    return KxPTPCNamespace.Private;
                case Common.Off:
                    return KxPTPCNamespace.Public;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The value is stored in word 0 of the record and the name becomes the option name.
        /// </summary>
        private enum enumUserLogin : ushort
        {
            Off = 0,
            UseSpecificLogin = 1,
        }

        // [0] option, [1] offset of the user name, [2] offset of the password
        private int MinFeatureDataSize = 3;

        public UserLoginFeature(IPrinterPropertyBag dpb)
            : base(dpb)
        {
        }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            if (IsSupportUserLogin)
            {
                KxPCFeature feature = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(feature);

                feature.Options.Add(new KxPCOption(enumUserLogin.Off.ToString(), KxPTPCConstraint.None, GetNS));
                KxPCOption option = new KxPCOption(enumUserLogin.UseSpecificLogin.ToString(), KxPTPCConstraint.None, GetNS);
                feature.Options.Add(option);
                option.ScoredProperties.Add(new KxPTPCScoredProperty(LoginUserName, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobUserLoginUserName), ScoredPropertyValue = JobUserLoginUserName });
                option.ScoredProperties.Add(new KxPTPCScoredProperty(LoginPassword, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobUserLoginPassword), ScoredPropertyValue = JobUserLoginPassword });

                // Both strings default to empty and allow 0 to 1024 characters. WriteParameterDef
                // parses these limits with int.Parse.
                printCap.Parameters.Add(new KxPCParameterDef(JobUserLoginUserName, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "", MinValue = "0", MaxValue = "1024", Unit = "characters" });
                printCap.Parameters.Add(new KxPCParameterDef(JobUserLoginPassword, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "", MinValue = "0", MaxValue = "1024", Unit = "characters" });
            }
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.UserLogin);
                var values = new Dictionary<string, string>();

                // ReadStringParameters reads from word 1 onward. If it returns false, any values
                // it already put into the dictionary are discarded, because the fallback below
                // replaces the dictionary.
                if (data != null && data.Length >= MinFeatureDataSize && ReadStringParameters(data, 1, Parameters, values))
                {
                    // Only the low byte of word 0 is taken as the option.
                    values.Add(Feature, ((enumUserLogin)(data[0] & 0xFF)).ToString());
                }
                else
                {
                    // The defaults are Off with an empty user name and an empty password.
                    values = new Dictionary<string, string> { { Feature, enumUserLogin.Off.ToString() }, { JobUserLoginUserName, "" }, { JobUserLoginPassword, "" } };
                }

                AddToPrintTicket(printCap, pt, values);
            }
        }

        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                Dictionary<string, string> values = GetPrintTicketValues(printCap, pt);
                if (values.Count > 0)
                {
                    // Word 0 holds the option. WriteStringParameters takes this head and the
                    // ticket values and returns the full record that gets stored.
                    ushort[] head = new ushort[1];
                    if (values.ContainsKey(Feature))
                    {
                        // Enum.Parse throws ArgumentException for names outside enumUserLogin; the
                        // value is ORed in without a mask.
                        head[0] |= (ushort)Enum.Parse(typeof(enumUserLogin), values[Feature]);
                    }

                    updData.WriteData(UPDData.FeaturesEnum.UserLogin, WriteStringParameters(head, Parameters, values));
                }
            }
        }
    }
}
