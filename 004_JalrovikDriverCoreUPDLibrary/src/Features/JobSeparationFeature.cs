/*
 * Maps the job separation choice (Off, Offset or Rotate) between a print ticket and one 16-bit
 * word of the UPD data. The feature is advertised when the model supports rotate collate or
 * offset. Off is always listed, and each supported method is added as an option; a supported
 * method that the device is not configured for is still listed, but with the DeviceSettings
 * constraint. The conversion methods rebuild this capability set on each call, read missing or
 * wrongly sized data as Off, and write the chosen option's enum number.
 */
namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using Jalrovik.Driver.Core.Types;
    using Jalrovik.Driver.Core.UPDLibrary.GPD;
    using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

    internal class JobSeparationFeature : BaseModelConfigFeature
    {
        private const string Feature = "JobSeparation";

        private const string Offset = "Offset";

        private const string Rotate = "Rotate";

        /// <summary>
        /// Values stored in the data word; member names are the option names, and Off matches the
        /// public name in Common.
        /// </summary>
        private enum enumSeparation : ushort
        {
            Off = 0,

            Offset = 1,

            Rotate = 2
        }

        /// <summary>
        /// Off resolves to the public namespace, while the feature and the other two options
        /// resolve to the private one; anything else throws.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case Offset:
                case Rotate:
                    return KxPTPCNamespace.Private;
                case Common.Off:
                    return KxPTPCNamespace.Public;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Length of the stored value in 16-bit words.
        /// </summary>
        private int FeatureDataSize = 1;

        public JobSeparationFeature(
            IPrinterPropertyBag dpb,
            IPrinterPropertyBag qpb,
            GpdData gpd
        ) : base(dpb, qpb, gpd)
        { }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // When neither method is supported, the feature is not added at all.
            if (IsSupportRotateCollate || IsSupportOffset)
            {
                var f = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(f);
                f.Options.Add(
                    new KxPCOption(
                        enumSeparation.Off.ToString(),
                        KxPTPCConstraint.None,
                        GetNS
                    )
                );
                if (IsSupportOffset)
                {
                    // A device configured for offset gets an unconstrained Offset option;
                    // otherwise the option is constrained by device settings.
                    if (IsConfiguredForOffset)
                    {
                        f.Options.Add(
                            new KxPCOption(
                                enumSeparation.Offset.ToString(),
                                KxPTPCConstraint.None,
                                GetNS
                            )
                        );
                    }
                    else
                    {
                        f.Options.Add(
                            new KxPCOption(
                                enumSeparation.Offset.ToString(),
                                KxPTPCConstraint.DeviceSettings,
                                GetNS
                            )
                        );
                    }
                }
                if (IsSupportRotateCollate)
                {
                    // Rotate follows the same rule and is added after Offset, so the option order
                    // is Off, Offset, Rotate.
                    if (IsConfiguredForRotateCollate)
                    {
                        f.Options.Add(
                            new KxPCOption(
                                enumSeparation.Rotate.ToString(),
                                KxPTPCConstraint.None,
                                GetNS
                            )
                        );
                    }
                    else
                    {
                        f.Options.Add(
                            new KxPCOption(
                                enumSeparation.Rotate.ToString(),
                                KxPTPCConstraint.DeviceSettings,
                                GetNS
                            )
                        );
                    }
                }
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
                RemoveExistingPrintTicket(printCap, pt);

                var b64 = updData.ReadData(UPDData.FeaturesEnum.Separation);
                // A word of 2 becomes "Rotate"; data of any other length falls back to Off below.
                if (b64 != null && b64.Length == FeatureDataSize)
                {
                    var s = new Dictionary<string, string>
                    {
                        { Feature, ((enumSeparation)b64[0]).ToString() },
                    };
                    AddToPrintTicket(printCap, pt, s);
                }
                else
                {
                    var s = new Dictionary<string, string>
                    {
                        { Feature, enumSeparation.Off.ToString() },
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
                // Nothing is written when the ticket holds no values for this feature.
                if (newPT.Count > 0)
                {
                    var b64 = new UInt16[FeatureDataSize];
                    for (int i = 0; i < b64.Length; i++) { b64[i] = 0; }
                    if (newPT.ContainsKey(Feature))
                    {
                        // Enum.Parse throws ArgumentException for an unknown name; Offset stores 1
                        // and Rotate stores 2.
                        b64[0] |= (UInt16)(enumSeparation)Enum.Parse(typeof(enumSeparation), newPT[Feature]);
                    }
                    updData.WriteData(UPDData.FeaturesEnum.Separation, b64);
                }
            }
        }
    }
}
