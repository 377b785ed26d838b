/*
 * Translates a job-wide stapling setting between UPD print capabilities and tickets and a two-word
 * Staple block of device data. AddToPrintCapabities describes the feature: a position option set,
 * with saddle stitch optional, plus a staple-count feature. Both conversion methods first rebuild
 * those capabilities and use them to match options in the ticket. ConvertDataToPrintTicket turns
 * word 0 into a position name through the enum and word 1 into a count option.
 * ConvertPrintTicketToData does the reverse. GetNS supplies the namespace for each name it is
 * asked about.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.GPD;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Class for converting 'Job staple' print feature.
    /// </summary>
    internal class JobStapleAllDocumentsFeature : BaseModelConfigFeature
    {
        /// <summary>
        /// UPD commands for print features and data size.
        /// </summary>
        enum enumStapleAllDocuments : ushort
        {
            /// <summary>
            /// Member names equal the option-name constants, so ToString turns a stored value into
            /// its option name and Enum.Parse turns the name back; for example 4 gives
            /// "StapleTopLeft" and back again.
            /// </summary>
            None = 0,
            SaddleStitch = 1,
            StapleDualLeft = 2,
            StapleDualRight = 3,
            StapleTopLeft = 4,
            StapleTopRight = 5,
            StapleBottomLeft = 6,
            StapleBottomRight = 7,
            StapleDual = 8,
            StapleDualTop = 9,
            StapleDualBottom = 10
        };

        /// <summary>
        /// Word count of the Staple block: word 0 holds the position value and word 1 the staple
        /// count. Read data is only decoded when its length equals this.
        /// </summary>
        private int FeatureDataSize = 2;

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="dpb">The print processor property bag.</param>
		/// <param name="qpb">The print queue property bag.</param>
        /// <param name="gpd">The GPD data.</param>
		public JobStapleAllDocumentsFeature(IPrinterPropertyBag dpb, IPrinterPropertyBag qpb, GpdData gpd)
            : base(dpb, qpb, gpd)
        {

        }

		/// <summary>
		/// The class constant values.
		/// </summary>
		private const string Feature = "JobStapleAllDocuments";
		/// <summary>
		/// These strings serve as both option names and dictionary keys, and must stay spelled
		/// exactly like the enum members for the Enum.Parse round trip to work.
		/// </summary>
		private const string StapleDualLeft = "StapleDualLeft";
		private const string StapleDualRight = "StapleDualRight";
		private const string StapleTopLeft = "StapleTopLeft";
		private const string StapleTopRight = "StapleTopRight";
		private const string StapleBottomLeft = "StapleBottomLeft";
		private const string StapleBottomRight = "StapleBottomRight";
		private const string StapleDual = "StapleDual";
		private const string StapleDualTop = "StapleDualTop";
		private const string StapleDualBottom = "StapleDualBottom";
        private const string SaddleStitch = "SaddleStitch";
		private const string Angle = "Angle";
		private const string SheetCapacity = "SheetCapacity";
		private const string JobStapleCount = "JobStapleCount";
		/// <summary>
		/// Prefix of the count option names; a count of 3 becomes "Every_3", and decoding strips
		/// this prefix to get 3 back.
		/// </summary>
		private const string Every = "Every_";

		/// <summary>
		/// Passed as a delegate to every feature, option and scored property built with it.
		/// JobStapleCount and StapleDual map to the private namespace and the other listed names to
		/// the public one. Any other name throws NotSupportedException, so a new option name must
		/// be added here.
		/// </summary>
		private static KxPTPCNamespace GetNS(string s)
		{
			switch (s)
			{
				case Feature:
				case StapleDualLeft:
				case StapleDualRight:
				case StapleTopLeft:
				case StapleTopRight:
				case StapleBottomLeft:
				case StapleBottomRight:
				case StapleDualTop:
				case StapleDualBottom:
                case SaddleStitch:
				case Angle:
				case SheetCapacity:
				case "None":
					return KxPTPCNamespace.Public;

				case JobStapleCount:
                case StapleDual:
					return KxPTPCNamespace.Private;
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Provides converting print feature into UPD print capabilities.
		/// </summary>
		/// <param name="printCap">An output UPD print capabilities.</param>
		public override void AddToPrintCapabities(KxPrintCapabilities printCap)
		{
            // When stapling is unsupported nothing is added, and the conversion methods then match
            // the ticket against empty capabilities.
            if (IsSupportStaple)
            {
                int MaxStaple = MaximumStapleCount;

                // Position options stay under the device-settings constraint unless the device is
                // configured for stapling, in which case they are unconstrained.
                KxPTPCConstraint StapleConstrains = KxPTPCConstraint.DeviceSettings;

                if (IsConfiguredForStaple)
                {
                    StapleConstrains = KxPTPCConstraint.None;
                }

				var f = new KxPCFeature(Feature, GetNS);
				printCap.Features.Add(f);
				
				// "None" is always unconstrained, so stapling can be turned off whatever the
				// device configuration is.
				f.Options.Add(new KxPCOption("None", KxPTPCConstraint.None, GetNS));
				
				var op = new KxPCOption(StapleDualLeft, StapleConstrains, GetNS);
				f.Options.Add(op);
				// Every position option gets the same two integer scored properties, Angle 0 and
				// SheetCapacity 20.
				op.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "0" });
				op.ScoredProperties.Add(new KxPTPCScoredProperty(SheetCapacity, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "20" });

				op = new KxPCOption(StapleDualRight, StapleConstrains, GetNS);
				f.Options.Add(op);
				op.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "0" });
				op.ScoredProperties.Add(new KxPTPCScoredProperty(SheetCapacity, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "20" });

				op = new KxPCOption(StapleTopLeft, StapleConstrains, GetNS);
				f.Options.Add(op);
				op.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "0" });
				op.ScoredProperties.Add(new KxPTPCScoredProperty(SheetCapacity, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "20" });

				op = new KxPCOption(StapleTopRight, StapleConstrains, GetNS);
				f.Options.Add(op);
				op.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "0" });
				op.ScoredProperties.Add(new KxPTPCScoredProperty(SheetCapacity, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "20" });

				op = new KxPCOption(StapleBottomLeft, StapleConstrains, GetNS);
				f.Options.Add(op);
				op.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "0" });
				op.ScoredProperties.Add(new KxPTPCScoredProperty(SheetCapacity, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "20" });

				op = new KxPCOption(StapleBottomRight, StapleConstrains, GetNS);
				f.Options.Add(op);
				op.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "0" });
				op.ScoredProperties.Add(new KxPTPCScoredProperty(SheetCapacity, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "20" });

				op = new KxPCOption(StapleDual, StapleConstrains, GetNS);
				f.Options.Add(op);
				op.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "0" });
				op.ScoredProperties.Add(new KxPTPCScoredProperty(SheetCapacity, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "20" });

                op = new KxPCOption(StapleDualTop, StapleConstrains, GetNS);
                f.Options.Add(op);
                op.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "0" });
                op.ScoredProperties.Add(new KxPTPCScoredProperty(SheetCapacity, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "20" });

                op = new KxPCOption(StapleDualBottom, StapleConstrains, GetNS);
                f.Options.Add(op);
                op.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "0" });
                op.ScoredProperties.Add(new KxPTPCScoredProperty(SheetCapacity, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "20" });

                // Saddle stitch is only offered when supported. Its constraint starts from the
                // staple constraint and is lifted only when saddle stitch is configured, so it can
                // be unconstrained even when the other positions are not.
                if(IsSupportSaddleStitch)
                {
                    KxPTPCConstraint SSStapleConstrains = StapleConstrains;
                    if (IsConfiguredForSaddleStitch)
                    {
                        SSStapleConstrains = KxPTPCConstraint.None;
                    }
                    op = new KxPCOption(SaddleStitch, SSStapleConstrains, GetNS);
                    f.Options.Add(op);
                    op.ScoredProperties.Add(new KxPTPCScoredProperty(Angle, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "0" });
                    op.ScoredProperties.Add(new KxPTPCScoredProperty(SheetCapacity, GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "20" });
                }

				// Count options run from Every_2 up to MaximumStapleCount after "None". For
				// example, a maximum of 4 yields None, Every_2, Every_3 and Every_4, and a maximum
				// below 2 leaves only None. These options take the private namespace directly
				// rather than through GetNS.
				var countFeature = new KxPCFeature(JobStapleCount, GetNS);
				printCap.Features.Add(countFeature);
				countFeature.Options.Add(new KxPCOption("None", KxPTPCConstraint.None, GetNS));
				for (int i = 2; i <= MaxStaple; i++)
				{
					countFeature.Options.Add(new KxPCOption(Every + i, StapleConstrains, KxPTPCNamespace.Private));
				}
            }
		}


		/// <summary>
		/// Provides converting UPD print ticket into device dependent data.
		/// </summary>
		/// <param name="pt">Input UPD print ticket print job data</param>
		/// <param name="ptData">Input UPD print ticket print queue data</param>
		/// <param name="updData">An output device dependent data.</param>
		public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            // If either the ticket or the device data is null, the call does nothing.
            if ((pt != null) && (updData != null))
            {
                // Create UPD print capabilities
                var printCap = new KxPrintCapabilities();
                // Capabilities are rebuilt on each call, so ticket handling always uses the same
                // option set that AddToPrintCapabities publishes.
                this.AddToPrintCapabities(printCap);

                // Remove from UPD print ticket data print capabities parameters
                this.RemoveExistingPrintTicket(printCap, pt);

                // Read DDMe data
                ushort[] result = updData.ReadData(UPDData.FeaturesEnum.Staple);
                // With data such as [4, 3] the ticket receives StapleTopLeft and Every_3. A count
                // word of 0 maps to "None". A missing block, or one whose length is not two, takes
                // the else branch.
                if ((result != null) && (result.Length == FeatureDataSize))
                {
                    // Create dictionary with print capabilities parameters
                    var printRet = new Dictionary<string, string>()
                    {
                        { Feature, ((enumStapleAllDocuments)(result[0])).ToString() },
                        { JobStapleCount, result[1] == 0 ? "None" : Every + result[1] }
                    };
                    // Add UPD data to print capabilities
                    this.AddToPrintTicket(printCap, pt, printRet);
                }
                else  // Here is no data then assume result equal to 'FALSE'
                {
                    // Absent or wrongly sized data is written to the ticket as stapling off with
                    // no count.
                    var printRet = new Dictionary<string, string>()
                    {
                        { Feature, enumStapleAllDocuments.None.ToString() },
                        { JobStapleCount, "None" }
                    };
                    // Add UPD data to print capabilities
                    this.AddToPrintTicket(printCap, pt, printRet);
                }
            }
        }

        /// <summary>
        /// Convert print ticket to device data
        /// </summary>
        /// <param name="pt">Print ticket print job data</param>
        /// <param name="ptData">Print ticket print queue data</param>
        /// <param name="updData">UPDData to save device data</param>
        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            // Same null guard as the reverse conversion: nothing is written unless both the ticket
            // and the device data exist.
            if ((pt != null) && (updData != null))
            {
                // Create UPD print capabilities
                var printCap = new KxPrintCapabilities();
                this.AddToPrintCapabities(printCap);

                // Convert UPD print ticket to dictionary with values
                var printCapValues = this.GetPrintTicketValues(printCap, pt);
                // When the ticket holds none of these features, nothing is written and the stored
                // Staple block stays as it was.
                if (printCapValues.Count > 0)
                {
                    // Create array to get data
                    ushort[] result = new ushort[FeatureDataSize];

                    // Fill it by zero
                    for (int i = 0; i < result.Length; i++)
                    {
                        // Both words start at zero, so a feature missing from the ticket is stored
                        // as None or as no count.
                        result[i] = 0;
                    }

                    if (printCapValues.ContainsKey(Feature))
                    {
                        // Enum.Parse maps the option name back to its number, and an OR into zero
                        // acts as a plain assignment. A name that is not an enum member makes
                        // Enum.Parse throw ArgumentException.
                        result[0] |= (ushort)Enum.Parse(typeof(enumStapleAllDocuments),printCapValues[Feature]);
                    }

                    // "None" is skipped so the count word stays 0, which is what
                    // ConvertDataToPrintTicket reads back as "None".
                    if (printCapValues.ContainsKey(JobStapleCount) && printCapValues[JobStapleCount] != "None")
                    {
                        // Drops the "Every_" prefix and parses the rest, so "Every_5" stores 5. A
                        // remainder that is not a valid ushort makes ushort.Parse throw.
                        result[1] |= ushort.Parse(printCapValues[JobStapleCount].Substring(Every.Length));
                    }

                    // Write array to DDMe data
                    updData.WriteData(UPDData.FeaturesEnum.Staple, result);
                }
            }
        }
    }
}
