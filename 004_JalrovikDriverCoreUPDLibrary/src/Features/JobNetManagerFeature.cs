/*
 * Describes the NetManager print-policy feature to the Print Ticket layer and converts it both
 * ways between the Print Ticket and the packed ushort words that UPDData stores under
 * FeaturesEnum.NetManager. AddToPrintCapabities builds the feature tree: a NetManager feature
 * whose On option refers to five string parameters, plus two separate policy-conflict features.
 * Each conversion method first rebuilds that tree in a new KxPrintCapabilities, so the base-class
 * helpers know which names to read or write. The stored block is one header word of three 4-bit
 * fields, followed by the string parameters, which are read and written through the base helpers
 * from index 1.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates NetManager (print policy server) Print Ticket generation and conversion functionality.
    /// Server, port, user name, password and password token are base64 text in the Print Ticket.
    /// </summary>
    internal class JobNetManagerFeature : BaseFeature
    {
        private const string Feature = "JobNetManager";
        private const string DisplayNotifyFeature = "JobNetManagerDisplayNotifyOnPolicyConflict";
        private const string SuppressedActionFeature = "JobNetManagerSuppressedPolicyConflictAction";
        private const string Server = "Server";
        private const string Port = "Port";
        private const string UserName = "UserName";
        private const string Password = "Password";
        private const string PasswordToken = "PasswordToken";
        private const string JobNetManagerServer = "JobNetManagerServer";
        private const string JobNetManagerPort = "JobNetManagerPort";
        private const string JobNetManagerUserName = "JobNetManagerUserName";
        private const string JobNetManagerPassword = "JobNetManagerPassword";
        private const string JobNetManagerPasswordToken = "JobNetManagerPasswordToken";

        /// <summary>
        /// The two arrays are paired by index: ScoredProperties[i] on the On option points at
        /// Parameters[i], so both arrays must keep the same length and order.
        /// </summary>
        private static readonly string[] ScoredProperties = { Server, Port, UserName, Password, PasswordToken };
        private static readonly string[] Parameters = { JobNetManagerServer, JobNetManagerPort, JobNetManagerUserName, JobNetManagerPassword, JobNetManagerPasswordToken };

        /// <summary>
        /// Returns the namespace for each name used by this feature. Any name not listed throws
        /// NotSupportedException, so a new option, property or parameter must be added here before
        /// it is used.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Common.Off:
                case Common.On:
                    return KxPTPCNamespace.Public;
                case Feature:
                case DisplayNotifyFeature:
                case SuppressedActionFeature:
                case Server:
                case Port:
                case UserName:
                case Password:
                case PasswordToken:
                case JobNetManagerServer:
                case JobNetManagerPort:
                case JobNetManagerUserName:
                case JobNetManagerPassword:
                case JobNetManagerPasswordToken:
                // These literals must match the enumSuppressedAction member names, because the
                // options are created from their ToString() output.
                case "ContinuePrinting":
                case "CancelPrinting":
                    return KxPTPCNamespace.Private;
                default:
                    throw new NotSupportedException();
            }
        }

        private enum enumSuppressedAction : ushort
        {
            ContinuePrinting = 0,
            CancelPrinting = 1,
        }

        // [0] options, [1]-[5] offsets of the parameters
        private int MinFeatureDataSize = 6;

        public JobNetManagerFeature()
        {
        }

        /// <summary>
        /// Only the On option carries the scored properties that reference the five parameters.
        /// Each parameter is declared as a string of 0 to 1024 characters with an empty default.
        /// </summary>
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            KxPCFeature feature = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(feature);
            feature.Options.Add(new KxPCOption(enumOffOn.Off.ToString(), KxPTPCConstraint.None, GetNS));
            KxPCOption option = new KxPCOption(enumOffOn.On.ToString(), KxPTPCConstraint.None, GetNS);
            feature.Options.Add(option);

            for (int i = 0; i < Parameters.Length; i++)
            {
                option.ScoredProperties.Add(new KxPTPCScoredProperty(ScoredProperties[i], GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(Parameters[i]), ScoredPropertyValue = Parameters[i] });
                printCap.Parameters.Add(new KxPCParameterDef(Parameters[i], GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "", MinValue = "0", MaxValue = "1024", Unit = "characters" });
            }

            // The two policy-conflict features are siblings of NetManager, not its options, so
            // they are added whatever NetManager is set to.
            feature = new KxPCFeature(DisplayNotifyFeature, GetNS);
            printCap.Features.Add(feature);
            feature.Options.Add(new KxPCOption(enumOffOn.Off.ToString(), KxPTPCConstraint.None, GetNS));
            feature.Options.Add(new KxPCOption(enumOffOn.On.ToString(), KxPTPCConstraint.None, GetNS));

            feature = new KxPCFeature(SuppressedActionFeature, GetNS);
            printCap.Features.Add(feature);
            feature.Options.Add(new KxPCOption(enumSuppressedAction.ContinuePrinting.ToString(), KxPTPCConstraint.None, GetNS));
            feature.Options.Add(new KxPCOption(enumSuppressedAction.CancelPrinting.ToString(), KxPTPCConstraint.None, GetNS));
        }

        /// <summary>
        /// Clears this feature's entries from pt and writes them again from the stored block.
        /// Defaults are used when the block is missing, too short, or its string parameters cannot
        /// be read.
        /// </summary>
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.NetManager);
                var values = new Dictionary<string, string>();

                //[0]     0000 0000 0000 1111   NetManager Off/On
                //[0]     0000 0000 1111 0000   DisplayNotifyOnPolicyConflict Off/On
                //[0]     0000 1111 0000 0000   SuppressedPolicyConflictAction
                if (data != null && data.Length >= MinFeatureDataSize && ReadStringParameters(data, 1, Parameters, values))
                {
                    // Each header field is masked and shifted down before the cast. For example, a
                    // header of 0x0100 gives CancelPrinting (1) from bits 8-11 and 0 in both lower
                    // fields.
                    values.Add(Feature, ((enumOffOn)(data[0] & 0x000F)).ToString());
                    values.Add(DisplayNotifyFeature, ((enumOffOn)((data[0] & 0x00F0) >> 4)).ToString());
                    values.Add(SuppressedActionFeature, ((enumSuppressedAction)((data[0] & 0x0F00) >> 8)).ToString());
                }
                else
                {
                    // Clear drops whatever ReadStringParameters may already have put into values
                    // before it failed, so the Add calls below never meet duplicate keys.
                    values.Clear();
                    values.Add(Feature, enumOffOn.Off.ToString());
                    values.Add(DisplayNotifyFeature, enumOffOn.On.ToString());
                    values.Add(SuppressedActionFeature, enumSuppressedAction.ContinuePrinting.ToString());
                    foreach (string parameter in Parameters)
                    {
                        values.Add(parameter, "");
                    }
                }

                AddToPrintTicket(printCap, pt, values);
            }
        }

        /// <summary>
        /// Reads this feature's values from pt and packs them into the header word plus the string
        /// parameters. When pt yields none of them, nothing is written and the stored block stays
        /// as it was.
        /// </summary>
        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                Dictionary<string, string> values = GetPrintTicketValues(printCap, pt);
                if (values.Count > 0)
                {
                    // Fields whose key is absent stay 0, and Enum.Parse throws on a value that is
                    // not a member name. For example, CancelPrinting sets 1 << 8 = 0x0100 in the
                    // header.
                    ushort[] head = new ushort[1];
                    if (values.ContainsKey(Feature))
                    {
                        head[0] |= (ushort)((ushort)Enum.Parse(typeof(enumOffOn), values[Feature]) & 0x000F);
                    }
                    if (values.ContainsKey(DisplayNotifyFeature))
                    {
                        head[0] |= (ushort)(((ushort)Enum.Parse(typeof(enumOffOn), values[DisplayNotifyFeature]) << 4) & 0x00F0);
                    }
                    if (values.ContainsKey(SuppressedActionFeature))
                    {
                        head[0] |= (ushort)(((ushort)Enum.Parse(typeof(enumSuppressedAction), values[SuppressedActionFeature]) << 8) & 0x0F00);
                    }

                    // WriteStringParameters gets the one-word header and the same Parameters array
                    // that ReadStringParameters reads from index 1, so the block written here
                    // reads back through ConvertDataToPrintTicket.
                    updData.WriteData(UPDData.FeaturesEnum.NetManager, WriteStringParameters(head, Parameters, values));
                }
            }
        }
    }
}
