/*
 * Maps a private JobDuplexLockValue print-ticket value to and from one 16-bit word of UPD data
 * stored under DuplexLockValue. Both conversions first build a throwaway capability set through
 * AddToPrintCapabities. That set holds only a string property, and it is passed to the base-class
 * helpers as the description of this feature. Reading data clears any existing ticket entry, then
 * writes the decoded name. Writing parses the ticket name back into its number. Missing or
 * wrong-size data falls back to a name chosen from JobDuplexAllDocumentsContiguously, or else
 * OneSided.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System.Diagnostics.CodeAnalysis;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    internal class JobDuplexLockValueFeature : BaseFeature
    {
        private const string Feature = "JobDuplexLockValue";
        /// <summary>
        /// Numbers kept in the data word: 0 OneSided, 1 TwoSidedShortEdge, 2 TwoSidedLongEdge; both
        /// conversion directions go through these names.
        /// </summary>
        protected enum enumDuplexValue : ushort
        {
            OneSided = 0,
            TwoSidedShortEdge,
            TwoSidedLongEdge,
        };

        private const string OneSided = "OneSided";
        private const string TwoSidedShortEdge = "TwoSidedShortEdge";
        private const string TwoSidedLongEdge = "TwoSidedLongEdge";
        

        /// <summary>
        /// The feature name is private, the three duplex names are public, and any other string
        /// throws NotSupportedException.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                    return KxPTPCNamespace.Private;
                case OneSided:
                case TwoSidedShortEdge:
                case TwoSidedLongEdge:
                    return KxPTPCNamespace.Public;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Count of ushort words this feature owns in UPD data; data of any other length is treated
        /// as absent.
        /// </summary>
        private int FeatureDataSize = 1;

        public JobDuplexLockValueFeature()
        {
        }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            var pfeature = new KxPTPCProperty(Feature, GetNS(Feature)) { PropertyValueType = KxPTPCValueType.String, PropertyValue = "" };
            printCap.Properties.Add(pfeature);
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                var printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                RemoveExistingPrintTicket(printCap, pt);

                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.DuplexLockValue);
                // Example: a stored word of 2 becomes "TwoSidedLongEdge"; a number outside the
                // enum becomes its digits, because Enum.ToString returns the number for undefined
                // values.
                if (data != null && data.Length == FeatureDataSize)
                {
                    var value = new Dictionary<string, string>
                    {
                        {
                            Feature,
                            ((enumDuplexValue)data[0]).ToString()
                        }
                    };
                    AddToPrintTicket(printCap, pt, value);
                }
                else
                {
                    // Fallback starts from OneSided, then prefers the ticket's
                    // JobDuplexAllDocumentsContiguously option when the capability feature lists
                    // it, else that capability feature's first option.
                    var optionName = OneSided;
                    var capFeature = printCap.Features.FirstOrDefault(x => x.FeatureName == "JobDuplexAllDocumentsContiguously");
                    if (capFeature != null)
                    {
                        var ptFeature = ptData.Features.FirstOrDefault(x => x.FeatureName == "JobDuplexAllDocumentsContiguously");
                        if (ptFeature != null && capFeature.Options.FirstOrDefault(x => x.OptionName == ptFeature.Option.OptionName) != null)
                        {
                            optionName = ptFeature.Option.OptionName;
                        }
                        else
                        {
                            optionName = capFeature.Options?.First().OptionName;
                        }
                    }

                    var value = new Dictionary<string, string>
                    {
                        {
                            Feature,
                            optionName
                        }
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

                // When the ticket yields no values nothing is written, so the stored word stays as
                // it was.
                if (values.Count > 0)
                {
                    // Every word starts at zero so the OR below builds the value from scratch.
                    var data = new ushort[FeatureDataSize];
                    for(var i=0;i< data.Length;i++)
                    {
                        data[i] = 0;
                    }

                    if (values.ContainsKey(Feature))
                    {
                        // Enum.Parse turns the name back into its number, e.g. "TwoSidedShortEdge"
                        // gives 1; a name not in the enum makes it throw ArgumentException.
                        data [0] |= (ushort)Enum.Parse(typeof(enumDuplexValue), values[Feature]);
                    }

                    updData.WriteData(UPDData.FeaturesEnum.DuplexLockValue, data);
                }
            }
        }
    }
}
