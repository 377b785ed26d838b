/*
 * Maps the e-mail notification mode and its address between a variable-length UPD record and the
 * print ticket, declaring nothing unless the model reports support. The feature has an Off option
 * and a UseSpecificEmailAddress option, whose scored property refers to a string parameter holding
 * the address. The record keeps the mode in the low byte of word 0 and an offset in word 1. At
 * that offset it stores a word count followed by the encoded address words.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    internal class EmailNotificationFeature : BaseModelFeature
    {
        private const string Feature = "JobEmailNotification";
        private const string UseSpecificEmailAddress = "UseSpecificEmailAddress";
        private const string EmailAddress = "EmailAddress";
        private const string JobEmailNotificationAddress = "JobEmailNotificationAddress";

        /// <summary>
        /// Feature, option and address names resolve to the private namespace and Off to the public
        /// one, so the two options end up in different namespaces.
        /// </summary>
        private static KxPTPCNamespace GetNS(String s) => s == Feature || s == UseSpecificEmailAddress ||
            s == EmailAddress || s == JobEmailNotificationAddress ? KxPTPCNamespace.Private : s == "Off" ?
            KxPTPCNamespace.Public : throw new NotSupportedException();

        private enum enumEmailNotification : ushort
        {
            Off = 0,
            UseSpecificEmailAddress = 1,
        }
        /// <summary>
        /// The mode word plus the offset word; the address block, when present, follows them.
        /// </summary>
        private int MinFeatureDataSize = 2;

        public EmailNotificationFeature(IPrinterPropertyBag dpb) : base(dpb)
        {
        }
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // When the model flag is off, no feature or parameter is declared, and both
            // conversions below work from that empty capability set.
            if (IsSupportEmailNotification)
            {
                KxPCFeature featJobEmailNotification = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(featJobEmailNotification);

                featJobEmailNotification.Options.Add(new KxPCOption(enumEmailNotification.Off.ToString(), KxPTPCConstraint.None, GetNS));

                KxPCOption opt = new KxPCOption(enumEmailNotification.UseSpecificEmailAddress.ToString(), KxPTPCConstraint.None, GetNS); featJobEmailNotification.Options.Add(opt);
                opt.ScoredProperties.Add(new KxPTPCScoredProperty(EmailAddress, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.ParameterRef, ScoredPropertyValueNamespace = GetNS(JobEmailNotificationAddress), ScoredPropertyValue = JobEmailNotificationAddress });

                printCap.Parameters.Add(new KxPCParameterDef(JobEmailNotificationAddress, GetNS) { ParameterDefValueType = KxPTPCValueType.String, DefValue = "", MinValue = "0", MaxValue = "1760", Unit = "characters" });
            }
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.EmailNotification);

                if (data != null && data.Length >= MinFeatureDataSize)
                {
                    // The expected size is derived from the record itself. With data = [1, 2, 4,
                    // a, b, c, d], word 1 points at index 2, whose count 4 gives 2 + 4 + 1 = 7
                    // words, matching the length.
                    int FeatureDataSize = MinFeatureDataSize + (data[1] == 0 ? 0 : data[data[1]] + 1);

                    // When the length disagrees with this size, nothing is added after the earlier
                    // removal.
                    if (data.Length == FeatureDataSize)
                    {
                        // The address words start just after the count word, at index data[1] + 1,
                        // and GetBase64EncodedData turns that many words into the ticket string.
                        var param = new System.Collections.Generic.Dictionary<string, string> { { Feature, ((enumEmailNotification)(ushort)(data[0] & 255)).ToString() }, { JobEmailNotificationAddress, UPDData.GetBase64EncodedData(data, data[1] + 1, data[data[1]]) } };
                        AddToPrintTicket(printCap, pt, param);
                    }
                }
                else // data vide
                {
                    // Only a null or too-short record reaches this branch; it writes Off with an
                    // empty address.
                    var param = new System.Collections.Generic.Dictionary<string, string> { { Feature, enumOffOn.Off.ToString() }, { JobEmailNotificationAddress, "" } };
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
                    ushort[] emailAddressData = null;

                    // The address is converted to words only when the ticket carries it; without
                    // it, the record is just the two fixed words with offset 0.
                    if (dicoValues.ContainsKey(JobEmailNotificationAddress)) { emailAddressData = UPDData.GetData(dicoValues[JobEmailNotificationAddress]); }

                    int FeatureDataSize = MinFeatureDataSize + (emailAddressData != null ? emailAddressData.Length + 1 : 0);
                    ushort[] data = new ushort[FeatureDataSize];
                    for (int i = 0; i < data.Length; i++) data[i] = 0;

                    // The address block always starts right after the fixed words, so word 1 is 2
                    // whenever an address is stored.
                    ushort offset = (ushort)MinFeatureDataSize;
                    if (dicoValues.ContainsKey(Feature)) { data[0] |= (ushort)Enum.Parse(typeof(enumEmailNotification), dicoValues[Feature]); }

                    if (emailAddressData != null)
                    {
                        data[1] = offset;
                        data[(int)offset] = (ushort)emailAddressData.Length;
                        for (int i = 0; i < emailAddressData.Length; i++) data[offset + 1 + i] = emailAddressData[i];
                        offset += (ushort)(emailAddressData.Length + 1);
                    }
                    updData.WriteData(UPDData.FeaturesEnum.EmailNotification, data);
                }
            }
        }
    }
}
