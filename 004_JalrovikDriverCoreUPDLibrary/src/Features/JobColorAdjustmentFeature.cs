/*
 * Translates the job color adjustment settings between a print ticket and a 16-word ushort block
 * that UPDData stores under ColorAdjustment. AddToPrintCapabities describes two features. The
 * first is the adjustment mode, with Monochrome, RGB and HSL options and the parameters they
 * reference. The second is a hue-setting selector. Both conversion methods build a fresh
 * capability set with it before they read or write ticket values. Word 0 packs the adjustment ID
 * in bits 8-15, the mode in bits 4-7 and the hue setting in bits 0-3; words 1-15 each hold one
 * signed 16-bit parameter, with decimals scaled by 100.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Derives from BaseFeature. Its helpers AddToPrintTicket, RemoveExistingPrintTicket and
    /// GetPrintTicketValues are given dictionaries keyed by the feature and parameter names
    /// declared below.
    /// </summary>
    internal class JobColorAdjustmentFeature : BaseFeature
    {
        #region Variables

        /// <summary>
        /// Name of the second feature, whose options pick one hue entry; its value is packed into
        /// the low four bits of word 0.
        /// </summary>
        private const string JobColorAdjustmentHueSettingFeature = "JobColorAdjustmentHueSetting";

        /// <summary>
        /// The mode option names must match enumColorAdjustment member names, because the mode is
        /// converted with ToString when read and with Enum.Parse when written.
        /// </summary>
        private const string Feature                = "JobColorAdjustment";
        private const string Monochrome             = "Monochrome";
        private const string RGB                    = "RGB";
        private const string HSL                    = "HSL";

        /// <summary>
        /// Scored property names inside the Monochrome, RGB and HSL options; each one points to a
        /// Job parameter below. Red through Magenta are also used as option names of the
        /// hue-setting feature.
        /// </summary>
        private const string ColorAdjustmentID      = "ColorAdjustmentID";
        private const string Brightness             = "Brightness";
        private const string Contrast               = "Contrast";
        private const string Red                    = "Red";
        private const string Yellow                 = "Yellow";
        private const string Green                  = "Green";
        private const string Cyan                   = "Cyan";
        private const string Blue                   = "Blue";
        private const string Magenta                = "Magenta";

        private const string RedLevel               = "RedLevel";
        private const string GreenLevel             = "GreenLevel";
        private const string BlueLevel              = "BlueLevel";

        /// <summary>
        /// HueMaster is both a scored property of HSL and the first option of the hue-setting
        /// feature, and its text equals enumHueSetting.HueMaster, which the round trip through
        /// Enum.Parse relies on.
        /// </summary>
        private const string HueMaster              = "HueMaster";
        private const string HueRed                 = "HueRed";
        private const string HueGreen               = "HueGreen";
        private const string HueBlue                = "HueBlue";

        private const string HueCyan                = "HueCyan";
        private const string HueMagenta             = "HueMagenta";
        private const string HueYellow              = "HueYellow";

        private const string Saturation             = "Saturation";
        private const string Lightness              = "Lightness";

        /// <summary>
        /// Parameter definition names, also used as dictionary keys. The word each one maps to is
        /// fixed by position in the two conversion methods: the ID goes to word 0,
        /// JobMonochromeBrightness to word 1 and so on through JobContrast in word 15.
        /// </summary>
        private const string JobColorAdjustmentID     = "JobColorAdjustmentID";
        private const string JobMonochromeBrightness  = "JobMonochromeBrightness";
        private const string JobMonochromeContrast    = "JobMonochromeContrast";
        private const string JobRedLevel              = "JobRedLevel";
        private const string JobGreenLevel            = "JobGreenLevel";
        private const string JobBlueLevel             = "JobBlueLevel";
        private const string JobHueMaster             = "JobHueMaster";
        private const string JobHueRed                = "JobHueRed";
        private const string JobHueGreen              = "JobHueGreen";
        private const string JobHueBlue               = "JobHueBlue";
        private const string JobHueCyan               = "JobHueCyan";
        private const string JobHueMagenta            = "JobHueMagenta";
        private const string JobHueYellow             = "JobHueYellow";
        private const string JobSaturation            = "JobSaturation";
        private const string JobLightness             = "JobLightness";
        private const string JobContrast              = "JobContrast";

        /// <summary>
        /// Mode values stored in bits 4-7 of word 0, so the mask leaves room for 0-15. Member names
        /// double as the feature's option strings, None included.
        /// </summary>
        private enum enumColorAdjustment : ushort
        {
            None        = 0,
            Monochrome  = 1,
            RGB         = 2,
            HSL         = 3,
        }

        /// <summary>
        /// Hue selection stored in bits 0-3 of word 0. Member names match the hue-setting feature's
        /// option names, so ToString and Enum.Parse map between them both ways.
        /// </summary>
        private enum enumHueSetting : ushort
        {
            HueMaster   = 0,
            Red         = 1,
            Yellow      = 2,
            Green       = 3,
            Cyan        = 4,
            Blue        = 5,
            Magenta     = 6
        }

        /// <summary>
        /// Number of ushort words in the block: word 0 plus fifteen parameter words. Reading
        /// accepts only a block of exactly this length, and writing produces one of this length.
        /// </summary>
        private int FeatureDataSize = 16;

        #endregion

        #region Protected/Private Methods

        /// <summary>
        /// Returns the namespace for every feature, option, scored property and parameter name
        /// listed here, and all of them are Private. An unlisted name throws NotSupportedException,
        /// so any new constant passed to a constructor or to GetNS must be added to this switch.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case JobColorAdjustmentHueSettingFeature:
                case Monochrome:
                case Brightness:
                case HueGreen:
                case HueCyan:
                case RGB:
                case HSL:
                case Red:
                case Yellow:            
                case Green:
                case Cyan:
                case Blue:
                case Magenta:
                case ColorAdjustmentID:
                case Contrast:
                case RedLevel:
                case GreenLevel:
                case BlueLevel:
                case HueMaster:
                case HueRed:
                case HueBlue:
                case HueYellow:
                case HueMagenta:
                case Saturation:
                case Lightness:
                case JobColorAdjustmentID:
                case JobMonochromeBrightness:
                case JobMonochromeContrast:
                case JobRedLevel:
                case JobGreenLevel:
                case JobBlueLevel:
                case JobHueMaster:
                case JobHueRed:
                case JobHueGreen:
                case JobHueBlue:
                case JobHueCyan:
                case JobHueMagenta:
                case JobHueYellow:
                case JobSaturation:
                case JobLightness:
                case JobContrast:
                    return KxPTPCNamespace.Private;
                              
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Print Capabilities: Features, Options, Params
        /// </summary>
        /// <param name="printCap"></param>
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // Feature
            KxPCFeature f = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(f);

            // Option None in the Feature
            KxPCOption o = new KxPCOption("None", KxPTPCConstraint.None, KxPTPCNamespace.Public);
            // None is given the Public namespace directly because GetNS has no case for "None" and
            // would throw. It carries no scored properties, so no parameters are tied to it.
            f.Options.Add(o);

            // Push Monochrome
            o = new KxPCOption(Monochrome, KxPTPCConstraint.None, GetNS);
            f.Options.Add(o);
            // Each scored property is a ParameterRef: its value is the name of a parameter defined
            // further down, and its value namespace comes from GetNS on that name. Monochrome uses
            // the two integer parameters JobMonochromeBrightness and JobMonochromeContrast.
            o.ScoredProperties.Add(new KxPTPCScoredProperty(Brightness, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobMonochromeBrightness), ScoredPropertyValue = JobMonochromeBrightness });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(Contrast, GetNS)   { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobMonochromeContrast),   ScoredPropertyValue = JobMonochromeContrast });
            
            // Push RGB
            o = new KxPCOption(RGB, KxPTPCConstraint.None, GetNS);
            f.Options.Add(o);
            // RGB and HSL both reference JobColorAdjustmentID, so a single ID parameter, packed
            // into the high byte of word 0, serves both options.
            o.ScoredProperties.Add(new KxPTPCScoredProperty(ColorAdjustmentID, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobColorAdjustmentID), ScoredPropertyValue = JobColorAdjustmentID });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(RedLevel, GetNS)           { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobRedLevel),   ScoredPropertyValue = JobRedLevel });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(GreenLevel, GetNS)         { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobGreenLevel), ScoredPropertyValue = JobGreenLevel });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(BlueLevel, GetNS)          { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobBlueLevel),  ScoredPropertyValue = JobBlueLevel });

            // Push HSL
            o = new KxPCOption(HSL, KxPTPCConstraint.None, GetNS);
            f.Options.Add(o);
            o.ScoredProperties.Add(new KxPTPCScoredProperty(ColorAdjustmentID, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobColorAdjustmentID),  ScoredPropertyValue = JobColorAdjustmentID });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(HueMaster, GetNS)          { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobHueMaster),       ScoredPropertyValue = JobHueMaster });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(HueRed, GetNS)             { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobHueRed),          ScoredPropertyValue = JobHueRed });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(HueGreen, GetNS)           { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobHueGreen),        ScoredPropertyValue = JobHueGreen });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(HueBlue, GetNS)            { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobHueBlue),         ScoredPropertyValue = JobHueBlue });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(HueCyan, GetNS)            { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobHueCyan),         ScoredPropertyValue = JobHueCyan });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(HueMagenta, GetNS)         { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobHueMagenta),      ScoredPropertyValue = JobHueMagenta });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(HueYellow, GetNS)          { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobHueYellow),       ScoredPropertyValue = JobHueYellow });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(Saturation, GetNS)         { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobSaturation),     ScoredPropertyValue = JobSaturation });
            o.ScoredProperties.Add(new KxPTPCScoredProperty(Lightness, GetNS)          { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobLightness),      ScoredPropertyValue = JobLightness });
            // HSL's Contrast points to the decimal JobContrast, not to the integer
            // JobMonochromeContrast that Monochrome uses under the same property name.
            o.ScoredProperties.Add(new KxPTPCScoredProperty(Contrast, GetNS)           { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobContrast),       ScoredPropertyValue = JobContrast });


            // Parameters (ScoredPropertyType, DefValue, MinValue, MaxValue, Multiple, Unit) shared by the options.
            printCap.Parameters.Add(new KxPCParameterDef(JobMonochromeBrightness, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "0", MinValue = "-100", MaxValue = "100", Unit = "value" });
            // Like brightness above, contrast is an integer in -100..100. It is written through
            // short.Parse as a 16-bit two's-complement word, so -100 becomes 0xFF9C.
            printCap.Parameters.Add(new KxPCParameterDef(JobMonochromeContrast, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "0", MinValue = "-100", MaxValue = "100", Unit = "value" });

            // The ID range 0..3 fits in the high byte of word 0, which can hold up to 255. When
            // the ID is written, the 0xFF00 mask drops any bits above that byte.
            printCap.Parameters.Add(new KxPCParameterDef(JobColorAdjustmentID, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "0", MinValue = "0", MaxValue = "3", Unit = "ID" });
            // Decimal parameters step by 0.01 and are stored as hundredths, so -10.00..10.00
            // becomes -1000..1000, well inside a signed 16-bit word. For example, 2.50 is written
            // as 250 and read back as "2.50".
            printCap.Parameters.Add(new KxPCParameterDef(JobRedLevel, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });
            printCap.Parameters.Add(new KxPCParameterDef(JobGreenLevel, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });
            printCap.Parameters.Add(new KxPCParameterDef(JobBlueLevel, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });

            // HueMaster is the only HSL parameter kept as a plain integer. Its -180..180 value is
            // stored without scaling, so -180 is written as 0xFF4C.
            printCap.Parameters.Add(new KxPCParameterDef(JobHueMaster, GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "0", MinValue = "-180", MaxValue = "180", Unit = "value" });
            printCap.Parameters.Add(new KxPCParameterDef(JobHueRed, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });
            printCap.Parameters.Add(new KxPCParameterDef(JobHueGreen, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });
            printCap.Parameters.Add(new KxPCParameterDef(JobHueBlue, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });

            printCap.Parameters.Add(new KxPCParameterDef(JobHueCyan, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });
            printCap.Parameters.Add(new KxPCParameterDef(JobHueMagenta, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });
            printCap.Parameters.Add(new KxPCParameterDef(JobHueYellow, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });

            printCap.Parameters.Add(new KxPCParameterDef(JobSaturation, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });
            printCap.Parameters.Add(new KxPCParameterDef(JobLightness, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });
            printCap.Parameters.Add(new KxPCParameterDef(JobContrast, GetNS) { ParameterDefValueType = KxPTPCValueType.Decimal, DefValue = "0.00", MinValue = "-10.00", MaxValue = "10.00", Multiple = "0.01", Unit = "value" });


            // Feature
            f = new KxPCFeature(JobColorAdjustmentHueSettingFeature, GetNS);
            printCap.Features.Add(f);
            // Add Options for the feature. Not pushed!
            f.Options.Add(new KxPCOption(HueMaster, KxPTPCConstraint.None, GetNS));
            // Option order follows enumHueSetting, from HueMaster (0) through Magenta (6). These
            // options have no scored properties, so the feature only records which hue entry is
            // selected.
            f.Options.Add(new KxPCOption(Red, KxPTPCConstraint.None, GetNS));
            f.Options.Add(new KxPCOption(Yellow, KxPTPCConstraint.None, GetNS));
            f.Options.Add(new KxPCOption(Green, KxPTPCConstraint.None, GetNS));
            f.Options.Add(new KxPCOption(Cyan, KxPTPCConstraint.None, GetNS));
            f.Options.Add(new KxPCOption(Blue, KxPTPCConstraint.None, GetNS));
            f.Options.Add(new KxPCOption(Magenta, KxPTPCConstraint.None, GetNS));
        }

        /// <summary>
        /// Convert data (UPDData) to Print ticket (KxPTPCFeature)
        /// </summary>
        /// <param name="pt">print ticket property in printer</param>
        /// <param name="ptData">print ticket property in UPD data</param>
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            //add all print capabilities to be able to read all print ticket elements.
            if (pt != null && updData != null)
            {
                // A fresh capability set is built on each call and passed to both helpers below,
                // so they work from every feature and parameter defined in AddToPrintCapabities.
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                // Runs before AddToPrintTicket with the same capability set, so the removal and
                // the later writes cover the same features and parameters.
                RemoveExistingPrintTicket(printCap, pt);

                // Convert the data to print ticket values here.
                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.ColorAdjustment);
                // Only an exact 16-word block is decoded; a null or differently sized block goes
                // to the else branch. Word 0 splits as (w0 >> 8) & 0xFF for the ID, (w0 >> 4) &
                // 0xF for the mode and w0 & 0xF for the hue setting. For example, 0x0235 gives ID
                // 2, mode HSL and hue setting Blue.
                if (data != null && data.Length == FeatureDataSize)
                {
                    // Each word is sign-extended first: when bit 15 is set, ~(~w & 0xFFFF) flips
                    // the low 16 bits and flips them back as an int, which fills the upper bits
                    // with ones, so 0xFFCE gives -50. Integer parameters are printed as that
                    // value. Decimal parameters are divided by 100 and formatted with two
                    // invariant decimals, so 0xFF85 becomes -123 and then "-1.23". Every parameter
                    // is emitted whatever mode is selected.
                    Dictionary<string, string> values = new Dictionary<string, string>
                    {
                        { Feature                   ,  ((enumColorAdjustment)(data[0] >> 4 & 0x000F)).ToString() },

                        { JobMonochromeBrightness   ,  (((data[1] & 0x8000) == 0) ? (short)data[1] : (short)(~(~data[1] & 0x0000FFFF)) ).ToString() },       // if (neg number)-> cast to short first then decide
                        { JobMonochromeContrast     , (((data[2] & 0x8000) == 0) ? (short)data[2] : (short)(~(~data[2] & 0x0000FFFF))).ToString() },

                        { JobColorAdjustmentID      ,  ((ushort)(data[0] >> 8 & 0x00FF)).ToString()},

                        { JobRedLevel               , ((decimal)(((data[3] & 0x8000) == 0) ? data[3] : ~(~data[3] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },
                        { JobGreenLevel             , ((decimal)(((data[4] & 0x8000) == 0) ? data[4] : ~(~data[4] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },
                        { JobBlueLevel              , ((decimal)(((data[5] & 0x8000) == 0) ? data[5] : ~(~data[5] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },

                        
                        { JobHueMaster              , (((data[6] & 0x8000) == 0) ? (short)data[6] : (short)(~(~data[6] & 0x0000FFFF)) ).ToString() },
                        { JobHueRed                 , ((decimal)(((data[7] & 0x8000) == 0) ? data[7] : ~(~data[7] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },
                        { JobHueGreen               , ((decimal)(((data[8] & 0x8000) == 0) ? data[8] : ~(~data[8] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },
                        { JobHueBlue                , ((decimal)(((data[9] & 0x8000) == 0) ? data[9] : ~(~data[9] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },
                        
                        { JobHueCyan                , ((decimal)(((data[10] & 0x8000) == 0) ? data[10] : ~(~data[10] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },
                        { JobHueMagenta             , ((decimal)(((data[11] & 0x8000) == 0) ? data[11] : ~(~data[11] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },
                        { JobHueYellow              , ((decimal)(((data[12] & 0x8000) == 0) ? data[12] : ~(~data[12] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },

                        { JobSaturation             , ((decimal)(((data[13] & 0x8000) == 0) ? data[13] : ~(~data[13] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },
                        { JobLightness              , ((decimal)(((data[14] & 0x8000) == 0) ? data[14] : ~(~data[14] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },
                        { JobContrast               , ((decimal)(((data[15] & 0x8000) == 0) ? data[15] : ~(~data[15] & 0x0000FFFF))/ 100).ToString("0.00", NumberFormatInfo.InvariantInfo) },

                        { JobColorAdjustmentHueSettingFeature,  ((enumHueSetting)(ushort)(data[0] & 0x000F)).ToString() },
                    };
                    // All sixteen entries go to the ticket in one call, together with the
                    // capability set built above.
                    AddToPrintTicket(printCap, pt, values);
                }
                else
                {
                    // Without a usable block the ticket gets only defaults: mode None and hue
                    // setting HueMaster. No parameter values are added in this case.
                    Dictionary<string, string> values = new Dictionary<string, string>
                    {
                        { Feature,  "None" },
                        { JobColorAdjustmentHueSettingFeature, HueMaster }
                    };

                    AddToPrintTicket(printCap, pt, values);
                }
            }
        }

        /// <summary>
        /// Convert Print ticket (KxPTPCFeature) to data (UPDData)
        /// </summary>
        /// <param name="pt">print ticket property in printer</param>
        /// <param name="ptData">print ticket property in UPD data</param>
        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            //add all print capabilities to be able to read all print ticket elements.
            if (pt != null && updData != null)
            {
                // Built fresh here too and passed to GetPrintTicketValues, which returns a
                // dictionary keyed by the names tested below.
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                Dictionary<string, string> values = GetPrintTicketValues(printCap, pt);

                // Convert the print ticket values to data here. 
                if (values.Count > 0)              // Values from the PT has been read. Prepare for the send.
                {
                    // If the dictionary is empty, nothing is written and the stored block keeps
                    // its earlier contents. Otherwise every word starts at zero. A key missing
                    // from the dictionary leaves its field at zero, which decodes as 0, mode None
                    // or hue setting HueMaster.
                    ushort[] data = new ushort[FeatureDataSize];
                    for (int i = 0; i < data.Length; i++) { data[i] = 0; }                                          // Clear the array.

                    if (values.ContainsKey(Feature))
                    {
                        // The mode name goes to bits 4-7, so HSL (3) gives 0x0030. Enum.Parse
                        // throws ArgumentException if the ticket text is not a member name or
                        // number of enumColorAdjustment.
                        data[0] |= (ushort)(((ushort)(Enum.Parse(typeof(enumColorAdjustment), values[Feature])) << 4) & 0x00F0);
                    }
                    if (values.ContainsKey(JobColorAdjustmentID))
                    {
                        // The ID goes to the high byte, so 3 gives 0x0300. ushort.Parse throws on
                        // negative or non-numeric text.
                        data[0] |= (ushort)((ushort.Parse(values[JobColorAdjustmentID]) <<  8) & 0xFF00);
                    }
                    if (values.ContainsKey(JobColorAdjustmentHueSettingFeature))
                    {
                        // The hue setting fills bits 0-3. The three ORs into word 0 use disjoint
                        // masks, so their order does not change the result.
                        data[0] |= (ushort)((ushort)(Enum.Parse(typeof(enumHueSetting), values[JobColorAdjustmentHueSettingFeature])) & 0x000F);
                    }


                    if (values.ContainsKey(JobMonochromeBrightness))
                    {
                        // short.Parse yields the signed value. Promoting it to int sign-extends
                        // it, and the 0xFFFF mask keeps the 16-bit two's-complement pattern, so
                        // -50 is stored as 0xFFCE. This is the inverse of the sign extension in
                        // ConvertDataToPrintTicket.
                        data[1] |= (ushort)(short.Parse(values[JobMonochromeBrightness]) & 0xFFFF);
                    }
                    if (values.ContainsKey(JobMonochromeContrast))
                    {
                        data[2] |= (ushort)(short.Parse(values[JobMonochromeContrast]) & 0xFFFF);
                    }

                    if (values.ContainsKey(JobRedLevel))
                    {
                        // Decimal fields are multiplied by 100 and rounded with Math.Round's
                        // default midpoint-to-even rule, then narrowed to short and reinterpreted
                        // as ushort, so -1.23 becomes -123 and then 0xFF85. If the scaled value
                        // falls outside the short range, the decimal-to-short cast throws
                        // OverflowException.
                        data[3] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobRedLevel], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }
                    if (values.ContainsKey(JobGreenLevel))
                    {
                        data[4] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobGreenLevel], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }
                    if (values.ContainsKey(JobBlueLevel))
                    {
                        data[5] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobBlueLevel], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }

                    if (values.ContainsKey(JobHueMaster))
                    {
                        // HueMaster is parsed as int rather than short, so only the 0xFFFF mask
                        // limits it to 16 bits: -180 becomes 0xFF4C, and any bits above the low 16
                        // are dropped.
                        data[6] |= (ushort)(int.Parse(values[JobHueMaster]) & 0xFFFF);
                    }
                    if (values.ContainsKey(JobHueRed))
                    {
                        data[7] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobHueRed], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }
                    if (values.ContainsKey(JobHueGreen))
                    {
                        data[8] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobHueGreen], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }
                    if (values.ContainsKey(JobHueBlue))
                    {
                        data[9] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobHueBlue], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }

                    if (values.ContainsKey(JobHueCyan))
                    {
                        data[10] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobHueCyan], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }
                    if (values.ContainsKey(JobHueMagenta))
                    {
                        data[11] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobHueMagenta], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }
                    if (values.ContainsKey(JobHueYellow))
                    {
                        data[12] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobHueYellow], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }

                    if (values.ContainsKey(JobSaturation))
                    {
                        // Saturation, lightness and contrast use the same hundredths encoding as
                        // the level and hue words and fill the last three words, 13 to 15.
                        data[13] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobSaturation], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }
                    if (values.ContainsKey(JobLightness))
                    {
                        data[14] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobLightness], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }
                    if (values.ContainsKey(JobContrast))
                    {
                        data[15] |= (ushort)((ushort)(short)Math.Round(decimal.Parse(values[JobContrast], NumberFormatInfo.InvariantInfo) * 100) & 0xFFFF);
                    }

                    // All sixteen words are always written, so a field absent from the ticket
                    // replaces the previously stored value with zero.
                    updData.WriteData(UPDData.FeaturesEnum.ColorAdjustment, data);
                }
            }
        }

        #endregion
    }
}
