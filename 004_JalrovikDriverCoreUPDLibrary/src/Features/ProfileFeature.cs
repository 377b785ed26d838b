using System;
using System.Collections.Generic;

using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
  /// <summary>
  /// Profile Feature
  /// </summary>
  class ProfileFeature : BaseFeature
  {
    // Feature
    const string Feature = "JobProfileName";

    // Get namespace
    private static KxPTPCNamespace GetNS(string s)
    {
      // Only the feature name itself is known. Any other name throws NotSupportedException, so
      // every name this class passes must be Feature.
      if (s == Feature)
      {
        return KxPTPCNamespace.Private;
      }
      else
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public ProfileFeature()
    { 
      // Nothing
    }

    /// <summary>
    /// Add Properties, Parameters & Features to Print Capabilities
    /// </summary>
    /// <param name="printCap">Print Capabilities</param>
    public override void AddToPrintCapabities(KxPrintCapabilities printCap)
    {
      // JobName
      KxPTPCProperty JobName = new KxPTPCProperty(Feature, GetNS(Feature))
      {
        PropertyValueType = KxPTPCValueType.String,
        PropertyValue = ""
      };
      printCap.Properties.Add(JobName);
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
        // The capabilities must be built first. The removal and add steps below take this object
        // as their description of the feature's entries.
        this.AddToPrintCapabities(printCapabilities);

        // Remove existing PrintTicket settings
        RemoveExistingPrintTicket(printCapabilities, pt);

        ushort[] data = updData.ReadData(UPDData.FeaturesEnum.Profile);
        // The device record is a count word followed by that many payload words. For example, {3,
        // a, b, c} passes, while {3, a, b} or an empty array falls to the empty default. The
        // Length check keeps data[0] from being read on an empty array.
        if (data.Length > 0 && data.Length == data[0] + 1)
        {
          Dictionary<string, string> values = new Dictionary<string, string> {
            { Feature, UPDData.GetBase64EncodedData(data, 1, (int)data[0]) }
          };
          this.AddToPrintTicket(printCapabilities, pt, values);
        }
        else
        {
          Dictionary<string, string> values = new Dictionary<string, string> {
            { Feature, "" }
          };
          this.AddToPrintTicket(printCapabilities, pt, values);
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
        KxPrintCapabilities printCapabilities = new KxPrintCapabilities();
        this.AddToPrintCapabities(printCapabilities);
        var values = GetPrintTicketValues(printCapabilities, pt);
        // Nothing is written when the ticket holds none of this feature's entries, so the stored
        // record stays as it was.
        if (values.Count > 0)
        {
          ushort[] data = new ushort[0];
          if (values.ContainsKey(Feature))
          {
            data = UPDData.GetData(values[Feature]);
          }
          // This mirrors the read layout: a count word, then the payload. Two payload words give
          // {2, x, y}.
          ushort[] profile = new ushort[data.Length + 1];

          for (int i = 0; i < profile.Length; i++) { profile[i] = (ushort)0; }

          if (data != null)
          {
            profile[0] = (ushort)data.Length;

            for (int i = 0; i < data.Length; i++)
            {
              profile[1 + i] = data[i];
            }
          }

          updData.WriteData(UPDData.FeaturesEnum.Profile, profile);
        }
      }
    }
  }
}
