/*
 * Maps the negative-image setting between a one-word record in UPDData and a public
 * PageNegativeImage print ticket feature with None and Negative options. Both conversion methods
 * first build the feature into a fresh capabilities object and use it as the schema for the
 * BaseFeature ticket helpers. Reading falls back to None when the record is missing or not exactly
 * one word long. Writing happens only when the ticket yields values.
 */
using System;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    internal class NegativeImageFeature : BaseFeature
    {
        private int FeatureDataSize = 1;
        /// <summary>
        /// None is 0 and Negative is 1; these are the values stored in word 0.
        /// </summary>
        enum enumNegativeImage : ushort { None, Negative }

        private const string Feature = "PageNegativeImage";
        private const string Negative = "Negative";

        /// <summary>
        /// All three names map to the public namespace, and any other name throws
        /// NotSupportedException.
        /// </summary>
        private static Jalrovik.Driver.Core.UPDLibrary.PrintTicket.KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case Negative:
                case "None":
                    return PrintTicket.KxPTPCNamespace.Public;


                default:
                    throw new NotSupportedException();
            }
        }
        public NegativeImageFeature()
        {

        }
        public override void AddToPrintCapabities(PrintTicket.KxPrintCapabilities printCap)
        {
            PrintTicket.KxPCFeature f = new PrintTicket.KxPCFeature(Feature, GetNS);
            printCap.Features.Add(f);

            f.Options.Add(new PrintTicket.KxPCOption(enumNegativeImage.None.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            f.Options.Add(new PrintTicket.KxPCOption(enumNegativeImage.Negative.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
        }

        public override void ConvertDataToPrintTicket(PrintTicket.KxPrintTicket pt, PrintTicket.KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                PrintTicket.KxPrintCapabilities printCap = new PrintTicket.KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                RemoveExistingPrintTicket(printCap, pt);

                ushort[] infoData = updData.ReadData(UPDData.FeaturesEnum.Negative);

                // A null record, or one that is not exactly one word long, takes the default
                // branch.
                if (infoData != null && infoData.Length == FeatureDataSize)
                {

                    //[0]     0000 0000 0000 0001   Negative

                    System.Collections.Generic.Dictionary<string, string> valueDictionay = new System.Collections.Generic.Dictionary<string, string>();
                    // Word 0 = 1 decodes to Negative and 0 to None. Any other value is not an enum
                    // member and converts to its digits.
                    valueDictionay.Add(Feature, ((enumNegativeImage)infoData[0]).ToString());
                    AddToPrintTicket(printCap, pt, valueDictionay);

                }
                else
                {
                    System.Collections.Generic.Dictionary<string, string> defaultValue = new System.Collections.Generic.Dictionary<string, string>();
                    defaultValue.Add(Feature, enumNegativeImage.None.ToString());
                    this.AddToPrintTicket(printCap, pt, defaultValue);
                }
            }
        }

        public override void ConvertPrintTicketToData(PrintTicket.KxPrintTicket pt, PrintTicket.KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                PrintTicket.KxPrintCapabilities printCap = new PrintTicket.KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                System.Collections.Generic.Dictionary<string, string> dictionary = GetPrintTicketValues(printCap, pt);

                // An empty result leaves the stored record untouched.
                if (dictionary.Count > 0)
                {
                    ushort[] tmpData = new ushort[FeatureDataSize];
                    for (int index = 0; index < tmpData.Length; index++)
                    {
                        tmpData[index] &= 0;
                    }

                    if (dictionary.ContainsKey(Feature))
                    {
                        // Enum.Parse throws ArgumentException on an unknown name. When the key is
                        // absent the word stays 0, which reads back as None.
                        tmpData[0] |= (ushort)((enumNegativeImage)System.Enum.Parse(typeof(enumNegativeImage), dictionary[Feature]));
                    }

                    updData.WriteData(UPDData.FeaturesEnum.Negative, tmpData);
                }
            }
        }
    }
}
