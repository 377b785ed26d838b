/*
 * Converts the carbon-copy job setting between a 34-word ushort block in UPDData and print-ticket
 * entries. AddToPrintCapabities builds the schema: an Off/On feature whose On option refers to one
 * original-copy-count parameter and, for each of 16 slots, a copy-count, media-type and
 * media-source parameter. Both conversion methods rebuild that schema into a fresh
 * KxPrintCapabilities and pass it with the ticket to the base helpers, so the constant names must
 * stay in step across all three methods. Reading falls back to defaults when the block is missing
 * or wrongly sized, and writing happens only when the ticket yields at least one value.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    class CarbonCopyFeature : BaseModelFeature
    {
        private const string Feature = "JobCarbonCopy";
        private const string OriginalCopyCount = "OriginalCopyCount";
        /// <summary>
        /// {0:00} pads the slot number to two digits, so slot 1 gives CarbonCopy01CopyCount and
        /// slot 16 gives CarbonCopy16CopyCount; the Job-prefixed forms below name the parameters
        /// that these scored properties point to.
        /// </summary>
        private const string CopyCount = "CarbonCopy{0:00}CopyCount";
        private const string MediaType = "CarbonCopy{0:00}MediaType";
        private const string MediaSource = "CarbonCopy{0:00}MediaSource";
        private const string JobCarbonCopyOriginalCopyCount = "JobCarbonCopyOriginalCopyCount";
        private const string JobCopyCount = "JobCarbonCopy{0:00}CopyCount";
        private const string JobMediaType = "JobCarbonCopy{0:00}MediaType";
        private const string JobMediaSource = "JobCarbonCopy{0:00}MediaSource";

        /// <summary>
        /// Only Off and On map to the public namespace. Every other name, including all the
        /// formatted per-slot names that match no case, falls through to private.
        /// </summary>
        private KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                    return KxPTPCNamespace.Private;
                case OriginalCopyCount:
                    return KxPTPCNamespace.Private;
                case "Off":
                    return KxPTPCNamespace.Public;
                case "On":
                    return KxPTPCNamespace.Public;
                case JobCarbonCopyOriginalCopyCount:
                    return KxPTPCNamespace.Private;
            }
            return KxPTPCNamespace.Private;
        }

        /// <summary>
        /// Block length in ushorts: word 0 holds the on/off state, word 1 the original copy count,
        /// then 16 two-word slots, so 2 + 16 × 2 = 34.
        /// </summary>
        private int FeatureDataSize = 34;

        public CarbonCopyFeature(IPrinterPropertyBag dpb) : base(dpb) { }

        /// <summary>
        /// True only for vendor 3 with one of the listed group IDs. It raises the copy-count maxima
        /// from 999 to 9999, and both values fit in a ushort word of the block.
        /// </summary>
        private bool IsExtendedCopyCountModel()
        {
            if (VendorID != 3)
                return false;
            switch (ExtGroupID_Value)
            {
                case 0x24:
                case 0x33:
                case 0x34:
                case 0x3a:
                case 0x3b:
                case 0x3e:
                case 0x3f:
                case 0x40:
                case 0x41:
                    return true;
            }
            return false;
        }
        
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            KxPCFeature ccFeature = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(ccFeature);

            KxPCOption opNoCC = new KxPCOption("Off", KxPTPCConstraint.None, GetNS);
            ccFeature.Options.Add(opNoCC);
            KxPCOption opCarbonCopy = new KxPCOption("On", KxPTPCConstraint.None, GetNS);
            ccFeature.Options.Add(opCarbonCopy);

            // Each scored property is a ParameterRef whose value names a parameter defined further
            // down, so every property and parameter name must stay paired.
            opCarbonCopy.ScoredProperties.Add(new KxPTPCScoredProperty(OriginalCopyCount, GetNS)
            {
                ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                ScoredPropertyValueNamespace = GetNS(JobCarbonCopyOriginalCopyCount),
                ScoredPropertyValue = JobCarbonCopyOriginalCopyCount,
            });
            // Slots are numbered 1 to 16 here, while the conversion methods loop from 0 to 15 and
            // add 1 before formatting.
            for (int i = 1; i <= 16; i++)
            {

                opCarbonCopy.ScoredProperties.Add(new KxPTPCScoredProperty( String.Format(CopyCount, i), GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(String.Format(JobCopyCount, i)),
                    ScoredPropertyValue = String.Format(JobCopyCount, i),
                });
                opCarbonCopy.ScoredProperties.Add(new KxPTPCScoredProperty(String.Format(MediaType, i), GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(String.Format(JobMediaType, i)),
                    ScoredPropertyValue = String.Format(JobMediaType, i),
                });
                opCarbonCopy.ScoredProperties.Add(new KxPTPCScoredProperty(String.Format(MediaSource, i), GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(String.Format(JobMediaSource, i)),
                    ScoredPropertyValue = String.Format(JobMediaSource, i),
                });

            }

            if (IsExtendedCopyCountModel())
            {
                printCap.Parameters.Add(new KxPCParameterDef(JobCarbonCopyOriginalCopyCount, GetNS)
                {
                    ParameterDefValueType = KxPTPCValueType.Int,
                    DefValue = "1",
                    MinValue = "1",
                    MaxValue = "9999",
                    Multiple = "1",
                    Unit = "copies",
                });
            }
            else
            {
                printCap.Parameters.Add(new KxPCParameterDef(JobCarbonCopyOriginalCopyCount, GetNS)
                {
                    ParameterDefValueType = KxPTPCValueType.Int,
                    DefValue = "1",
                    MinValue = "1",
                    MaxValue = "999",
                    Multiple = "1",
                    Unit = "copies",
                });
            }

            // Per-slot counts have a default and minimum of 0, unlike the original count, which
            // starts at 1.
            for (int i = 1; i <= 16; i++)
            {
                if (IsExtendedCopyCountModel())
                {
                    printCap.Parameters.Add(new KxPCParameterDef(String.Format(JobCopyCount, i), GetNS)
                    {
                        ParameterDefValueType = KxPTPCValueType.Int,
                        DefValue = "0",
                        MinValue = "0",
                        MaxValue = "9999",
                        Multiple = "1",
                        Unit = "copies",
                    });
                }
                else
                {
                    printCap.Parameters.Add(new KxPCParameterDef(String.Format(JobCopyCount, i), GetNS)
                    {
                        ParameterDefValueType = KxPTPCValueType.Int,
                        DefValue = "0",
                        MinValue = "0",
                        MaxValue = "999",
                        Multiple = "1",
                        Unit = "copies",
                    });
                }

                // Media type and source travel as strings holding enum member names, which the
                // conversion methods format and parse with Enum.
                printCap.Parameters.Add(new KxPCParameterDef( String.Format(JobMediaType, i), GetNS)
                {
                    ParameterDefValueType = KxPTPCValueType.String,
                    DefValue = "0",
                   
                    MinValue = "1",
                    MaxValue = "32",
                    Unit = "characters",

                });
                printCap.Parameters.Add(new KxPCParameterDef( String.Format(JobMediaSource, i), GetNS)
                {
                    ParameterDefValueType = KxPTPCValueType.String,
                    DefValue = "0",
                 
                    MinValue = "1",
                    MaxValue = "32",
                    Unit = "characters",

                });
            }
        }



        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt == null)
                return;
            if (updData == null)
                return;

            // The schema is rebuilt on every call. It is handed to RemoveExistingPrintTicket
            // before the block is read, and then to AddToPrintTicket at the end.
            KxPrintCapabilities caps = new KxPrintCapabilities();
            AddToPrintCapabities(caps);

            RemoveExistingPrintTicket(caps, pt);
            ushort[] featuredata = updData.ReadData(UPDData.FeaturesEnum.CarbonCopy);
            Dictionary<string, string> vals = new Dictionary<string, string>();
            // A null block, or one of any length other than 34, is replaced by defaults: Off, one
            // original, and each slot with count 0 and AutoSelect media.
            if (featuredata != null && featuredata.Length == FeatureDataSize)
            {
                // Casting the raw word to enumOffOn and calling ToString gives the member name, or
                // the bare number when no member has that value.
                vals.Add(Feature, ((enumOffOn)featuredata[0]).ToString());
                vals.Add(JobCarbonCopyOriginalCopyCount, featuredata[1].ToString());
                for (int i = 0; i < 16; i++)
                {
                    // Slot i uses words 2 + 2i and 3 + 2i, so for i = 15 these are words 32 and
                    // 33, the last two. The second word packs the media type in its low byte and
                    // the media source in its high byte, so 0x0502 gives type value 2 and source
                    // value 5.
                    vals.Add(String.Format(JobCopyCount, i + 1), featuredata[2 + i * 2].ToString());
                    vals.Add(String.Format(JobMediaType, i + 1), ((enumMediaType)(featuredata[3 + i * 2] & 0xff)).ToString());
                    vals.Add(String.Format(JobMediaSource, i + 1), ((enumMediaSource)(featuredata[3 + i * 2] >> 8)).ToString());
                }
            }
            else
            {
                vals.Add(Feature, enumOffOn.Off.ToString());
                vals.Add(JobCarbonCopyOriginalCopyCount, "1");
                for (int i = 0; i < 16; i++)
                {
                    vals.Add(String.Format(JobCopyCount, i + 1), "0");
                    vals.Add(String.Format(JobMediaType, i + 1), enumMediaType.AutoSelect.ToString());
                    vals.Add(String.Format(JobMediaSource, i + 1), enumMediaSource.AutoSelect.ToString());
                }
            }
            AddToPrintTicket(caps, pt, vals);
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

            // An empty result leaves the stored block untouched. Otherwise, any word that the
            // ticket does not set is written as 0.
            if (vals.Count> 0)
            {
                ushort[] featuredata = new ushort[FeatureDataSize];
                for (int i = 0; i < featuredata.Length; i++)
                    featuredata[i] = 0;
                if (vals.ContainsKey(Feature))
                    featuredata[0] |= (ushort)(enumOffOn)Enum.Parse(typeof(enumOffOn), vals[Feature]);
                if (vals.ContainsKey(JobCarbonCopyOriginalCopyCount))
                    featuredata[1] |= ushort.Parse(vals[JobCarbonCopyOriginalCopyCount]);
                for (int i = 0; i < 16; i++)
                {
                    if (vals.ContainsKey(String.Format(JobCopyCount, i + 1)))
                        featuredata[2 + i * 2] = ushort.Parse(vals[String.Format(JobCopyCount, i + 1)]);
                    if (vals.ContainsKey(String.Format(JobMediaType, i + 1)))
                        featuredata[3 + i * 2] |= (ushort)(enumMediaType)Enum.Parse(typeof(enumMediaType), vals[String.Format(JobMediaType, i + 1)]);
                    if (vals.ContainsKey(String.Format(JobMediaSource, i + 1)))
                        featuredata[3 + i * 2] |= (ushort)((ushort)(enumMediaSource)Enum.Parse(typeof(enumMediaSource), vals[String.Format(JobMediaSource, i + 1)]) << 8);
                }
                updData.WriteData(UPDData.FeaturesEnum.CarbonCopy, featuredata);
            }
        }

    }
}
