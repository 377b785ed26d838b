/*
 * Converts the XPS output-optimization choice between the Print Ticket and a single ushort that
 * UPDData stores under FeaturesEnum.OutputOptimization. AddToPrintCapabities declares the feature
 * with two options, and each conversion rebuilds that declaration in a new KxPrintCapabilities so
 * the base helpers know the feature's names. The stored word is the enumOutputOptimization value:
 * 0 for OptimizeForSpeed, 1 for OptimizeForPortability.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates Job Output Optimization (XPS output) Print Ticket generation and conversion functionality.
    /// </summary>
    internal class JobOutputOptimizationFeature : BaseFeature
    {
        /// <summary>
        /// The stored block must have exactly this many words; any other length is treated as
        /// missing data.
        /// </summary>
        private int FeatureDataSize = 1;
        enum enumOutputOptimization : ushort { OptimizeForSpeed, OptimizeForPortability }

        private const string Feature = "JobOutputOptimization";

        /// <summary>
        /// Every name here is in the public namespace. An unlisted name throws
        /// NotSupportedException, so these literals must match the enum member names used for the
        /// options.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case "OptimizeForSpeed":
                case "OptimizeForPortability":
                    return KxPTPCNamespace.Public;

                default:
                    throw new NotSupportedException();
            }
        }

        public JobOutputOptimizationFeature()
        {
        }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            KxPCFeature f = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(f);

            f.Options.Add(new KxPCOption(enumOutputOptimization.OptimizeForSpeed.ToString(), KxPTPCConstraint.None, GetNS));
            f.Options.Add(new KxPCOption(enumOutputOptimization.OptimizeForPortability.ToString(), KxPTPCConstraint.None, GetNS));
        }

        /// <summary>
        /// Any previous entry for the feature is removed from pt before the new one is added.
        /// Missing data, or a length other than one word, falls back to OptimizeForSpeed.
        /// </summary>
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                RemoveExistingPrintTicket(printCap, pt);

                ushort[] infoData = updData.ReadData(UPDData.FeaturesEnum.OutputOptimization);

                if (infoData != null && infoData.Length == FeatureDataSize)
                {
                    //[0]     0000 0000 0000 0001   0:OptimizeForSpeed 1:OptimizeForPortability
                    Dictionary<string, string> valueDictionay = new Dictionary<string, string>();
                    valueDictionay.Add(Feature, ((enumOutputOptimization)infoData[0]).ToString());
                    AddToPrintTicket(printCap, pt, valueDictionay);
                }
                else
                {
                    Dictionary<string, string> defaultValue = new Dictionary<string, string>();
                    defaultValue.Add(Feature, enumOutputOptimization.OptimizeForSpeed.ToString());
                    AddToPrintTicket(printCap, pt, defaultValue);
                }
            }
        }

        /// <summary>
        /// Nothing is written when pt yields no values. If the dictionary lacks the feature key,
        /// the word is written as 0 (OptimizeForSpeed); "OptimizeForPortability" parses to 1 and
        /// gives a word of 0x0001.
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
                        tmpData[0] |= (ushort)((enumOutputOptimization)Enum.Parse(typeof(enumOutputOptimization), dictionary[Feature]));
                    }

                    updData.WriteData(UPDData.FeaturesEnum.OutputOptimization, tmpData);
                }
            }
        }
    }
}
