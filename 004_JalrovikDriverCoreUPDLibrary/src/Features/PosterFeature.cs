/*
 * Converts poster printing settings between a print ticket and three 16-bit words of device data.
 * AddToPrintCapabities declares a public poster feature whose unnamed options carry a
 * sheets-per-page value. It also adds three private sub-features for print format, crop marks and
 * assembly marks, a separate top-level overlap-edges feature, and an integer parameter for the
 * overlap width. The two conversion methods unpack and repack these settings through a fixed bit
 * layout. Word 0 holds sheets per page in its low byte and print format in its high byte. Word 1
 * holds the overlap-edges, crop-marks and assembly-marks flags in separate nibbles, and word 2
 * holds the overlap width.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Encapsulates GalteTro Poster Print Ticket generation and conversion functionality.
    /// </summary>
    internal class PosterFeature : BaseFeature
    {
        private const string Feature = "PagePoster";
        private const string SheetsPerPageProperty = "SheetsPerPage";

        /// <summary>
        /// Three words: sheets and format packed together, the packed on/off flags, and the overlap
        /// width.
        /// </summary>
        private int FeatureDataSize = 3;

        private static class PrintFormat
        {
            internal const string Feature = "PrintFormat";
            internal const string PosterPages = "PosterPages";
            internal const string ProofSheet = "ProofSheet";
            internal const string PosterAndProof = "PosterAndProof";
        }

        /// <summary>
        /// Stored in the high byte of word 0; for example, ProofSheet contributes 0x0100.
        /// </summary>
        private enum enumPosterPrintFormat : ushort
        {
            PosterPages = 0,
            ProofSheet = 0x1,
            PosterAndProof = 0x2
        }

        private static class CropMarks
        {
            internal const string Feature = "CropMarks";
        }

        private static class AssemblyMarks
        {
            internal const string Feature = "AssemblyMarks";
        }

        private static class PagePosterOverlapEdges
        {
            internal const string Feature = "PagePosterOverlapEdges";
            internal const string OverlapEdgesSizeProperty = "OverlapEdgesSize";
            internal const string PagePosterOverlapEdgesSize = "PagePosterOverlapEdgesSize";
        }

        /// <summary>
        /// Resolves names for everything built here. The poster feature, its sheets property, the
        /// Off and On option names and the null name of the unnamed sheets options are public. The
        /// print format, mark and overlap-edge names are private, and any other name throws
        /// NotSupportedException.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case SheetsPerPageProperty:
                case "Off":
                case "On":
                case null:
                    return KxPTPCNamespace.Public;

                case PrintFormat.Feature:
                case PrintFormat.PosterPages:
                case PrintFormat.ProofSheet:
                case PrintFormat.PosterAndProof:
                case CropMarks.Feature:
                case AssemblyMarks.Feature:
                case PagePosterOverlapEdges.Feature:
                case PagePosterOverlapEdges.OverlapEdgesSizeProperty:
                case PagePosterOverlapEdges.PagePosterOverlapEdgesSize:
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
            KxPCOption option = null;

            // Each count becomes its own option with no name, told apart only by its SheetsPerPage
            // value, which is why GetNS must accept null.
            List<int> piSheetsPerPage = new List<int>() { 1, 4, 9, 16, 25 };

            foreach (int piSheets in piSheetsPerPage)
            {
                option = new KxPCOption(null, KxPTPCConstraint.None, GetNS);
                feature.Options.Add(option);
                option.ScoredProperties.Add(
                    new KxPTPCScoredProperty(SheetsPerPageProperty, GetNS)
                    {
                        ScoredPropertyType = KxPTScoredPropertyType.Value,
                        ScoredPropertyValueType = KxPTPCValueType.Int,
                        ScoredPropertyValue = piSheets.ToString()
                    });
            }

            KxPCFeature feature_PrintFormat = new KxPCFeature(PrintFormat.Feature, GetNS);
            feature.SubFeatures.Add(feature_PrintFormat);
            feature_PrintFormat.Options.Add(new KxPCOption(enumPosterPrintFormat.PosterPages.ToString(), KxPTPCConstraint.None, GetNS));
            feature_PrintFormat.Options.Add(new KxPCOption(enumPosterPrintFormat.ProofSheet.ToString(), KxPTPCConstraint.None, GetNS));
            feature_PrintFormat.Options.Add(new KxPCOption(enumPosterPrintFormat.PosterAndProof.ToString(), KxPTPCConstraint.None, GetNS));

            KxPCFeature feature_CropMarks = new KxPCFeature(CropMarks.Feature, GetNS);
            feature.SubFeatures.Add(feature_CropMarks);
            feature_CropMarks.Options.Add(new KxPCOption(enumOffOn.Off.ToString(), KxPTPCConstraint.None, GetNS));
            feature_CropMarks.Options.Add(new KxPCOption(enumOffOn.On.ToString(), KxPTPCConstraint.None, GetNS));

            KxPCFeature feature_AssemblyMarks = new KxPCFeature(AssemblyMarks.Feature, GetNS);
            feature.SubFeatures.Add(feature_AssemblyMarks);
            feature_AssemblyMarks.Options.Add(new KxPCOption(enumOffOn.Off.ToString(), KxPTPCConstraint.None, GetNS));
            feature_AssemblyMarks.Options.Add(new KxPCOption(enumOffOn.On.ToString(), KxPTPCConstraint.None, GetNS));

            // Unlike the three sub-features above, overlap edges is added as a top-level feature
            // of printCap.
            KxPCFeature feature_PPOverlapEdges = new KxPCFeature(PagePosterOverlapEdges.Feature, GetNS);
            printCap.Features.Add(feature_PPOverlapEdges);

            feature_PPOverlapEdges.Options.Add(new KxPCOption(enumOffOn.Off.ToString(), KxPTPCConstraint.None, GetNS));
            // Only the On option refers to the width parameter, and it does so through a parameter
            // reference rather than a fixed value.
            option = new KxPCOption(enumOffOn.On.ToString(), KxPTPCConstraint.None, GetNS);
            feature_PPOverlapEdges.Options.Add(option);
            option.ScoredProperties.Add(
                new KxPTPCScoredProperty(PagePosterOverlapEdges.OverlapEdgesSizeProperty, GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(PagePosterOverlapEdges.PagePosterOverlapEdgesSize),
                    ScoredPropertyValue = PagePosterOverlapEdges.PagePosterOverlapEdgesSize
                });

            // The width is an integer from 0 to 1200 thousandths of an inch, so at most 1.2
            // inches, with a default of 0. It is stored unscaled in word 2.
            printCap.Parameters.Add(new KxPCParameterDef(PagePosterOverlapEdges.PagePosterOverlapEdgesSize, GetNS)
            {
                ParameterDefValueType = KxPTPCValueType.Int,
                DefValue = "0",
                MinValue = "0",
                MaxValue = "1200",
                Unit = "thousandths of an inch"
            });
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
                // AddToPrintTicket, so removal and re-adding work from the same definitions.
                this.RemoveExistingPrintTicket(printCap, pt);

                ushort[] usFeatureData = updData.ReadData(UPDData.FeaturesEnum.Poster);

                // Anything but exactly three words, including null, uses the defaults in the else
                // branch.
                if (usFeatureData != null && usFeatureData.Length == this.FeatureDataSize)
                {
                    // Unpacking example: word 0 = 0x0109 gives SheetsPerPage 9 and print format 1
                    // (ProofSheet). Word 1 splits into bits 12-15 for overlap edges, bits 4-7 for
                    // crop marks and bits 0-3 for assembly marks, each cast to enumOffOn. Word 2
                    // becomes the overlap width as a decimal string.
                    Dictionary<string, string> properties = new Dictionary<string, string>() {
                        {SheetsPerPageProperty, ((ushort)(usFeatureData[0] & 0xFF)).ToString()},
                        {PrintFormat.Feature, ((enumPosterPrintFormat)(ushort)(((ushort)((usFeatureData[0] & 0xFF00)) >> 8))).ToString()},
                        {CropMarks.Feature, ((enumOffOn)(ushort)(((ushort)((usFeatureData[1] & 0xF0)) >> 4))).ToString()},
                        {AssemblyMarks.Feature, ((enumOffOn)(ushort)(((ushort)(usFeatureData[1] & 0xF)))).ToString()},
                        {PagePosterOverlapEdges.Feature, ((enumOffOn)(ushort)(((ushort)((usFeatureData[1] & 0xF000)) >> 12))).ToString()},
                        {PagePosterOverlapEdges.PagePosterOverlapEdgesSize, usFeatureData[2].ToString()},
                    };

                    this.AddToPrintTicket(printCap, pt, properties);
                }
                else
                {
                    // Defaults: one sheet, poster pages only, no marks, no overlap edges and zero
                    // width.
                    Dictionary<string, string> properties = new Dictionary<string, string>() {
                        {SheetsPerPageProperty, "1"},
                        {PrintFormat.Feature, enumPosterPrintFormat.PosterPages.ToString()},
                        {CropMarks.Feature,  enumOffOn.Off.ToString()},
                        {AssemblyMarks.Feature, enumOffOn.Off.ToString()},
                        {PagePosterOverlapEdges.Feature, enumOffOn.Off.ToString()},
                        {PagePosterOverlapEdges.PagePosterOverlapEdgesSize, "0"}
                    };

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

                // If the ticket yields no values, nothing is written, and this method leaves the
                // device data as it was.
                if (properties.Count > 0)
                {
                    ushort[] usFeatureData = new ushort[FeatureDataSize];

                    for (int i = 0; i < usFeatureData.Length; i++)
                        usFeatureData[i] = 0;

                    // Sheets per page is ORed unshifted into the low byte; ushort.Parse throws on
                    // text that is not a 16-bit unsigned number.
                    if (properties.ContainsKey(SheetsPerPageProperty))
                        usFeatureData[0] = usFeatureData[0] |= ushort.Parse(properties[SheetsPerPageProperty]);

                    // Print format goes into the high byte. For example, SheetsPerPage 9 with
                    // ProofSheet packs word 0 as 0x0109, the inverse of the unpacking above.
                    if (properties.ContainsKey(PrintFormat.Feature))
                        usFeatureData[0] = usFeatureData[0] |= (ushort)((ushort)Enum.Parse(typeof(enumPosterPrintFormat), properties[PrintFormat.Feature]) << 8);

                    // The three on/off flags share word 1 at shifts of 4, 0 and 12, matching the
                    // masks used when reading. Enum.Parse throws for a name that is not an
                    // enumOffOn member.
                    if (properties.ContainsKey(CropMarks.Feature))
                        usFeatureData[1] = usFeatureData[1] |= (ushort)((ushort)Enum.Parse(typeof(enumOffOn), properties[CropMarks.Feature]) << 4);

                    if (properties.ContainsKey(AssemblyMarks.Feature))
                        usFeatureData[1] = usFeatureData[1] |= (ushort)((ushort)Enum.Parse(typeof(enumOffOn), properties[AssemblyMarks.Feature]));

                    if (properties.ContainsKey(PagePosterOverlapEdges.Feature))
                        usFeatureData[1] = usFeatureData[1] |= (ushort)((ushort)Enum.Parse(typeof(enumOffOn), properties[PagePosterOverlapEdges.Feature]) << 12);

                    // The width is stored as parsed, in thousandths of an inch, and fills the
                    // whole of word 2.
                    if (properties.ContainsKey(PagePosterOverlapEdges.PagePosterOverlapEdgesSize))
                        usFeatureData[2] = ushort.Parse(properties[PagePosterOverlapEdges.PagePosterOverlapEdgesSize]);

                    updData.WriteData(UPDData.FeaturesEnum.Poster, usFeatureData);
                }
            }
        }
    }
}
