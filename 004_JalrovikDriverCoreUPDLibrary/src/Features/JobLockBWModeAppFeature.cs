/*
 * Offers a private On/Off feature when the model supports it and carries the setting between the
 * print ticket and a one-word LockBWModeApp block of UPD data. Both conversions first rebuild the
 * capabilities with AddToPrintCapabities and hand them to the base helpers. Reading casts the
 * stored word to enumOffOn, and writing parses the option name back into that word.
 */
namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    using GPD;
    using PrintTicket;
    using System;
    using Types;

    internal class JobLockBWModeAppFeature : BaseModelConfigFeature
    {
        // Fields
        private const string Feature = "JobLockBWModeApp";

        // Methods
        private static KxPTPCNamespace GetNS(string s)
        {
            // The feature name is private and the On and Off option names are public. Any other
            // name throws NotSupportedException.
            switch (s)
            {
                case Feature:
                    return KxPTPCNamespace.Private;

                case "On":
                case "Off":
                    return KxPTPCNamespace.Public;
            }
            throw new NotSupportedException();
        }

        public JobLockBWModeAppFeature(IPrinterPropertyBag dpb, IPrinterPropertyBag qpb, GpdData gpd)
            : base(dpb, qpb,gpd) { }
        //-------------------------------------------------

        private int FeatureDataSize = 1;

        //-------------------------------------------------
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // The feature is added only when IsLockBWModeAppSupport is set, with Off and On both
            // unconstrained. Their names come from enumOffOn, so the read and write sides match.
            if (this.IsLockBWModeAppSupport)
            {
                KxPCFeature jobNameFeature = new KxPCFeature(Feature, GetNS);
                printCap.Features.Add(jobNameFeature);

                jobNameFeature.Options.Add(new KxPCOption(enumOffOn.Off.ToString(), KxPTPCConstraint.None, GetNS));
                jobNameFeature.Options.Add(new KxPCOption(enumOffOn.On.ToString(), KxPTPCConstraint.None, GetNS));
            }
        }

        //-------------------------------------------------
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if ((pt != null) && (updData != null))
            {
                KxPrintCapabilities curPrintCap = new KxPrintCapabilities();
                this.AddToPrintCapabities(curPrintCap);
                RemoveExistingPrintTicket(curPrintCap, pt);

                ushort[] res = updData.ReadData(UPDData.FeaturesEnum.LockBWModeApp);
                // Exactly FeatureDataSize words are required, and the whole first word is cast to
                // enumOffOn. A missing or differently sized block yields Off.
                if ((res != null) && (res.Length == FeatureDataSize))
                {
                    var values = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { Feature, ((enumOffOn)res[0]).ToString() },
                    };

                    AddToPrintTicket(curPrintCap, pt, values);
                }
                else
                {
                    var values = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { Feature, enumOffOn.Off.ToString() },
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
                // If the ticket has no value for the feature, the stored block is left as it was.
                if (values.Count > 0)
                {
                    ushort[] res = new ushort[FeatureDataSize];
                    for (int i = 0; i < res.Length; i++)
                    {
                        res[i] = 0x00;
                    }

                    if (values.ContainsKey(Feature))
                    {
                        // Enum.Parse throws if the ticket holds a name outside enumOffOn. The
                        // parsed value fills the whole word, which is written back under
                        // LockBWModeApp.
                        res[0] |= (ushort)(Enum.Parse(typeof(enumOffOn), values[Feature]));
                    }

                    updData.WriteData(UPDData.FeaturesEnum.LockBWModeApp, res);
                }
            }
        }
    }
}
