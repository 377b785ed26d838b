/*
 * Translates a single color-correction setting between a UPD data slot of one ushort and a print
 * ticket feature named "JobColorCorrection", in both directions. AddToPrintCapabities declares the
 * feature and its ten options. Both conversion methods rebuild a fresh capabilities object through
 * it, so the ticket code sees the same option set each time. Option strings must match the enum
 * member names, because values cross between the two forms only through ToString and Enum.Parse.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;


namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    internal class JobColorCorrectionFeature : BaseModelFeature
    {
        private const string Feature = "JobColorCorrection";
        private const string PrinterSettings = "PrinterSettings";
        private const string TextGraphics = "TextGraphics";
        private const string TextPhotos = "TextPhotos";
        private const string VividColors = "VividColors";
        private const string Publications = "Publications";
        private const string LineArt = "LineArt";
        private const string CustomTable = "CustomTable";
        private const string ICM = "ICM";
        private const string ChinaRed = "ChinaRed";

        /// <summary>
        /// The numeric value of each member is the raw ushort stored in the UPD slot. Its name is
        /// the print ticket option string, so 3 corresponds to "VividColors" and 7 to "None".
        /// </summary>
        private enum enumColorCorrection : ushort
        {
            PrinterSettings = 0,
            TextGraphics = 1,
            TextPhotos = 2,
            VividColors = 3,
            Publications = 4,
            LineArt = 5,
            CustomTable = 6,
            None = 7,
            ICM = 8,
            ChinaRed = 9
        }

        /// <summary>
        /// Passed as a callback when building the feature and options. It places every listed name
        /// in the private namespace and throws NotSupportedException for any other name, such as
        /// "None".
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case PrinterSettings:
                case TextGraphics:
                case Publications:
                case TextPhotos:
                case VividColors:
                case CustomTable:
                case LineArt:
                case ICM:
                case ChinaRed:
                    return KxPTPCNamespace.Private;
                default:
                    throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Number of ushorts the color correction slot must hold. Reads of any other length fall
        /// back to the default.
        /// </summary>
        private int FeatureDataSize = 1;
        public JobColorCorrectionFeature(IPrinterPropertyBag dpb)
            : base(dpb)
        {
        }
        /// <summary>
        /// Adds nothing unless the inherited IsSupportColorCorrection flag is set. In that case the
        /// capabilities stay empty for this feature.
        /// </summary>
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            if (IsSupportColorCorrection)
            {
                KxPCFeature ccFeature = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(ccFeature);
                ccFeature.Options.Add(new KxPCOption(PrinterSettings, KxPTPCConstraint.None, GetNS));
                ccFeature.Options.Add(new KxPCOption(TextGraphics, KxPTPCConstraint.None, GetNS));
                ccFeature.Options.Add(new KxPCOption(TextPhotos, KxPTPCConstraint.None, GetNS));
                ccFeature.Options.Add(new KxPCOption(VividColors, KxPTPCConstraint.None, GetNS));
                ccFeature.Options.Add(new KxPCOption(Publications, KxPTPCConstraint.None, GetNS));
                ccFeature.Options.Add(new KxPCOption(LineArt, KxPTPCConstraint.None, GetNS));
                ccFeature.Options.Add(new KxPCOption(CustomTable, KxPTPCConstraint.None, GetNS));
                // "None" is not handled by GetNS, which would throw for it, so it gets the public
                // namespace directly.
                ccFeature.Options.Add(new KxPCOption("None", KxPTPCConstraint.None, KxPTPCNamespace.Public));
                ccFeature.Options.Add(new KxPCOption(ICM, KxPTPCConstraint.None, GetNS));
                ccFeature.Options.Add(new KxPCOption(ChinaRed, KxPTPCConstraint.None, GetNS));
            }
        }

        /// <summary>
        /// Converst UPD to PrintTicket
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="ptData"></param>
        /// <param name="updData">Input from this UPD</param>
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            // With a null ticket or UPD source the method does nothing, leaving the ticket
            // unchanged.
            if (pt != null && updData != null)
            {
                KxPrintCapabilities pc = new KxPrintCapabilities();
                AddToPrintCapabities(pc);
                RemoveExistingPrintTicket(pc, pt); // remove any old features

                // A null result or a length other than FeatureDataSize is treated as missing data.
                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.ColorCorrection);
                if (data != null && data.Length == FeatureDataSize)
                {
                    // The stored number is cast to the enum and written as its name: data[0] = 5
                    // gives "LineArt". A number with no member, such as 12, turns into the digit
                    // string "12".
                    Dictionary<string, string> values = new Dictionary<string, string>()
                    {
                        { Feature, ((enumColorCorrection)data[0]).ToString() }
                    };
                    AddToPrintTicket(pc, pt, values);
                }
                else
                {
                    // Missing or malformed data defaults the ticket to "PrinterSettings", which is
                    // value 0.
                    Dictionary<string, string> values = new Dictionary<string, string>()
                    {
                        { Feature, enumColorCorrection.PrinterSettings.ToString() }
                    };
                    AddToPrintTicket(pc, pt, values);
                }
            }
        }

        /// <summary>
        /// Converter PrintTicket to UPD
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="ptData"></param>
        /// <param name="updData">Output to this UPD</param>
        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities pc = new KxPrintCapabilities();
                AddToPrintCapabities(pc);

                // Reads the ticket's values for the features declared in pc, keyed by feature
                // name.
                Dictionary<string, string> ret = GetPrintTicketValues(pc, pt);

                // When the ticket yields no values, the UPD slot is not written and keeps whatever
                // it held before.
                if (ret.Count > 0)
                {
                    ushort[] data = new ushort[FeatureDataSize];
                    for (int i = 0; i < data.Length; i++)
                        data[i] = 0;
                    if (ret.ContainsKey(Feature))
                        data[0] |= (ushort)Enum.Parse(typeof(enumColorCorrection), ret[Feature]);
                    updData.WriteData(UPDData.FeaturesEnum.ColorCorrection, data);
                }
            }
        }
    }
}
