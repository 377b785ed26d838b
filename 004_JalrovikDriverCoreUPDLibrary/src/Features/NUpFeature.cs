/*
 * Maps the pages-per-sheet layout between a two-word NUp record in UPDData and a print ticket
 * feature that has two sub-features, one for presentation direction and one for border style.
 * AddToPrintCapabities builds the feature description. Both conversion methods first rebuild that
 * description in a fresh capabilities object, so the BaseFeature ticket helpers know which
 * feature, options and properties to read or write. ConvertDataToPrintTicket decodes the words
 * into name/value pairs, or uses one page per sheet, Auto and None when the record is missing or
 * the wrong length. ConvertPrintTicketToData reads the pairs back and packs them into the same
 * word layout.
 */
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    internal class NUpFeature : BaseFeature
    {
        /// <summary>
        /// Number of 16-bit words in the NUp record. Word 0 holds pages per sheet, and word 1 packs
        /// border style in its high byte and presentation direction in its low byte.
        /// </summary>
        private int FeatureDataSize = 2;
        /// <summary>
        /// The underlying values match the low byte of word 1, so casting 0..8 gives the option
        /// name and parsing a name gives back the stored number.
        /// </summary>
        enum enumNUpPresentationDirection : ushort { Auto, BottomRight, BottomLeft, TopRight, TopLeft, RightBottom, RightTop, LeftBottom, LeftTop }
        /// <summary>
        /// The underlying values match the high byte of word 1: 0 for None and 1 for Line.
        /// </summary>
        enum enumNUpBorderStyle : ushort { None, Line }

        private const string Feature = "JobNUpAllDocumentsContiguously";
        private static class PresentationDirection
        {
            internal const string Feature = "PresentationDirection";

            internal const string Auto = "Auto";
            internal const string BottomRight = "BottomRight";
            internal const string BottomLeft = "BottomLeft";
            internal const string TopRight = "TopRight";
            internal const string TopLeft = "TopLeft";
            internal const string RightBottom = "RightBottom";
            internal const string RightTop = "RightTop";
            internal const string LeftBottom = "LeftBottom";
            internal const string LeftTop = "LeftTop";
        }

        private static class BorderStyle
        {
            internal const string Feature = "BorderStyle";

            internal const string None = "None";
            internal const string Line = "Line";
        }

        private const string PagesPerSheetProperty = "PagesPerSheet";

        /// <summary>
        /// Supplies the namespace for each name this feature uses and is passed as a delegate to
        /// every capabilities object built below. The null case serves the unnamed pages-per-sheet
        /// options. Auto, the border-style sub-feature and Line resolve to the private namespace,
        /// while the other directions, None and the feature itself are public. Any name not listed
        /// throws NotSupportedException, so a new option name needs a case here.
        /// </summary>
        private static PrintTicket.KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case null:
                case PresentationDirection.Feature:
                case PresentationDirection.BottomLeft:
                case PresentationDirection.BottomRight:
                case PresentationDirection.LeftBottom:
                case PresentationDirection.LeftTop:
                case PresentationDirection.RightBottom:
                case PresentationDirection.RightTop:
                case PresentationDirection.TopLeft:
                case PresentationDirection.TopRight:
                case BorderStyle.None:
                case Feature:
                case PagesPerSheetProperty:
                    return PrintTicket.KxPTPCNamespace.Public;

                case PresentationDirection.Auto:
                case BorderStyle.Feature:
                case BorderStyle.Line:
                    return PrintTicket.KxPTPCNamespace.Private;

                default:
                    throw new NotSupportedException();
            }
        }

        public NUpFeature()
        {
        }

        public override void AddToPrintCapabities(PrintTicket.KxPrintCapabilities printCap)
        {
            PrintTicket.KxPCFeature nUpFeature = new PrintTicket.KxPCFeature(Feature, GetNS);
            printCap.Features.Add(nUpFeature);

            // The eight pages-per-sheet counts on offer. Each becomes an option told apart only by
            // its integer PagesPerSheet scored property; for example, the option for 4 carries the
            // value "4".
            List<int> FeatureValue = new List<int>();
            FeatureValue.Add(1);
            FeatureValue.Add(2);
            FeatureValue.Add(4);
            FeatureValue.Add(6);
            FeatureValue.Add(9);
            FeatureValue.Add(12);
            FeatureValue.Add(16);
            FeatureValue.Add(25);
            foreach (int valueOption in FeatureValue)
            {
                // The option is created with a null name, which is why GetNS has a null case.
                PrintTicket.KxPCOption option = new PrintTicket.KxPCOption(null, PrintTicket.KxPTPCConstraint.None, GetNS);
                nUpFeature.Options.Add(option);
                option.ScoredProperties.Add(new PrintTicket.KxPTPCScoredProperty(PagesPerSheetProperty, GetNS)
                {
                    ScoredPropertyType = PrintTicket.KxPTScoredPropertyType.Value,
                    ScoredPropertyValueType = PrintTicket.KxPTPCValueType.Int,
                    ScoredPropertyValue = valueOption.ToString()
                });
            }

            // Direction and border style are nested under the NUp feature instead of being added
            // to printCap.Features. Their option names come from the enum names, so they match the
            // strings produced while decoding.
            PrintTicket.KxPCFeature presentationDirection = new PrintTicket.KxPCFeature(PresentationDirection.Feature, GetNS);
            nUpFeature.SubFeatures.Add(presentationDirection);
            presentationDirection.Options.Add(new PrintTicket.KxPCOption(enumNUpPresentationDirection.Auto.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            presentationDirection.Options.Add(new PrintTicket.KxPCOption(enumNUpPresentationDirection.BottomRight.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            presentationDirection.Options.Add(new PrintTicket.KxPCOption(enumNUpPresentationDirection.BottomLeft.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            presentationDirection.Options.Add(new PrintTicket.KxPCOption(enumNUpPresentationDirection.TopRight.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            presentationDirection.Options.Add(new PrintTicket.KxPCOption(enumNUpPresentationDirection.TopLeft.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            presentationDirection.Options.Add(new PrintTicket.KxPCOption(enumNUpPresentationDirection.RightBottom.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            presentationDirection.Options.Add(new PrintTicket.KxPCOption(enumNUpPresentationDirection.RightTop.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            presentationDirection.Options.Add(new PrintTicket.KxPCOption(enumNUpPresentationDirection.LeftBottom.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            presentationDirection.Options.Add(new PrintTicket.KxPCOption(enumNUpPresentationDirection.LeftTop.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));

            PrintTicket.KxPCFeature borderStyle = new PrintTicket.KxPCFeature(BorderStyle.Feature, GetNS);
            nUpFeature.SubFeatures.Add(borderStyle);
            borderStyle.Options.Add(new PrintTicket.KxPCOption(enumNUpBorderStyle.None.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            borderStyle.Options.Add(new PrintTicket.KxPCOption(enumNUpBorderStyle.Line.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
        }

        public override void ConvertDataToPrintTicket(PrintTicket.KxPrintTicket pt, PrintTicket.KxPrintTicket ptData, UPDData updData)
        {
            // Nothing happens when either the ticket or the data store is null.
            if (pt != null && updData != null)
            {
                // A local capabilities object describing only this feature, handed to the
                // BaseFeature helpers as the schema for removing and adding entries.
                PrintTicket.KxPrintCapabilities printCap = new PrintTicket.KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                // Called with the same schema before either branch adds values, so it acts on this
                // feature's entries in pt ahead of the new ones.
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] infoData = updData.ReadData(UPDData.FeaturesEnum.NUp);

                // A null or wrongly sized record goes to the default branch instead of being
                // decoded.
                if (infoData != null && infoData.Length == FeatureDataSize)
                {
                    //[0]
                    //This word shows "pages_per_sheet"

                    //1[15:8]
                    //This byte shows "border_style"
                    //0: None
                    //1: Line

                    //1[7:0]
                    //This byte shows "n_up_presentation_direction". There are nine patterns below 
                    //0: Auto
                    //1: BottomRight
                    //2: BottomLeft
                    //3: TopRight
                    //4: TopLeft
                    //5: RightBottom
                    //6: RightTop
                    //7: LeftBottom
                    //8: LeftTop	

                    System.Collections.Generic.Dictionary<string, string> valueDictionay = new System.Collections.Generic.Dictionary<string, string>();

                    // Pages per sheet is passed on as the word's decimal value, without being
                    // checked against the eight offered counts.
                    valueDictionay.Add(PagesPerSheetProperty, infoData[0].ToString());
                    // The low byte gives the direction and the high byte gives the border, so word
                    // 1 = 0x0103 decodes to TopRight and Line. A byte outside an enum's range
                    // converts to its digits, so 9 becomes "9", because enum ToString returns the
                    // number for an undefined value.
                    valueDictionay.Add(PresentationDirection.Feature, ((enumNUpPresentationDirection)(infoData[1] & 0x00FF)).ToString());
                    valueDictionay.Add(BorderStyle.Feature, ((enumNUpBorderStyle)(infoData[1] >> 8)).ToString());
                    AddToPrintTicket(printCap, pt, valueDictionay);

                }
                else
                {
                    // Defaults used when no valid record exists: one page per sheet, Auto
                    // direction and no border.
                    System.Collections.Generic.Dictionary<string, string> defaultValue = new System.Collections.Generic.Dictionary<string, string>();

                    defaultValue.Add(PagesPerSheetProperty, "1");
                    defaultValue.Add(PresentationDirection.Feature, enumNUpPresentationDirection.Auto.ToString());
                    defaultValue.Add(BorderStyle.Feature, enumNUpBorderStyle.None.ToString());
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
                // Pairs read from pt through the schema. When none are found, nothing is written
                // and the stored record stays as it was.
                System.Collections.Generic.Dictionary<string, string> dictionary = GetPrintTicketValues(printCap, pt);

                if (dictionary.Count > 0)
                {
                    // The new array starts at zero and the loop keeps every word at zero, so any
                    // setting missing from the ticket is encoded as 0 in its field.
                    ushort[] tmpData = new ushort[FeatureDataSize];
                    for (int index = 0; index < tmpData.Length; index++)
                    {
                        tmpData[index] &= 0;
                    }

                    if (dictionary.ContainsKey(PagesPerSheetProperty))
                    {
                        // ushort.Parse throws on a non-numeric value or one outside 0..65535.
                        tmpData[0] |= (ushort)ushort.Parse(dictionary[PagesPerSheetProperty]);
                    }

                    if (dictionary.ContainsKey(PresentationDirection.Feature))
                    {
                        // Enum.Parse throws ArgumentException for a name that is not an enum
                        // member. The direction fills the low byte.
                        tmpData[1] |= (ushort)((enumNUpPresentationDirection)Enum.Parse(typeof(enumNUpPresentationDirection), dictionary[PresentationDirection.Feature]));
                    }

                    if (dictionary.ContainsKey(BorderStyle.Feature))
                    {
                        // The border value is shifted into the high byte and ORed with the
                        // direction, so Line with TopRight packs back to 0x0103, the reverse of
                        // the decoding above.
                        tmpData[1] |= (ushort)((ushort)((enumNUpBorderStyle)Enum.Parse(typeof(enumNUpBorderStyle), dictionary[BorderStyle.Feature])) << 8);
                    }
                    // Both words are written even when only some of the settings were present in
                    // the ticket.
                    updData.WriteData(UPDData.FeaturesEnum.NUp, tmpData);
                }
            }
        }
    }
}
