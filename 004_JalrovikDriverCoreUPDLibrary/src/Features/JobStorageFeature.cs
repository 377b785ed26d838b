/*
 * Converts the job storage mode and its access code between the Print Ticket and a variable-length
 * ushort block stored in UPDData under FeaturesEnum.JobStorage. The feature is declared only when
 * IsSupportJob holds. The storage modes are constrained by DeviceSettings when no hard disk, RAM
 * disk, SSD or SD card is standard or installed. These model facts come from the property bags and
 * GPD data handed to the base class. The block packs the mode and the code length into its first
 * word, and the ASCII code follows at two characters per word.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.GPD;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates Job Storage (jobs kept on the printer's storage) Print Ticket generation and conversion functionality.
    /// </summary>
    internal class JobStorageFeature : BaseModelConfigFeature
    {
        private const string Feature = "JobStorage";
        private const string AccessCode = "AccessCode";
        private const string JobStorageAccessCode = "JobStorageAccessCode";

        private enum enumJobStorage : ushort
        {
            Off = 0,
            QuickCopy = 1,
            ProofAndHold = 2,
            PrivatePrint = 3,
            StoredJob = 4,
        }

        /// <summary>
        /// Only Off is public; the other names are private. Any unlisted name throws
        /// NotSupportedException, so these literals must track the enumJobStorage member names.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Common.Off:
                    return KxPTPCNamespace.Public;
                case Feature:
                case AccessCode:
                case JobStorageAccessCode:
                case "QuickCopy":
                case "ProofAndHold":
                case "PrivatePrint":
                case "StoredJob":
                    return KxPTPCNamespace.Private;
                default:
                    throw new NotSupportedException();
            }
        }

        public JobStorageFeature(IPrinterPropertyBag dpb, IPrinterPropertyBag qpb, GpdData gpd)
            : base(dpb, qpb, gpd)
        {
        }

        /// <summary>
        /// A storage (hard disk, RAM disk, SSD or SD card) is standard or installed
        /// </summary>
        private bool IsStorageAvailable =>
            IsHardDiskStandard ||
            IsRAMDiskStandard ||
            IsHardDiskInstalled ||
            IsRAMDiskInstalled ||
            IsPrinterSSDInstalled ||
            IsPrinterSDCardInstalled;

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            if (IsSupportJob)
            {
                // Off is never constrained; the four storage modes all share this one constraint.
                KxPTPCConstraint constraint = IsStorageAvailable ? KxPTPCConstraint.None : KxPTPCConstraint.DeviceSettings;

                KxPCFeature feature = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(feature);
                feature.Options.Add(new KxPCOption(enumJobStorage.Off.ToString(), KxPTPCConstraint.None, GetNS));
                feature.Options.Add(new KxPCOption(enumJobStorage.QuickCopy.ToString(), constraint, GetNS));
                feature.Options.Add(new KxPCOption(enumJobStorage.ProofAndHold.ToString(), constraint, GetNS));

                // Only PrivatePrint and StoredJob get the AccessCode scored property that points
                // at the JobStorageAccessCode parameter; QuickCopy and ProofAndHold have none.
                foreach (enumJobStorage value in new[] { enumJobStorage.PrivatePrint, enumJobStorage.StoredJob })
                {
                    KxPCOption option = new KxPCOption(value.ToString(), constraint, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(AccessCode, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobStorageAccessCode), ScoredPropertyValue = JobStorageAccessCode });
                }

                // numeric access code: 4 digits, alphanumeric: 16 characters
                printCap.Parameters.Add(new KxPCParameterDef(JobStorageAccessCode, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "", MinValue = "0", MaxValue = IsJobStorageAccessCodeNumericOnly ? "4" : "16", Unit = "characters" });
            }
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.JobStorage);

                //[0]     0000 0000 1111 1111   storage mode
                //[0]     1111 1111 0000 0000   access code length (ASCII, 2 characters per word from [1])
                if (data != null && data.Length >= 1 && data.Length == 1 + ((data[0] >> 8) + 1) / 2)
                {
                    // This branch runs only when the word count matches the code length in the
                    // high byte; for example, a 5-character code needs 1 + (5 + 1) / 2 = 4 words.
                    // The condition tests data.Length >= 1 first, so data[0] is never read from an
                    // empty array.
                    var values = new Dictionary<string, string>
                    {
                        { Feature, ((enumJobStorage)(data[0] & 0x00FF)).ToString() },
                        { JobStorageAccessCode, UPDData.AsciiBinToString(data, 1, data[0] >> 8) },
                    };
                    AddToPrintTicket(printCap, pt, values);
                }
                else
                {
                    // Missing or mismatched data gives mode Off with an empty access code.
                    var values = new Dictionary<string, string> { { Feature, enumJobStorage.Off.ToString() }, { JobStorageAccessCode, "" } };
                    AddToPrintTicket(printCap, pt, values);
                }
            }
        }

        /// <summary>
        /// Nothing is written when pt yields no values. An absent access code is treated as an
        /// empty string, which gives a one-word block.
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
                    string accessCode = values.ContainsKey(JobStorageAccessCode) ? values[JobStorageAccessCode] : "";
                    // The block is one header word plus one word per two characters, rounded up;
                    // "12345" needs 1 + 3 = 4 words.
                    ushort[] data = new ushort[1 + (accessCode.Length + 1) / 2];

                    if (values.ContainsKey(Feature))
                    {
                        data[0] |= (ushort)((ushort)Enum.Parse(typeof(enumJobStorage), values[Feature]) & 0x00FF);
                    }

                    // The code length goes into the high byte. For example, PrivatePrint (3) with
                    // "12345" gives a header of 0x0503.
                    data[0] |= (ushort)((accessCode.Length << 8) & 0xFF00);
                    UPDData.AsciiStringToBin(accessCode, data, 1, accessCode.Length);

                    updData.WriteData(UPDData.FeaturesEnum.JobStorage, data);
                }
            }
        }
    }
}
