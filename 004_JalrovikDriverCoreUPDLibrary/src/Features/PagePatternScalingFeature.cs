/*
 * Converts a four-level pattern scaling choice between a print ticket and one 16-bit word of
 * device data. The private enum gives each level its stored number, and its member names also
 * serve as the option names registered in AddToPrintCapabities, which is why they must match the
 * string constants that GetNS recognises. Both conversion methods rebuild the capabilities before
 * calling the base-class helpers. Reading defaults to Auto when the data is absent or the wrong
 * size, and writing happens only when the ticket yields values.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates GalteTro Pattern Scaling Print Ticket generation and conversion functionality.
    /// </summary>
    internal class PagePatternScalingFeature : BaseFeature
    {
        private const string Feature = "PagePatternScaling";
        private const string Auto = "Auto";
        private const string Coarse = "Coarse";
        private const string Medium = "Medium";
        private const string Fine = "Fine";

        private int FeatureDataSize = 1;

        /// <summary>
        /// Stored word values: for example, a word of 2 reads back as Medium, and a ticket value of
        /// Fine writes 3.
        /// </summary>
        private enum enumPatternScaling : ushort
        {
            Auto = 0x0,
            Coarse = 0x1,
            Medium = 0x2,
            Fine = 0x3
        }

        /// <summary>
        /// Every name this feature uses, including all four options, resolves to the private
        /// namespace; an unlisted name throws NotSupportedException.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case Auto:
                case Coarse:
                case Medium:
                case Fine:
                    return KxPTPCNamespace.Private;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Add the feature's PrintCapabilities
        /// </summary>
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            KxPCFeature feature = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(feature);

            // Option names come from the enum's ToString, so they equal the constants above and
            // GetNS can resolve them.
            feature.Options.Add(new KxPCOption(enumPatternScaling.Auto.ToString(), KxPTPCConstraint.None, GetNS));
            feature.Options.Add(new KxPCOption(enumPatternScaling.Coarse.ToString(), KxPTPCConstraint.None, GetNS));
            feature.Options.Add(new KxPCOption(enumPatternScaling.Medium.ToString(), KxPTPCConstraint.None, GetNS));
            feature.Options.Add(new KxPCOption(enumPatternScaling.Fine.ToString(), KxPTPCConstraint.None, GetNS));
        }

        /// <summary>
        /// Convert device data to Print Ticket
        /// </summary>
        /// <param name="pt">PrintTicket</param>
        /// <param name="updData">Device data</param>
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                this.AddToPrintCapabities(printCap);
                this.RemoveExistingPrintTicket(printCap, pt);

                ushort[] usFeatureData = updData.ReadData(UPDData.FeaturesEnum.PatternScaling);

                // Null data or a length other than one word falls to the Auto default below.
                if (usFeatureData != null && usFeatureData.Length == this.FeatureDataSize)
                {
                    // A stored value outside 0 to 3 is still cast, and the enum's ToString then
                    // yields the number as text rather than a level name.
                    Dictionary<string, string> properties = new Dictionary<string, string>() { { Feature, ((enumPatternScaling)usFeatureData[0]).ToString() } };

                    this.AddToPrintTicket(printCap, pt, properties);
                }
                else
                {
                    Dictionary<string, string> properties = new Dictionary<string, string>() { { Feature, enumPatternScaling.Auto.ToString() } };
                    this.AddToPrintTicket(printCap, pt, properties);
                }
            }
        }

        /// <summary>
        /// Convert Print Ticket to device data
        /// </summary>
        /// <param name="pt">PrintTicket</param>
        /// <param name="updData">Device data</param>
        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                this.AddToPrintCapabities(printCap);

                Dictionary<string, string> properties = this.GetPrintTicketValues(printCap, pt);

                // If the ticket yields no values, the device word is left unwritten.
                if (properties.Count > 0)
                {
                    ushort[] usFeatureData = new ushort[FeatureDataSize];

                    for (int i = 0; i < usFeatureData.Length; i++)
                        usFeatureData[i] = 0;

                    // Enum.Parse maps the option name back to its number, for example Coarse to 1,
                    // and throws for a name that is not in enumPatternScaling.
                    if (properties.ContainsKey(Feature))
                        usFeatureData[0] = usFeatureData[0] |= (ushort)Enum.Parse(typeof(enumPatternScaling), properties[Feature]);

                    updData.WriteData(UPDData.FeaturesEnum.PatternScaling, usFeatureData);
                }
            }
        }
    }
}
