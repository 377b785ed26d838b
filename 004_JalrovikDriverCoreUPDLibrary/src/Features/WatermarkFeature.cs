/*
 * Translates watermark settings in both directions between print-ticket entries and a packed array
 * of 16-bit words held by UPDData, and declares the capabilities that describe those settings.
 * AddToPrintCapabities builds the schema: a PageWatermark feature with None, Text and
 * BitmapGraphic options, three sub-features, typed parameter definitions and one property. Both
 * converters build a fresh copy of that schema and pass it to the inherited helpers. The word
 * array has a fixed 23-word header followed by up to six length-prefixed blocks: page range, text,
 * colour, font name, bitmap path and watermark name. Each block is reached through an offset
 * stored in a header slot, and an offset of 0 means the block is absent. ConvertPrintTicketToData
 * packs ticket values into this layout and ConvertDataToPrintTicket unpacks it, so any change to a
 * slot's meaning or packing has to be made in both methods.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.UPDLibrary;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Handles the watermark slice of the driver data. RemoveExistingPrintTicket, AddToPrintTicket
    /// and GetPrintTicketValues are not declared here, so they come through BaseFeature, and they
    /// work from the capability tree this class builds.
    /// </summary>
    class WatermarkFeature : BaseFeature
    {
        /// <summary>
        /// Number of fixed header words, slots 0 to 22; variable-length blocks start at this index.
        /// Both the length check on read and the buffer size on write begin from this count, so
        /// adding a header slot means raising it to match the new slot index.
        /// </summary>
        static int MinFeatureDataSize = 23;

        public WatermarkFeature()
            : base()
        {
            // Nothing to do, just run base class constructor
        }


        /// <summary>
        /// Name of the top-level feature. Its option names come from enumWatermark.ToString(), so
        /// the members None, Text and BitmapGraphic must keep the same spelling as the string
        /// constants that GetNS matches.
        /// </summary>
        private const string Feature = "PageWatermark";
        /// <summary>
        /// Watermark type, held in the low byte of header word 0. An undefined numeric value turns
        /// into its digits rather than a name when passed through ToString.
        /// </summary>
        private enum enumWatermark : ushort
        {
            None = 0,
            Text = 1,
            BitmapGraphic = 2,
        }
        /// <summary>
        /// These option names equal the enum member names. None is also the option text of the
        /// page-selection sub-feature, and Text also serves as a scored-property name of the Text
        /// option.
        /// </summary>
        private const string None = "None";
        private const string Text = "Text";
        private const string BitmapGraphic = "BitmapGraphic";
        /// <summary>
        /// Scored-property names attached to the Text and BitmapGraphic options. Each one points by
        /// ParameterRef to the matching PageWatermark parameter below.
        /// </summary>
        private const string OriginWidth = "OriginWidth";
        private const string OriginHeight = "OriginHeight";
        private const string OriginPositionX = "OriginPositionX";
        private const string OriginPositionY = "OriginPositionY";
        private const string FontColor = "FontColor";
        private const string FontSize = "FontSize";
        private const string Transparency = "Transparency";
        private const string Angle = "Angle";
        private const string FontName = "FontName";
        private const string FontStyle = "FontStyle";
        private const string SeparationCount = "SeparationCount";
        private const string SeparationCountSize = "SeparationCountSize";
        private const string BitmapFilePath = "BitmapFilePath";
        private const string BitmapColor = "BitmapColor";
        private const string ScaleOption = "ScaleOption";
        private const string BitmapScaleValue = "BitmapScaleValue";
        private const string RotateOption = "RotateOption";
        /// <summary>
        /// Parameter names. Each is defined once in AddToPrintCapabities with its type and range,
        /// and each is also a key in the dictionaries exchanged with the helpers, where it selects
        /// a header slot or a data block.
        /// </summary>
        private const string PageWatermarkOriginWidth = "PageWatermarkOriginWidth";
        private const string PageWatermarkOriginHeight = "PageWatermarkOriginHeight";
        private const string PageWatermarkOriginPositionX = "PageWatermarkOriginPositionX";
        private const string PageWatermarkOriginPositionY = "PageWatermarkOriginPositionY";
        private const string PageWatermarkTextColor = "PageWatermarkTextColor";
        private const string PageWatermarkTextFontSize = "PageWatermarkTextFontSize";
        private const string PageWatermarkTextText = "PageWatermarkTextText";
        private const string PageWatermarkTransparency = "PageWatermarkTransparency";
        private const string PageWatermarkTextAngle = "PageWatermarkTextAngle";
        private const string PageWatermarkTextFontName = "PageWatermarkTextFontName";
        private const string PageWatermarkTextFontStyle = "PageWatermarkTextFontStyle";
        private const string PageWatermarkTextCount = "PageWatermarkTextCount";
        private const string PageWatermarkTextCountSize = "PageWatermarkTextCountSize";
        private const string PageWatermarkBitmapFilePath = "PageWatermarkBitmapFilePath";
        private const string PageWatermarkBitmapColor = "PageWatermarkBitmapColor";
        private const string PageWatermarkScaleOption = "PageWatermarkScaleOption";
        private const string PageWatermarkBitmapScaleValue = "PageWatermarkBitmapScaleValue";
        private const string PageWatermarkRotateAroundCenterOption = "PageWatermarkRotateAroundCenterOption";
        /// <summary>
        /// Font style, stored in the low byte of header word 15; the high byte of that word holds
        /// the separation count.
        /// </summary>
        private enum enumWatermarkTextFontStyle : ushort
        {
            Regular = 0,
            Bold = 1,
            Italic = 2,
            BoldItalic = 3,
        }
        /// <summary>
        /// Bitmap colour mode, stored in the low byte of header word 19.
        /// </summary>
        private enum enumWatermarkBitmapColor : ushort
        {
            Black = 0,
            Color = 1,
        }
        /// <summary>
        /// Scale mode, stored in the high byte of header word 19 beside the bitmap colour.
        /// </summary>
        private enum enumWatermarkScaleOption : ushort
        {
            AutoFit = 0,
            Manual = 1,
        }
        /// <summary>
        /// Stored in the low byte of header word 21; the high byte stays zero on write and is
        /// ignored on read.
        /// </summary>
        private enum enumWatermarkRotateAroundCenterOption : ushort
        {
            Off = 0,
            On = 1,
        }

        /// <summary>
        /// Sub-feature for layering. Its Overlay or Underlay value sits in the high byte of header
        /// word 0, beside the watermark type.
        /// </summary>
        private const string LayeringFeature = "Layering";
        private enum enumWatermarkLayering : ushort
        {
            Overlay = 0,
            Underlay = 1,
        }
        private const string Overlay = "Overlay";
        private const string Underlay = "Underlay";

        /// <summary>
        /// Sub-feature whose options use the enumOffOn names; its value is the low byte of header
        /// word 1.
        /// </summary>
        private const string PrintOnCoverFeature = "PrintOnCover";

        /// <summary>
        /// Sub-feature selecting pages, stored in the high byte of header word 1. Only its
        /// OnlyOnSpecifiedPages option carries a page-range parameter, whose text is the block
        /// reached through slot 2.
        /// </summary>
        private const string PageWatermarkPageSelectionFeature = "PageWatermarkPageSelection";
        private enum enumWatermarkPageSelection : ushort
        {
            None = 0,
            AllPages = 1,
            FirstPageOnly = 2,
            ExceptFirstPage = 3,
            OnlyOnSpecifiedPages = 4,
        }
        private const string AllPages = "AllPages";
        private const string FirstPageOnly = "FirstPageOnly";
        private const string ExceptFirstPage = "ExceptFirstPage";
        private const string OnlyOnSpecifiedPages = "OnlyOnSpecifiedPages";
        /// <summary>
        /// Scored-property name that links OnlyOnSpecifiedPages to PageWatermarkPageRange.
        /// </summary>
        private const string SpecificPages = "SpecificPages";
        private const string PageWatermarkPageRange = "PageWatermarkPageRange";

        /// <summary>
        /// Name of a ticket-level property rather than a parameter. On the data side it is the last
        /// block, reached through slot 22.
        /// </summary>
        private const string PageWatermarkName = "PageWatermarkName";

        /// <summary>
        /// Resolves a schema name to the public or private namespace. Capability objects receive
        /// this method as a delegate, and the code also calls it directly for scored-property value
        /// namespaces. Any name handed to it that is not listed here throws NotSupportedException
        /// while the schema is being built.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                // Names resolved to the public namespace. The Text option's name and its text,
                // font size, colour, angle, transparency and origin-size references all fall here.
                case Feature:
                case Text:
                case OriginWidth:
                case OriginHeight:
                case Transparency:
                case FontColor:
                case FontSize:
                case LayeringFeature:
                case Underlay:
                case Angle:
                case PageWatermarkOriginWidth:
                case PageWatermarkOriginHeight:
                case PageWatermarkTextFontSize:
                case PageWatermarkTransparency:
                case PageWatermarkTextColor:
                case PageWatermarkTextAngle:
                case PageWatermarkTextText:
                case Overlay:
                    return KxPTPCNamespace.Public;
                // Every other name the class declares resolves to private, None included. The
                // page-selection None option and the PrintOnCover options bypass this by passing
                // KxPTPCNamespace.Public directly.
                case BitmapGraphic:
                case FirstPageOnly:
                case SpecificPages:
                case None:
                case BitmapColor:
                case ScaleOption:
                case RotateOption:
                case PrintOnCoverFeature:
                case FontStyle:
                case FontName:
                case AllPages:
                case PageWatermarkBitmapColor:
                case PageWatermarkScaleOption:
                case PageWatermarkTextFontName:
                case PageWatermarkTextCount:
                case PageWatermarkPageRange:
                case OriginPositionX:
                case OriginPositionY:
                case SeparationCount:
                case ExceptFirstPage:
                case SeparationCountSize:
                case BitmapFilePath:
                case BitmapScaleValue:
                case PageWatermarkOriginPositionX:
                case PageWatermarkOriginPositionY:
                case PageWatermarkTextFontStyle:
                case PageWatermarkTextCountSize:
                case PageWatermarkPageSelectionFeature:
                case PageWatermarkBitmapFilePath:
                case PageWatermarkBitmapScaleValue:
                case PageWatermarkRotateAroundCenterOption:
                case OnlyOnSpecifiedPages:
                case PageWatermarkName:
                    return KxPTPCNamespace.Private;
                // A name missing from both lists ends up here, for example a new enum member whose
                // ToString text was not added above.
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Builds this feature's part of the capability tree: the PageWatermark feature with three
        /// options, three sub-features, the parameter definitions the scored properties refer to,
        /// and the PageWatermarkName property. Both converters call it on a fresh
        /// KxPrintCapabilities so the helpers can look up each name, namespace and type. It does
        /// not itself check for existing entries in the collections it adds to.
        /// </summary>
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            KxPCFeature f = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(f);

            // The None option has no scored properties, so choosing it carries no watermark
            // parameters.
            f.Options.Add(new KxPCOption(enumWatermark.None.ToString(), KxPTPCConstraint.None, GetNS));

            // K is reused for each option that needs scored properties. The Text option references
            // thirteen parameters, each as a ParameterRef whose value namespace is found by
            // calling GetNS on the parameter name, separately from the property's own namespace.
            KxPCOption K = new KxPCOption(enumWatermark.Text.ToString(), KxPTPCConstraint.None, GetNS);
            f.Options.Add(K);
            K.ScoredProperties.Add(new KxPTPCScoredProperty(OriginWidth, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkOriginWidth), ScoredPropertyValue = PageWatermarkOriginWidth });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(OriginHeight, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkOriginHeight), ScoredPropertyValue = PageWatermarkOriginHeight });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(OriginPositionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkOriginPositionX), ScoredPropertyValue = PageWatermarkOriginPositionX });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(OriginPositionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkOriginPositionY), ScoredPropertyValue = PageWatermarkOriginPositionY });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(FontColor, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkTextColor), ScoredPropertyValue = PageWatermarkTextColor });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(FontSize, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkTextFontSize), ScoredPropertyValue = PageWatermarkTextFontSize });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(Text, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkTextText), ScoredPropertyValue = PageWatermarkTextText });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(Transparency, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkTransparency), ScoredPropertyValue = PageWatermarkTransparency });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkTextAngle), ScoredPropertyValue = PageWatermarkTextAngle });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(FontName, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkTextFontName), ScoredPropertyValue = PageWatermarkTextFontName });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(FontStyle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkTextFontStyle), ScoredPropertyValue = PageWatermarkTextFontStyle });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(SeparationCount, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkTextCount), ScoredPropertyValue = PageWatermarkTextCount });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(SeparationCountSize, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkTextCountSize), ScoredPropertyValue = PageWatermarkTextCountSize });

            // The BitmapGraphic option reuses the Text option's origin, transparency and angle
            // parameters, including PageWatermarkTextAngle, and adds five bitmap-specific
            // references.
            K = new KxPCOption(enumWatermark.BitmapGraphic.ToString(), KxPTPCConstraint.None, GetNS);
            f.Options.Add(K);
            K.ScoredProperties.Add(new KxPTPCScoredProperty(OriginWidth, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkOriginWidth), ScoredPropertyValue = PageWatermarkOriginWidth });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(OriginHeight, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkOriginHeight), ScoredPropertyValue = PageWatermarkOriginHeight });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(OriginPositionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkOriginPositionX), ScoredPropertyValue = PageWatermarkOriginPositionX });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(OriginPositionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkOriginPositionY), ScoredPropertyValue = PageWatermarkOriginPositionY });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(Transparency, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkTransparency), ScoredPropertyValue = PageWatermarkTransparency });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkTextAngle), ScoredPropertyValue = PageWatermarkTextAngle });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(BitmapFilePath, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkBitmapFilePath), ScoredPropertyValue = PageWatermarkBitmapFilePath });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(BitmapColor, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkBitmapColor), ScoredPropertyValue = PageWatermarkBitmapColor });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(ScaleOption, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkScaleOption), ScoredPropertyValue = PageWatermarkScaleOption });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(BitmapScaleValue, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkBitmapScaleValue), ScoredPropertyValue = PageWatermarkBitmapScaleValue });
            K.ScoredProperties.Add(new KxPTPCScoredProperty(RotateOption, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkRotateAroundCenterOption), ScoredPropertyValue = PageWatermarkRotateAroundCenterOption });

            // Layering, PrintOnCover and page selection hang under PageWatermark as sub-features
            // rather than as top-level features; LF is reused for each one.
            KxPCFeature LF = new KxPCFeature(LayeringFeature, GetNS);
            f.SubFeatures.Add(LF);
            LF.Options.Add(new KxPCOption(enumWatermarkLayering.Overlay.ToString(), KxPTPCConstraint.None, GetNS));
            LF.Options.Add(new KxPCOption(enumWatermarkLayering.Underlay.ToString(), KxPTPCConstraint.None, GetNS));

            LF = new KxPCFeature(PrintOnCoverFeature, GetNS);
            f.SubFeatures.Add(LF);
            // These options pass the public namespace directly instead of a resolver.
            LF.Options.Add(new KxPCOption(enumOffOn.Off.ToString(), KxPTPCConstraint.None, KxPTPCNamespace.Public));
            LF.Options.Add(new KxPCOption(enumOffOn.On.ToString(), KxPTPCConstraint.None, KxPTPCNamespace.Public));

            LF = new KxPCFeature(PageWatermarkPageSelectionFeature, GetNS);
            f.SubFeatures.Add(LF);
            // Page-selection None is made public by a direct argument, while the other four
            // options go through GetNS and resolve to private.
            LF.Options.Add(new KxPCOption(enumWatermarkPageSelection.None.ToString(), KxPTPCConstraint.None, KxPTPCNamespace.Public));
            LF.Options.Add(new KxPCOption(enumWatermarkPageSelection.AllPages.ToString(), KxPTPCConstraint.None, GetNS));
            LF.Options.Add(new KxPCOption(enumWatermarkPageSelection.FirstPageOnly.ToString(), KxPTPCConstraint.None, GetNS));
            LF.Options.Add(new KxPCOption(enumWatermarkPageSelection.ExceptFirstPage.ToString(), KxPTPCConstraint.None, GetNS));
            // Only OnlyOnSpecifiedPages gets a scored property, which ties SpecificPages to the
            // PageWatermarkPageRange string parameter.
            K = new KxPCOption(enumWatermarkPageSelection.OnlyOnSpecifiedPages.ToString(), KxPTPCConstraint.None, GetNS);
            LF.Options.Add(K);
            K.ScoredProperties.Add(new KxPTPCScoredProperty(SpecificPages, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(PageWatermarkPageRange), ScoredPropertyValue = PageWatermarkPageRange });

            // Origin sizes are integers in microns, from 0 to 207430. On the data side each takes
            // two words because the maximum exceeds 65535.
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkOriginWidth, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "0", MinValue = "0", MaxValue = "207430", Unit = "microns" });
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkOriginHeight, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "0", MinValue = "0", MaxValue = "207430", Unit = "microns" });
            // Origin offsets range from -150 to 150 and are stored as a single 16-bit
            // two's-complement word.
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkOriginPositionX, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "0", MinValue = "-150", MaxValue = "150", Unit = "position" });
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkOriginPositionY, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "0", MinValue = "-150", MaxValue = "150", Unit = "position" });
            // String parameters use MinValue and MaxValue as bounds on character length. The text
            // colour default #FF000000 is nine characters, which is the stated maximum.
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkTextColor, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "#FF000000", MinValue = "0", MaxValue = "9", Unit = "sRGB" });
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkTextFontSize, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "150", MinValue = "1", MaxValue = "300", Unit = "points" });
            // Watermark text defaults to empty. On the data side it is the block reached through
            // slot 11.
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkTextText, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "", MinValue = "0", MaxValue = "215", Unit = "characters" });
            // Transparency (0 to 100 percent) and angle (0 to 359 degrees) each fit in one header
            // word.
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkTransparency, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "75", MinValue = "0", MaxValue = "100", Unit = "percent" });
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkTextAngle, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "55", MinValue = "0", MaxValue = "359", Unit = "degrees" });
            // These string parameters carry their defaults as text. The style default Regular and
            // the bitmap defaults Color, Manual and On match enum member names that
            // ConvertPrintTicketToData parses with Enum.Parse.
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkTextFontName, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "Arial", MinValue = "1", MaxValue = "171", Unit = "characters" });
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkTextFontStyle, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "Regular", MinValue = "1", MaxValue = "32", Unit = "characters" });
            // Separation count runs from 1 to 20 and shares header word 15 with the font style,
            // taking its high byte, so it must stay below 256.
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkTextCount, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "1", MinValue = "1", MaxValue = "20", Unit = "count" });
            // Count size in microns can reach 508000, so it is split over words 16 and 17 like the
            // origin sizes.
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkTextCountSize, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "0", MinValue = "0", MaxValue = "508000", Unit = "microns" });
            // Length bound, in characters, for the bitmap path; the path itself travels as the
            // data block reached through slot 18.
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkBitmapFilePath, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "", MinValue = "0", MaxValue = "1387", Unit = "characters" });
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkBitmapColor, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "Color", MinValue = "1", MaxValue = "32", Unit = "characters" });
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkScaleOption, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "Manual", MinValue = "1", MaxValue = "32", Unit = "characters" });
            // Scale value runs from 1 to 1000 percent and takes one header word.
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkBitmapScaleValue, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "100", MinValue = "1", MaxValue = "1000", Unit = "percent" });
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkRotateAroundCenterOption, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "On", MinValue = "1", MaxValue = "32", Unit = "characters" });
            // The page-range default is a single space, which meets the one-character minimum.
            printCap.Parameters.Add(new KxPCParameterDef(PageWatermarkPageRange, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = " ", MinValue = "1", MaxValue = "40", Unit = "characters" });

            // The watermark name is a plain string property with an empty default, not a
            // parameter; its namespace is resolved right away by calling GetNS here.
            printCap.Properties.Add(new KxPTPCProperty(PageWatermarkName, GetNS(PageWatermarkName)) { PropertyValueType = KxPTPCValueType.String, PropertyValue = "" });

        }
        /// <summary>
        /// Reads the packed watermark words from updData and writes the matching values into pt. It
        /// first strips existing watermark entries from pt using a fresh capability tree. Then one
        /// of three things happens. A well-formed array is decoded. A missing array, or one shorter
        /// than the header, produces a None watermark with defaults. An array whose length does not
        /// match the blocks it points to leaves pt with no watermark entries at all.
        /// </summary>
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            // A null pt or updData makes the call do nothing and leaves pt untouched.
            if ((pt != null) && (updData != null))
            {
                // A fresh capability tree is built on each call, so the helpers work from the same
                // names and namespaces that AddToPrintCapabities publishes.
                KxPrintCapabilities printCapabilities = new KxPrintCapabilities();
                AddToPrintCapabities(printCapabilities);

                // Removal comes before any addition, so the length-mismatch path below ends with
                // the feature absent rather than holding earlier values.
                RemoveExistingPrintTicket(printCapabilities, pt);

                // Each element is a ushort. A header slot holds a value, a pair of bytes, half of
                // a 32-bit value, or an offset into the same array.
                ushort[] fData = updData.ReadData(UPDData.FeaturesEnum.Watermark);
                // Data that is absent or shorter than the 23-word header is treated as no
                // watermark and falls through to the defaults below.
                if ((fData != null) && (fData.Length >= MinFeatureDataSize))
                {
                    // Expected length is the header plus, for each non-zero offset slot among 2,
                    // 11, 12, 14, 18 and 22, the stored block length plus one for its length word.
                    // For example, with only a 3-character page range at offset 23, fData[2] is
                    // 23, fData[23] is 3, and the expected length is 23 + 3 + 1 = 27.
                    int CalcDataSize = MinFeatureDataSize + ((fData[2] == 0) ? 0 : fData[fData[2]] + 1)
                                                          + ((fData[11] == 0) ? 0 : fData[fData[11]] + 1) 
                                                          + ((fData[12] == 0) ? 0 : fData[fData[12]] + 1)
                                                          + ((fData[14] == 0) ? 0 : fData[fData[14]] + 1)
                                                          + ((fData[18] == 0) ? 0 : fData[fData[18]] + 1)
                                                          + ((fData[22] == 0) ? 0 : fData[fData[22]] + 1);

                    // Only an exact match is decoded; a buffer with extra or missing words is
                    // skipped entirely.
                    if (fData.Length == CalcDataSize)
                    {
                        // Decodes each header slot into ticket text for its name. Byte pairs split
                        // at bit 8. Widths and count size join two words as high << 16 | low.
                        // Positions sign-extend 16 bits: for 0xFF6A, ~0xFF6A masked to 16 bits is
                        // 0x0095, and its complement is -150. Page range and colour blocks go
                        // through BinToString. Text, font name, bitmap path and name blocks go
                        // through GetBase64EncodedData. Each block is read from one word past its
                        // offset, for the length stored at the offset.
                        Dictionary<string, string> instAttrVal = new Dictionary<string, string> {
                                { Feature, ((enumWatermark)(fData[0] & 0xFF)).ToString() }
                                ,{ LayeringFeature, ((enumWatermarkLayering)((fData[0] >> 8) & 0xFF)).ToString() }
                                ,{ PrintOnCoverFeature, ((enumOffOn)((fData[1]) & 0xFF)).ToString() }
                                ,{ PageWatermarkPageSelectionFeature, ((enumWatermarkPageSelection)((fData[1] >> 8) & 0xFF)).ToString() }
                                ,{ PageWatermarkPageRange, ((fData[2] == 0) ? "" : UPDData.BinToString(fData, fData[2] + 1, fData[fData[2]])) }
                                ,{ PageWatermarkOriginWidth, ((((ushort)(fData[4])) << 16) | ((ushort)(fData[3]))).ToString() }
                                ,{ PageWatermarkOriginHeight, ((((ushort)(fData[6])) << 16) | ((ushort)(fData[5]))).ToString() }
                                ,{ PageWatermarkOriginPositionX, (((fData[7] & 0x8000) == 0) ? fData[7] : ~((ushort)((~fData[7]) & 0xFFFF))).ToString() }
                                ,{ PageWatermarkOriginPositionY, (((fData[8] & 0x8000) == 0) ? fData[8] : ~((ushort)((~fData[8]) & 0xFFFF))).ToString() }
                                ,{ PageWatermarkTransparency, (fData[9]).ToString() }
                                ,{ PageWatermarkTextAngle, (fData[10]).ToString() }
                                ,{ PageWatermarkTextText, ((fData[11] == 0) ? "" : UPDData.GetBase64EncodedData(fData, fData[11] + 1, (int)(fData[fData[11]]))) }
                                ,{ PageWatermarkTextColor, ((fData[12] == 0) ? "" : UPDData.BinToString(fData, fData[12] + 1, fData[fData[12]])) }
                                ,{ PageWatermarkTextFontSize, (fData[13]).ToString() }
                                ,{ PageWatermarkTextFontName, ((fData[14] == 0) ? "" : UPDData.GetBase64EncodedData(fData, fData[14] + 1, (int)(fData[fData[14]]))) }
                                ,{ PageWatermarkTextFontStyle, ((enumWatermarkTextFontStyle)((fData[15]) & 0xFF)).ToString() }
                                ,{ PageWatermarkTextCount, ((fData[15] >> 8)).ToString() }
                                ,{ PageWatermarkTextCountSize, ((((ushort)(fData[17])) << 16) | ((ushort)(fData[16]))).ToString() }
                                ,{ PageWatermarkBitmapFilePath, ((fData[18] == 0) ? "" : UPDData.GetBase64EncodedData(fData, fData[18] + 1, (int)(fData[fData[18]]))) }
                                ,{ PageWatermarkBitmapColor, ((enumWatermarkBitmapColor)((fData[19]) & 0xFF)).ToString() }
                                ,{ PageWatermarkScaleOption, ((enumWatermarkScaleOption)((fData[19] >> 8) & 0xFF)).ToString() }
                                ,{ PageWatermarkBitmapScaleValue, (fData[20]).ToString() }
                                ,{ PageWatermarkRotateAroundCenterOption, ((enumWatermarkRotateAroundCenterOption)((fData[21]) & 0xFF)).ToString() }
                                ,{ PageWatermarkName, ((fData[22] == 0) ? "" : UPDData.GetBase64EncodedData(fData, fData[22] + 1, (int)(fData[fData[22]]))) }
                        };

                        // The helper matches these keys against the fresh capability tree to place
                        // each value in pt.
                        AddToPrintTicket(printCapabilities, pt, instAttrVal);

                    }
                }
                else
                {
                    // Fallback for missing or too-short data: watermark None, Overlay,
                    // PrintOnCover Off, page selection None, bitmap colour Black and an empty
                    // name, with null for the remaining parameters.
                    Dictionary<string, string> instAttrVal = new Dictionary<string, string>{
                                          { Feature, enumWatermark.None.ToString() }
                                          ,{ LayeringFeature, enumWatermarkLayering.Overlay.ToString() }
                                          ,{ PrintOnCoverFeature, enumOffOn.Off.ToString() }
                                          ,{ PageWatermarkPageSelectionFeature, enumWatermarkPageSelection.None.ToString() }
                                          ,{ PageWatermarkPageRange, null }
                                          ,{ PageWatermarkOriginWidth, null }
                                          ,{ PageWatermarkOriginHeight, null }
                                          ,{ PageWatermarkOriginPositionX, null }
                                          ,{ PageWatermarkOriginPositionY, null }
                                          ,{ PageWatermarkTransparency, null }
                                          ,{ PageWatermarkTextAngle, null }
                                          ,{ PageWatermarkTextText, null }
                                          ,{ PageWatermarkTextColor, null }
                                          ,{ PageWatermarkTextFontSize, null }
                                          ,{ PageWatermarkTextFontName, null }
                                          ,{ PageWatermarkTextFontStyle, null }
                                          ,{ PageWatermarkTextCount, null }
                                          ,{ PageWatermarkTextCountSize, null }
                                          ,{ PageWatermarkBitmapFilePath, null }
                                          ,{ PageWatermarkBitmapColor, enumWatermarkBitmapColor.Black.ToString() }
                                          ,{ PageWatermarkScaleOption, null }
                                          ,{ PageWatermarkBitmapScaleValue, null }
                                          ,{ PageWatermarkRotateAroundCenterOption, null }
                                          ,{ PageWatermarkName, "" }

                              };

                    // Added through the same helper and capability tree as decoded values.
                    AddToPrintTicket(printCapabilities, pt, instAttrVal);
                }
            }
        }
        /// <summary>
        /// Packs watermark values read from pt into the word layout that ConvertDataToPrintTicket
        /// decodes, then hands the array to updData. Keys missing from the ticket leave their slots
        /// at zero. Variable-length values are sized first so the buffer can be allocated once.
        /// They are then appended after the 23-word header in the order page range, text, colour,
        /// font name, bitmap path and name, each located by its offset in the header.
        /// </summary>
        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            // A null pt or updData means nothing is written.
            if ((pt != null) && (updData != null))
            {
                // A fresh capability tree supplies the names and types that GetPrintTicketValues
                // looks for in pt.
                KxPrintCapabilities printCapabilities = new KxPrintCapabilities();
                AddToPrintCapabities(printCapabilities);

                // Values come back keyed by the names used in AddToPrintCapabities, so the keys
                // tested below are feature, parameter and property names.
                Dictionary<string, string> instAttrVal = GetPrintTicketValues(printCapabilities, pt);

                // An empty result writes nothing, so this method leaves updData's watermark data
                // as it was.
                if (instAttrVal.Count > 0)
                {
                    // The name, text, font and path values are turned into word arrays up front by
                    // UPDData.GetData so their lengths are known before allocation. The reading
                    // side decodes these same four blocks with GetBase64EncodedData, so the two
                    // calls must stay paired.
                    ushort[] fData_Name = null;
                    if (instAttrVal.ContainsKey(PageWatermarkName)) 
                    { 
                        fData_Name = UPDData.GetData(instAttrVal[PageWatermarkName]); 
                    }

                    ushort[] fData_Text = null;
                    if (instAttrVal.ContainsKey(PageWatermarkTextText)) 
                    { 
                        fData_Text = UPDData.GetData(instAttrVal[PageWatermarkTextText]);
                    }

                    ushort[] fData_Font = null;
                    if (instAttrVal.ContainsKey(PageWatermarkTextFontName))
                    {
                        fData_Font = UPDData.GetData(instAttrVal[PageWatermarkTextFontName]);
                    }

                    ushort[] fData_File = null;
                    if (instAttrVal.ContainsKey(PageWatermarkBitmapFilePath))
                    {
                        fData_File = UPDData.GetData(instAttrVal[PageWatermarkBitmapFilePath]);
                    }

                    // The page range and text colour stay strings here. The buffer reserves one
                    // word per character plus a length word for each, and their blocks are written
                    // with StringToBin and read with BinToString.
                    string stg_Page = null;
                    if (instAttrVal.ContainsKey(PageWatermarkPageRange))
                    {
                        stg_Page = instAttrVal[PageWatermarkPageRange];
                    }

                    string ssg_Color = null;
                    if (instAttrVal.ContainsKey(PageWatermarkTextColor))
                    {
                        ssg_Color = instAttrVal[PageWatermarkTextColor];
                    }


                    // Buffer size mirrors the length check in ConvertDataToPrintTicket: 23 header
                    // words plus length + 1 for each block that is present. Example: a 3-character
                    // page range and a 9-character colour, with nothing else, give 23 + 4 + 10 =
                    // 37 words.
                    ushort[] fData = new ushort[MinFeatureDataSize 
                                                + ((fData_Name == null) ? 0 : fData_Name.Length + 1) 
                                                + ((fData_Text == null) ? 0 : fData_Text.Length + 1) 
                                                + ((fData_Font == null) ? 0 : fData_Font.Length + 1)
                                                + ((fData_File == null) ? 0 : fData_File.Length + 1)
                                                + ((stg_Page == null) ? 0 : stg_Page.Length + 1)
                                                + ((ssg_Color == null) ? 0 : ssg_Color.Length + 1)
                    ];

                    // Every slot starts at zero, so an absent block keeps offset 0, which the
                    // reader treats as no block, and packed bytes can be OR-ed in.
                    for (int i = 0; i < fData.Length; i++) { fData[i] = 0; }
                    // Write cursor for the next block. Blocks follow one another with no gaps and
                    // offsets are 16-bit, so the array has to stay within 65535 words for every
                    // offset to be stored.
                    ushort nextDataIndex = (ushort)MinFeatureDataSize;

                    // Type and layering share word 0: the type goes in the low byte and layering
                    // is shifted into the high byte, so Text with Underlay gives 1 | 1 << 8 =
                    // 0x0101. Enum.Parse throws when the text is not a member name.
                    if (instAttrVal.ContainsKey(Feature)) 
                    { 
                        fData[0] |= (ushort)(((ushort)System.Enum.Parse(typeof(enumWatermark), instAttrVal[Feature])) & 0xFF);
                    }

                    if (instAttrVal.ContainsKey(LayeringFeature)) 
                    { 
                        fData[0] |= (ushort)((((ushort)System.Enum.Parse(typeof(enumWatermarkLayering), instAttrVal[LayeringFeature])) << 8) & 0xFF00);
                    }
                    
                    // PrintOnCover and page selection share word 1 in the same way, low byte then
                    // high byte.
                    if (instAttrVal.ContainsKey(PrintOnCoverFeature)) 
                    { 
                        fData[1] |= (ushort)(((ushort)System.Enum.Parse(typeof(enumOffOn), instAttrVal[PrintOnCoverFeature])) & 0xFF);
                    }

                    if (instAttrVal.ContainsKey(PageWatermarkPageSelectionFeature))
                    {
                        fData[1] |= (ushort)((((ushort)System.Enum.Parse(typeof(enumWatermarkPageSelection), instAttrVal[PageWatermarkPageSelectionFeature])) << 8) & 0xFF00);
                    }

                    // Page-range block: the offset goes into slot 2, the length word goes at that
                    // offset, the characters follow it, and the cursor then moves past length + 1
                    // words.
                    if (stg_Page != null)
                    {
                        fData[2] = nextDataIndex;
                        fData[nextDataIndex] = (ushort)(stg_Page.Length);
                        UPDData.StringToBin(stg_Page, fData, nextDataIndex + 1, stg_Page.Length);
                        nextDataIndex += (ushort)(stg_Page.Length + 1);
                    }

                    // Widths and heights are split low word first: 207430 is 0x32A46, so word 3
                    // gets 0x2A46 and word 4 gets 0x0003.
                    if (instAttrVal.ContainsKey(PageWatermarkOriginWidth)) { fData[3] = (ushort)((int.Parse(instAttrVal[PageWatermarkOriginWidth])) & 0xFFFF); fData[4] = (ushort)(int.Parse(instAttrVal[PageWatermarkOriginWidth]) >> 16); }
                    if (instAttrVal.ContainsKey(PageWatermarkOriginHeight)) { fData[5] = (ushort)((int.Parse(instAttrVal[PageWatermarkOriginHeight])) & 0xFFFF); fData[6] = (ushort)(int.Parse(instAttrVal[PageWatermarkOriginHeight]) >> 16); }
                    // Positions are narrowed to 16 bits: -150 becomes 0xFF6A, which the reader
                    // sign-extends back to -150.
                    if (instAttrVal.ContainsKey(PageWatermarkOriginPositionX)) { fData[7] = (ushort)(int.Parse(instAttrVal[PageWatermarkOriginPositionX])); }
                    if (instAttrVal.ContainsKey(PageWatermarkOriginPositionY)) { fData[8] = (ushort)(int.Parse(instAttrVal[PageWatermarkOriginPositionY])); }
                    // Transparency and angle are parsed straight into ushort, so a negative value
                    // or one above 65535 throws OverflowException.
                    if (instAttrVal.ContainsKey(PageWatermarkTransparency)) { fData[9] = ushort.Parse(instAttrVal[PageWatermarkTransparency]); }
                    if (instAttrVal.ContainsKey(PageWatermarkTextAngle)) { fData[10] = ushort.Parse(instAttrVal[PageWatermarkTextAngle]); }

                    // Text block through slot 11, copied word by word from the GetData result,
                    // with the same offset, length and cursor steps as the page range.
                    if (fData_Text != null) 
                    { 
                        fData[11] = nextDataIndex;
                        fData[nextDataIndex] = (ushort)fData_Text.Length;
                        for (int i = 0; i < fData_Text.Length; i++) { fData[nextDataIndex+1+i] = fData_Text[i];}
                        nextDataIndex += (ushort)(fData_Text.Length + 1);
                    }

                    // Colour block through slot 12, written from the string in the same way as the
                    // page range.
                    if (ssg_Color != null) 
                    { 
                        fData[12] = nextDataIndex;
                        fData[nextDataIndex] = (ushort)ssg_Color.Length;
                        UPDData.StringToBin(ssg_Color, fData, nextDataIndex + 1, ssg_Color.Length);
                        nextDataIndex += (ushort)(ssg_Color.Length + 1);
                    }
                    
                    // Font size fills word 13 on its own, without packing.
                    if (instAttrVal.ContainsKey(PageWatermarkTextFontSize)) { fData[13] = ushort.Parse(instAttrVal[PageWatermarkTextFontSize]); }

                    // Font name block through slot 14, copied from its GetData words.
                    if (fData_Font != null)
                    {
                        fData[14] = nextDataIndex;
                        fData[nextDataIndex] = (ushort)fData_Font.Length;
                        for (int i = 0; i < fData_Font.Length; i++) { fData[nextDataIndex + 1 + i] = fData_Font[i]; }
                        nextDataIndex += (ushort)(fData_Font.Length + 1);
                    }

                    // Word 15 packs font style in the low byte and separation count in the high
                    // byte. For example, Bold with a count of 3 gives 1 | 3 << 8 = 0x0301, while a
                    // count of 256 or more loses its upper bits to the 0xFF00 mask.
                    if (instAttrVal.ContainsKey(PageWatermarkTextFontStyle)) { fData[15] |= (ushort)(((ushort)System.Enum.Parse(typeof(enumWatermarkTextFontStyle), instAttrVal[PageWatermarkTextFontStyle])) & 0xFF); }
                    if (instAttrVal.ContainsKey(PageWatermarkTextCount)) { fData[15] |= (ushort)((ushort.Parse(instAttrVal[PageWatermarkTextCount]) << 8) & 0xFF00); }
                    // Count size uses words 16 and 17, low word then high word, like the origin
                    // sizes.
                    if (instAttrVal.ContainsKey(PageWatermarkTextCountSize)) { fData[16] = (ushort)((int.Parse(instAttrVal[PageWatermarkTextCountSize])) & 0xFFFF); fData[17] = (ushort)(int.Parse(instAttrVal[PageWatermarkTextCountSize]) >> 16); }

                    // Bitmap path block through slot 18.
                    if (fData_File != null)
                    {
                        fData[18] = nextDataIndex;
                        fData[nextDataIndex] = (ushort)fData_File.Length;
                        for (int i = 0; i < fData_File.Length; i++) { fData[nextDataIndex + 1 + i] = fData_File[i]; }
                        nextDataIndex += (ushort)(fData_File.Length + 1);
                    }
                    // Word 19 packs bitmap colour in the low byte and scale option in the high
                    // byte; Color with Manual gives 1 | 1 << 8 = 0x0101.
                    if (instAttrVal.ContainsKey(PageWatermarkBitmapColor)) { fData[19] |= (ushort)(((ushort)System.Enum.Parse(typeof(enumWatermarkBitmapColor), instAttrVal[PageWatermarkBitmapColor])) & 0xFF); }
                    if (instAttrVal.ContainsKey(PageWatermarkScaleOption)) { fData[19] |= (ushort)((((ushort)System.Enum.Parse(typeof(enumWatermarkScaleOption), instAttrVal[PageWatermarkScaleOption])) << 8) & 0xFF00); }
                    // Scale value fills word 20 whole; OR with a zeroed slot has the same effect
                    // as plain assignment.
                    if (instAttrVal.ContainsKey(PageWatermarkBitmapScaleValue)) { fData[20] |= ushort.Parse(instAttrVal[PageWatermarkBitmapScaleValue]); }
                    // Rotate option uses only the low byte of word 21.
                    if (instAttrVal.ContainsKey(PageWatermarkRotateAroundCenterOption)) { fData[21] |= (ushort)(((ushort)System.Enum.Parse(typeof(enumWatermarkRotateAroundCenterOption), instAttrVal[PageWatermarkRotateAroundCenterOption])) & 0xFF); }

                    // Name block through slot 22, appended last. The allocation counted exactly
                    // these six blocks, so nextDataIndex ends equal to fData.Length.
                    if (fData_Name != null)
                    {
                        fData[22] = nextDataIndex;
                        fData[nextDataIndex] = (ushort)fData_Name.Length;
                        for (int i = 0; i < fData_Name.Length; i++) { fData[nextDataIndex + 1 + i] = fData_Name[i]; }
                        nextDataIndex += (ushort)(fData_Name.Length + 1);
                    }

                    // The finished array is passed to WriteData under the same
                    // FeaturesEnum.Watermark key that ConvertDataToPrintTicket reads with
                    // ReadData.
                    updData.WriteData(UPDData.FeaturesEnum.Watermark, fData);
                }
            }
        }
    }
}
