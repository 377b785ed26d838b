/*
 * Describes folding as a JobFold feature with two sub-features, JobFoldFace and JobFoldOrder, plus
 * a JobFoldSheetCount parameter. The four choices are packed into two 16-bit words of UPD data
 * under Fold. Word 0 holds the fold type in its low byte and the face in its high byte. Word 1
 * holds the order in its low byte and the sheet count in its high byte. Capabilities appear only
 * when the model supports at least one fold type, and fold options are constrained to device
 * settings unless the matching unit is reported installed. Both conversions rebuild these
 * capabilities and pass them to the base-class helpers.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.UPDLibrary.GPD;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using Jalrovik.Driver.Core.Types;
using System.Diagnostics.CodeAnalysis;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1400:AccessModifierMustBeDeclared", Justification = "Reviewed.")]
    internal class JobFoldFeature : BaseModelConfigFeature
    {
        private const string Feature = "JobFold";
        private const string JobFoldFaceFeature = "JobFoldFace";
        private const string JobFoldOrderFeature = "JobFoldOrder";
        
        private const string BiFold = "BiFold";
        private const string TriFold = "TriFold";
        private const string ZFold = "ZFold";
        private const string HalfZFold = "HalfZFold";
        private const string FaceInside = "FaceInside";
        private const string FaceOutside = "FaceOutside";
        private const string RightUp = "RightUp";
        private const string LeftUp = "LeftUp";

        // Extend features
        private const string FoldCount = "FoldCount";
        /// <summary>
        /// FoldSheetCount is the scored property every fold option carries; JobFoldSheetCount is
        /// the parameter it refers to.
        /// </summary>
        private const string FoldSheetCount = "FoldSheetCount";
        private const string JobFoldSheetCount = "JobFoldSheetCount";

        /// <summary>
        /// Numbers kept in the low byte of word 0; this enum's order, not the order options are
        /// listed in the capabilities, fixes the stored number.
        /// </summary>
        private enum enumFold : ushort
        {
            Off = 0,
            BiFold,
            TriFold,
            ZFold,
            HalfZFold
        }

        /// <summary>
        /// Kept in the high byte of word 0: FaceOutside is 1 and FaceInside is 2, although the
        /// capabilities list FaceInside first.
        /// </summary>
        private enum enumFoldFace : ushort
        {
            Off = 0,
            FaceOutside,
            FaceInside,
        }

        /// <summary>
        /// Kept in the low byte of word 1: LeftUp is 1 and RightUp is 2, although RightUp is listed
        /// first as an option.
        /// </summary>
        private enum enumFoldOrder : ushort
        {
            Off = 0,
            LeftUp,
            RightUp,
        }

        /// <summary>
        /// All fold names are private and only "Off" is public; an unknown name throws
        /// NotSupportedException, including any name passed in while the capabilities are being
        /// built.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case JobFoldFaceFeature:
                case JobFoldOrderFeature:

                case BiFold:
                case TriFold:
                case ZFold:
                case HalfZFold:
                case FaceInside:
                case FaceOutside:
                case RightUp:
                case LeftUp:
                case FoldCount:
                case FoldSheetCount:
                case JobFoldSheetCount:
                    return KxPTPCNamespace.Private;
                case "Off":
                    return KxPTPCNamespace.Public;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Two ushort words; read data of any other length is ignored, and the all-Off defaults are
        /// written instead.
        /// </summary>
        private int FeatureDataSize = 2;

        public JobFoldFeature(IPrinterPropertyBag dpb, IPrinterPropertyBag qpb, GpdData gpd)
            : base(dpb, qpb, gpd)
        {
        }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // When no fold type is supported nothing is added, so the capability set used by the
            // conversions below stays empty.
            if (IsSupportBiFold || IsSupportTriFold || IsSupportZFold || IsSupportHalfZFold)
            {

                // BiFold and TriFold use fc, ZFold and HalfZFold use zc; each stays DeviceSettings
                // unless its unit flag is exactly true.
                KxPTPCConstraint fc = KxPTPCConstraint.DeviceSettings;

                if (this.IsFoldingUnitInstalled == true)
                {
                    fc = KxPTPCConstraint.None;
                }

                KxPTPCConstraint zc = KxPTPCConstraint.DeviceSettings;

                if (this.IsZFoldUnitInstalled == true)
                {
                    zc = KxPTPCConstraint.None;
                }

                var feature = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(feature);

                var option = new KxPCOption("Off", KxPTPCConstraint.None, GetNS);
                feature.Options.Add(option);

                option = new KxPCOption(BiFold, fc, GetNS);
                feature.Options.Add(option);
                // Each fold option carries a fixed FoldCount (2 BiFold, 3 TriFold, 4 ZFold, 5
                // HalfZFold) and a FoldSheetCount that refers to the shared JobFoldSheetCount
                // parameter.
                option.ScoredProperties.Add(new KxPTPCScoredProperty(FoldCount, GetNS)
                { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "2" });
                option.ScoredProperties.Add(new KxPTPCScoredProperty(FoldSheetCount, GetNS)
                { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobFoldSheetCount), ScoredPropertyValue = JobFoldSheetCount });

                option = new KxPCOption(TriFold, fc, GetNS);
                feature.Options.Add(option);
                option.ScoredProperties.Add(new KxPTPCScoredProperty(FoldCount, GetNS)
                { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "3" });
                option.ScoredProperties.Add(new KxPTPCScoredProperty(FoldSheetCount, GetNS)
                { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobFoldSheetCount), ScoredPropertyValue = JobFoldSheetCount });

                option = new KxPCOption(ZFold, zc, GetNS);
                feature.Options.Add(option);
                option.ScoredProperties.Add(new KxPTPCScoredProperty(FoldCount, GetNS)
                { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "4" });
                option.ScoredProperties.Add(new KxPTPCScoredProperty(FoldSheetCount, GetNS)
                { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobFoldSheetCount), ScoredPropertyValue = JobFoldSheetCount });

                option = new KxPCOption(HalfZFold, zc, GetNS);
                feature.Options.Add(option);
                option.ScoredProperties.Add(new KxPTPCScoredProperty(FoldCount, GetNS)
                { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "5" });
                option.ScoredProperties.Add(new KxPTPCScoredProperty(FoldSheetCount, GetNS)
                { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobFoldSheetCount), ScoredPropertyValue = JobFoldSheetCount });

                #region Fold Face
                // Face and order are nested under JobFold as sub-features, not added as top-level
                // features; both offer Off plus two choices with no constraint.
                var subf = new KxPCFeature(JobFoldFaceFeature, GetNS);
                feature.SubFeatures.Add(subf);

                subf.Options.Add(new KxPCOption("Off", KxPTPCConstraint.None, GetNS));
                subf.Options.Add(new KxPCOption(FaceInside, KxPTPCConstraint.None, GetNS));
                subf.Options.Add(new KxPCOption(FaceOutside, KxPTPCConstraint.None, GetNS));
                #endregion

                #region Fold Order
                subf = new KxPCFeature(JobFoldOrderFeature, GetNS);
                feature.SubFeatures.Add(subf);

                subf.Options.Add(new KxPCOption("Off", KxPTPCConstraint.None, GetNS));
                subf.Options.Add(new KxPCOption(RightUp, KxPTPCConstraint.None, GetNS));
                subf.Options.Add(new KxPCOption(LeftUp, KxPTPCConstraint.None, GetNS));
                #endregion

                #region Extend Parameters

                // The sheet-count parameter allows 0 to 5 and defaults to 0; its value ends up in
                // the high byte of word 1.
                printCap.Parameters.Add(new KxPCParameterDef(JobFoldSheetCount, GetNS)
                {
                    ParameterDefValueType = KxPTPCValueType.Int,
                    DefValue = "0",
                    MinValue = "0",
                    MaxValue = "5",
                    Unit = "number",
                });
                #endregion
            }
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                var printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                RemoveExistingPrintTicket(printCap, pt);

                ushort[] fData = updData.ReadData(UPDData.FeaturesEnum.Fold);
                // Decoding example: words 514 (0x0202) and 770 (0x0302) give TriFold, FaceInside,
                // RightUp and sheet count "3".
                if (fData != null && fData.Length == FeatureDataSize)
                {
                    // Word 0's high byte is taken by shifting alone, since a ushort has nothing
                    // above it; a number outside an enum is written as its digits.
                    var value = new Dictionary<string, string>
                    {
                        { Feature, ((enumFold)(fData[0] & 0xFF)).ToString()},
                        { JobFoldFaceFeature, ((enumFoldFace)(fData[0] >> 8)).ToString()},
                        { JobFoldOrderFeature, ((enumFoldOrder)(fData[1] & 0xFF)).ToString()},
                        { JobFoldSheetCount, ((ushort)(fData[1] >> 8)).ToString()},
                    };

                    AddToPrintTicket(printCap, pt, value);
                }
                else
                {
                    // Without usable data all three choices are Off, and no sheet-count entry is
                    // added, so the parameter is not set from here.
                    var value = new Dictionary<string, string>
                    {
                        { Feature, enumFold.Off.ToString()},
                        { JobFoldFaceFeature, enumFoldFace.Off.ToString()},
                        { JobFoldOrderFeature, enumFoldOrder.Off.ToString()},
                    };

                    AddToPrintTicket(printCap, pt, value);
                }
            }
        }

        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                var printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                var values = GetPrintTicketValues(printCap, pt);

                // Nothing is written when the ticket yields no values, leaving the stored words
                // unchanged.
                if (values.Count > 0)
                {
                    // Both words start at zero so the ORs below assemble each byte from scratch.
                    var data = new ushort[FeatureDataSize];
                    for (var i = 0; i < data.Length; i++)
                    {
                        data[i] = 0;
                    }

                    if (values.ContainsKey(Feature))
                    {
                        // The fold number fills the low byte of word 0, e.g. TriFold gives 2; a
                        // name not in the enum makes Enum.Parse throw ArgumentException.
                        data[0] |= (ushort)Enum.Parse(typeof(enumFold), values[Feature]);
                    }

                    if (values.ContainsKey(JobFoldFaceFeature))
                    {
                        // The face number is shifted into the high byte, so FaceInside (2) adds
                        // 0x0200, and TriFold with FaceInside makes word 0 equal 514.
                        data[0] |= (ushort)((ushort)Enum.Parse(typeof(enumFoldFace), values[JobFoldFaceFeature]) << 8);
                    }

                    if (values.ContainsKey(JobFoldOrderFeature))
                    {
                        // The order number fills the low byte of word 1, e.g. RightUp gives 2.
                        data[1] |= (ushort)Enum.Parse(typeof(enumFoldOrder), values[JobFoldOrderFeature]);
                    }

                    if (values.ContainsKey(JobFoldSheetCount))
                    {
                        // The sheet count is shifted into the high byte, so RightUp with "3" makes
                        // word 1 equal 0x0302 = 770; a count above 255 loses its upper bits in the
                        // ushort cast.
                        data[1] |= (ushort)(ushort.Parse(values[JobFoldSheetCount]) << 8);
                    }

                    // Both words are written together under the Fold key, matching the two-word
                    // length that the data-to-ticket direction checks for.
                    updData.WriteData(UPDData.FeaturesEnum.Fold, data);
                }
            }
        }
    }
}
