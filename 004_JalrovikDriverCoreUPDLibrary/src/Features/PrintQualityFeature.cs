/*
 * Translates print quality and page resolution settings between stored UPD data arrays and a print
 * ticket. AddToPrintCapabities uses the base class's support flags and ResolutionGroupID to build
 * a capabilities description: a PageResolution feature, a JobPrintQuality feature and a
 * JobDefaultPrintQuality parameter. Both conversion methods rebuild that description first and use
 * it as the lookup table for option names and their scored properties. ConvertDataToPrintTicket
 * decodes the PrintQuality and Resolution arrays into option names for the ticket, and
 * ConvertPrintTicketToData encodes the chosen options back into arrays. A second ticket, ptData,
 * holds only a coarse 1200/600/300 resolution class; ConvertPrintTicketToData writes it, and
 * ConvertDataToPrintTicket uses it to pull the stored resolution back into that class.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Holds no state of its own. Support flags, ResolutionGroupID and the default resolution
    /// values come from the base class and are read again each time AddToPrintCapabities runs, so
    /// every conversion reflects their current values.
    /// </summary>
    class PrintQualityFeature : BaseModelFeature
    {
        /// <summary>
        /// Member order fixes the stored codes: Resolution1200Fine=0, Resolution1200Fast=1,
        /// Resolution600=2, Resolution300=3, Resolution1200Real=4, Resolution600_4db=5,
        /// Resolution1200=6. The code sits in the low byte of the first Resolution word, so
        /// reordering members changes the meaning of saved data. The ushort underlying type lets
        /// Enum.Parse results be cast straight to ushort.
        /// </summary>
        private enum enumResolution : ushort
        {
            Resolution1200Fine,
            Resolution1200Fast,
            Resolution600,
            Resolution300,
            Resolution1200Real,
            Resolution600_4db,
            Resolution1200,
        }

        /// <summary>
        /// Codes are High=0, Normal=1, Draft=2, Default=3, Other=4. The code is parsed from the
        /// QualitativeResolution scored value and stored in the high byte of the first word of a
        /// three-word Resolution array.
        /// </summary>
        private enum enumQualitativeResolution : ushort
        {
            High,
            Normal,
            Draft,
            Default,
            Other,
        }

        /// <summary>
        /// Codes are Default=0, HighQuality=1, Proof=2, Draft=3, Custom=4, stored as the first
        /// PrintQuality word. The four JobPrintQuality options map to 1 through 4, and the fallback
        /// in ConvertDataToPrintTicket adds 1 to DefaultPrintQuality, so a default of 0 selects
        /// HighQuality.
        /// </summary>
        private enum enumPrintQuality : ushort
        {
            Default,
            HighQuality,
            Proof,
            Draft,
            Custom,
        }

        /// <summary>
        /// Feature names. GetNS places PageResolution in the public namespace and JobPrintQuality
        /// in the private one.
        /// </summary>
        private const string ResolutionFeature = "PageResolution";

        private const string QualityFeature = "JobPrintQuality";

        /// <summary>
        /// Resolution option names. Each must equal the matching enumResolution member name,
        /// because options are compared with enum ToString results and turned back into codes with
        /// Enum.Parse.
        /// </summary>
        private const string Resolution1200Fine = "Resolution1200Fine";
        private const string Resolution1200 = "Resolution1200";
        private const string Resolution1200Fast = "Resolution1200Fast";
        private const string Resolution600 = "Resolution600";
        private const string Resolution300 = "Resolution300";

        /// <summary>
        /// Scored property names. GetNS puts the first three in the public namespace and
        /// ResolutionConversion and BitsPerPixel in the private one.
        /// </summary>
        private const string ResolutionX = "ResolutionX";
        private const string ResolutionY = "ResolutionY";
        private const string QualitativeResolution = "QualitativeResolution";
        private const string ResolutionConversion = "ResolutionConversion";
        private const string BitsPerPixel = "BitsPerPixel";

        /// <summary>
        /// Quality option names. These must equal enumPrintQuality member names for Enum.Parse in
        /// ConvertPrintTicketToData to succeed. Draft is also reused as the qualitative value of
        /// the 300 dpi option.
        /// </summary>
        private const string HighQuality = "HighQuality";
        private const string Proof = "Proof";
        private const string Draft = "Draft";
        private const string Custom = "Custom";

        /// <summary>
        /// Scored property carried by every quality option. It holds that option's default
        /// resolution, which becomes the second PrintQuality word.
        /// </summary>
        private const string DefaultResolution = "DefaultResolution";


        private const string JobDefaultPrintQuality = "JobDefaultPrintQuality";

        /// <summary>
        /// Namespace resolver passed to every feature, option, scored property and parameter built
        /// here. Any name without a case throws NotSupportedException when resolved, so a new name
        /// added to the capabilities needs a case here.
        /// </summary>
        private static UPDLibrary.PrintTicket.KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case QualityFeature:
                case Resolution1200Fine:
                case Resolution1200Fast:
                case Resolution600:
                case Resolution300:
                case Resolution1200:
                case ResolutionConversion:
                case BitsPerPixel:
                case HighQuality:
                case Proof:
                case Draft:
                case Custom:
                case DefaultResolution:
                case JobDefaultPrintQuality:
                    return UPDLibrary.PrintTicket.KxPTPCNamespace.Private;
                case ResolutionFeature:
                case ResolutionX:
                case ResolutionY:
                case QualitativeResolution:
                    return UPDLibrary.PrintTicket.KxPTPCNamespace.Public;
                default:
                    throw new NotSupportedException();
            }
        }

        public PrintQualityFeature(IPrinterPropertyBag dpb, int pdlId) : base(dpb, pdlId) { }

        /// <summary>
        /// Options are appended in a fixed flag order: 1200 fine, 1200 fast, 600, then 300. The
        /// first PageResolution option therefore comes from the earliest supported flag, which
        /// matters to the First() fallbacks. Each flag adds at most one option, shaped by
        /// ResolutionGroupID. Groups 0 and 1 attach a QualitativeResolution label, while the other
        /// groups attach ResolutionConversion and BitsPerPixel instead. An ID not listed under a
        /// flag adds nothing for that flag. The shape decides whether ConvertPrintTicketToData
        /// writes a three-word or a four-word Resolution array.
        /// </summary>
        public override void AddToPrintCapabities(UPDLibrary.PrintTicket.KxPrintCapabilities printCap)
        {
            //***** PageResolution *****
            KxPCFeature feature = new KxPCFeature(ResolutionFeature, GetNS);
            // The feature is registered before it has options; the options are filled into the
            // same object below.
            printCap.Features.Add(feature);

            // *** Resolution1200Fine ***
            if (IsSupportResolution1200Fine)
            {
                // Groups 0 and 1 label the 1200x1200 fine option High.
                if(ResolutionGroupID == 0 || ResolutionGroupID == 1)
                {
                    var option = new KxPCOption(Resolution1200Fine, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "1200" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "1200" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(QualitativeResolution, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.QName, ScoredPropertyValueNamespace = KxPTPCNamespace.Public, ScoredPropertyValue = "High" });
                }
                else if (ResolutionGroupID == 2 || ResolutionGroupID == 5)
                {
                    // Groups 2 and 5 name this option Resolution1200 rather than
                    // Resolution1200Fine, at 1200x1200 with conversion Off and 8 bits per pixel.
                    // ConvertPrintTicketToData maps either name to the 1200 class.
                    var option = new KxPCOption(Resolution1200, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "1200" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "1200" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionConversion, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.String, ScoredPropertyValue = "Off" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(BitsPerPixel, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "8" });
                }
                else if (ResolutionGroupID == 3)
                {
                    // Group 3 also names the option Resolution1200, but reports 600x600 with
                    // conversion On.
                    var option = new KxPCOption(Resolution1200, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionConversion, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.String, ScoredPropertyValue = "On" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(BitsPerPixel, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "8" });
                }
                else if (ResolutionGroupID == 4)
                {
                    // Group 4 keeps the Resolution1200Fine name at 1200x1200, with conversion On
                    // and 8 bits per pixel.
                    var option = new KxPCOption(Resolution1200Fine, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "1200" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "1200" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionConversion, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.String, ScoredPropertyValue = "On" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(BitsPerPixel, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "8" });
                }
                else if (ResolutionGroupID == 6)
                {
                    // Group 6 has the same shape as group 4 but with 1 bit per pixel.
                    var option = new KxPCOption(Resolution1200Fine, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "1200" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "1200" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionConversion, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.String, ScoredPropertyValue = "On" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(BitsPerPixel, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "1" });
                }
            }

            // *** Resolution1200Fast ***
            if (IsSupportResolution1200Fast)
            {
                // The fast option reports 600x600. Its label is Normal when the fine option is
                // also supported and High otherwise; for example, a device without 1200 fine gets
                // High here.
                if (ResolutionGroupID == 0 || ResolutionGroupID == 1)
                {
                    var option = new KxPCOption(Resolution1200Fast, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(QualitativeResolution, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.QName, ScoredPropertyValueNamespace = KxPTPCNamespace.Public, ScoredPropertyValue = IsSupportResolution1200Fine ? "Normal" : "High" });
                }
                else if (ResolutionGroupID == 6)
                {
                    // Group 6 fast option: 600x600, conversion Off, 2 bits per pixel.
                    var option = new KxPCOption(Resolution1200Fast, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionConversion, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.String, ScoredPropertyValue = "Off" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(BitsPerPixel, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "2" });
                }
            }

            // *** Resolution600 ***
            if (IsSupportResolution600)
            {
                // 600 dpi is labelled Normal if either 1200 flag is set, and High when it is the
                // top resolution offered.
                if (ResolutionGroupID == 0 || ResolutionGroupID == 1)
                {
                    var option = new KxPCOption(Resolution600, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(QualitativeResolution, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.QName, ScoredPropertyValueNamespace = KxPTPCNamespace.Public, ScoredPropertyValue = IsSupportResolution1200Fine|| IsSupportResolution1200Fast ? "Normal" : "High" });
                }
                else if (ResolutionGroupID == 2)
                {
                    // Group 2 reports 600x600 with conversion On and 8 bits per pixel.
                    var option = new KxPCOption(Resolution600, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionConversion, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.String, ScoredPropertyValue = "On" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(BitsPerPixel, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "8" });
                }
                else if (ResolutionGroupID == 3 || ResolutionGroupID == 4 || ResolutionGroupID==5)
                {
                    // Groups 3, 4 and 5 report 600x600 with conversion Off and 8 bits per pixel.
                    var option =  new KxPCOption(Resolution600, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionConversion, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.String, ScoredPropertyValue = "Off" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(BitsPerPixel, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "8" });
                }
                else if (ResolutionGroupID == 6)
                {
                    // Group 6 reports 600x600 with conversion Off and 1 bit per pixel.
                    var option = new KxPCOption(Resolution600, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "600" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionConversion, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.String, ScoredPropertyValue = "Off" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(BitsPerPixel, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "1" });
                }
            }
            // *** Resolution300 ***
            if (IsSupportResolution300)
            {
                // In groups 0 and 1, 300 dpi is always labelled Draft, whatever else is supported.
                if (ResolutionGroupID == 0 || ResolutionGroupID == 1)
                {
                    var option = new KxPCOption(Resolution300, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "300" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "300" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(QualitativeResolution, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.QName, ScoredPropertyValueNamespace = KxPTPCNamespace.Public, ScoredPropertyValue = Draft });
                }
                else if (ResolutionGroupID == 6)
                {
                    // Group 6 reports 300x300 with conversion Off and 1 bit per pixel.
                    var option = new KxPCOption(Resolution300, KxPTPCConstraint.None, GetNS);
                    feature.Options.Add(option);
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionX, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "300" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionY, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "300" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(ResolutionConversion, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.String, ScoredPropertyValue = "Off" });
                    option.ScoredProperties.Add(new KxPTPCScoredProperty(BitsPerPixel, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "1" });
                }
            }

            //***** JobPrintQuality *****
            feature = new KxPCFeature(QualityFeature, GetNS);
            printCap.Features.Add(feature);

            // *** HighQuality ***
            if (IsSupportHighQuality)
            {
                // Each quality option stores its default resolution as text.
                // ConvertPrintTicketToData parses it with ushort.Parse, so the value must be an
                // integer from 0 to 65535.
                var option = new KxPCOption(HighQuality, KxPTPCConstraint.None, GetNS);
                feature.Options.Add(option);
                option.ScoredProperties.Add(new KxPTPCScoredProperty(DefaultResolution, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = DefaultResolutionHighQuality.ToString() });
            }

            // *** Proof ***
            if (IsSupportProof)
            {
                // Proof carries DefaultResolutionProof in the same property, read back the same
                // way.
                var option = new KxPCOption(Proof, KxPTPCConstraint.None, GetNS);
                feature.Options.Add(option);
                option.ScoredProperties.Add(new KxPTPCScoredProperty(DefaultResolution, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = DefaultResolutionProof.ToString() });
            }

            // *** Draft ***
            if (IsSupportDraft)
            {
                // Draft carries DefaultResolutionDraft.
                var option = new KxPCOption(Draft, KxPTPCConstraint.None, GetNS);
                feature.Options.Add(option);
                option.ScoredProperties.Add(new KxPTPCScoredProperty(DefaultResolution, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = DefaultResolutionDraft.ToString() });
            }

            // *** Custom ***
            if (IsSupportCustom)
            {
                // Custom carries DefaultResolutionCustom.
                var option = new KxPCOption(Custom, KxPTPCConstraint.None, GetNS);
                feature.Options.Add(option);
                option.ScoredProperties.Add(new KxPTPCScoredProperty(DefaultResolution, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = DefaultResolutionCustom.ToString() });
            }

            // Integer parameter ranging from 0 to 5 with a default of 0. ConvertDataToPrintTicket
            // fills it with DefaultPrintQuality.
            printCap.Parameters.Add(new KxPCParameterDef(JobDefaultPrintQuality, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "0", MinValue = "0", MaxValue = "5", Unit = "number", Mandatory = "Optional" });
        }

        /// <summary>
        /// Produces a values map keyed by feature or parameter name and hands it to
        /// AddToPrintTicket along with the rebuilt capabilities.
        /// </summary>
        public override void ConvertDataToPrintTicket(PrintTicket.KxPrintTicket pt, PrintTicket.KxPrintTicket ptData, UPDData updData)
        {
            // Nothing is written when either the ticket or the data store is missing.
            if (pt == null || updData == null) return;

            // The capabilities are rebuilt from current state so that option lookups match what
            // this device offers. Any entries pt already holds for them are removed before the new
            // values are added.
            var capabities = new KxPrintCapabilities();
            AddToPrintCapabities(capabities);
            RemoveExistingPrintTicket(capabities, pt);

            // Only a two-word array counts as a stored quality. The first word is turned into a
            // name by enum, so 2 becomes "Proof", and the second word is not used here. A null
            // array or any other length takes the default path.
            var data = updData.ReadData(UPDData.FeaturesEnum.PrintQuality);
            var values = new Dictionary<string, string>();
            if (data != null && data.Length == 2)
            {
                // set print quality
                values.Add(QualityFeature, ((enumPrintQuality)data[0]).ToString());
            }
            else
            {
                // include at least one element.
                var option = capabities.Features.FirstOrDefault(x => x.FeatureName == QualityFeature)?.Options?.FirstOrDefault(x => x.OptionName == ((enumPrintQuality)(DefaultPrintQuality + 1)).ToString())?.OptionName;
                // If no option matches the default's name, the first quality option is used.
                // Options.First requires at least one quality support flag to be set.
                if (string.IsNullOrEmpty(option)) option = capabities.Features.FirstOrDefault(x => x.FeatureName == QualityFeature)?.Options.First().OptionName;
                values.Add(QualityFeature, option);
            }

            // Three-word and four-word arrays are both accepted. Masking with 0xFF drops the
            // qualitative code that a three-word array keeps in the high byte; for example, 258
            // (Resolution600 with Normal) masks to 2, giving "Resolution600".
            data = updData.ReadData(UPDData.FeaturesEnum.Resolution);
            if (data != null && (data.Length == 3 || data.Length == 4))
            {
                // set resolution
                values.Add(ResolutionFeature, ((enumResolution)(data[0] & 0xFF)).ToString());
            }
            else
            {
                // Without stored data the name Resolution600 is used, without checking that the
                // capabilities contain it.
                values.Add(ResolutionFeature, enumResolution.Resolution600.ToString());
            }

            // The coarse class recorded by ConvertPrintTicketToData. It is null when ptData has no
            // PageResolution entry, and then none of the branches below runs.
            var option1 = ptData.Features.FirstOrDefault(x => x.FeatureName == ResolutionFeature)?.Option?.OptionName;
            // When the class is 1200 and the stored name falls outside that class, the value is
            // replaced by the first option present in the order Resolution1200,
            // Resolution1200Real, Resolution1200Fine. If none exists the value ends up null.
            // Example: group 0 with a stored Resolution300 becomes Resolution1200Fine.
            if(option1 == Resolution1200)
            {
                if (values[ResolutionFeature] != enumResolution.Resolution1200Real.ToString() && values[ResolutionFeature] != enumResolution.Resolution1200Fine.ToString() && values[ResolutionFeature] != enumResolution.Resolution1200.ToString())
                {
                    values[ResolutionFeature] = capabities.Features.FirstOrDefault(x => x.FeatureName == ResolutionFeature)?.Options?.FirstOrDefault(x => x.OptionName == enumResolution.Resolution1200.ToString())?.OptionName;

                    if (string.IsNullOrWhiteSpace(values[ResolutionFeature]))
                        values[ResolutionFeature] = capabities.Features.FirstOrDefault(x => x.FeatureName == ResolutionFeature)?.Options?.FirstOrDefault(x => x.OptionName == enumResolution.Resolution1200Real.ToString())?.OptionName;

                    if (string.IsNullOrWhiteSpace(values[ResolutionFeature]))
                        values[ResolutionFeature] = capabities.Features.FirstOrDefault(x => x.FeatureName == ResolutionFeature)?.Options?.FirstOrDefault(x => x.OptionName == enumResolution.Resolution1200Fine.ToString())?.OptionName;
                }
            }
            else if(option1 == Resolution600)
            {
                // For the 600 class the search order is Resolution600, Resolution1200Fast,
                // Resolution600_4db, used only when the stored name is none of these.
                if (values[ResolutionFeature] != enumResolution.Resolution1200Fast.ToString() && values[ResolutionFeature] != enumResolution.Resolution600.ToString() && values[ResolutionFeature] != enumResolution.Resolution600_4db.ToString())
                {
                    values[ResolutionFeature] = capabities.Features.FirstOrDefault(x => x.FeatureName == ResolutionFeature)?.Options?.FirstOrDefault(x => x.OptionName == enumResolution.Resolution600.ToString())?.OptionName;

                    if (string.IsNullOrWhiteSpace(values[ResolutionFeature]))
                        values[ResolutionFeature] = capabities.Features.FirstOrDefault(x => x.FeatureName == ResolutionFeature)?.Options?.FirstOrDefault(x => x.OptionName == enumResolution.Resolution1200Fast.ToString())?.OptionName;

                    if (string.IsNullOrWhiteSpace(values[ResolutionFeature]))
                        values[ResolutionFeature] = capabities.Features.FirstOrDefault(x => x.FeatureName == ResolutionFeature)?.Options?.FirstOrDefault(x => x.OptionName == enumResolution.Resolution600_4db.ToString())?.OptionName;
                }
            }
            else if(option1 == Resolution300)
            {
                // For the 300 class only Resolution300 is accepted; if it is missing from the
                // capabilities the value becomes null.
                if(values[ResolutionFeature] != enumResolution.Resolution300.ToString())
                {
                    values[ResolutionFeature] = capabities.Features.FirstOrDefault(x => x.FeatureName == ResolutionFeature)?.Options?.FirstOrDefault(x => x.OptionName == enumResolution.Resolution300.ToString())?.OptionName;
                }
            }

            // DefaultPrintQuality is passed through as text for the parameter defined in the
            // capabilities.
            values.Add(JobDefaultPrintQuality, DefaultPrintQuality.ToString());
            AddToPrintTicket(capabities, pt, values);
        }

        /// <summary>
        /// Reads the ticket's chosen options, writes the PrintQuality and Resolution arrays, and
        /// records the coarse resolution class in ptData for the reverse conversion.
        /// </summary>
        public override void ConvertPrintTicketToData(PrintTicket.KxPrintTicket pt, PrintTicket.KxPrintTicket ptData, UPDData updData)
        {
            if (pt == null || updData == null) return;

            var capabities = new KxPrintCapabilities();
            AddToPrintCapabities(capabities);
            // An empty result leaves both updData and ptData untouched.
            var values = GetPrintTicketValues(capabities, pt);

            if (values.Count <= 0) return;

            // Get print quality
            if (values.ContainsKey(QualityFeature))
            {
                // Two words: the enumPrintQuality code, then the option's default resolution. This
                // matches the length check in ConvertDataToPrintTicket.
                var data = new ushort[2];
                // default value
                var option = capabities.Features?.FirstOrDefault(x => x.FeatureName == QualityFeature)?.Options?.FirstOrDefault(x => x.OptionName == values[QualityFeature]);
                // An unknown name falls back to the first quality option. First throws if the
                // feature has no options; the null-conditional only guards against null.
                if (option == null) option = capabities.Features?.FirstOrDefault(x => x.FeatureName == QualityFeature)?.Options?.First();

                if (option != null)
                {
                    // The option name maps to its code, so "Draft" gives 3. Every quality option
                    // built here carries DefaultResolution, so the FirstOrDefault below finds a
                    // property to parse.
                    data[0] = (ushort)Enum.Parse(typeof(enumPrintQuality), option.OptionName);
                    data[1] = ushort.Parse(option.ScoredProperties.FirstOrDefault(x => x.ScoredPropertyName == DefaultResolution).ScoredPropertyValue);
                    updData.WriteData(UPDData.FeaturesEnum.PrintQuality, data);
                }
            }

            if (values.ContainsKey(ResolutionFeature))
            {
                // default value
                var option = capabities.Features?.FirstOrDefault(x => x.FeatureName == ResolutionFeature)?.Options?.FirstOrDefault(x => x.OptionName == values[ResolutionFeature]);
                // The fallback order is the exact name, then Resolution600, then the first
                // resolution option.
                if (option == null) option = capabities.Features?.FirstOrDefault(x => x.FeatureName == ResolutionFeature)?.Options?.FirstOrDefault(x => x.OptionName == Resolution600);
                if (option == null) option = capabities.Features?.FirstOrDefault(x => x.FeatureName == ResolutionFeature)?.Options?.First();
                if (option != null)
                {
                    // Old PageResolution entries are removed before one is added, so ptData holds
                    // at most one. If the option matches none of the branches below, it holds
                    // none.
                    ptData.Features.RemoveAll(x=>x.FeatureName == ResolutionFeature);
                    // The 1200 class groups all three 1200 names. The feature sits in the public
                    // namespace and its option in the private one, as GetNS assigns them.
                    if (option.OptionName == enumResolution.Resolution1200Fine.ToString() ||
                        option.OptionName == enumResolution.Resolution1200.ToString() ||
                        option.OptionName == enumResolution.Resolution1200Real.ToString())
                    {
                        var feature = new PrintTicket.KxPTFeature(ResolutionFeature, KxPTPCNamespace.Public);
                        feature.Option = new KxPTOption(Resolution1200, KxPTPCNamespace.Private);
                        ptData.Features.Add(feature);
                    }
                    else if (option.OptionName == enumResolution.Resolution1200Fast.ToString() ||
                             option.OptionName == enumResolution.Resolution600.ToString() ||
                             option.OptionName == enumResolution.Resolution600_4db.ToString())
                    {
                        // Resolution1200Fast joins the 600 class, which agrees with its 600x600
                        // scored values.
                        var feature = new PrintTicket.KxPTFeature(ResolutionFeature, KxPTPCNamespace.Public);
                        feature.Option = new KxPTOption(Resolution600, KxPTPCNamespace.Private);
                        ptData.Features.Add(feature);
                    }
                    else if (option.OptionName == enumResolution.Resolution300.ToString())
                    {
                        // Only Resolution300 maps to the 300 class.
                        var feature = new PrintTicket.KxPTFeature(ResolutionFeature, KxPTPCNamespace.Public);
                        feature.Option = new KxPTOption(Resolution300, KxPTPCNamespace.Private);
                        ptData.Features.Add(feature);
                    }

                    // Absent properties give null. Group 0 and 1 options carry
                    // QualitativeResolution but not ResolutionConversion or BitsPerPixel, while
                    // the other groups carry the reverse.
                    var qualitativeRes = option.ScoredProperties.FirstOrDefault(x => x.ScoredPropertyName == QualitativeResolution)?.ScoredPropertyValue;
                    var resX = option.ScoredProperties.FirstOrDefault(x => x.ScoredPropertyName == ResolutionX)?.ScoredPropertyValue;
                    var resY = option.ScoredProperties.FirstOrDefault(x => x.ScoredPropertyName == ResolutionY)?.ScoredPropertyValue;
                    var resConversion = option.ScoredProperties.FirstOrDefault(x => x.ScoredPropertyName == ResolutionConversion)?.ScoredPropertyValue;
                    var bitsPerPixel = option.ScoredProperties.FirstOrDefault(x => x.ScoredPropertyName == BitsPerPixel)?.ScoredPropertyValue;

                    // With no qualitative label the four-word form is written. Example: group 6
                    // Resolution1200Fast gives [1, 600, 600, Off code | 512], because 2 bits per
                    // pixel shifted left by 8 is 512.
                    if (qualitativeRes == null)
                    {
                        ushort[] data = new ushort[4];

                        data[0] = (ushort)Enum.Parse(typeof(enumResolution), option.OptionName);
                        data[1] = ushort.Parse(resX);
                        data[2] = ushort.Parse(resY);
                        // The Off/On code goes in the low byte and bits per pixel in the high
                        // byte. Bits-per-pixel values above 255 lose their upper bits in the
                        // ushort cast.
                        data[3] = (ushort)Enum.Parse(typeof(BaseFeature.enumOffOn), resConversion);
                        data[3] |= (ushort)(ushort.Parse(bitsPerPixel) << 8);

                        updData.WriteData(UPDData.FeaturesEnum.Resolution, data);
                    }
                    else
                    {
                        // The three-word form packs the qualitative code into the high byte of the
                        // first word. Example: group 0 Resolution600 labelled Normal gives 2 | (1
                        // << 8) = 258, then 600, 600. ConvertDataToPrintTicket undoes this with
                        // its 0xFF mask.
                        ushort[] data = new ushort[3];
                        data[0] = (ushort)Enum.Parse(typeof(enumResolution), option.OptionName);
                        data[0] |= (ushort)((ushort)Enum.Parse(typeof(enumQualitativeResolution), qualitativeRes) << 8);
                        data[1] = ushort.Parse(resX);
                        data[2] = ushort.Parse(resY);

                        updData.WriteData(UPDData.FeaturesEnum.Resolution, data);
                    }
                }
            }
        }
    }
}
