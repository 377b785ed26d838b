using System;
using System.Collections.Generic;
using System.Linq;

using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
  /// <summary>
  /// Job Telemetry Data Feature
  /// </summary>
  class SendTelemetryFeature : BaseFeature
  {
    // Feature
    const string Feature = "JobSendTelemetry";

    /// <summary>
    /// The record is one word holding the numeric value of enumOffOn.
    /// </summary>
    int FeatureDataSize = 1;                 // defining the Telemetry Data   Size
    // Get Name Space
    private static KxPTPCNamespace GetNS(string s)
    {
      // "Off" and "On" must match the enumOffOn member names, because the options are created from
      // enumOffOn.ToString().
      switch (s)
      {
        case Feature:
          return KxPTPCNamespace.Private;
        case "Off":
        case "On":
          return KxPTPCNamespace.Public;
        default:
          throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public SendTelemetryFeature()
    { 
      // Nothing 
    }

    /// <summary>
    /// Add Properties, Parameters & Features to Print Capabilities
    /// </summary>
    /// <param name="printCap">Print Capabilities</param>
    public override void AddToPrintCapabities(KxPrintCapabilities printCap)
    {
      // JobSendTelemetry
      var JobSendTelemetry = new KxPCFeature(Feature, GetNS);
      printCap.Features.Add(JobSendTelemetry);
      // Option names come from enumOffOn, so renaming a member renames the option and breaks the
      // cases in GetNS.
      JobSendTelemetry.Options.Add(new KxPCOption(enumOffOn.Off.ToString(), KxPTPCConstraint.None, GetNS));
      JobSendTelemetry.Options.Add(new KxPCOption(enumOffOn.On.ToString(), KxPTPCConstraint.None, GetNS));
    }

    /// <summary>
    /// Convert device setting data to print ticket
    /// </summary>
    /// <param name="pt">Print Ticket</param>
    /// <param name="ptData">Driver Default Data</param>
    /// <param name="updData">Device Data</param>
    public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
    {
      if (pt != null && updData != null)
      {

        // Print Capabilities
        KxPrintCapabilities printCapabilities = new KxPrintCapabilities();
        this.AddToPrintCapabities(printCapabilities);

        // Remove existing PrintTicket settings
        RemoveExistingPrintTicket(printCapabilities, pt);


    
        // Read data from array
        ushort[] TelemetryData = updData.ReadData(UPDData.FeaturesEnum.SendTelemetry);

        // Check data
        if (TelemetryData != null && TelemetryData.Length == FeatureDataSize)
        {
          // The stored word is cast straight to enumOffOn. A number with no named member turns
          // into its digits, not a name. A null read or a record of the wrong length falls back to
          // Off.
          Dictionary<string, string> TelemetryValues = new Dictionary<string, string> {
            { Feature, ((enumOffOn)TelemetryData[0]).ToString() }
          };

          // Populate settings
          AddToPrintTicket(printCapabilities, pt, TelemetryValues);
        }
        else
        {
          // Default
          Dictionary<string, string> TelemetryValues = new Dictionary<string, string> {
            { Feature, enumOffOn.Off.ToString() }
          };

          // Populate settings
          AddToPrintTicket(printCapabilities, pt, TelemetryValues);
        }
      }
    }

    /// <summary>
    /// Convert print ticket to device setting data
    /// </summary>
    /// <param name="pt">Print Ticket</param>
    /// <param name="ptData">Driver Default Data</param>
    /// <param name="updData">Device Data</param>
    public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
    {
      if (pt != null && updData != null)
      {

        // Print Capabilities
        KxPrintCapabilities printCapabilities = new KxPrintCapabilities();
        this.AddToPrintCapabities(printCapabilities);

        // Determine settings selected in pt
        var values = GetPrintTicketValues(printCapabilities, pt);

        // Nothing is written when the ticket holds none of this feature's entries.
        if (values.Count > 0)
        {
          // Convert settings into Jalrovik stream
          ushort[] TelemetryData = new ushort[FeatureDataSize];

          // Default
          for (int i = 0; i < TelemetryData.Length; i++) { TelemetryData[i] = (ushort)0; }

          if (values.ContainsKey(Feature))
          {
            // Enum.Parse maps the option name back to its number and is case-sensitive. A name
            // with no enumOffOn member throws ArgumentException. Without the entry, the zeroed
            // word stores the value 0.
            TelemetryData[0] |= (ushort)Enum.Parse(typeof(enumOffOn), values[Feature]);
          }

          // Save to array
          updData.WriteData(UPDData.FeaturesEnum.SendTelemetry, TelemetryData);
        }
      }
    }
  }
}
