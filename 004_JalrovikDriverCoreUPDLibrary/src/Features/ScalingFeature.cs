/*
 * Converts a page scaling setting between a one-element ushort device record and a print ticket.
 * AddToPrintCapabities builds the capability model: a PageScaling feature with four options and
 * six integer parameters. Both conversion methods rebuild that model on every call and pass it to
 * the base-class helpers, which use it to find, remove, add or read this feature's ticket entries.
 * Reading turns a stored percent other than 100 into the Custom option; otherwise it picks None or
 * FitApplicationMediaSizeToPageMediaSize by comparing the ticket's PageMediaSize and
 * PagePrintMediaSize options, so those features should already be set in the ticket. Writing
 * stores a percent only for Custom or CustomSquare, and 100 for every other option.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
  /// <summary>
  /// Scaling Feature
  /// </summary>
  class ScalingFeature : BaseFeature
  {
    // Feature
    const string Feature = "PageScaling";
    // options
    const string CustomSquare = "CustomSquare";
    const string FitApplicationMediaSizeToPageMediaSize = "FitApplicationMediaSizeToPageMediaSize";
    const string Custom = "Custom";
    const string OffsetWidth = "OffsetWidth";
    const string OffsetHeight = "OffsetHeight";
    const string Scale = "Scale";
    const string ScaleWidth = "ScaleWidth";
    const string ScaleHeight = "ScaleHeight";
    const string ScalingValue = "ScalingValue";
    // parameters
    const string PageScalingOffsetWidth = "PageScalingOffsetWidth";
    const string PageScalingOffsetHeight = "PageScalingOffsetHeight";
    const string PageScalingScale = "PageScalingScale";
    const string PageScalingScaleWidth = "PageScalingScaleWidth";
    const string PageScalingScaleHeight = "PageScalingScaleHeight";
    const string PageScalingValue = "PageScalingValue";

    /// <summary>
    /// Resolves the namespace for every feature, option, scored property and parameter name used
    /// here: all are Private except the None option, which is Public. Any other name throws
    /// NotSupportedException, so a new name must also be added to this switch.
    /// </summary>
    private static KxPTPCNamespace GetNS(string s)
    {
      switch (s)
      {
        case Feature:
        case OffsetWidth:
        case ScaleHeight:
        case CustomSquare:
        case OffsetHeight:
        case ScalingValue:
        case FitApplicationMediaSizeToPageMediaSize:
        case Custom:
        case Scale:
        case ScaleWidth:
        case PageScalingOffsetWidth:
        case PageScalingScaleHeight:
        case PageScalingOffsetHeight:
        case PageScalingScale:
        case PageScalingValue:
        case PageScalingScaleWidth:
          return KxPTPCNamespace.Private;
        case "None":
          return KxPTPCNamespace.Public;
        default:
          throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Number of ushorts in the device record; ConvertDataToPrintTicket treats a record of any
    /// other length as absent.
    /// </summary>
    int FeatureDataSize = 1;

    /// <summary>
    /// Constructor
    /// </summary>
    public ScalingFeature()
    { 
      // Nothing
    }

    /// <summary>
    /// Add Properties, Parameters & Features to Print Capabilities
    /// </summary>
    /// <param name="printCap">Print Capabilities</param>
    public override void AddToPrintCapabities(KxPrintCapabilities printCap)
    {
      // GetNS is passed as a delegate so each capability object can resolve the namespace of its
      // own names.
      KxPCFeature PageScaling = new KxPCFeature(Feature, GetNS);
      printCap.Features.Add(PageScaling);

      // CustomSquare holds one uniform Scale plus two offsets; each scored property refers to a
      // parameter defined below rather than holding a value.
      KxPCOption OptionCustomSquare = new KxPCOption(CustomSquare, KxPTPCConstraint.None, GetNS);
      PageScaling.Options.Add(OptionCustomSquare);
      OptionCustomSquare.ScoredProperties.Add(new KxPTPCScoredProperty(OffsetWidth, GetNS)
      {
        ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
        ScoredPropertyValueNamespace = GetNS(PageScalingOffsetWidth),
        ScoredPropertyValue = PageScalingOffsetWidth
      });
      OptionCustomSquare.ScoredProperties.Add(new KxPTPCScoredProperty(OffsetHeight, GetNS)
      {
        ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
        ScoredPropertyValueNamespace = GetNS(PageScalingOffsetHeight),
        ScoredPropertyValue = PageScalingOffsetHeight
      });
      OptionCustomSquare.ScoredProperties.Add(new KxPTPCScoredProperty(Scale, GetNS)
      {
        ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
        ScoredPropertyValueNamespace = GetNS(PageScalingScale),
        ScoredPropertyValue = PageScalingScale
      });

      KxPCOption OptionFitApplicationMediaSizeToPageMediaSize = new KxPCOption(FitApplicationMediaSizeToPageMediaSize, KxPTPCConstraint.None, GetNS);
      PageScaling.Options.Add(OptionFitApplicationMediaSizeToPageMediaSize);

      KxPCOption OptionNone = new KxPCOption("None", KxPTPCConstraint.None, GetNS);
      PageScaling.Options.Add(OptionNone);

      // Custom differs from CustomSquare by holding separate width and height scales plus
      // ScalingValue, which is the parameter the device percent is stored in.
      KxPCOption OptionCustom = new KxPCOption(Custom, KxPTPCConstraint.None, GetNS);
      PageScaling.Options.Add(OptionCustom);
      OptionCustom.ScoredProperties.Add(new KxPTPCScoredProperty(OffsetWidth, GetNS)
      {
        ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
        ScoredPropertyValueNamespace = GetNS(PageScalingOffsetWidth),
        ScoredPropertyValue = PageScalingOffsetWidth
      });
      OptionCustom.ScoredProperties.Add(new KxPTPCScoredProperty(OffsetHeight, GetNS)
      {
        ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
        ScoredPropertyValueNamespace = GetNS(PageScalingOffsetHeight),
        ScoredPropertyValue = PageScalingOffsetHeight
      });
      OptionCustom.ScoredProperties.Add(new KxPTPCScoredProperty(ScaleWidth, GetNS)
      {
        ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
        ScoredPropertyValueNamespace = GetNS(PageScalingScaleWidth),
        ScoredPropertyValue = PageScalingScaleWidth
      });
      OptionCustom.ScoredProperties.Add(new KxPTPCScoredProperty(ScaleHeight, GetNS)
      {
        ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
        ScoredPropertyValueNamespace = GetNS(PageScalingScaleHeight),
        ScoredPropertyValue = PageScalingScaleHeight
      });
      OptionCustom.ScoredProperties.Add(new KxPTPCScoredProperty(ScalingValue, GetNS)
      {
        ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
        ScoredPropertyValueNamespace = GetNS(PageScalingValue),
        ScoredPropertyValue = PageScalingValue
      });

      // The two offsets are integer microns with a default of 5080 and a range of 5080 to 25400.
      printCap.Parameters.Add(new KxPCParameterDef(PageScalingOffsetWidth, GetNS)
      {
        ParameterDefValueType = KxPTPCValueType.Int,
        DefValue = "5080",
        MinValue = "5080",
        MaxValue = "25400",
        Unit = "microns"
      });
      printCap.Parameters.Add(new KxPCParameterDef(PageScalingOffsetHeight, GetNS)
      {
        ParameterDefValueType = KxPTPCValueType.Int,
        DefValue = "5080",
        MinValue = "5080",
        MaxValue = "25400",
        Unit = "microns"
      });
      // The four scale parameters are integer percents with a default of 100 and a range of 20 to
      // 500.
      printCap.Parameters.Add(new KxPCParameterDef(PageScalingScale, GetNS)
      {
        ParameterDefValueType = KxPTPCValueType.Int,
        DefValue = "100",
        MinValue = "20",
        MaxValue = "500",
        Unit = "percent"
      });
      printCap.Parameters.Add(new KxPCParameterDef(PageScalingScaleWidth, GetNS)
      {
        ParameterDefValueType = KxPTPCValueType.Int,
        DefValue = "100",
        MinValue = "20",
        MaxValue = "500",
        Unit = "percent"
      });
      printCap.Parameters.Add(new KxPCParameterDef(PageScalingScaleHeight, GetNS)
      {
        ParameterDefValueType = KxPTPCValueType.Int,
        DefValue = "100",
        MinValue = "20",
        MaxValue = "500",
        Unit = "percent"
      });
      printCap.Parameters.Add(new KxPCParameterDef(PageScalingValue, GetNS)
      {
        ParameterDefValueType = KxPTPCValueType.Int,
        DefValue = "100",
        MinValue = "20",
        MaxValue = "500",
        Unit = "percent"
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
        // The capability model is rebuilt here because RemoveExistingPrintTicket and
        // AddToPrintTicket need it to know which ticket entries belong to this feature.
        this.AddToPrintCapabities(printCapabilities);

        // Remove existing PrintTicket settings
        RemoveExistingPrintTicket(printCapabilities, pt);

        // Read data from array
        ushort[] scaling = updData.ReadData(UPDData.FeaturesEnum.Scaling);
        // A value of 100 means unscaled. For example, a stored [150] takes this branch and becomes
        // Custom with PageScalingValue "150". A stored [100], a null record or a record of the
        // wrong length falls to the else branch.
        if (scaling != null && scaling.Length == FeatureDataSize && scaling[0] != 100)
        {
          // Only PageScalingValue carries the stored number; the other parameters are set to fixed
          // neutral values.
          Dictionary<string, string> values = new Dictionary<string, string> {
            { Feature, Custom },
            { PageScalingOffsetWidth, "0" },
            { PageScalingOffsetHeight, "0" },
            { PageScalingScale, "100" },
            { PageScalingScaleWidth, "100" },
            { PageScalingScaleHeight, "100" },
            { PageScalingValue, scaling[0].ToString() }
          };
          this.AddToPrintTicket(printCapabilities, pt, values);
        }
        else
        {
          // Each step of the null-conditional chain yields null if the feature or option is
          // missing, so mediaSize and printMediaSize may both be null.
          string mediaSize = pt?.Features?.
            FirstOrDefault(x => x.FeatureName == "PageMediaSize")?.
            Option?.
            OptionName;
          string printMediaSize = pt?.Features?.
            FirstOrDefault(x => x.FeatureName == "PagePrintMediaSize")?.
            Option?.
            OptionName;

          Dictionary<string, string> values = null;

          // For example, A4 and A4 gives None, while A4 and Letter gives
          // FitApplicationMediaSizeToPageMediaSize. If both features are missing, the two nulls
          // compare equal and None is chosen.
          if (mediaSize == printMediaSize)
          {
            values = new Dictionary<string, string> {
              { Feature, "None" },
              { PageScalingOffsetWidth, "0" },
              { PageScalingOffsetHeight, "0" },
              { PageScalingScale, "100" },
              { PageScalingScaleWidth, "100" },
              { PageScalingScaleHeight, "100" },
              { PageScalingValue, "100" }
            };
          }
          else
          {
            values = new Dictionary<string, string> {
              { Feature, FitApplicationMediaSizeToPageMediaSize },
              { PageScalingOffsetWidth, "0" },
              { PageScalingOffsetHeight, "0" },
              { PageScalingScale, "100" },
              { PageScalingScaleWidth, "100" },
              { PageScalingScaleHeight, "100" },
              { PageScalingValue, "100" }
            };
          }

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
        // If this returns no values, nothing is written and the device record keeps its previous
        // contents.
        var values = GetPrintTicketValues(printCapabilities, pt);
        if (values.Count > 0)
        {
          ushort[] scaling = new ushort[FeatureDataSize];
          for (int i = 0; i < scaling.Length; i++) { scaling[i] = (ushort)0; }

          // Default for every option other than Custom and CustomSquare. Because None and Fit both
          // write 100, reading the record back chooses between them from the media sizes, not from
          // anything stored.
          ushort scale = 100;

          if (values.ContainsKey(Feature))
          {
            // PageScalingValue takes priority over PageScalingScale. ushort.Parse throws on text
            // that is not a number in the range 0 to 65535. Any value other than 100 is read back
            // as Custom, even if it was written from CustomSquare.
            if (values[Feature] == Custom || values[Feature] == CustomSquare)
            {
              if (values.ContainsKey(PageScalingValue))
              {
                scale = ushort.Parse(values[PageScalingValue]);
              }
              else if (values.ContainsKey(PageScalingScale))
              {
                scale = ushort.Parse(values[PageScalingScale]);
              }
            }
          }

          // OR into an element that was set to zero just above, so this is the same as assigning
          // scale.
          scaling[0] |= scale;

          updData.WriteData(UPDData.FeaturesEnum.Scaling, scaling);
        }
      }
    }
  }
}
