/*
 * Converts the reverse-page-order choice between the Print Ticket and one ushort stored in UPDData
 * under FeaturesEnum.PageOrder. The capabilities built by AddToPrintCapabities name the feature
 * and its Standard and Reverse options, and both conversion methods rebuild them in a new
 * KxPrintCapabilities before reading or writing pt. The word holds the enumPageOrder value: 0 for
 * Standard, 1 for Reverse.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates Job Page Order (reverse order output) Print Ticket generation and conversion functionality.
    /// </summary>
    internal class JobPageOrderFeature : BaseFeature
    {
        private const string Feature = "JobPageOrder";

        private enum enumPageOrder : ushort
        {
            Standard = 0,
            Reverse = 1
        }

        /// <summary>
        /// This is the exact word count of the stored block; any other length falls back to
        /// Standard when read.
        /// </summary>
        private int FeatureDataSize = 1;

        /// <summary>
        /// An unlisted name throws NotSupportedException, so these literals must keep matching the
        /// enumPageOrder member names used for the options.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case "Standard":
                case "Reverse":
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

            feature.Options.Add(new KxPCOption(enumPageOrder.Standard.ToString(), KxPTPCConstraint.None, GetNS));
            feature.Options.Add(new KxPCOption(enumPageOrder.Reverse.ToString(), KxPTPCConstraint.None, GetNS));
        }

        /// <summary>
        /// Convert device data to Print Ticket
        /// </summary>
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                this.AddToPrintCapabities(printCap);
                // Removal comes before AddToPrintTicket, so each conversion starts from a pt
                // without this feature's earlier entries.
                this.RemoveExistingPrintTicket(printCap, pt);

                ushort[] usFeatureData = updData.ReadData(UPDData.FeaturesEnum.PageOrder);

                //[0]     0000 0000 0000 0001   Reverse
                if (usFeatureData != null && usFeatureData.Length == this.FeatureDataSize)
                {
                    // A stored 1 becomes "Reverse" and a stored 0 becomes "Standard".
                    Dictionary<string, string> properties = new Dictionary<string, string>() { { Feature, ((enumPageOrder)usFeatureData[0]).ToString() } };
                    this.AddToPrintTicket(printCap, pt, properties);
                }
                else
                {
                    Dictionary<string, string> properties = new Dictionary<string, string>() { { Feature, enumPageOrder.Standard.ToString() } };
                    this.AddToPrintTicket(printCap, pt, properties);
                }
            }
        }

        /// <summary>
        /// Convert Print Ticket to device data
        /// </summary>
        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            // Nothing is written when pt yields no values, which leaves the stored data unchanged.
            // Enum.Parse throws on a name outside enumPageOrder, and a missing feature key leaves
            // the word at 0 (Standard).
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                this.AddToPrintCapabities(printCap);

                Dictionary<string, string> properties = this.GetPrintTicketValues(printCap, pt);

                if (properties.Count > 0)
                {
                    ushort[] usFeatureData = new ushort[FeatureDataSize];

                    if (properties.ContainsKey(Feature))
                        usFeatureData[0] |= (ushort)Enum.Parse(typeof(enumPageOrder), properties[Feature]);

                    // "Reverse" gives a stored word of 0x0001. ConvertDataToPrintTicket reads this
                    // back as Reverse because the length is exactly one word.
                    updData.WriteData(UPDData.FeaturesEnum.PageOrder, usFeatureData);
                }
            }
        }
    }
}
