/*
 * Translates two-color printing between a one-word UPDData record and two Print Ticket features:
 * an Off/On switch and a mode feature naming the color printed with black. Both are added only
 * when IsSupportTwoColor is true. Each conversion rebuilds the capabilities through
 * AddToPrintCapabities and passes them to the base helpers. The switch is kept in the low byte of
 * the word and the mode value in the high byte.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates Two Color printing (black and one color) Print Ticket generation and conversion functionality.
    /// </summary>
    internal class TwoColorFeature : BaseModelFeature
    {
        private const string Feature = "JobTwoColor";
        private const string ModeFeature = "JobTwoColorMode";

        /// <summary>The color printed with black</summary>
        private enum enumTwoColorMode : ushort
        {
            /// <summary>
            /// The values are stored in the high byte and the names become option names, so both
            /// must stay in step with GetNS and with stored records.
            /// </summary>
            Red = 0,
            Green = 1,
            Blue = 2,
            Cyan = 3,
            Magenta = 4,
            Yellow = 5,
        }

        /// <summary>
        /// The color names are listed as literals and must match the enumTwoColorMode member names;
        /// any other name throws NotSupportedException.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Common.Off:
                case Common.On:
                    return KxPTPCNamespace.Public;
                case Feature:
                case ModeFeature:
                case "Red":
                case "Green":
                case "Blue":
                case "Cyan":
                case "Magenta":
                case "Yellow":
                    return KxPTPCNamespace.Private;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Expected record length in words; a record of any other length falls back to the
        /// defaults.
        /// </summary>
        private int FeatureDataSize = 1;

        public TwoColorFeature(IPrinterPropertyBag dpb)
            : base(dpb)
        {
        }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            if (IsSupportTwoColor)
            {
                KxPCFeature feature = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(feature);
                feature.Options.Add(new KxPCOption(enumOffOn.Off.ToString(), KxPTPCConstraint.None, GetNS));
                feature.Options.Add(new KxPCOption(enumOffOn.On.ToString(), KxPTPCConstraint.None, GetNS));

                feature = new KxPCFeature(ModeFeature, GetNS);
                printCap.Features.Add(feature);
                // Enum.GetValues returns members in value order, so the options appear Red through
                // Yellow.
                foreach (enumTwoColorMode mode in Enum.GetValues(typeof(enumTwoColorMode)))
                {
                    feature.Options.Add(new KxPCOption(mode.ToString(), KxPTPCConstraint.None, GetNS));
                }
            }
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                var printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.TwoColor);
                // Example: word 0x0401 gives On in the low byte and mode 4, Magenta, in the high
                // byte. Shifting a ushort right by 8 already leaves at most 255, so no mask is
                // needed here.
                if (data != null && data.Length == FeatureDataSize)
                {
                    //[0]     0000 0000 0000 0001   Off/On
                    //[0]     0000 0111 0000 0000   color printed with black
                    var value = new Dictionary<string, string>
                    {
                        { Feature, ((enumOffOn)(data[0] & 0xFF)).ToString() },
                        { ModeFeature, ((enumTwoColorMode)(data[0] >> 8)).ToString() },
                    };
                    AddToPrintTicket(printCap, pt, value);
                }
                else
                {
                    // The fallback when the record is missing or has the wrong length is Off with
                    // Red.
                    var value = new Dictionary<string, string>
                    {
                        { Feature, enumOffOn.Off.ToString() },
                        { ModeFeature, enumTwoColorMode.Red.ToString() },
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
                // Nothing is stored when the ticket yields no values.
                if (values.Count > 0)
                {
                    var data = new ushort[FeatureDataSize];

                    if (values.ContainsKey(Feature))
                    {
                        data[0] |= (ushort)((ushort)Enum.Parse(typeof(enumOffOn), values[Feature]) & 0xFF);
                    }

                    if (values.ContainsKey(ModeFeature))
                    {
                        // Example: On with Cyan gives 1 | (3 << 8) = 0x0301, which decodes back to
                        // the same pair.
                        data[0] |= (ushort)(((ushort)Enum.Parse(typeof(enumTwoColorMode), values[ModeFeature]) << 8) & 0xFF00);
                    }

                    updData.WriteData(UPDData.FeaturesEnum.TwoColor, data);
                }
            }
        }
    }
}
