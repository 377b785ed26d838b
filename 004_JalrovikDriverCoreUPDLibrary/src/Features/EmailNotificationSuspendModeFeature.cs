/*
 * Maps an Off/On suspend-mode setting between a one-word UPD record and a private print-ticket
 * feature, declared only when the model supports it. Both conversions rebuild the capabilities
 * locally and pass them to the base helpers. Reading casts the whole word to enumOffOn and writes
 * its name, and writing parses the option name back into the word.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    internal class EmailNotificationSuspendModeFeature : BaseModelFeature
    {
        private const string Feature = "JobSuspendMode";

        /// <summary>
        /// Only the feature name resolves here; the two options are given the public namespace
        /// directly.
        /// </summary>
        private static KxPTPCNamespace GetNS(String s) => s == Feature ? KxPTPCNamespace.Private : throw new NotSupportedException();

        /// <summary>
        /// The record is a single ushort; any other length reads as Off.
        /// </summary>
        private int FeatureDataSize = 1;

        public EmailNotificationSuspendModeFeature(IPrinterPropertyBag dpb) : base(dpb)
        {
        }
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // Without model support, the capability set stays empty both for declarations and for
            // the two conversions.
            if (IsSupportEmailNotificationSuspendMode)
            {
                KxPCFeature featJobSuspendMode = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(featJobSuspendMode);
                KxPCOption optProperty;
                // The option names must match enumOffOn member names, since ToString and
                // Enum.Parse convert between them.
                optProperty = new KxPCOption("Off", KxPTPCConstraint.None, KxPTPCNamespace.Public); featJobSuspendMode.Options.Add(optProperty);
                optProperty = new KxPCOption("On", KxPTPCConstraint.None, KxPTPCNamespace.Public); featJobSuspendMode.Options.Add(optProperty);
            }
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities printCap = new KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] data = updData.ReadData(UPDData.FeaturesEnum.JobEmailNotificationSuspend);

                if (data != null && data.Length == FeatureDataSize)
                {
                    // The whole word is cast, not just one byte, and a value with no enumOffOn
                    // member becomes its digits.
                    var param = new System.Collections.Generic.Dictionary<string, string> { { Feature, ((enumOffOn)data[0]).ToString() } };
                    AddToPrintTicket(printCap, pt, param);
                }
                else // data vide
                {
                    var param = new System.Collections.Generic.Dictionary<string, string> { { Feature, "Off" } };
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
                // An empty result leaves the stored record unchanged, while a ticket without this
                // key writes a zero word.
                if (dicoValues.Count > 0)
                {
                    ushort[] data = new ushort[FeatureDataSize];
                    for (int i = 0; i < data.Length; i++) data[i] = 0;

                    if (dicoValues.ContainsKey(Feature)) { data[0] |= (ushort)Enum.Parse(typeof(enumOffOn), dicoValues[Feature]); }

                    updData.WriteData(UPDData.FeaturesEnum.JobEmailNotificationSuspend, data);
                }
            }
        }
    }
}
