/*
 * Exposes hole punching to the print ticket as two features, a punch position and a hole count,
 * and moves the chosen options to and from one packed word of UPD data. AddToPrintCapabities
 * builds both option lists from the model's punch settings. Each conversion method first rebuilds
 * those capabilities and passes them to the base helpers. ConvertDataToPrintTicket unpacks the
 * stored word into option names, and ConvertPrintTicketToData parses the names and packs them
 * again. Both must keep the same layout: punch position in the low byte, hole count in the high
 * byte.
 */
namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    using GPD;
    using PrintTicket;
    using System;
    using Types;

    internal class JobHolePunchFeature : BaseModelConfigFeature
    {
        // Fields
        private enum enumHolePunch : ushort
        {
            None = (ushort)0,
            // Support feeding edge 
            BottomEdge = (ushort)1,
            LeftEdge = (ushort)2,
            RightEdge = (ushort)3,
            TopEdge = (ushort)4,
            // Only On/Off support
            On = (ushort)5,
        }

        /// <summary>
        /// Values packed into the high byte of the punch word. Their names double as the HoleCount
        /// option names for the same ToString and Enum.Parse round trip.
        /// </summary>
        private enum enumHoleCount : ushort
        {
            None = (ushort)0,
            TwoHole = (ushort)1,
            ThreeHole = (ushort)2,
            FourHole = (ushort)3,
        }
        
        private const string Feature = "JobHolePunch";
        private const string HoleCountFeature = "HoleCount";
        private const string On = "On";
        private const string BottomEdge = "BottomEdge";
        private const string LeftEdge = "LeftEdge";
        private const string RightEdge = "RightEdge";
        private const string TopEdge = "TopEdge"; 
        private const string TwoHole = "TwoHole";
        private const string ThreeHole = "ThreeHole";
        private const string FourHole = "FourHole";

        // Methods
        private static KxPTPCNamespace GetNS(string s)
        {
            // Public names are the punch feature, its edge options and None. Private names are On,
            // the hole count feature and its counts. Any other name throws NotSupportedException,
            // so a new option name must be added here before it is used.
            switch (s)
            {
                case Feature:
                case BottomEdge:
                case LeftEdge:
                case RightEdge:
                case TopEdge:
                case "None":
                    return KxPTPCNamespace.Public;
                case FourHole:
                case HoleCountFeature:
                case ThreeHole:
                case TwoHole:
                case On:
                    return KxPTPCNamespace.Private;
            }
            throw new NotSupportedException();
        }

        public JobHolePunchFeature(IPrinterPropertyBag dpb, IPrinterPropertyBag qpb, GpdData gpd)
            : base(dpb, qpb, gpd) { }
        //-------------------------------------------------

        private int FeatureDataSize = 1;

        //-------------------------------------------------
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // When the model cannot punch, nothing is added, so the conversions below work with an
            // empty capability set.
            if (IsSupportPunch)
            {
                // Every constraint starts as DeviceSettings and drops to None only for hole counts
                // the model is configured for. The edge options drop to None once any count is
                // configured. Example: with only 3-hole configured, the edges and ThreeHole are
                // unconstrained, while TwoHole and FourHole stay DeviceSettings.
                KxPTPCConstraint feedingEdgeConstraint = KxPTPCConstraint.DeviceSettings;
                KxPTPCConstraint holeCountValueTwoHole = KxPTPCConstraint.DeviceSettings;
                KxPTPCConstraint holeCountValueThreeHole = KxPTPCConstraint.DeviceSettings;
                KxPTPCConstraint holeCountValueFourHole = KxPTPCConstraint.DeviceSettings;

                if (IsConfiguredFor2HolePunch)
                {
                    feedingEdgeConstraint = KxPTPCConstraint.None;
                    holeCountValueTwoHole = KxPTPCConstraint.None;
                }
                if (IsConfiguredFor3HolePunch)
                {
                    feedingEdgeConstraint = KxPTPCConstraint.None;
                    holeCountValueThreeHole = KxPTPCConstraint.None;
                }
                if (IsConfiguredFor4HolePunch)
                {
                    feedingEdgeConstraint = KxPTPCConstraint.None;
                    holeCountValueFourHole = KxPTPCConstraint.None;
                }

                KxPCFeature holePunchFeature = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(holePunchFeature);
                holePunchFeature.Options.Add(new KxPCOption("None", KxPTPCConstraint.None, GetNS));
                holePunchFeature.Options.Add(new KxPCOption(On, KxPTPCConstraint.None, GetNS));
                //Support feeding edge
                if (IsSupportFeedingEdge)
                {
                    // The edge options appear only on models with feeding-edge support, and all
                    // four share the constraint chosen above.
                    holePunchFeature.Options.Add(new KxPCOption(BottomEdge, feedingEdgeConstraint, GetNS));
                    holePunchFeature.Options.Add(new KxPCOption(LeftEdge, feedingEdgeConstraint, GetNS));
                    holePunchFeature.Options.Add(new KxPCOption(RightEdge, feedingEdgeConstraint, GetNS));
                    holePunchFeature.Options.Add(new KxPCOption(TopEdge, feedingEdgeConstraint, GetNS));
                }

                //Hole Count feature
                KxPCFeature holeCountFeature = new KxPCFeature(HoleCountFeature, GetNS);
                // The hole count feature sits beside the punch feature, and its None option is
                // never constrained.
                printCap.Features.Add(holeCountFeature);
                holeCountFeature.Options.Add(new KxPCOption("None", KxPTPCConstraint.None, GetNS));
                holeCountFeature.Options.Add(new KxPCOption(TwoHole, holeCountValueTwoHole, GetNS));
                holeCountFeature.Options.Add(new KxPCOption(ThreeHole, holeCountValueThreeHole, GetNS));
                holeCountFeature.Options.Add(new KxPCOption(FourHole, holeCountValueFourHole, GetNS));
            }
        }

        //-------------------------------------------------
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if ((pt != null) && (updData != null))
            {
                // The capabilities are rebuilt so the base helpers get the same features
                // AddToPrintCapabities offers. Existing entries are removed before the new values
                // are added.
                KxPrintCapabilities curPrintCap = new KxPrintCapabilities();
                this.AddToPrintCapabities(curPrintCap);
                RemoveExistingPrintTicket(curPrintCap, pt);

                ushort[] res = updData.ReadData(UPDData.FeaturesEnum.Punch);
                // Only a block of exactly FeatureDataSize words is decoded. A missing or
                // differently sized block falls back to None for both features. Example: word
                // 0x0203 has low byte 3, which is RightEdge, and high byte 2, which is ThreeHole.
                if ((res != null) && (res.Length == FeatureDataSize))
                {
                    var values = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { Feature, ((enumHolePunch)(res[0] & 0x00ff)).ToString() },
                        { HoleCountFeature, ((enumHoleCount)((res[0] & 0xff00) >> 8)).ToString() },
                    };

                    AddToPrintTicket(curPrintCap, pt, values);
                }
                else
                {
                    var values = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { Feature, enumHolePunch.None.ToString() },
                        { HoleCountFeature, enumHoleCount.None.ToString() },
                    };

                    AddToPrintTicket(curPrintCap, pt, values);
                }
            }
        }

        //-------------------------------------------------
        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if ((pt != null) && (updData != null))
            {
                KxPrintCapabilities curPrintCap = new KxPrintCapabilities();
                this.AddToPrintCapabities(curPrintCap);

                var values = GetPrintTicketValues(curPrintCap, pt);
                // If the ticket yields no values for these features, nothing is written and the
                // stored punch word stays as it was.
                if (values.Count > 0)
                {
                    ushort[] res = new ushort[FeatureDataSize];
                    for (int i = 0; i < res.Length; i++)
                    {
                        res[i] = 0x00;
                    }

                    if (values.ContainsKey(Feature))
                    {
                        // Enum.Parse throws on a name that is not in enumHolePunch. The parsed
                        // value is masked into the low byte.
                        res[0] |= (ushort)(((ushort)Enum.Parse(typeof(enumHolePunch), values[Feature])) & (ushort)0x00ff);
                    }
                    if (values.ContainsKey(HoleCountFeature))
                    {
                        // The count is shifted into the high byte, mirroring the read side, and a
                        // missing key leaves that byte zero. Example: LeftEdge with FourHole packs
                        // as 0x0002 | 0x0300 = 0x0302.
                        res[0] |= (ushort)(((ushort)Enum.Parse(typeof(enumHoleCount), values[HoleCountFeature]) << 8) & (ushort)0xff00);
                    }

                    updData.WriteData(UPDData.FeaturesEnum.Punch, res);
                }
            }
        }
    }
}
