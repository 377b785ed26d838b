using System;
using System.Collections.Generic;

using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
  /// <summary>
  /// Print Paper Size Feature
  /// </summary>
  class SelectedPrintSizeFeature : BaseFeature
  {
    // Feature
    const string Feature = "PageSelectedPrintSize";

    // Get Namespace
    private static KxPTPCNamespace GetNS(string s)
    {
      // Only the feature name itself is known. Any other name throws NotSupportedException.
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
    public SelectedPrintSizeFeature()
    { 
      // Nothing
    }

    /// <summary>
    /// Add Properties, Parameters & Features to Print Capabilities
    /// </summary>
    /// <param name="printCap">Print Capabilities</param>
    public override void AddToPrintCapabities(KxPrintCapabilities printCap)
    {
      // This is a string parameter whose length is bounded in characters. The maximum, 65535, is
      // the largest count the single ushort length word can hold.
      printCap.Parameters.Add(new KxPCParameterDef(Feature, GetNS)
      {
        ParameterDefValueType = KxPTPCValueType.String,
        DefValue = "",
        MinValue = "0",
        MaxValue = "65535",
        Unit = "characters",
        Mandatory = "Optional"
      });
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

        ushort[] data = updData.ReadData(UPDData.FeaturesEnum.SelectedPrintSize);
        // The device record is a count word followed by that many payload words. For example, {2,
        // a, b} passes, while {2, a} or an empty array gives the empty default. The Length check
        // guards the read of data[0].
        if (data.Length > 0 && data.Length == data[0] + 1)
        {
          Dictionary<string, string> values = new Dictionary<string, string> {
            { Feature, UPDData.GetBase64EncodedData(data, 1, (int)data[0]) }
          };
          this.AddToPrintTicket(printCapabilities, pt, values);
        }
        else
        {
          // Default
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
        // record stays unchanged.
        if (values.Count > 0)
        {
          ushort[] data = new ushort[0];
          if (values.ContainsKey(Feature))
          {
            data = UPDData.GetData(values[Feature]);
          }
          // This mirrors the read layout: a count word, then the payload. Three payload words give
          // a four-word array.
          ushort[] feature = new ushort[data.Length + 1];

          for (int i = 0; i < feature.Length; i++) { feature[i] = (ushort)0; }

          if (data != null)
          {
            feature[0] = (ushort)data.Length;

            for (int i = 0; i < data.Length; i++)
            {
              feature[1 + i] = data[i];
            }
          }

          updData.WriteData(UPDData.FeaturesEnum.SelectedPrintSize, feature);
        }
      }
    }
  }
}
