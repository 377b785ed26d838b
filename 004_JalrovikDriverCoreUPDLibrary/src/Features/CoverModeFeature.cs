/*
 * Maps the front and back cover settings between a two-word UPD record and the print ticket, and
 * declares them in the print capabilities. AddToPrintCapabities declares two parallel features,
 * each with five cover options and a string parameter for that cover's paper source. Both
 * conversion methods rebuild that same capability set locally and hand it to the base helpers.
 * Each ushort of the record packs one cover: the low byte holds the cover mode and the high byte
 * the source, with word 0 for the front and word 1 for the back.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;


namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    internal class CoverModeFeature : BaseFeature
    {
        /// <summary>
        /// Feature, option, scored-property and parameter names; GetNS puts every one of them in
        /// the public namespace.
        /// </summary>
        private const string FrontFeature = "JobPrimaryCoverFront";
        private const string BackFeature = "JobPrimaryCoverBack";
        private const string NoCover = "NoCover";
        private const string BlankCover = "BlankCover";
        private const string PrintFront = "PrintFront";
        private const string PrintBack = "PrintBack";
        private const string PrintBoth = "PrintBoth";
        private const string CoverFrontSource = "CoverFrontSource";
        private const string CoverBackSource = "CoverBackSource";
        private const string JobPrimaryCoverFrontSource = "JobPrimaryCoverFrontSource";
        private const string JobPrimaryCoverBackSource = "JobPrimaryCoverBackSource";

        /// <summary>
        /// Namespace resolver passed to each capability object. It returns Public for the eleven
        /// names above and throws NotSupportedException for any other string, so a name added to
        /// the capabilities must also be added here.
        /// </summary>
        private static KxPTPCNamespace GetNS(String s)  => s == FrontFeature || s == BackFeature || s == NoCover || s == BlankCover || 
            s == PrintFront || s == PrintBack || s == PrintBoth || s == CoverFrontSource || s == CoverBackSource || 
            s == JobPrimaryCoverFrontSource || s == JobPrimaryCoverBackSource ? KxPTPCNamespace.Public : throw new NotSupportedException();

        /// <summary>
        /// Values stored in the low byte of each record word. The member names must match the
        /// option names exactly, because ToString and Enum.Parse convert between them.
        /// </summary>
        private enum enumCoverMode : ushort
        {
            NoCover = 0,
            BlankCover = 1,
            PrintFront = 2,
            PrintBack = 3,
            PrintBoth = 4,
        }

        /// <summary>
        /// The record must be exactly two ushorts, front then back; on read, any other length is
        /// treated as empty.
        /// </summary>
        private int FeatureDataSize = 2;

        public CoverModeFeature() { }
        
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // JobPrimaryCoverFront
            KxPCFeature featJobPrimaryCoverFront = new KxPCFeature(FrontFeature, GetNS); printCap.Features.Add(featJobPrimaryCoverFront);

            // The option variables are reused for every option, since each option only needs to be
            // configured right after it is added.
            KxPCOption optNoCover; KxPCOption optJobPrimaryCoverFromFeeder;

            optNoCover = new KxPCOption(NoCover, KxPTPCConstraint.None, GetNS); featJobPrimaryCoverFront.Options.Add(optNoCover);

            optJobPrimaryCoverFromFeeder = new KxPCOption(BlankCover, KxPTPCConstraint.None, GetNS); featJobPrimaryCoverFront.Options.Add(optJobPrimaryCoverFromFeeder);
            // Every option except NoCover carries a scored property that refers to the source
            // parameter, so a paper source is tied only to options that produce a cover.
            optJobPrimaryCoverFromFeeder.ScoredProperties.Add(new KxPTPCScoredProperty(CoverFrontSource, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobPrimaryCoverFrontSource), ScoredPropertyValue = JobPrimaryCoverFrontSource });

            optJobPrimaryCoverFromFeeder = new KxPCOption(PrintFront, KxPTPCConstraint.None, GetNS); featJobPrimaryCoverFront.Options.Add(optJobPrimaryCoverFromFeeder);
            optJobPrimaryCoverFromFeeder.ScoredProperties.Add(new KxPTPCScoredProperty(CoverFrontSource, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobPrimaryCoverFrontSource), ScoredPropertyValue = JobPrimaryCoverFrontSource });

            optJobPrimaryCoverFromFeeder = new KxPCOption(PrintBack, KxPTPCConstraint.None, GetNS); featJobPrimaryCoverFront.Options.Add(optJobPrimaryCoverFromFeeder);
            optJobPrimaryCoverFromFeeder.ScoredProperties.Add(new KxPTPCScoredProperty(CoverFrontSource, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobPrimaryCoverFrontSource), ScoredPropertyValue = JobPrimaryCoverFrontSource });

            optJobPrimaryCoverFromFeeder = new KxPCOption(PrintBoth, KxPTPCConstraint.None, GetNS); featJobPrimaryCoverFront.Options.Add(optJobPrimaryCoverFromFeeder);
            optJobPrimaryCoverFromFeeder.ScoredProperties.Add(new KxPTPCScoredProperty(CoverFrontSource, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobPrimaryCoverFrontSource), ScoredPropertyValue = JobPrimaryCoverFrontSource });

            // Source parameter shared by the four cover-producing options of the front feature: a
            // string of 0 to 31 characters that defaults to Unspecified.
            printCap.Parameters.Add(new KxPCParameterDef(JobPrimaryCoverFrontSource, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "Unspecified", MinValue = "0", MaxValue = "31", Unit = "characters" });

            // JobPrimaryCoverBack
            KxPCFeature featJobPrimaryCoverBack = new KxPCFeature(BackFeature, GetNS); printCap.Features.Add(featJobPrimaryCoverBack);

            // The back feature mirrors the front one option for option, but its scored properties
            // point at the back source parameter.
            optNoCover = new KxPCOption(NoCover, KxPTPCConstraint.None, GetNS); featJobPrimaryCoverBack.Options.Add(optNoCover);

            optJobPrimaryCoverFromFeeder = new KxPCOption(BlankCover, KxPTPCConstraint.None, GetNS); featJobPrimaryCoverBack.Options.Add(optJobPrimaryCoverFromFeeder);
            optJobPrimaryCoverFromFeeder.ScoredProperties.Add(new KxPTPCScoredProperty(CoverBackSource, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobPrimaryCoverBackSource), ScoredPropertyValue = JobPrimaryCoverBackSource });

            optJobPrimaryCoverFromFeeder = new KxPCOption(PrintFront, KxPTPCConstraint.None, GetNS); featJobPrimaryCoverBack.Options.Add(optJobPrimaryCoverFromFeeder);
            optJobPrimaryCoverFromFeeder.ScoredProperties.Add(new KxPTPCScoredProperty(CoverBackSource, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobPrimaryCoverBackSource), ScoredPropertyValue = JobPrimaryCoverBackSource });

            optJobPrimaryCoverFromFeeder = new KxPCOption(PrintBack, KxPTPCConstraint.None, GetNS); featJobPrimaryCoverBack.Options.Add(optJobPrimaryCoverFromFeeder);
            optJobPrimaryCoverFromFeeder.ScoredProperties.Add(new KxPTPCScoredProperty(CoverBackSource, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobPrimaryCoverBackSource), ScoredPropertyValue = JobPrimaryCoverBackSource });

            optJobPrimaryCoverFromFeeder = new KxPCOption(PrintBoth, KxPTPCConstraint.None, GetNS); featJobPrimaryCoverBack.Options.Add(optJobPrimaryCoverFromFeeder);
            optJobPrimaryCoverFromFeeder.ScoredProperties.Add(new KxPTPCScoredProperty(CoverBackSource, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobPrimaryCoverBackSource), ScoredPropertyValue = JobPrimaryCoverBackSource });

            printCap.Parameters.Add(new KxPCParameterDef(JobPrimaryCoverBackSource, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "Unspecified", MinValue = "0", MaxValue = "31", Unit = "characters" });
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            // Nothing happens when either the ticket or the record is null; ptData is not used
            // here.
            if (pt != null && updData != null)
            {
                // The capability set is rebuilt with the same definitions AddToPrintCapabities
                // declares, so reading and writing share one set of names. Existing ticket values
                // are removed before the new ones are added.
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                RemoveExistingPrintTicket(printCap, pt);
                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.Cover);

                if (data != null && data.Length == FeatureDataSize)
                {
                    // Unpacks each word by byte. For data[0] = 0x0302, the low byte 2 becomes
                    // PrintFront and the high byte 3 is cast to enumMediaTypeAndSource and written
                    // by name. A byte with no enum member becomes its digits, which match no
                    // option.
                    var param = new System.Collections.Generic.Dictionary<string, string> { 
                        { FrontFeature, ((enumCoverMode)(ushort)(data[0] & 255)).ToString() }, 
                        { JobPrimaryCoverFrontSource, ((enumMediaTypeAndSource)(ushort)(data[0] >> 8)).ToString() }, 
                        { BackFeature, ((enumCoverMode)(ushort)(data[1] & 255)).ToString() }, 
                        { JobPrimaryCoverBackSource, ((enumMediaTypeAndSource)(ushort)(data[1] >> 8)).ToString() } };
                    AddToPrintTicket(printCap, pt, param);
                }
                else // data vide
                {
                    // A missing or wrong-sized record still writes a full set of values: no cover
                    // on either side and AutoSelect as each source.
                    System.Collections.Generic.Dictionary<string, string> param;
                    param = new System.Collections.Generic.Dictionary<string, string> { 
                        { FrontFeature, enumCoverMode.NoCover.ToString() }, 
                        { JobPrimaryCoverFrontSource, enumMediaTypeAndSource.AutoSelect.ToString() }, 
                        { BackFeature, enumCoverMode.NoCover.ToString() }, 
                        { JobPrimaryCoverBackSource, enumMediaTypeAndSource.AutoSelect.ToString() } };
                    AddToPrintTicket(printCap, pt, param);
                }
            }
        }

        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                // Rebuilt here too, so GetPrintTicketValues looks up the same feature and
                // parameter names the ticket was written with.
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                System.Collections.Generic.Dictionary<String, String> dicoValues = GetPrintTicketValues(printCap, pt);
                // When the ticket yields no values, the stored record is left untouched.
                if (dicoValues.Count > 0)
                {
                    // Keys missing from the ticket leave their byte at zero, which reads back as
                    // NoCover for a mode byte.
                    ushort[] data = new ushort[FeatureDataSize];
                    for (int i = 0; i < data.Length; i++) data[i] = 0;

                    if (dicoValues.ContainsKey(FrontFeature))
                    {
                        // Enum.Parse throws ArgumentException for a value that names no member.
                        data[0] |= (ushort)Enum.Parse(typeof(enumCoverMode), dicoValues[FrontFeature]);
                    }
                    if (dicoValues.ContainsKey(JobPrimaryCoverFrontSource))
                    {
                        // The source is shifted into the high byte: PrintBoth (4) with source 5
                        // gives 4 | 5 << 8 = 0x0504 = 1284.
                        data[0] |= (ushort)((ushort)(Enum.Parse(typeof(enumMediaTypeAndSource), dicoValues[JobPrimaryCoverFrontSource])) << 8);
                    }
                    if (dicoValues.ContainsKey(BackFeature))
                    {
                        data[1] |= (ushort)Enum.Parse(typeof(enumCoverMode), dicoValues[BackFeature]);
                    }
                    if (dicoValues.ContainsKey(JobPrimaryCoverBackSource))
                    {
                        data[1] |= (ushort)((ushort)(Enum.Parse(typeof(enumMediaTypeAndSource), dicoValues[JobPrimaryCoverBackSource])) << 8);
                    }
                    // Both words are written even when only some of the four keys were present.
                    updData.WriteData(UPDData.FeaturesEnum.Cover, data);
                }
            }
        }
    }
}
