/*
 * Converts the chapter-page-insert setting between a 101-word ushort block in UPDData and
 * print-ticket entries, using a schema that AddToPrintCapabities builds only when
 * IsSupportChapterPageInsert is true. The schema has a NoChapterPageInsert option and a PrintFront
 * option, whose SpecificPages property refers to a string parameter holding comma-separated page
 * numbers. Both conversions rebuild that schema before touching the ticket. The block stores the
 * option in word 0 and up to 100 page numbers, ended by a zero, in words 1 to 100.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    class ChapterPageInsertFeature : BaseModelFeature
    {

        private const string Feature = "JobChapterPageInsert";
        private const string NoChapterPageInsert = "NoChapterPageInsert";
        private const string PrintFront = "PrintFront";
        private const string SpecificPages = "SpecificPages";
        private const string JobChapterPageInsertPageDescription = "JobChapterPageInsertPageDescription";

        /// <summary>
        /// Every name used here maps to the private namespace. Any other string throws
        /// NotSupportedException, so a new option or parameter name must also be added to this
        /// switch.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case NoChapterPageInsert:
                case PrintFront:
                case SpecificPages:
                case JobChapterPageInsertPageDescription:
                    return KxPTPCNamespace.Private;
            }
            throw new NotSupportedException();

        }

        /// <summary>
        /// The members take the values 0 and 1 in declaration order, and those numbers are what the
        /// low byte of word 0 holds.
        /// </summary>
        private enum enumChapterPageInsert : ushort
        {
            NoChapterPageInsert,
            PrintFront
        }

        private int FeatureDataSize = 101;

        public ChapterPageInsertFeature(IPrinterPropertyBag dpb) : base(dpb) { }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // When the model lacks support, the capabilities stay empty, and both conversion
            // methods then work with that empty schema.
            if (IsSupportChapterPageInsert)
            {
                KxPCFeature ccFeature = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(ccFeature);

                KxPCOption opNo = new KxPCOption( enumChapterPageInsert.NoChapterPageInsert.ToString(), KxPTPCConstraint.None, GetNS);
                ccFeature.Options.Add(opNo);
                List<enumChapterPageInsert> lstOps = new List<enumChapterPageInsert>();
                lstOps.Add(enumChapterPageInsert.PrintFront);

                foreach (enumChapterPageInsert op in lstOps)
                {
                    KxPCOption opInsert = new KxPCOption(op.ToString(), KxPTPCConstraint.None, GetNS);
                    ccFeature.Options.Add(opInsert);

                    opInsert.ScoredProperties.Add(new KxPTPCScoredProperty( SpecificPages, GetNS)
                    {
                        ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                        ScoredPropertyValueNamespace = GetNS(JobChapterPageInsertPageDescription),
                        ScoredPropertyValue = JobChapterPageInsertPageDescription,
                    });
                }

                // The page list is capped at 300 characters and defaults to empty, matching the
                // empty string written when no block is stored.
                printCap.Parameters.Add(new KxPCParameterDef( JobChapterPageInsertPageDescription, GetNS)
                {
                    ParameterDefValueType = KxPTPCValueType.String,
                    DefValue = "",
                    MinValue = "0",
                    MaxValue = "300",
                    Unit = "characters",
                }); ;
            }
        }


        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt == null)
                return;
            if (updData == null)
                return;

            KxPrintCapabilities caps = new KxPrintCapabilities();
            AddToPrintCapabities(caps);
            RemoveExistingPrintTicket(caps, pt);
            ushort[] featuredata = updData.ReadData(UPDData.FeaturesEnum.ChapterPageInsert);
            // A missing or wrongly sized block falls back to NoChapterPageInsert with an empty
            // page list.
            if (featuredata != null && featuredata.Length == FeatureDataSize)
            {
                string pd = "";
                int i = 1;
                int size = 0;
                // Reads page numbers from word 1 until the first zero or the end of the block, so
                // words 3, 7, 0 yield "3,7". A page number of 0 cannot be stored because it ends
                // the list.
                while (i < featuredata.Length && featuredata[i] != 0)
                {
                    pd += (pd.Length > 0 ? "," : "") + featuredata[i].ToString();
                    i++;
                    size += 1;
                }
                Dictionary<string, string> vals = new Dictionary<string, string>(){
                    { Feature, ((enumChapterPageInsert)(featuredata[0] & 0xff)).ToString() },
                    { JobChapterPageInsertPageDescription, pd },
                };
                AddToPrintTicket(caps, pt, vals);
            }
            else
            {
                Dictionary<string, string> vals = new Dictionary<string, string>(){
                    { Feature, enumChapterPageInsert.NoChapterPageInsert.ToString() },
                    { JobChapterPageInsertPageDescription,"" },
                };
                AddToPrintTicket(caps, pt, vals);
            }
        }

        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt == null)
                return;
            if (updData == null)
                return;

            KxPrintCapabilities caps = new KxPrintCapabilities();
            AddToPrintCapabities(caps);


            Dictionary<string, string> vals = GetPrintTicketValues(caps, pt);

            // When the ticket yields no values, nothing is written and the stored block stays as
            // it was.
            if (vals.Count > 0)
            {
                ushort[] featuredata = new ushort[FeatureDataSize];
                for (int i = 0; i < featuredata.Length; i++)
                    featuredata[i] = 0;
                // Only the low byte of word 0 holds the option, which matches the & 0xff mask
                // applied when the block is read back.
                if (vals.ContainsKey(Feature))
                    featuredata[0] |= (ushort)((ushort)Enum.Parse(typeof(enumChapterPageInsert), vals[Feature]) & 0xff);
                if (vals.ContainsKey(JobChapterPageInsertPageDescription))
                {
                    // Empty entries are dropped, so "3,,7" stores 3 and 7. At most 100 numbers fit
                    // in words 1 to 100, and any further ones are ignored. Each entry goes through
                    // ushort.Parse, which throws on text that is not a whole number from 0 to
                    // 65535.
                    string[] splits = vals[JobChapterPageInsertPageDescription].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < splits.Length && i + 1 < featuredata.Length; i++)
                        featuredata[i + 1] = ushort.Parse(splits[i]);
                }

                updData.WriteData(UPDData.FeaturesEnum.ChapterPageInsert, featuredata);
            }
        }
    }
}
