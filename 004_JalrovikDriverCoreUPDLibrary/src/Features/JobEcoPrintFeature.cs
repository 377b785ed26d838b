/*
 * Packs the JobEcoPrint on/off choice and its level into one 16-bit word of UPD data under
 * EcoPrint, and unpacks that word into a print ticket. The low byte holds the enumOffOn value and
 * the high byte holds the level. AddToPrintCapabities decides the feature's shape. When
 * ModelEcoPrintLevel is 5, the On option refers to a JobEcoPrintLevel parameter ranging from 1 to
 * 5; otherwise only Off and On exist. Each conversion rebuilds these capabilities and hands them
 * to the base-class helpers that remove, add or read this feature's ticket entries.
 */
using System;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using Jalrovik.Driver.Core.Types;
using System.Diagnostics.CodeAnalysis;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1400:AccessModifierMustBeDeclared", Justification = "Reviewed.")]
    internal class JobEcoPrintFeature : BaseModelFeature
    {
        private const string Feature = "JobEcoPrint";
        private const string EcoPrintLevel = "EcoPrintLevel";
        private const string JobEcoPrintLevel = "JobEcoPrintLevel";

        /// <summary>
        /// The feature, scored-property and parameter names are private; option names bypass this
        /// and use the public namespace directly, and any other name throws NotSupportedException.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            if (s == Feature || s == EcoPrintLevel || s == JobEcoPrintLevel)
            {
                return KxPTPCNamespace.Private;
            }
            throw new NotSupportedException();
        }

        private int FeatureDataSize = 1;

        public JobEcoPrintFeature(IPrinterPropertyBag dpb)
            : base(dpb)
        {
        }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            KxPCFeature feature;
            KxPCOption option;
            if (this.ModelEcoPrintLevel == 5)
            {
                feature = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(feature);
                feature.Options.Add(new KxPCOption("Off", KxPTPCConstraint.None, KxPTPCNamespace.Public));
                option = new KxPCOption("On", KxPTPCConstraint.None, KxPTPCNamespace.Public);
                feature.Options.Add(option);
                // The On option's EcoPrintLevel scored property points at the JobEcoPrintLevel
                // parameter, so the level is chosen as a number rather than as fixed options.
                option.ScoredProperties.Add(new KxPTPCScoredProperty(EcoPrintLevel, GetNS)
                { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobEcoPrintLevel), ScoredPropertyValue = JobEcoPrintLevel });

                // Level parameter: integer 1 to 5, default 3; it is declared only in the
                // ModelEcoPrintLevel 5 branch.
                printCap.Parameters.Add(new KxPCParameterDef(JobEcoPrintLevel, GetNS)
                {
                    ParameterDefValueType = KxPTPCValueType.Int,
                    DefValue = "3",
                    MinValue = "1",
                    MaxValue = "5",
                    Unit = "number",
                });
            }
            else
            {
                feature = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(feature);

                feature.Options.Add(new KxPCOption("Off", KxPTPCConstraint.None, KxPTPCNamespace.Public));
                feature.Options.Add(new KxPCOption("On", KxPTPCConstraint.None, KxPTPCNamespace.Public));
            }
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                var printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                RemoveExistingPrintTicket(printCap, pt);

                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.EcoPrint);
                // Data of any length other than FeatureDataSize is treated as absent and the
                // defaults below are used.
                if (data != null && data.Length == FeatureDataSize)
                {
                    // Example: a word of 0x0401 splits into low byte 1, named through enumOffOn,
                    // and high byte 4, giving level "4".
                    var value = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { Feature, ((enumOffOn)(data[0] & 0xFF)).ToString()},
                        { JobEcoPrintLevel, ((ushort)(data[0]>>8) & 0xFF).ToString() },
                    };

                    AddToPrintTicket(printCap, pt, value);
                }
                else
                {
                    // Without usable data the ticket gets Off together with the parameter's
                    // default level of 3.
                    var value = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { Feature, enumOffOn.Off.ToString()},
                        { JobEcoPrintLevel, "3" },
                    };

                    AddToPrintTicket(printCap, pt, value);
                }
            }
        }

        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                var printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                var values = GetPrintTicketValues(printCap, pt);

                // Nothing is written when the ticket yields no values, leaving the stored word
                // unchanged.
                if (values.Count > 0)
                {
                    var data = new ushort[FeatureDataSize];
                    for (var i = 0; i < data.Length; i++)
                    {
                        data[i] = 0;
                    }

                    if (values.ContainsKey(Feature))
                    {
                        // The on/off number is masked to the low byte so it cannot spill into the
                        // level bits.
                        data[0] |= (ushort)((ushort)Enum.Parse(typeof(enumOffOn), values[Feature]) & 0xFF);
                    }

                    if (values.ContainsKey(JobEcoPrintLevel))
                    {
                        // The level moves to the high byte, so "4" adds 0x0400; the 0xFF00 mask
                        // drops anything above 255, so "256" adds 0, and ushort.Parse throws on
                        // text that is not a number from 0 to 65535.
                        data[0] |= (ushort)((ushort.Parse(values[JobEcoPrintLevel]) << 8) & 0xFF00);
                    }

                    updData.WriteData(UPDData.FeaturesEnum.EcoPrint, data);
                }
            }
        }
    }
}
