/*
 * Maps the screen mode choice (Normal, Gradation, Resolution or HighDefinition) between a print
 * ticket and one 16-bit word of the UPD data. The feature and its four options are advertised only
 * when the model bag reports screen-mode support. Each conversion rebuilds that capability set, so
 * reading and writing work against the same options. Missing or wrongly sized data reads back as
 * Normal, and writing stores the chosen option's enum number.
 */
namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using Jalrovik.Driver.Core.Types;
    using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

    internal class JobScreenModeFeature : BaseModelFeature
    {
        private const string Feature = "JobScreenMode";

        private const string Normal = "Normal";

        private const string Gradation = "Gradation";

        private const string Resolution = "Resolution";

        private const string HighDefinition = "HighDefinition";

        /// <summary>
        /// The stored number is this enum's value and the option name is its member name, so the
        /// members must stay in step with the string constants above and with data already stored.
        /// </summary>
        private enum enumScreenMode : ushort
        {
            Normal = 0,

            Gradation = 1,

            Resolution = 2,

            HighDefinition = 3
        }

        /// <summary>
        /// Every name this feature uses is private; an unknown name throws, so new options must be
        /// added here too.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case Normal:
                case Gradation:
                case Resolution:
                case HighDefinition:
                    return KxPTPCNamespace.Private;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Length of the stored value in 16-bit words; any other length is read as no data.
        /// </summary>
        private int FeatureDataSize = 1;

        public JobScreenModeFeature(IPrinterPropertyBag dpb)
            : base(dpb)
        { }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            if (IsSupportScreenMode)
            {
                var f = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(f);
                f.Options.Add(
                    new KxPCOption(
                        enumScreenMode.Normal.ToString(),
                        KxPTPCConstraint.None,
                        GetNS
                    )
                );
                f.Options.Add(
                    new KxPCOption(
                        enumScreenMode.Gradation.ToString(),
                        KxPTPCConstraint.None,
                        GetNS
                    )
                );
                f.Options.Add(
                    new KxPCOption(
                        enumScreenMode.Resolution.ToString(),
                        KxPTPCConstraint.None,
                        GetNS
                    )
                );
                f.Options.Add(
                    new KxPCOption(
                        enumScreenMode.HighDefinition.ToString(),
                        KxPTPCConstraint.None,
                        GetNS
                    )
                );
            }
        }

        public override void ConvertDataToPrintTicket(
            KxPrintTicket pt,
            KxPrintTicket ptData,
            UPDData updData
        )
        {
            if (pt != null && updData != null)
            {
                var printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                // Removes the ticket's current screen mode before the decoded one is added.
                RemoveExistingPrintTicket(printCap, pt);

                var b64 = updData.ReadData(UPDData.FeaturesEnum.ScreenMode);

                // A word of 3 becomes "HighDefinition"; a number outside 0 to 3 would turn into
                // its digits as text rather than a name.
                if (b64 != null && b64.Length == FeatureDataSize)
                {
                    var s = new Dictionary<string, string>
                    {
                        { Feature, ((enumScreenMode)b64[0]).ToString() },
                    };
                    AddToPrintTicket(printCap, pt, s);
                }
                else
                {
                    var s = new Dictionary<string, string>
                    {
                        { Feature, enumScreenMode.Normal.ToString() },
                    };
                    AddToPrintTicket(printCap, pt, s);
                }
            }
        }

        public override void ConvertPrintTicketToData(
            KxPrintTicket pt,
            KxPrintTicket ptData,
            UPDData updData
        )
        {
            if (pt != null && updData != null)
            {
                var printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                var newPT = GetPrintTicketValues(printCap, pt);
                // Nothing is written when the ticket holds no values for this feature, leaving the
                // stored word as it was.
                if (newPT.Count > 0)
                {
                    var b64 = new UInt16[FeatureDataSize];
                    for (int i = 0; i < b64.Length; i++) { b64[i] = 0; }
                    if (newPT.ContainsKey(Feature))
                    {
                        // Enum.Parse throws ArgumentException for an unknown option name;
                        // Gradation stores 1 and HighDefinition stores 3.
                        b64[0] |= (UInt16)(enumScreenMode)Enum.Parse(typeof(enumScreenMode), newPT[Feature]);
                    }
                    updData.WriteData(UPDData.FeaturesEnum.ScreenMode, b64);
                }
            }
        }
    }
}
