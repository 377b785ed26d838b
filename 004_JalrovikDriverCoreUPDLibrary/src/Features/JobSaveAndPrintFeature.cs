/*
 * Maps the save-and-print job setting, with its save path type, save path and naming mode, between
 * a print ticket and a variable-length block of 16-bit words in the UPD data. AddToPrintCapabities
 * always advertises three options, and the Save and SaveAndPrint options carry scored properties
 * that refer to three string parameters defined in the same capability set. Both conversion
 * methods rebuild that set on every call and pass it to the base-class helpers. The first word
 * packs the mode in its low byte, the naming mode in bits 8 to 11 and the path type in bits 12 to
 * 15; the second word holds the path length in words, and the encoded path follows.
 */
namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

    internal class JobSaveAndPrintFeature : BaseFeature
    {
        private const string Feature = "JobSaveAndPrint";
        private const string Print = "Print";
        private const string Save = "Save";
        private const string SaveAndPrint = "SaveAndPrint";
        private const string SavePathType = "SavePathType";
        private const string SavePath = "SavePath";
        private const string NamingMode = "NamingMode";
        private const string JobSavePathType = "JobSavePathType";
        private const string JobSavePath = "JobSavePath";
        private const string JobSaveNamingMode = "JobSaveNamingMode";

        /// <summary>
        /// Numbers stored in the low byte of the first data word; the member names double as the
        /// option names.
        /// </summary>
        private enum enumSaveAndPrint : ushort
        {
            Print = 0,
            Save = 1,
            SaveAndPrint = 2
        }

        /// <summary>
        /// Stored in bits 12 to 15 of the first word.
        /// </summary>
        private enum enumSavePathType : ushort
        {
            File = 0,
            Folder = 1
        }

        /// <summary>
        /// Stored in bits 8 to 11 of the first word.
        /// </summary>
        private enum enumSaveNamingMode : ushort
        {
            None = 0,
            AppendDateTime = 1
        }

        /// <summary>
        /// Every name this feature uses is private; an unknown name throws, so any added option,
        /// property or parameter must also be listed here.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case JobSavePathType:
                case Print:
                case Save:
                case SaveAndPrint:
                case SavePathType:
                case SavePath:
                case NamingMode:
                case JobSavePath:
                case JobSaveNamingMode:
                    return KxPTPCNamespace.Private;
                default:
                    throw new NotSupportedException();
            }
        }

        public JobSaveAndPrintFeature()
        { }

        /// <summary>
        /// No support check guards this method, so the feature and its three options are present in
        /// every capability set it builds.
        /// </summary>
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            var f = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(f);
            var o = new KxPCOption(enumSaveAndPrint.Print.ToString(),
               KxPTPCConstraint.None,
               GetNS);
            f.Options.Add(o);
            o = new KxPCOption(enumSaveAndPrint.Save.ToString(),
               KxPTPCConstraint.None,
               GetNS);
            f.Options.Add(o);
            // Each property is a ParameterRef whose value names a parameter defined at the end of
            // this method, which ties the Save option to the path type, path and naming mode
            // entered as parameters.
            o.ScoredProperties.Add(
                new KxPTPCScoredProperty(SavePathType, GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(JobSavePathType),
                    ScoredPropertyValue = JobSavePathType,
                }
            );
            o.ScoredProperties.Add(
                new KxPTPCScoredProperty(SavePath, GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(JobSavePath),
                    ScoredPropertyValue = JobSavePath,
                }
            );
            o.ScoredProperties.Add(
                new KxPTPCScoredProperty(NamingMode, GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(JobSaveNamingMode),
                    ScoredPropertyValue = JobSaveNamingMode,
                }
            );
            // SaveAndPrint carries the same three parameter references as Save; Print carries
            // none.
            o = new KxPCOption(enumSaveAndPrint.SaveAndPrint.ToString(),
               KxPTPCConstraint.None,
               GetNS);
            f.Options.Add(o);
            o.ScoredProperties.Add(
                new KxPTPCScoredProperty(SavePathType, GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(JobSavePathType),
                    ScoredPropertyValue = JobSavePathType,
                }
            );
            o.ScoredProperties.Add(
                new KxPTPCScoredProperty(SavePath, GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(JobSavePath),
                    ScoredPropertyValue = JobSavePath,
                }
            );
            o.ScoredProperties.Add(
                new KxPTPCScoredProperty(NamingMode, GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(JobSaveNamingMode),
                    ScoredPropertyValue = JobSaveNamingMode,
                }
            );

            // The three string parameters that the options above refer to; MinValue and MaxValue
            // are length limits, with Unit giving characters.
            printCap.Parameters.Add(
                new KxPCParameterDef(JobSavePathType, GetNS)
                {
                    ParameterDefValueType = KxPTPCValueType.String,
                    DefValue = "File",
                    MinValue = "1",
                    MaxValue = "32",
                    Unit = "characters",
                }
            );

            printCap.Parameters.Add(
                new KxPCParameterDef(JobSavePath, GetNS)
                {
                    ParameterDefValueType = KxPTPCValueType.String,
                    DefValue = "0",
                    MinValue = "1",
                    MaxValue = "1387",
                    Unit = "characters",
                }
            );

            printCap.Parameters.Add(
                new KxPCParameterDef(JobSaveNamingMode, GetNS)
                {
                    ParameterDefValueType = KxPTPCValueType.String,
                    DefValue = "None",
                    MinValue = "1",
                    MaxValue = "32",
                    Unit = "characters",
                }
            );
        }

        public override void ConvertDataToPrintTicket(
            KxPrintTicket pt,
            KxPrintTicket ptData,
            UPDData updData
        )
        {
            if (pt != null && updData != null)
            {
                var printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                RemoveExistingPrintTicket(printCap, pt);

                var b = updData.ReadData(UPDData.FeaturesEnum.SaveAndPrint);
                // Accepts the block only when the declared path length matches the rest of it: a
                // length word of 3 requires exactly 5 words in all. Anything shorter or
                // inconsistent falls back to Print, File, None and an empty path.
                if (b != null && b.Length >= 2 && b.Length == 2 + b[1])
                {
                    // A first word of 0x1102 decodes to SaveAndPrint from the low byte 0x02,
                    // Folder from bits 12 to 15 and AppendDateTime from bits 8 to 11; the path
                    // comes from the b[1] words starting at index 2, passed through
                    // GetBase64EncodedData.
                    var s = new Dictionary<string, string>
                    {
                        { Feature, ((enumSaveAndPrint)(b[0] & 0xff)).ToString() },
                        { JobSavePathType, ((enumSavePathType)((b[0] >> 12) & 0x0f)).ToString() },
                        { JobSaveNamingMode, ((enumSaveNamingMode)((b[0] >> 8) & 0x0f)).ToString() },
                        { JobSavePath, UPDData.GetBase64EncodedData(b, 2, b[1]) },
                    };
                    AddToPrintTicket(printCap, pt, s);
                }
                else
                {
                    var s = new Dictionary<string, string>
                    {
                        { Feature, enumSaveAndPrint.Print.ToString() },
                        { JobSavePathType, enumSavePathType.File.ToString() },
                        { JobSaveNamingMode, enumSaveNamingMode.None.ToString() },
                        { JobSavePath, "" },
                    };
                    AddToPrintTicket(printCap, pt, s);
                }
            }
        }

        public override void ConvertPrintTicketToData(
            KxPrintTicket pt,
            KxPrintTicket ptData,
            UPDData updData
        )
        {
            if (pt != null && updData != null)
            {
                var printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                var newPT = GetPrintTicketValues(printCap, pt);

                // Nothing is written when the ticket gives no values for this feature, so the
                // stored block keeps its previous contents.
                if (newPT.Count > 0)
                {
                    // Without a path in the ticket the block is only the two header words, with a
                    // path length of zero.
                    UInt16[] pathData = new UInt16[0];
                    if (newPT.ContainsKey(JobSavePath))
                    {
                        pathData = UPDData.GetData(newPT[JobSavePath]);
                    }
                    // Two header words followed by the path words.
                    var b = new UInt16[2 + pathData.Length];

                    for (int i = 0; i < b.Length; i++) { b[i] = 0; }
                    if (newPT.ContainsKey(Feature))
                    {
                        // Enum.Parse throws ArgumentException for an unknown name; the mask keeps
                        // the mode within the low byte.
                        b[0] |= (UInt16)(((UInt16)Enum.Parse(typeof(enumSaveAndPrint), newPT[Feature]) & 0xff));
                    }
                    if (newPT.ContainsKey(JobSavePathType))
                    {
                        // Shift and mask place the path type only in bits 12 to 15, so Folder
                        // contributes 0x1000.
                        b[0] |= (UInt16)(((UInt16)Enum.Parse(typeof(enumSavePathType), newPT[JobSavePathType]) << 12) & 0xf000);
                    }
                    if (newPT.ContainsKey(JobSaveNamingMode))
                    {
                        // AppendDateTime contributes 0x0100; combined with SaveAndPrint and Folder
                        // the word becomes 0x1102, which the reader above decodes back to the same
                        // three names.
                        b[0] |= (UInt16)(((UInt16)Enum.Parse(typeof(enumSaveNamingMode), newPT[JobSaveNamingMode]) << 8) & 0x0f00);
                    }
                    if (pathData != null)
                    {
                        // The length word must equal the number of path words copied after it, or
                        // the length check in ConvertDataToPrintTicket rejects the whole block.
                        b[1] |= (UInt16)(pathData.Length);
                        for (int i = 0; i < pathData.Length; i++)
                        {
                            b[2 + i] = pathData[i];
                        }
                    }
                    updData.WriteData(UPDData.FeaturesEnum.SaveAndPrint, b);
                }
            }
        }
    }
}
