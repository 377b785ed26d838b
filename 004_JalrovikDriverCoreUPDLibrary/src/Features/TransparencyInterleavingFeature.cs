/*
 * Translates the transparency interleaving setting between a one-word UPDData record and Print
 * Ticket entries, and publishes it as a Print Capabilities feature. Each conversion first builds
 * its own KxPrintCapabilities through AddToPrintCapabities, so the feature, its options and the
 * media parameter are defined in one place for both directions. ConvertDataToPrintTicket clears
 * earlier entries from the ticket, decodes the word and passes a name-to-value dictionary to
 * AddToPrintTicket. ConvertPrintTicketToData does the reverse: it reads values through
 * GetPrintTicketValues, packs them into one word and stores it with WriteData.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates Transparency Interleaving (a sheet after each transparency) Print Ticket generation and conversion functionality.
    /// </summary>
    internal class TransparencyInterleavingFeature : BaseFeature
    {
        /// <summary>
        /// Number of ushort words the stored record must have; a record of any other length is
        /// treated as absent and replaced by the defaults.
        /// </summary>
        private int FeatureDataSize = 1;
        /// <summary>
        /// Member names become the option names in the ticket, and member values are the low byte
        /// of the stored word, so renaming or renumbering a member changes both.
        /// </summary>
        enum enumTransparencyInterleaving : ushort { Off, BlankInterleave, PrintedInterleave }

        private const string Feature = "JobTransparencyInterleaving";
        private const string InterleaveMedia = "InterleaveMedia";
        private const string JobTransparencyInterleavingMedia = "JobTransparencyInterleavingMedia";

        /// <summary>
        /// Resolves the namespace of every name this feature emits. Off is Public and the rest are
        /// Private. Any unlisted name throws NotSupportedException, so a new option or parameter
        /// name must be added here before it is used.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                // Off is matched through Common.Off, so
                // enumTransparencyInterleaving.Off.ToString() must give the same text or the
                // lookup in AddToPrintCapabities throws.
                case Common.Off:
                    return KxPTPCNamespace.Public;
                case Feature:
                case InterleaveMedia:
                case JobTransparencyInterleavingMedia:
                case "BlankInterleave":
                case "PrintedInterleave":
                    return KxPTPCNamespace.Private;
                default:
                    throw new NotSupportedException();
            }
        }

        public TransparencyInterleavingFeature()
        {
        }

        /// <summary>
        /// Adds three options and the string parameter JobTransparencyInterleavingMedia. The
        /// parameter's limits 0 and 31 are parsed by KxPrintCapabilities.WriteParameterDef with
        /// int.Parse as character lengths, so they must stay plain integer strings; its default is
        /// the AutoSelect name.
        /// </summary>
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            KxPCFeature f = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(f);

            f.Options.Add(new KxPCOption(enumTransparencyInterleaving.Off.ToString(), KxPTPCConstraint.None, GetNS));
            // Both interleaving options carry a scored property that references the media
            // parameter; Off has none.
            foreach (enumTransparencyInterleaving value in new[] { enumTransparencyInterleaving.BlankInterleave, enumTransparencyInterleaving.PrintedInterleave })
            {
                KxPCOption option = new KxPCOption(value.ToString(), KxPTPCConstraint.None, GetNS);
                f.Options.Add(option);
                option.ScoredProperties.Add(new KxPTPCScoredProperty(InterleaveMedia, GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(JobTransparencyInterleavingMedia),
                    ScoredPropertyValue = JobTransparencyInterleavingMedia
                });
            }

            //The value of JobTransparencyInterleavingMedia is the media type or source of the interleaved sheets
            printCap.Parameters.Add(new KxPCParameterDef(JobTransparencyInterleavingMedia, GetNS)
            {
                ParameterDefValueType = KxPTPCValueType.String,
                DefValue = enumMediaTypeAndSource.AutoSelect.ToString(),
                MinValue = "0",
                MaxValue = Convert.ToString(32 - 1),
                Unit = "characters"
            });
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                // The capabilities built here are the only description of the feature that
                // RemoveExistingPrintTicket and AddToPrintTicket receive.
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] infoData = updData.ReadData(UPDData.FeaturesEnum.TransparencyInterleaving);

                Dictionary<string, string> valueDictionay = new Dictionary<string, string>();
                // Example: word 0x0302 gives low byte 2, PrintedInterleave, and high byte 3, the
                // enumMediaTypeAndSource member whose value is 3. A null record or one with a
                // different length uses the defaults below.
                if (infoData != null && infoData.Length == FeatureDataSize)
                {
                    //0[7:0]  0:Off 1:BlankInterleave 2:PrintedInterleave
                    //0[15:8] media type and source of the interleaved sheets
                    valueDictionay.Add(Feature, ((enumTransparencyInterleaving)(infoData[0] & 0x00FF)).ToString());
                    valueDictionay.Add(JobTransparencyInterleavingMedia, ((enumMediaTypeAndSource)(infoData[0] >> 8)).ToString());
                }
                else
                {
                    // The defaults are Off with the AutoSelect media name, matching the parameter
                    // default declared in AddToPrintCapabities.
                    valueDictionay.Add(Feature, enumTransparencyInterleaving.Off.ToString());
                    valueDictionay.Add(JobTransparencyInterleavingMedia, enumMediaTypeAndSource.AutoSelect.ToString());
                }

                AddToPrintTicket(printCap, pt, valueDictionay);
            }
        }

        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                Dictionary<string, string> dictionary = GetPrintTicketValues(printCap, pt);

                // Nothing is written when the ticket yields no values, so the stored record keeps
                // what it held.
                if (dictionary.Count > 0)
                {
                    ushort[] tmpData = new ushort[FeatureDataSize];

                    // Enum.Parse throws ArgumentException for a name that is not a member; the
                    // 0x00FF mask keeps the mode in the low byte.
                    if (dictionary.ContainsKey(Feature))
                    {
                        tmpData[0] |= (ushort)((ushort)((enumTransparencyInterleaving)Enum.Parse(typeof(enumTransparencyInterleaving), dictionary[Feature])) & 0x00FF);
                    }

                    // The media value is shifted into the high byte and ORed in, and the ushort
                    // cast drops bits above 16. Example: PrintedInterleave with media value 3
                    // gives 2 | 0x0300 = 0x0302, the inverse of the decoding.
                    if (dictionary.ContainsKey(JobTransparencyInterleavingMedia))
                    {
                        tmpData[0] |= (ushort)((ushort)((enumMediaTypeAndSource)Enum.Parse(typeof(enumMediaTypeAndSource), dictionary[JobTransparencyInterleavingMedia])) << 8);
                    }

                    updData.WriteData(UPDData.FeaturesEnum.TransparencyInterleaving, tmpData);
                }
            }
        }
    }
}
