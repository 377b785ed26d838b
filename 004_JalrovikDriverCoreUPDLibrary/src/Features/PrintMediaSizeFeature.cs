/*
 * Converts a page media size setting between a stored five-word data block and a print ticket, and
 * publishes the matching print capabilities. AddToPrintCapabities builds the feature: an
 * AutoSelect option, one option per listed device media size with a fixed width and height, and a
 * CustomMediaSize option whose width and height point to two range-limited parameters. Both
 * conversion methods rebuild these capabilities on every call and use them to read or write ticket
 * values. GetNS supplies the public or private namespace for every name the feature emits.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Describes the Print Media Size feature
    /// </summary>
    internal class PrintMediaSizeFeature : BaseModelFeature
    {
        private const string Feature = "PagePrintMediaSize";
        private const string AutoSelect = "AutoSelect";
        private const string CustomMediaSize = "CustomMediaSize";
        /// <summary>
        /// The first pair names the width and height scored properties on each option; the second
        /// pair names the parameters that hold a user-entered custom size.
        /// </summary>
        private const string PagePrintMediaSizeWidth = "PagePrintMediaSizeWidth";
        private const string PagePrintMediaSizeHeight = "PagePrintMediaSizeHeight";
        private const string PagePrintMediaSizeMediaSizeWidth = "PagePrintMediaSizeMediaSizeWidth";
        private const string PagePrintMediaSizeMediaSizeHeight = "PagePrintMediaSizeMediaSizeHeight";

        /// <summary>
        /// Length of the stored block in 16-bit words: index 0 is the media size enum value, 1 and
        /// 2 are width low and high, 3 and 4 are height low and high.
        /// </summary>
        private int FeatureDataSize = 5;

        /// <summary>
        /// Namespace lookup passed as a delegate to every feature, option, scored property and
        /// parameter built here, so each name they carry must resolve in this switch.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case PagePrintMediaSizeWidth:
                case PagePrintMediaSizeHeight:
                case PagePrintMediaSizeMediaSizeWidth:
                case PagePrintMediaSizeMediaSizeHeight:
                    return KxPTPCNamespace.Private;
                case AutoSelect:
                case CustomMediaSize:
                    return KxPTPCNamespace.Public;
                default:
                    // A media size name from the value map is public unless it is one of the names
                    // listed below.
                    if (MediaSizeValuesMap.Values.Contains(s))
                    {
                        switch (s)
                        {
                            case "Oficio2":
                            case "PRC8K":
                            case "PRC16K":
                            case "Foolscap":
                            case "YOUNAGA3":
                            case "JapanYou2Envelope":
                            case "Stockform":
                            case "KAKUGATA2":
                            case "NAGAGATA3":
                            case "NAGAGATA4":
                            case "LedgerFull":
                                return KxPTPCNamespace.Private;
                            default:
                                return KxPTPCNamespace.Public;
                        }
                    }
                    else
                    {
                        // Any name that is neither one of the constants nor a map value throws
                        // here.
                        throw new NotSupportedException();
                    }
            }
        }

        public PrintMediaSizeFeature(IPrinterPropertyBag dpb) : base(dpb)
        {
        }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            var feature = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(feature);
            feature.Options.Add(new KxPCOption(AutoSelect, KxPTPCConstraint.None, GetNS));
            KxPCOption option = null;
            // A device size becomes an option only when its converted name is in this list; sizes
            // whose name is null or unlisted are left out.
            foreach (MD_MEDIA_SIZE mediaSize in MediaSizes)
            {
                var s = ValueIDToPTOption(mediaSize.ValueID);
                if (s != null)
                {
                    switch (s)
                    {
                        case "NorthAmericaLegal":
                        case "JapanYou4Envelope":
                        case "JapanYou2Envelope":
                        case "NorthAmericaStatement":
                        case "NorthAmericaExecutive":
                        case "NorthAmericaLetter":
                        case "OtherMetricFolio":
                        case "ISOA3":
                        case "ISOA4":
                        case "ISOA5":
                        case "ISOA6":
                        case "PRC8K":
                        case "ISOB5Envelope":
                        case "ISOC4Envelope":
                        case "ISOC5Envelope":
                        case "ISODLEnvelope":
                        case "NorthAmericaNumber10Envelope":
                        case "NorthAmericaPersonalEnvelope":
                        case "NorthAmericaNumber9Envelope":
                        case "NorthAmericaMonarchEnvelope":
                        case "JapanHagakiPostcard":
                        case "NorthAmericaTabloid":
                        case "ISOSRA3":
                        case "Oficio2":
                        case "KAKUGATA2":
                        case "NAGAGATA3":
                        case "NAGAGATA4":
                        case "Stockform":
                        case "JISB4":
                        case "JISB5":
                        case "JISB6":
                        case "Ledger":
                        case "PRC16K":
                        case "Foolscap":
                        case "YOUNAGA3":
                        case "LedgerFull":
                        case "JapanDoubleHagakiPostcardRotated":
                            option = new KxPCOption(ValueIDToPTOption(mediaSize.ValueID), KxPTPCConstraint.None, GetNS);
                            feature.Options.Add(option);
                            // Width and height are stored as integer text equal to the size fields
                            // times 100; for example, PageSizeMmX 210 gives "21000".
                            option.ScoredProperties.Add(new KxPTPCScoredProperty(PagePrintMediaSizeWidth, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = (mediaSize.PageSizeMmX * 100).ToString() });
                            option.ScoredProperties.Add(new KxPTPCScoredProperty(PagePrintMediaSizeHeight, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = (mediaSize.PageSizeMmY * 100).ToString() });
                            break;
                    }
                }
            }
            // Added last, the custom option takes its width and height from the parameters instead
            // of fixed values.
            option = new KxPCOption(CustomMediaSize, KxPTPCConstraint.None, GetNS);
            feature.Options.Add(option);
            option.ScoredProperties.Add(new KxPTPCScoredProperty(PagePrintMediaSizeWidth, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PagePrintMediaSizeMediaSizeWidth), ScoredPropertyValue = PagePrintMediaSizeMediaSizeWidth });
            option.ScoredProperties.Add(new KxPTPCScoredProperty(PagePrintMediaSizeHeight, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PagePrintMediaSizeMediaSizeHeight), ScoredPropertyValue = PagePrintMediaSizeMediaSizeHeight });
            // Width ranges from 104986 to 304800 and height from 148082 to 457200. Each default
            // equals its minimum.
            printCap.Parameters.Add(new KxPCParameterDef(PagePrintMediaSizeMediaSizeWidth, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "104986", MinValue = "104986", MaxValue = "304800", Unit = "microns" });
            printCap.Parameters.Add(new KxPCParameterDef(PagePrintMediaSizeMediaSizeHeight, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "148082", MinValue = "148082", MaxValue = "457200", Unit = "microns" });
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            // Nothing is written to the ticket when either the ticket or the stored data is null.
            if (pt != null && updData != null)
            {
                // Capabilities are rebuilt so that removing old entries and adding new ones work
                // against the current option list.
                var pc = new KxPrintCapabilities();
                AddToPrintCapabities(pc);
                RemoveExistingPrintTicket(pc, pt);
                var d = updData.ReadData(UPDData.FeaturesEnum.PrintMediaSize);
                // A missing block or one of the wrong length falls through to the AutoSelect
                // default below.
                if (d != null && d.Length == FeatureDataSize)
                {
                    // Each 32-bit size is joined from two words, high word first. For example,
                    // d[2]=0x4 and d[1]=0x8828 give 297000. A d[0] that matches no enum member
                    // turns into its number as text.
                    var ss = new Dictionary<string, string>
                    {
                        { Feature, ((enumMediaSize)d[0]).ToString() },
                        { PagePrintMediaSizeWidth, ((d[2] << 16) | d[1]).ToString() },
                        { PagePrintMediaSizeHeight, ((d[4] << 16) | d[3]).ToString() }
                    };
                    // For a custom size, the parameter entries repeat width and height so the
                    // ticket carries the values the custom option references.
                    if (ss[Feature] == enumMediaSize.CustomMediaSize.ToString())
                    {
                        ss.Add(PagePrintMediaSizeMediaSizeWidth, ss[PagePrintMediaSizeWidth]);
                        ss.Add(PagePrintMediaSizeMediaSizeHeight, ss[PagePrintMediaSizeHeight]);
                    }
                    AddToPrintTicket(pc, pt, ss);
                }
                else
                {
                    // The default is AutoSelect with zero width and height.
                    var ss = new Dictionary<string, string>
                    {
                        { Feature, enumMediaSize.AutoSelect.ToString() },
                        { PagePrintMediaSizeWidth, "0" },
                        { PagePrintMediaSizeHeight, "0" }
                    };
                    AddToPrintTicket(pc, pt, ss);
                }
            }
        }

        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                var pc = new KxPrintCapabilities();
                AddToPrintCapabities(pc);

                // Only values this feature's capabilities describe are read back from the ticket;
                // an empty result leaves the stored data untouched.
                var ptValues = GetPrintTicketValues(pc, pt);
                if (ptValues.Count > 0)
                {
                    var d = new ushort[FeatureDataSize];
                    for (int i = 0; i < d.Length; i++)
                    {
                        d[i] = 0;
                    }

                    if (ptValues.ContainsKey(Feature))
                    {
                        // The ticket's option name must match an enumMediaSize member name,
                        // otherwise Enum.Parse throws.
                        d[0] |= (ushort)Enum.Parse(typeof(enumMediaSize), ptValues[Feature]);
                        uint width = 0;
                        uint height = 0;

                        // A named size takes its dimensions from the capabilities, not the ticket.
                        // AutoSelect has no scored properties, so its width and height stay 0.
                        if (ptValues[Feature] != enumMediaSize.CustomMediaSize.ToString())
                        {
                            var s = pc.Features.FirstOrDefault(x => x.FeatureName == Feature)?.Options?.FirstOrDefault(x => x.OptionName == ptValues[Feature])?.ScoredProperties?.FirstOrDefault(x => x.ScoredPropertyName == PagePrintMediaSizeWidth)?.ScoredPropertyValue;
                            if (s != null)
                            {
                                width = uint.Parse(s);
                            }
                            s = pc.Features.FirstOrDefault(x => x.FeatureName == Feature)?.Options?.FirstOrDefault(x => x.OptionName == ptValues[Feature])?.ScoredProperties?.FirstOrDefault(x => x.ScoredPropertyName == PagePrintMediaSizeHeight)?.ScoredPropertyValue;
                            if (s != null)
                            {
                                height = uint.Parse(s);
                            }
                        }
                        else
                        {
                            // A custom size reads the parameter values; a missing one leaves that
                            // dimension at 0. Text that is non-numeric, negative or too large for
                            // uint makes uint.Parse throw.
                            if (ptValues.ContainsKey(PagePrintMediaSizeMediaSizeWidth))
                            {
                                width = uint.Parse(ptValues[PagePrintMediaSizeMediaSizeWidth]);
                            }
                            if (ptValues.ContainsKey(PagePrintMediaSizeMediaSizeHeight))
                            {
                                height = uint.Parse(ptValues[PagePrintMediaSizeMediaSizeHeight]);
                            }
                        }

                        // Splits each size into low and high words, the reverse of the join on
                        // read; for example, 297000 becomes d[1]=0x8828 and d[2]=0x4.
                        d[1] |= (ushort)(width & 0xFFFF);
                        d[2] |= (ushort)((width >> 16) & 0xFFFF);
                        d[3] |= (ushort)(height & 0xFFFF);
                        d[4] |= (ushort)((height >> 16) & 0xFFFF);
                    }
                    // If the ticket gave values but no media size option, the block written is all
                    // zeros.
                    updData.WriteData(UPDData.FeaturesEnum.PrintMediaSize, d);
                }
            }
        }

    }
}
