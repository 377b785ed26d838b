/*
 * Maps the on/off choice for printing grays with black toner between a print ticket and one 16-bit
 * word of the UPD data. AddToPrintCapabities advertises the feature with Off and On options only
 * when the model bag reports support. Both conversion methods rebuild that capability set on every
 * call, so they resolve names against the same options. Reading turns the stored word into an
 * option name and falls back to Off, and writing turns the ticket's chosen option back into the
 * word.
 */
namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using Jalrovik.Driver.Core.Types;
    using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

    internal class JobPrintGraysWithBlackTonerFeature : BaseModelFeature
    {
        private const string Feature = "JobPrintGraysWithBlackToner";

        /// <summary>
        /// Resolves the namespace of each name this feature uses: the feature name is private,
        /// while Off and On are the shared public names. Any other name throws, so a new option
        /// must also be added here.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                    return KxPTPCNamespace.Private;
                case Common.Off:
                case Common.On:
                    return KxPTPCNamespace.Public;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Length of the stored value in 16-bit words; data of any other length is treated as
        /// absent when read.
        /// </summary>
        private int FeatureDataSize = 1;

        public JobPrintGraysWithBlackTonerFeature(IPrinterPropertyBag dpb)
            : base(dpb)
        { }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            if (IsSupportPrintGraysWithBlackToner)
            {
                var f = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(f);
                f.Options.Add(
                    new KxPCOption(
                        enumOffOn.Off.ToString(),
                        KxPTPCConstraint.None,
                        GetNS
                    )
                );
                f.Options.Add(
                    new KxPCOption(
                        enumOffOn.On.ToString(),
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
                // Clears whatever the ticket already holds for this feature before the decoded
                // value is added below.
                RemoveExistingPrintTicket(printCap, pt);

                var b64 = updData.ReadData(UPDData.FeaturesEnum.PrintGraysWithBlackToner);

                // The single word is cast straight to the enum, so 1 gives "On"; an undefined
                // number such as 5 would become the text "5" rather than a name.
                if (b64 != null && b64.Length == FeatureDataSize)
                {
                    var s = new Dictionary<string, string>
                    {
                        { Feature, ((enumOffOn)b64[0]).ToString() },
                    };
                    AddToPrintTicket(printCap, pt, s);
                }
                else
                {
                    var s = new Dictionary<string, string>
                    {
                        { Feature, enumOffOn.Off.ToString() },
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
                // Writes only when the ticket gave values for this feature; otherwise the stored
                // data is left untouched by this method.
                if (newPT.Count > 0)
                {
                    var b64 = new UInt16[FeatureDataSize];
                    for (int i = 0; i < b64.Length; i++) { b64[i] = 0; }
                    if (newPT.ContainsKey(Feature))
                    {
                        // Enum.Parse throws ArgumentException for a name that is neither Off nor
                        // On, so the word ends up 0 for Off and 1 for On.
                        b64[0] |= (UInt16)(enumOffOn)Enum.Parse(typeof(enumOffOn), newPT[Feature]);
                    }
                    updData.WriteData(UPDData.FeaturesEnum.PrintGraysWithBlackToner, b64);
                }
            }
        }
    }
}
