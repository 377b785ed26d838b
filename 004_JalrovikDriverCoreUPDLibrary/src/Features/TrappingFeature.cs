/*
 * Translates the color trapping setting between a one-word UPDData record and Print Ticket
 * entries, and publishes it as an Off/On feature with an integer level parameter. The feature is
 * added only when IsSupportTrapping is true. Each conversion rebuilds the capabilities through
 * AddToPrintCapabities, so when the model lacks trapping the base helpers receive an empty
 * description. The low byte of the word holds Off/On and the high byte holds the level.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates Color Trapping Print Ticket generation and conversion functionality.
    /// </summary>
    internal class TrappingFeature : BaseModelFeature
    {
        private const string Feature = "PageJobColorTrapping";
        private const string TrappingLevel = "TrappingLevel";
        private const string PageJobColorTrappingLevel = "PageJobColorTrappingLevel";

        // 0:Off 1:Light 2:Medium 3:Heavy 4:VeryHeavy
        private const string DefaultLevel = "2";

        /// <summary>
        /// Names not listed throw NotSupportedException. The enumOffOn names are passed in, so they
        /// must match Common.Off and Common.On.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case TrappingLevel:
                case PageJobColorTrappingLevel:
                    return KxPTPCNamespace.Private;
                case Common.Off:
                case Common.On:
                    return KxPTPCNamespace.Public;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Expected record length in words; a record of any other length falls back to the
        /// defaults.
        /// </summary>
        private int FeatureDataSize = 1;

        public TrappingFeature(IPrinterPropertyBag dpb)
            : base(dpb)
        {
        }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            if (IsSupportTrapping)
            {
                KxPCFeature feature = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(feature);
                feature.Options.Add(new KxPCOption(enumOffOn.Off.ToString(), KxPTPCConstraint.None, GetNS));
                KxPCOption option = new KxPCOption(enumOffOn.On.ToString(), KxPTPCConstraint.None, GetNS);
                feature.Options.Add(option);
                option.ScoredProperties.Add(new KxPTPCScoredProperty(TrappingLevel, GetNS)
                { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageJobColorTrappingLevel), ScoredPropertyValue = PageJobColorTrappingLevel });

                // The level is an integer from 0 to 4. WriteParameterDef parses the default and
                // both limits with int.Parse, so they must stay integer strings.
                printCap.Parameters.Add(new KxPCParameterDef(PageJobColorTrappingLevel, GetNS)
                {
                    ParameterDefValueType = KxPTPCValueType.Int,
                    DefValue = DefaultLevel,
                    MinValue = "0",
                    MaxValue = "4",
                    Unit = "number",
                });
            }
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                var printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                RemoveExistingPrintTicket(printCap, pt);

                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.Trapping);
                // Example: word 0x0301 gives Off/On value 1 and level (0x0301 >> 8) & 0xFF = 3,
                // stored in the dictionary as the text "3".
                if (data != null && data.Length == FeatureDataSize)
                {
                    //[0]     0000 0000 0000 0001   Off/On
                    //[0]     0000 0111 0000 0000   trapping level
                    var value = new Dictionary<string, string>
                    {
                        { Feature, ((enumOffOn)(data[0] & 0xFF)).ToString() },
                        { PageJobColorTrappingLevel, ((data[0] >> 8) & 0xFF).ToString() },
                    };

                    AddToPrintTicket(printCap, pt, value);
                }
                else
                {
                    // Without a valid record, the ticket gets trapping On at DefaultLevel.
                    var value = new Dictionary<string, string>
                    {
                        { Feature, enumOffOn.On.ToString() },
                        { PageJobColorTrappingLevel, DefaultLevel },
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

                // A write happens only when the ticket yields values; otherwise the stored record
                // is left as it was.
                if (values.Count > 0)
                {
                    var data = new ushort[FeatureDataSize];

                    if (values.ContainsKey(Feature))
                    {
                        // Enum.Parse throws ArgumentException for names outside enumOffOn.
                        data[0] |= (ushort)((ushort)Enum.Parse(typeof(enumOffOn), values[Feature]) & 0xFF);
                    }

                    if (values.ContainsKey(PageJobColorTrappingLevel))
                    {
                        // ushort.Parse throws FormatException for non-numeric text and
                        // OverflowException above 65535. The shift and the 0xFF00 mask keep only
                        // the low 8 bits of the level, so level 3 becomes 0x0300 and 256 becomes
                        // 0.
                        data[0] |= (ushort)((ushort.Parse(values[PageJobColorTrappingLevel]) << 8) & 0xFF00);
                    }

                    updData.WriteData(UPDData.FeaturesEnum.Trapping, data);
                }
            }
        }
    }
}
