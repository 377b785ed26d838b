/*
 * Converts a single on/off setting between a print ticket and one 16-bit word of device data.
 * AddToPrintCapabities declares the setting and its two options. Both conversion methods rebuild
 * that declaration into a fresh capabilities object and hand it to the base-class helpers, so the
 * ticket names always come from the same definition. Reading falls back to Off when the stored
 * data is missing or the wrong length, and writing happens only when the ticket yields at least
 * one value.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates GalteTro Page Orientation Reverse Print Ticket generation and conversion functionality.
    /// </summary>
    internal class PageOrientationReverseFeature : BaseFeature
    {
        private const string Feature = "PageOrientationReverse";

        private int FeatureDataSize = 1;

        /// <summary>
        /// Namespace resolver handed to every feature and option built here. The feature name is
        /// private, the Off and On option names are public, and any other name throws
        /// NotSupportedException, so a new option name must be added here too.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                    return KxPTPCNamespace.Private;

                case "Off":
                case "On":
                    return KxPTPCNamespace.Public;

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

            feature.Options.Add(new KxPCOption(enumOffOn.Off.ToString(), KxPTPCConstraint.None, GetNS));
            feature.Options.Add(new KxPCOption(enumOffOn.On.ToString(), KxPTPCConstraint.None, GetNS));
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
                // The capabilities built above go to both RemoveExistingPrintTicket and
                // AddToPrintTicket, so removal and re-adding work from one definition.
                this.RemoveExistingPrintTicket(printCap, pt);

                ushort[] usFeatureData = updData.ReadData(UPDData.FeaturesEnum.PageOrientationReverse);

                // Exactly one word is expected; null or any other length falls through to the Off
                // default instead of indexing the array.
                if (usFeatureData != null && usFeatureData.Length == this.FeatureDataSize)
                {
                    // The stored word is cast straight to enumOffOn, and its member name becomes
                    // the option value.
                    Dictionary<string, string> properties = new Dictionary<string, string>() { { Feature, ((enumOffOn)usFeatureData[0]).ToString() } };

                    this.AddToPrintTicket(printCap, pt, properties);
                }
                else
                {
                    Dictionary<string, string> properties = new Dictionary<string, string>() { { Feature, enumOffOn.Off.ToString() } };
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

                // An empty result means the ticket carries nothing for this feature, and the
                // device data is not written.
                if (properties.Count > 0)
                {
                    ushort[] usFeatureData = new ushort[FeatureDataSize];

                    for (int i = 0; i < usFeatureData.Length; i++)
                        usFeatureData[i] = 0;

                    // Enum.Parse throws if the ticket value is not an enumOffOn member name.
                    if (properties.ContainsKey(Feature))
                        usFeatureData[0] = usFeatureData[0] |= (ushort)Enum.Parse(typeof(enumOffOn), properties[Feature]);

                    updData.WriteData(UPDData.FeaturesEnum.PageOrientationReverse, usFeatureData);
                }
            }
        }
    }
}
