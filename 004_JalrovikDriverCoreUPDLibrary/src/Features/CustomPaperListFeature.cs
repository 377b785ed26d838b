/*
 * Carries a custom paper list string between a UPD record and a private print-ticket parameter;
 * there is no feature or option, only one optional string parameter. The record stores the
 * character count in word 0, followed by the characters two per ushort. Both directions use the
 * same size, (n + 1) / 2 + 1 words.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    internal class CustomPaperListFeature : BaseFeature
    {
        private const string Feature = "PageCustomPaperList";

        /// <summary>
        /// Only the parameter name is known to this resolver; it goes in the private namespace and
        /// any other name throws.
        /// </summary>
        private static KxPTPCNamespace GetNS(String s) => s == Feature ? KxPTPCNamespace.Private : throw new NotSupportedException();

        public CustomPaperListFeature() { }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // The 65535-character maximum matches what the ushort count in word 0 can hold.
            printCap.Parameters.Add(new KxPCParameterDef(Feature, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "", MinValue = "0", MaxValue = "65535", Unit = "characters", Mandatory = "Optional" });
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.CustomPaperList);

                // The length must agree with the count in word 0. A count of 5 needs (5 + 1) >> 1
                // = 3 character words plus the count word, so 4 ushorts; any other length falls
                // back to an empty string.
                if (data != null && data.Length != 0 && data.Length == ((data[0] + 1) >> 1) + 1)
                {
                    var param = new System.Collections.Generic.Dictionary<string, string> { { Feature, UPDData.AsciiBinToString(data, 1, data[0]) } };
                    AddToPrintTicket(printCap, pt, param);
                }
                else // Empty
                {
                    var param = new System.Collections.Generic.Dictionary<string, string> { { Feature, "" } };
                    AddToPrintTicket(printCap, pt, param);
                }
            }
        }

        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);

                System.Collections.Generic.Dictionary<String, String> dicoValues = GetPrintTicketValues(printCap, pt);
                if (dicoValues.Count > 0)
                {
                    if (dicoValues.ContainsKey(Feature))
                    {
                        // Sizes the record by the same formula the read check uses, so a written
                        // record matches it; an empty string gives a single zero word.
                        ushort[] strData = new ushort[((dicoValues[Feature].Length + 1) >> 1) + 1];
                        for (int i = 0; i < strData.Length; i++) strData[i] = 0;
                        strData[0] |= (ushort)dicoValues[Feature].Length;
                        UPDData.AsciiStringToBin(dicoValues[Feature], strData, 1, dicoValues[Feature].Length);

                        updData.WriteData(UPDData.FeaturesEnum.CustomPaperList, strData);
                    }
                }
            }
        }
    }
}
