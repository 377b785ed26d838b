/*
 * Converts one on/off setting between its single-ushort slot in UPDData
 * (FeaturesEnum.BlackGraphics) and a private print-ticket feature named JobBlackGraphics. Each
 * conversion first rebuilds a capabilities object through AddToPrintCapabities, so the base-class
 * helpers always work against this feature and its Off and On options. Reading falls back to Off
 * when the stored data is missing or has the wrong length. Writing stores nothing when the ticket
 * holds no value for the feature.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    class JobBlackGraphicsFeature : BaseFeature
    {

        private int FeatureDataSize = 1;
        private const string Feature = "JobBlackGraphics";

        /// <summary>
        /// Namespace resolver passed to KxPCFeature. The feature's own name maps to the private
        /// namespace, and any other name throws NotSupportedException.
        /// </summary>
        private KxPTPCNamespace GetNS(string s)
        {
            if (s == Feature)
                return KxPTPCNamespace.Private;
            else
                throw new NotSupportedException();
        }

        public JobBlackGraphicsFeature()
            : base()
        {
        }

        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            KxPCFeature f = new KxPCFeature(Feature, GetNS);
            printCap.Features.Add(f);
            KxPCOption o = new KxPCOption("Off", KxPTPCConstraint.None, KxPTPCNamespace.Public);
            f.Options.Add(o);
            o = new KxPCOption("On", KxPTPCConstraint.None, KxPTPCNamespace.Public);
            f.Options.Add(o);
        }

        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt == null)
                return;
            if (updData == null)
                return;

            KxPrintCapabilities printCap = new KxPrintCapabilities();
            AddToPrintCapabities(printCap);

            RemoveExistingPrintTicket(printCap, pt);

            ushort[] inData = updData.ReadData(UPDData.FeaturesEnum.BlackGraphics);
            // Exactly one element is accepted. A null array or any other length takes the Off
            // branch. Otherwise the stored number is cast to enumOffOn, and the cast value's name
            // becomes the option written to the ticket.
            if (inData != null && inData.Length == FeatureDataSize)
            {
                Dictionary<string, string> fvd = new Dictionary<string, string>();
                fvd.Add(Feature, ((enumOffOn)inData[0]).ToString());
                AddToPrintTicket(printCap, pt, fvd);
            }
            else
            {
                Dictionary<string, string> fvd = new Dictionary<string, string>();
                fvd.Add(Feature, "Off");
                AddToPrintTicket(printCap, pt, fvd);
            }
        }

        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt == null)
                return;
            if (updData == null)
                return;
            KxPrintCapabilities printCap = new KxPrintCapabilities();
            AddToPrintCapabities(printCap);
            Dictionary<string, string> fvd = GetPrintTicketValues(printCap, pt);
            if (fvd.Count > 0)
            {
                ushort[] outData = new ushort[FeatureDataSize];
                for (int i = 0; i < outData.Length; i++) outData[i] = 0;
                if (fvd.ContainsKey(Feature))
                    outData[0] |= (ushort)Enum.Parse(typeof(enumOffOn), fvd[Feature]);
                updData.WriteData(UPDData.FeaturesEnum.BlackGraphics, outData);
            }
        }
    }
}
