/*
 * Converts the page mirror setting between the Print Ticket and a single ushort stored in UPDData
 * under FeaturesEnum.Mirror. AddToPrintCapabities declares the feature with three options, and
 * each conversion rebuilds that declaration in a new KxPrintCapabilities so the base helpers know
 * which names belong to it. The word holds the enumMirrorImage value: 0 for None, 1 for
 * MirrorImageWidth, 2 for MirrorImageHeight.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates Page Mirror Image Print Ticket generation and conversion functionality.
    /// </summary>
    internal class MirrorImageFeature : BaseFeature
    {
        /// <summary>
        /// Stored data of any other length is ignored when reading and replaced by None.
        /// </summary>
        private int FeatureDataSize = 1;
        enum enumMirrorImage : ushort { None, MirrorImageWidth, MirrorImageHeight }

        private const string Feature = "PageMirrorImage";

        /// <summary>
        /// Every name here is in the public namespace. An unlisted name throws
        /// NotSupportedException, so these literals must match the enum member names.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case "None":
                case "MirrorImageWidth":
                case "MirrorImageHeight":
                    return KxPTPCNamespace.Public;

                default:
                    throw new NotSupportedException();
            }
        }

        public MirrorImageFeature()
        {
        }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            KxPCFeature f = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(f);

            f.Options.Add(new KxPCOption(enumMirrorImage.None.ToString(), KxPTPCConstraint.None, GetNS));
            f.Options.Add(new KxPCOption(enumMirrorImage.MirrorImageWidth.ToString(), KxPTPCConstraint.None, GetNS));
            f.Options.Add(new KxPCOption(enumMirrorImage.MirrorImageHeight.ToString(), KxPTPCConstraint.None, GetNS));
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                // Earlier entries for the feature are cleared from pt before the stored or default
                // value is added.
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] infoData = updData.ReadData(UPDData.FeaturesEnum.Mirror);

                if (infoData != null && infoData.Length == FeatureDataSize)
                {
                    //[0]     0000 0000 0000 0011   0:None 1:MirrorImageWidth 2:MirrorImageHeight
                    Dictionary<string, string> valueDictionay = new Dictionary<string, string>();
                    // The stored word is cast straight to the enum, so a 2 becomes
                    // "MirrorImageHeight".
                    valueDictionay.Add(Feature, ((enumMirrorImage)infoData[0]).ToString());
                    AddToPrintTicket(printCap, pt, valueDictionay);
                }
                else
                {
                    Dictionary<string, string> defaultValue = new Dictionary<string, string>();
                    defaultValue.Add(Feature, enumMirrorImage.None.ToString());
                    AddToPrintTicket(printCap, pt, defaultValue);
                }
            }
        }

        /// <summary>
        /// Nothing is written when pt yields no values. Otherwise the word starts at 0 (None) and
        /// takes the parsed option; for example, "MirrorImageWidth" gives 1. Enum.Parse throws on a
        /// name outside enumMirrorImage.
        /// </summary>
        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                Dictionary<string, string> dictionary = GetPrintTicketValues(printCap, pt);

                if (dictionary.Count > 0)
                {
                    ushort[] tmpData = new ushort[FeatureDataSize];

                    if (dictionary.ContainsKey(Feature))
                    {
                        tmpData[0] |= (ushort)((enumMirrorImage)Enum.Parse(typeof(enumMirrorImage), dictionary[Feature]));
                    }

                    // The one-word block written here matches FeatureDataSize, which
                    // ConvertDataToPrintTicket requires in order to read it back.
                    updData.WriteData(UPDData.FeaturesEnum.Mirror, tmpData);
                }
            }
        }
    }
}
