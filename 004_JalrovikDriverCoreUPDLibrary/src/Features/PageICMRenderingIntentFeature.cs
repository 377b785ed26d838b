/*
 * Maps the ICM rendering intent between a one-word record in UPDData and the public
 * PageICMRenderingIntent print ticket feature, which has four options. AddToPrintCapabities
 * describes the feature, and each conversion rebuilds that description as the schema for the
 * BaseFeature helpers. Decoding casts word 0 to the enum name, defaulting to AbsoluteColorimetric
 * when the record is missing or not one word long. Encoding parses the name back to its number and
 * writes it only when the ticket produced values.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    internal class PageICMRenderingIntentFeature : BaseFeature
    {
        private int FeatureDataSize = 1;
        /// <summary>
        /// Member order fixes the stored numbers, from 0 for AbsoluteColorimetric to 3 for
        /// BusinessGraphics, matching the decoding notes below.
        /// </summary>
        enum enumICMRenderingIntent : ushort { AbsoluteColorimetric, RelativeColorimetric, Photographs, BusinessGraphics }

        private const string Feature = "PageICMRenderingIntent";
        private const string AbsoluteColorimetric = "AbsoluteColorimetric";
        private const string RelativeColorimetric = "RelativeColorimetric";
        private const string Photographs = "Photographs";
        private const string BusinessGraphics = "BusinessGraphics";

        /// <summary>
        /// Every feature and option name here is public. Names outside the list throw
        /// NotSupportedException, so a new intent needs both an enum member and a case here.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case AbsoluteColorimetric:
                case RelativeColorimetric:
                case Photographs:
                case BusinessGraphics:
                    return KxPTPCNamespace.Public;


                default:
                    throw new System.NotSupportedException();
            }
        }
        public PageICMRenderingIntentFeature()
        {
        }
        public override void AddToPrintCapabities(PrintTicket.KxPrintCapabilities printCap)
        {
            PrintTicket.KxPCFeature f = new PrintTicket.KxPCFeature(Feature, GetNS);
            printCap.Features.Add(f);

            // Option names come from the enum, so they are the same strings that decoding
            // produces.
            f.Options.Add(new PrintTicket.KxPCOption(enumICMRenderingIntent.AbsoluteColorimetric.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            f.Options.Add(new PrintTicket.KxPCOption(enumICMRenderingIntent.RelativeColorimetric.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            f.Options.Add(new PrintTicket.KxPCOption(enumICMRenderingIntent.Photographs.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            f.Options.Add(new PrintTicket.KxPCOption(enumICMRenderingIntent.BusinessGraphics.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
        }

        public override void ConvertDataToPrintTicket(PrintTicket.KxPrintTicket pt, PrintTicket.KxPrintTicket ptData, UPDData updData)
        {

            if (pt != null && updData != null)
            {
                PrintTicket.KxPrintCapabilities printCap = new PrintTicket.KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                // Called with the same schema before either branch adds values, so it acts on this
                // feature's entries in pt first.
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] infoData = updData.ReadData(UPDData.FeaturesEnum.ICMRenderingIntent);

                // A null record, or one of any length other than one word, uses the default
                // branch.
                if (infoData != null && infoData.Length == FeatureDataSize)
                {

                    //[0]    0000 0000 0000 0001  icm_rendering_intent      
                    //This byte shows PageICMRenderingIntent. Supported enums are:                  
                    //0: Absolutecolorimetric
                    //1: Relative colorimetric
                    //2: Photographs
                    //3: Business graphics


                    System.Collections.Generic.Dictionary<string, string> valueDictionay = new System.Collections.Generic.Dictionary<string, string>();
                    // Word 0 = 2 decodes to Photographs. A value above 3 is not an enum member and
                    // converts to its digits.
                    valueDictionay.Add(Feature, ((enumICMRenderingIntent)infoData[0]).ToString());
                    AddToPrintTicket(printCap, pt, valueDictionay);

                }
                else
                {
                    System.Collections.Generic.Dictionary<string, string> defaultValue = new System.Collections.Generic.Dictionary<string, string>();
                    // The default is AbsoluteColorimetric, whose value is 0, so it matches what an
                    // all-zero record decodes to.
                    defaultValue.Add(Feature, enumICMRenderingIntent.AbsoluteColorimetric.ToString());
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
                        // Photographs parses back to 2, and an unknown name throws
                        // ArgumentException. A missing key leaves the word at 0, which decodes as
                        // AbsoluteColorimetric.
                        tmpData[0] |= (ushort)((enumICMRenderingIntent)System.Enum.Parse(typeof(enumICMRenderingIntent), dictionary[Feature]));
                    }
                    updData.WriteData(UPDData.FeaturesEnum.ICMRenderingIntent, tmpData);
                }
            }
        }
    }
}
