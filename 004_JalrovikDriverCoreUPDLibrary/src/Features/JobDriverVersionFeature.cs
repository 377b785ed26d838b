/*
 * Publishes the driver version string to print capabilities as a private string property named
 * "JobDriverVersion". Both conversion methods are empty, so the version never moves between the
 * print ticket and the UPD data.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Job Driver Version UPD Feature
    /// </summary>
    internal class JobDriverVersionFeature : BaseFeature
    {
        private const string Feature = "JobDriverVersion";

        /// <summary>
        /// Only the feature's own name is accepted; any other name throws NotSupportedException.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            if (s == Feature)
                return KxPTPCNamespace.Private;

            throw new NotSupportedException();
        }

        private string _Version = string.Empty;

        public JobDriverVersionFeature(string driverVersion)
        {
            // A null version is stored as an empty string, so the property value is never null.
            _Version = driverVersion ?? string.Empty;
        }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // The version is added as a property, not as a feature with options, so it carries a
            // value rather than a selectable choice.
            printCap.Properties.Add(new KxPTPCProperty(Feature, GetNS(Feature))
            {
                PropertyValueType = KxPTPCValueType.String,
                PropertyValue = _Version
            });
        }

        /// <summary>
        /// No UPD data is read for this feature.
        /// </summary>
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
        }

        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
        }
    }
}
