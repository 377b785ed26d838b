/*
 * Describes the job name as a private feature with two options, ApplicationDefined and
 * CustomJobName. Each option points to string parameters through ParameterRef scored properties.
 * The setting is carried to and from a variable-length JobName block of UPD data. Word 0 packs the
 * option, the overwrite mode and the no-application-name flag. Word 1 holds the number of words
 * that follow, and those words carry the custom name. The read and write methods must agree on
 * these masks and shifts, and both rebuild the capabilities first with AddToPrintCapabities.
 */
namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    using PrintTicket;
    using System;
    using Types;

    internal class JobNameFeature : BaseModelFeature
    {
        // Fields
        private enum enumJobName : ushort
        {
            ApplicationDefined = (ushort)0,
            CustomJobName = (ushort)1,
        }

        /// <summary>
        /// Values in the top nibble of word 0, bits 12 to 15.
        /// </summary>
        private enum enumJobNameOverwriteMode : ushort
        {
            AppendDateTime = (ushort)0,
            AllowOverwrite = (ushort)1,
        }

        private const string Feature = "JobJobName";
        private const string ApplicationDefined = "ApplicationDefined";
        private const string CustomJobName = "CustomJobName";
        private const string NoApplicationName = "NoApplicationName";
        private const string OverwriteMode = "OverwriteMode";
        private const string CustomName = "CustomName";
        private const string JobNameNoApplicationName = "JobNameNoApplicationName";
        private const string JobNameOverwriteMode = "JobNameOverwriteMode";
        private const string JobNameCustomName = "JobNameCustomName";

        // Methods
        private static KxPTPCNamespace GetNS(string s)
        {
            // Every name used by this feature, including the parameter names, is private. Any
            // unlisted name throws NotSupportedException.
            switch (s)
            {
                case Feature:
                case CustomName:
                case ApplicationDefined:
                case CustomJobName:
                case OverwriteMode:
                case NoApplicationName:
                case JobNameCustomName:
                case JobNameNoApplicationName:
                case JobNameOverwriteMode:
                    return KxPTPCNamespace.Private;
                default:
                    break;
            }
            throw new NotSupportedException();
        }

        public JobNameFeature(IPrinterPropertyBag dpb)
            : base(dpb)
        {
        }

        //-------------------------------------------------
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // Without job support, no features or parameters are added.
            if (!this.IsSupportJob)
            {
                return;
            }

            KxPCFeature jobNameFeature = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(jobNameFeature);
            KxPCOption justOption = new KxPCOption(ApplicationDefined, KxPTPCConstraint.None, GetNS);
            jobNameFeature.Options.Add(justOption);
            // These scored properties do not hold fixed values. Each names a parameter defined
            // below, with the parameter's namespace taken from GetNS. Renaming a parameter
            // therefore means changing both the reference and the definition.
            justOption.ScoredProperties.Add(new KxPTPCScoredProperty(NoApplicationName, GetNS)
            {
                ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                ScoredPropertyValueNamespace = GetNS(JobNameNoApplicationName),
                ScoredPropertyValue = JobNameNoApplicationName,
            });
            justOption.ScoredProperties.Add(new KxPTPCScoredProperty(OverwriteMode, GetNS)
            {
                ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                ScoredPropertyValueNamespace = GetNS(JobNameOverwriteMode),
                ScoredPropertyValue = JobNameOverwriteMode,
            });

            // The custom option references the custom name parameter and the same overwrite mode
            // parameter that ApplicationDefined uses.
            justOption = new KxPCOption(CustomJobName, KxPTPCConstraint.None, GetNS);
            jobNameFeature.Options.Add(justOption);
            justOption.ScoredProperties.Add(new KxPTPCScoredProperty(CustomName, GetNS)
            {
                ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                ScoredPropertyValueNamespace = GetNS(JobNameCustomName),
                ScoredPropertyValue = JobNameCustomName,
            });
            justOption.ScoredProperties.Add(new KxPTPCScoredProperty(OverwriteMode, GetNS)
            {
                ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                ScoredPropertyValueNamespace = GetNS(JobNameOverwriteMode),
                ScoredPropertyValue = JobNameOverwriteMode,
            });

            // Each parameter is a string whose MinValue and MaxValue are lengths in characters.
            // For example, the no-application-name parameter allows 2 to 3 characters, enough for
            // On or Off.
            printCap.Parameters.Add(new KxPCParameterDef(JobNameNoApplicationName, GetNS)
            {
                ParameterDefValueType = KxPTPCValueType.String,
                DefValue = "Off",
                MinValue = "2",
                MaxValue = "3",
                Unit = "character",
            });
            printCap.Parameters.Add(new KxPCParameterDef(JobNameCustomName, GetNS)
            {
                ParameterDefValueType = KxPTPCValueType.String,
                DefValue = "_Undefined",
                MinValue = "1",
                MaxValue = "427",
                Unit = "character",
            });
            printCap.Parameters.Add(new KxPCParameterDef(JobNameOverwriteMode, GetNS)
            {
                ParameterDefValueType = KxPTPCValueType.String,
                DefValue = "AppendDateTime",
                MinValue = "1",
                MaxValue = "32",
                Unit = "character",
            });
        }

        //-------------------------------------------------
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if ((pt != null) && (updData != null))
            {
                KxPrintCapabilities curPrintCap = new KxPrintCapabilities();
                this.AddToPrintCapabities(curPrintCap);
                RemoveExistingPrintTicket(curPrintCap, pt);

                ushort[] res = updData.ReadData(UPDData.FeaturesEnum.JobName);
                // The block must have at least two words and exactly 2 + res[1] words. Example:
                // {0x1001, 3, a, b, c} passes. Word 0 decodes as low byte 1, CustomJobName; bits
                // 12-15 give 1, AllowOverwrite; bits 8-11 give 0, cast to enumOffOn. The three
                // trailing words become the custom name.
                if ((res != null) && (res.Length >= 2) && (res.Length == 2 + res[1]))
                {
                    var values = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { Feature, ((enumJobName)(res[0] & 0x00ff)).ToString() },
                        { JobNameOverwriteMode, ((enumJobNameOverwriteMode)((res[0] & 0xf000) >> 12)).ToString() },
                        { JobNameNoApplicationName, ((enumOffOn)((res[0] & 0x0f00) >> 8)).ToString() },
                        { JobNameCustomName, UPDData.GetBase64EncodedData(res, 2, res[1]) },
                    };

                    AddToPrintTicket(curPrintCap, pt, values);
                }
                else
                {
                    // An invalid or missing block falls back to ApplicationDefined,
                    // AppendDateTime, NoApplicationName On and an empty custom name.
                    var values = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { Feature, enumJobName.ApplicationDefined.ToString() },
                        { JobNameOverwriteMode, enumJobNameOverwriteMode.AppendDateTime.ToString() },
                        { JobNameNoApplicationName, enumOffOn.On.ToString() },
                        { JobNameCustomName, "" },
                    };

                    AddToPrintTicket(curPrintCap, pt, values);
                }
            }
        }

        //-------------------------------------------------
        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if ((pt != null) && (updData != null))
            {
                KxPrintCapabilities curPrintCap = new KxPrintCapabilities();
                this.AddToPrintCapabities(curPrintCap);

                var values = GetPrintTicketValues(curPrintCap, pt);
                if (values.Count > 0)
                {
                    // Without a custom name value, the array stays empty, so the block is just the
                    // two header words.
                    ushort[] customName = new ushort[0];
                    if (values.ContainsKey(JobNameCustomName))
                    {
                        customName = UPDData.GetData(values[JobNameCustomName]);
                    }

                    // The size is two header words plus the name words. Example: a name that
                    // yields 4 words gives 6 words, with res[1] = 4.
                    UInt16[] res = new UInt16[2 + customName.Length];
                    for (int i = 0; i < res.Length; i++)
                    {
                        res[i] = 0x00;
                    }

                    if (values.ContainsKey(Feature))
                    {
                        res[0] |= (ushort)((ushort)(Enum.Parse(typeof(enumJobName), values[Feature])) & (ushort)0x00ff);
                    }
                    if (values.ContainsKey(JobNameOverwriteMode))
                    {
                        // The shifts and masks mirror the read side, so values above 15 lose their
                        // upper bits in the nibble fields. Enum.Parse throws on names outside the
                        // target enum.
                        res[0] |= (ushort)(((ushort)Enum.Parse(typeof(enumJobNameOverwriteMode), values[JobNameOverwriteMode]) << 12) & (ushort)0xf000);
                    }
                    if (values.ContainsKey(JobNameNoApplicationName))
                    {
                        res[0] |= (ushort)(((ushort)Enum.Parse(typeof(enumOffOn), values[JobNameNoApplicationName]) << 8) & (ushort)0x0f00);
                    }

                    if (customName != null)
                    {
                        // Word 1 records the number of name words that follow. The read side
                        // checks this count against the block length.
                        res[1] |= (ushort)(customName.Length);
                        for (int i = 0; i < customName.Length; i++)
                        {
                            res[2 + i] |= customName[i];
                        }
                    }

                    updData.WriteData(UPDData.FeaturesEnum.JobName, res);
                }
            }
        }
    }
}
