/*
 * Describes the job-wide binding settings as a print capabilities schema and converts them in both
 * directions between print ticket values and a five-word ushort record stored in UPDData under
 * FeaturesEnum.Binding. AddToPrintCapabities builds the schema. It has a top-level feature with
 * None, BindLeft and Booklet options, a nested feeding-edge sub-feature, and the parameter
 * definitions that the options reference by name. Each conversion method first builds a fresh
 * schema through AddToPrintCapabities, and the base class helpers then use it to match names to
 * ticket entries. ConvertDataToPrintTicket unpacks bit fields into name/value strings, and
 * ConvertPrintTicketToData packs the same names back into the same bit positions.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
	internal class JobBindAllDocumentsFeature : BaseModelFeature
	{
		/// <summary>
		/// Numeric values are the codes stored in the record's bit fields, and member names are the
		/// strings written to and parsed from the ticket, so renaming a member changes the ticket
		/// text.
		/// </summary>
		private enum enumBindAllDocuments : ushort
		{
			None = 0,
			BindLeft = 1,
			Booklet = 2
		}

		/// <summary>
		/// Stored in bits 8 to 11 of the record's first word.
		/// </summary>
		private enum enumBindingEdgeBooklet : ushort
		{
			Off = 0,
			BindLeft = 1,
			BindRight = 2
		}

		/// <summary>
		/// Used both for the feeding-edge option in the low byte of word 3 and for the four 4-bit
		/// paper/orientation fields in word 4; the largest value, 5, fits in a nibble.
		/// </summary>
		private enum enumBindAllDocumentsFeedingEdge : ushort
		{
			None = 0,
			BindLeft = 1,
			BindRight = 2,
			BindTop = 3,
			BindBottom = 4,
			MixedFeeding = 5
		}

		/// <summary>
		/// Implicit values Portrait = 0 and Landscape = 1, stored in bits 8 to 11 of word 3.
		/// </summary>
		private enum enumOrientation : ushort
		{
			Portrait,
			Landscape
		}

		/// <summary>
		/// These constants serve as the switch labels in GetNS, while the schema builder uses
		/// string literals, so the two spellings must stay identical or GetNS throws for the
		/// literal.
		/// </summary>
		private const string Feature = "JobBindAllDocuments";

		private const string FeedingEdgeFeature = "JobBindAllDocumentsFeedingEdge";

		private const string BindLeft = "BindLeft";

		private const string BindRight = "BindRight";

		private const string BindTop = "BindTop";

		private const string BindBottom = "BindBottom";

		private const string MixedFeeding = "MixedFeeding";

		private const string Booklet = "Booklet";

		private const string BindingGutter = "BindingGutter";

		private const string BindingGutterY = "BindingGutterY";

		private const string ScaleToFit = "ScaleToFit";

		private const string BookletBinding = "BookletBinding";

		private const string BaseOrientation = "BaseOrientation";

		private const string JobBindAllDocumentsGutter = "JobBindAllDocumentsGutter";

		private const string JobBindAllDocumentsGutterY = "JobBindAllDocumentsGutterY";

		private const string JobScaleToFit = "JobScaleToFit";

		private const string JobBindAllDocumentsBookletBinding = "JobBindAllDocumentsBookletBinding";

		private const string JobBindAllDocumentsBaseOrientation = "JobBindAllDocumentsBaseOrientation";

		private const string BindingSmallPaperPortrait = "BindingSmallPaperPortrait";

		private const string BindingSmallPaperLandscape = "BindingSmallPaperLandscape";

		private const string BindingLargePaperPortrait = "BindingLargePaperPortrait";

		private const string BindingLargePaperLandscape = "BindingLargePaperLandscape";

		private const string JobBindAllDocumentsSP = "JobBindAllDocumentsSP";

		private const string JobBindAllDocumentsSL = "JobBindAllDocumentsSL";

		private const string JobBindAllDocumentsLP = "JobBindAllDocumentsLP";

		private const string JobBindAllDocumentsLL = "JobBindAllDocumentsLL";

		/// <summary>
		/// Number of ushort words in the binding record; data read with any other length is ignored
		/// in favour of defaults.
		/// </summary>
		private int FeatureDataSize = 5;

		public JobBindAllDocumentsFeature(IPrinterPropertyBag dpb)
			: base(dpb)
		{
		}

		/// <summary>
		/// Handed as a delegate to the schema constructors so each element's namespace is chosen
		/// from its name: Public for the standard binding names and the main gutter, Private for
		/// the rest. Any unlisted name, including "None", throws NotSupportedException.
		/// </summary>
		private static KxPTPCNamespace GetNS(string s)
		{
			switch (s)
			{
				case Feature:
				case BindLeft:
				case BindRight:
				case BindTop:
				case BindBottom:
				case Booklet:
				case BindingGutter:
				case JobBindAllDocumentsGutter:
					return KxPTPCNamespace.Public;
				case ScaleToFit:
				case BindingGutterY:
				case BookletBinding:
				case BaseOrientation:
				case JobScaleToFit:
				case JobBindAllDocumentsBookletBinding:
				case JobBindAllDocumentsBaseOrientation:
				case BindingSmallPaperPortrait:
				case BindingSmallPaperLandscape:
				case BindingLargePaperPortrait:
				case BindingLargePaperLandscape:
				case FeedingEdgeFeature:
				case MixedFeeding:
				case JobBindAllDocumentsSP:
				case JobBindAllDocumentsSL:
				case JobBindAllDocumentsLP:
				case JobBindAllDocumentsGutterY:
				case JobBindAllDocumentsLL:
					return KxPTPCNamespace.Private;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Builds the whole binding schema into printCap: the main feature and its options, the
		/// nested feeding-edge feature, then the parameter definitions that the options point at.
		/// </summary>
		public override void AddToPrintCapabities(KxPrintCapabilities printCap)
		{
			KxPCFeature kxPCFeature = new KxPCFeature("JobBindAllDocuments", GetNS);
			printCap.Features.Add(kxPCFeature);
			// Given Public explicitly rather than through GetNS, because "None" is not a case
			// there and would throw.
			KxPCOption item = new KxPCOption("None", KxPTPCConstraint.None, KxPTPCNamespace.Public);
			kxPCFeature.Options.Add(item);
			item = new KxPCOption("BindLeft", KxPTPCConstraint.None, GetNS);
			kxPCFeature.Options.Add(item);
			// Each scored property here is a ParameterRef, meaning its value is the name of a
			// parameter defined further down, not a literal; BindLeft ties in both gutters and
			// scale-to-fit.
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutter", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutter"),
				ScoredPropertyValue = "JobBindAllDocumentsGutter"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutterY", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutterY"),
				ScoredPropertyValue = "JobBindAllDocumentsGutterY"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("ScaleToFit", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobScaleToFit"),
				ScoredPropertyValue = "JobScaleToFit"
			});
			// Booklet references only the main gutter and the booklet binding edge, with no Y
			// gutter or scale-to-fit.
			item = new KxPCOption("Booklet", KxPTPCConstraint.None, GetNS);
			kxPCFeature.Options.Add(item);
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutter", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutter"),
				ScoredPropertyValue = "JobBindAllDocumentsGutter"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BookletBinding", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsBookletBinding"),
				ScoredPropertyValue = "JobBindAllDocumentsBookletBinding"
			});
			// Added as a sub-feature of the main binding feature rather than to printCap.Features.
			KxPCFeature kxPCFeature2 = new KxPCFeature("JobBindAllDocumentsFeedingEdge", GetNS);
			kxPCFeature.SubFeatures.Add(kxPCFeature2);
			// Public given directly for the same reason as the main feature's None option.
			item = new KxPCOption("None", KxPTPCConstraint.None, KxPTPCNamespace.Public);
			kxPCFeature2.Options.Add(item);
			// Every edge option from here on references both gutters, the base orientation and
			// scale-to-fit.
			item = new KxPCOption("BindLeft", KxPTPCConstraint.None, GetNS);
			kxPCFeature2.Options.Add(item);
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutter", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutter"),
				ScoredPropertyValue = "JobBindAllDocumentsGutter"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutterY", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutterY"),
				ScoredPropertyValue = "JobBindAllDocumentsGutterY"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BaseOrientation", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsBaseOrientation"),
				ScoredPropertyValue = "JobBindAllDocumentsBaseOrientation"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("ScaleToFit", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobScaleToFit"),
				ScoredPropertyValue = "JobScaleToFit"
			});
			item = new KxPCOption("BindRight", KxPTPCConstraint.None, GetNS);
			kxPCFeature2.Options.Add(item);
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutter", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutter"),
				ScoredPropertyValue = "JobBindAllDocumentsGutter"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutterY", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutterY"),
				ScoredPropertyValue = "JobBindAllDocumentsGutterY"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BaseOrientation", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsBaseOrientation"),
				ScoredPropertyValue = "JobBindAllDocumentsBaseOrientation"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("ScaleToFit", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobScaleToFit"),
				ScoredPropertyValue = "JobScaleToFit"
			});
			item = new KxPCOption("BindTop", KxPTPCConstraint.None, GetNS);
			kxPCFeature2.Options.Add(item);
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutter", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutter"),
				ScoredPropertyValue = "JobBindAllDocumentsGutter"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutterY", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutterY"),
				ScoredPropertyValue = "JobBindAllDocumentsGutterY"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BaseOrientation", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsBaseOrientation"),
				ScoredPropertyValue = "JobBindAllDocumentsBaseOrientation"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("ScaleToFit", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobScaleToFit"),
				ScoredPropertyValue = "JobScaleToFit"
			});
			item = new KxPCOption("BindBottom", KxPTPCConstraint.None, GetNS);
			kxPCFeature2.Options.Add(item);
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutter", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutter"),
				ScoredPropertyValue = "JobBindAllDocumentsGutter"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutterY", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutterY"),
				ScoredPropertyValue = "JobBindAllDocumentsGutterY"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BaseOrientation", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsBaseOrientation"),
				ScoredPropertyValue = "JobBindAllDocumentsBaseOrientation"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("ScaleToFit", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobScaleToFit"),
				ScoredPropertyValue = "JobScaleToFit"
			});
			// MixedFeeding additionally references the four paper-size/orientation edge parameters
			// that the other edge options lack.
			item = new KxPCOption("MixedFeeding", KxPTPCConstraint.None, GetNS);
			kxPCFeature2.Options.Add(item);
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutter", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutter"),
				ScoredPropertyValue = "JobBindAllDocumentsGutter"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingGutterY", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsGutterY"),
				ScoredPropertyValue = "JobBindAllDocumentsGutterY"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BaseOrientation", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsBaseOrientation"),
				ScoredPropertyValue = "JobBindAllDocumentsBaseOrientation"
			});
			// These four references map to the SP, SL, LP and LL parameters whose defaults depend
			// on IsA3Machine below.
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingSmallPaperPortrait", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsSP"),
				ScoredPropertyValue = "JobBindAllDocumentsSP"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingSmallPaperLandscape", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsSL"),
				ScoredPropertyValue = "JobBindAllDocumentsSL"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingLargePaperPortrait", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsLP"),
				ScoredPropertyValue = "JobBindAllDocumentsLP"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("BindingLargePaperLandscape", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobBindAllDocumentsLL"),
				ScoredPropertyValue = "JobBindAllDocumentsLL"
			});
			item.ScoredProperties.Add(new KxPTPCScoredProperty("ScaleToFit", GetNS)
			{
				ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
				ScoredPropertyValueNamespace = GetNS("JobScaleToFit"),
				ScoredPropertyValue = "JobScaleToFit"
			});
			// Integer gutter in microns from 5000 to 25400 (5 mm to 25.4 mm) in steps of 1; its Y
			// counterpart below uses the same range.
			printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsGutter", GetNS)
			{
				ParameterDefValueType = KxPTPCValueType.Int,
				DefValue = "5000",
				MinValue = "5000",
				MaxValue = "25400",
				Multiple = "1",
				Unit = "microns"
			});
			printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsGutterY", GetNS)
			{
				ParameterDefValueType = KxPTPCValueType.Int,
				DefValue = "5000",
				MinValue = "5000",
				MaxValue = "25400",
				Multiple = "1",
				Unit = "microns"
			});
			// For string parameters, MinValue and MaxValue bound the text length in characters,
			// not a numeric value.
			printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsBaseOrientation", GetNS)
			{
				ParameterDefValueType = KxPTPCValueType.String,
				DefValue = "Portrait",
				MinValue = "1",
				MaxValue = "32",
				Unit = "characters"
			});
			// The branches differ only in the SP and SL defaults, which swap between BindLeft and
			// BindTop; LP and LL get the same defaults in both.
			if (IsA3Machine)
			{
				printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsSP", GetNS)
				{
					ParameterDefValueType = KxPTPCValueType.String,
					DefValue = "BindLeft",
					MinValue = "1",
					MaxValue = "32",
					Unit = "characters"
				});
				printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsSL", GetNS)
				{
					ParameterDefValueType = KxPTPCValueType.String,
					DefValue = "BindTop",
					MinValue = "1",
					MaxValue = "32",
					Unit = "characters"
				});
				printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsLP", GetNS)
				{
					ParameterDefValueType = KxPTPCValueType.String,
					DefValue = "BindTop",
					MinValue = "1",
					MaxValue = "32",
					Unit = "characters"
				});
				printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsLL", GetNS)
				{
					ParameterDefValueType = KxPTPCValueType.String,
					DefValue = "BindLeft",
					MinValue = "1",
					MaxValue = "32",
					Unit = "characters"
				});
			}
			else
			{
				printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsSP", GetNS)
				{
					ParameterDefValueType = KxPTPCValueType.String,
					DefValue = "BindTop",
					MinValue = "1",
					MaxValue = "32",
					Unit = "characters"
				});
				printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsSL", GetNS)
				{
					ParameterDefValueType = KxPTPCValueType.String,
					DefValue = "BindLeft",
					MinValue = "1",
					MaxValue = "32",
					Unit = "characters"
				});
				printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsLP", GetNS)
				{
					ParameterDefValueType = KxPTPCValueType.String,
					DefValue = "BindTop",
					MinValue = "1",
					MaxValue = "32",
					Unit = "characters"
				});
				printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsLL", GetNS)
				{
					ParameterDefValueType = KxPTPCValueType.String,
					DefValue = "BindLeft",
					MinValue = "1",
					MaxValue = "32",
					Unit = "characters"
				});
			}
			printCap.Parameters.Add(new KxPCParameterDef("JobBindAllDocumentsBookletBinding", GetNS)
			{
				ParameterDefValueType = KxPTPCValueType.String,
				DefValue = "BindLeft",
				MinValue = "1",
				MaxValue = "32",
				Unit = "characters"
			});
			// A length of 4 to 5 characters admits exactly the spellings "True" and "False".
			printCap.Parameters.Add(new KxPCParameterDef("JobScaleToFit", GetNS)
			{
				ParameterDefValueType = KxPTPCValueType.String,
				DefValue = "True",
				MinValue = "4",
				MaxValue = "5",
				Unit = "characters"
			});
		}

		/// <summary>
		/// Unpacks the stored binding record into ticket values, or writes fixed defaults when no
		/// valid record exists; nothing happens when pt or updData is null.
		/// </summary>
		public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
		{
			if (pt != null && updData != null)
			{
				// A fresh schema is built so RemoveExistingPrintTicket and AddToPrintTicket both
				// work from the same feature and parameter names that AddToPrintCapabities
				// defines.
				KxPrintCapabilities kxPrintCapabilities = new KxPrintCapabilities();
				AddToPrintCapabities(kxPrintCapabilities);
				RemoveExistingPrintTicket(kxPrintCapabilities, pt);
				ushort[] array = updData.ReadData(UPDData.FeaturesEnum.Binding);
				// A null record or one that is not exactly five words long takes the default
				// branch instead of being partly decoded.
				if (array != null && array.Length == FeatureDataSize)
				{
					// Low byte of word 0 is the bind mode. Example: for 0x1102, the low byte 0x02
					// gives Booklet; an undefined code such as 9 would come out as the digit
					// string "9" through Enum.ToString.
					string value = ((enumBindAllDocuments)(ushort)(array[0] & 0xFF)).ToString();
					// Any set bit among bits 12 to 15 reads as True; for 0x1102, bit 12 is set, so
					// the value is "True".
					string text = ((array[0] & 0xF000) == 0) ? "False" : "True";
					// Bits 8 to 11 hold the booklet edge; for 0x1102, (0x1102 >> 8) & 0xF = 1
					// gives BindLeft.
					string value2 = ((enumBindingEdgeBooklet)(ushort)((array[0] >> 8) & 0xF)).ToString();
					// Both gutter words are passed through unchanged as decimal strings.
					string value3 = array[1].ToString();
					string value4 = array[2].ToString();
					// When the device lacks feeding-edge support, the ticket gets None whatever
					// the record holds.
					string value5 = IsSupportFeedingEdge ? ((enumBindAllDocumentsFeedingEdge)(ushort)(array[3] & 0xFF)).ToString() : enumBindAllDocumentsFeedingEdge.None.ToString();
					// Bits 8 to 11 of word 3 hold the base orientation.
					string value6 = ((enumOrientation)(ushort)((array[3] >> 8) & 0xF)).ToString();
					// Word 4 holds four nibbles: bits 4 to 7 SP, bits 0 to 3 SL, bits 12 to 15 LP,
					// bits 8 to 11 LL; the next lines read them in that order.
					string value7 = ((enumBindAllDocumentsFeedingEdge)(ushort)((array[4] >> 4) & 0xF)).ToString();
					string value8 = ((enumBindAllDocumentsFeedingEdge)(ushort)(array[4] & 0xF)).ToString();
					string value9 = ((enumBindAllDocumentsFeedingEdge)(ushort)((array[4] >> 12) & 0xF)).ToString();
					string value10 = ((enumBindAllDocumentsFeedingEdge)(ushort)((array[4] >> 8) & 0xF)).ToString();
					// Keys are the schema's feature and parameter names, so AddToPrintTicket can
					// match each value to its place in the ticket.
					Dictionary<string, string> propertyValueDictionary = new Dictionary<string, string>
					{
						{
							"JobBindAllDocuments",
							value
						},
						{
							"JobScaleToFit",
							text
						},
						{
							"JobBindAllDocumentsBookletBinding",
							value2
						},
						{
							"JobBindAllDocumentsGutter",
							value3
						},
						{
							"JobBindAllDocumentsGutterY",
							value4
						},
						{
							"JobBindAllDocumentsFeedingEdge",
							value5
						},
						{
							"JobBindAllDocumentsBaseOrientation",
							value6
						},
						{
							"JobBindAllDocumentsSP",
							value7
						},
						{
							"JobBindAllDocumentsSL",
							value8
						},
						{
							"JobBindAllDocumentsLP",
							value9
						},
						{
							"JobBindAllDocumentsLL",
							value10
						}
					};
					AddToPrintTicket(kxPrintCapabilities, pt, propertyValueDictionary);
				}
				else
				{
					// Fallback values for a missing or wrongly sized record: no binding,
					// scale-to-fit on, booklet edge Off, zero gutters, no feeding edge, portrait,
					// and None for all four paper edges.
					Dictionary<string, string> propertyValueDictionary2 = new Dictionary<string, string>
					{
						{
							"JobBindAllDocuments",
							enumBindAllDocuments.None.ToString()
						},
						{
							"JobScaleToFit",
							"True"
						},
						{
							"JobBindAllDocumentsBookletBinding",
							enumBindingEdgeBooklet.Off.ToString()
						},
						{
							"JobBindAllDocumentsGutter",
							0.ToString()
						},
						{
							"JobBindAllDocumentsGutterY",
							0.ToString()
						},
						{
							"JobBindAllDocumentsFeedingEdge",
							enumBindAllDocumentsFeedingEdge.None.ToString()
						},
						{
							"JobBindAllDocumentsBaseOrientation",
							enumOrientation.Portrait.ToString()
						},
						{
							"JobBindAllDocumentsSP",
							enumBindAllDocumentsFeedingEdge.None.ToString()
						},
						{
							"JobBindAllDocumentsSL",
							enumBindAllDocumentsFeedingEdge.None.ToString()
						},
						{
							"JobBindAllDocumentsLP",
							enumBindAllDocumentsFeedingEdge.None.ToString()
						},
						{
							"JobBindAllDocumentsLL",
							enumBindAllDocumentsFeedingEdge.None.ToString()
						}
					};
					AddToPrintTicket(kxPrintCapabilities, pt, propertyValueDictionary2);
				}
			}
		}

		/// <summary>
		/// Reverse of ConvertDataToPrintTicket: reads the binding values from pt and packs them
		/// into a new five-word record using the same bit positions.
		/// </summary>
		public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
		{
			if (pt != null && updData != null)
			{
				KxPrintCapabilities kxPrintCapabilities = new KxPrintCapabilities();
				AddToPrintCapabities(kxPrintCapabilities);
				// The schema built above tells GetPrintTicketValues which names to collect from
				// the ticket.
				Dictionary<string, string> printTicketValues = GetPrintTicketValues(kxPrintCapabilities, pt);
				// When the ticket yields no binding values, the method returns before writing, so
				// the record already in updData stays as it was.
				if (printTicketValues.Count <= 0)
				{
					return;
				}
				// Every field is OR-ed into place, so each word has to start at zero for the
				// packed bits to hold only this ticket's values.
				ushort[] array = new ushort[FeatureDataSize];
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = 0;
				}
				if (printTicketValues.ContainsKey("JobBindAllDocuments"))
				{
					// Enum.Parse matches member names case-sensitively and also accepts numeric
					// strings; an unknown name throws ArgumentException, which is not caught here.
					array[0] |= (ushort)Enum.Parse(typeof(enumBindAllDocuments), printTicketValues["JobBindAllDocuments"]);
				}
				// Only the exact string "True" sets the flag; any other text, including "true",
				// leaves it clear.
				if (printTicketValues.ContainsKey("JobScaleToFit") && printTicketValues["JobScaleToFit"] == "True")
				{
					// 4096 is 0x1000, bit 12, which the reader counts as True because it tests the
					// whole 0xF000 mask.
					array[0] |= 4096;
				}
				if (printTicketValues.ContainsKey("JobBindAllDocumentsBookletBinding"))
				{
					// Shifted into bits 8 to 11, matching the (>> 8) & 0xF read.
					array[0] |= (ushort)((ushort)Enum.Parse(typeof(enumBindingEdgeBooklet), printTicketValues["JobBindAllDocumentsBookletBinding"]) << 8);
				}
				if (printTicketValues.ContainsKey("JobBindAllDocumentsGutter"))
				{
					// ushort.Parse throws for non-numeric text or values above 65535; the defined
					// gutter maximum of 25400 fits.
					array[1] |= ushort.Parse(printTicketValues["JobBindAllDocumentsGutter"]);
				}
				if (printTicketValues.ContainsKey("JobBindAllDocumentsGutterY"))
				{
					array[2] |= ushort.Parse(printTicketValues["JobBindAllDocumentsGutterY"]);
				}
				if (printTicketValues.ContainsKey("JobBindAllDocumentsFeedingEdge"))
				{
					// The feeding edge is stored whether or not IsSupportFeedingEdge is set; that
					// flag affects only the read direction.
					array[3] |= (ushort)Enum.Parse(typeof(enumBindAllDocumentsFeedingEdge), printTicketValues["JobBindAllDocumentsFeedingEdge"]);
				}
				if (printTicketValues.ContainsKey("JobBindAllDocumentsBaseOrientation"))
				{
					array[3] |= (ushort)((ushort)Enum.Parse(typeof(enumOrientation), printTicketValues["JobBindAllDocumentsBaseOrientation"]) << 8);
				}
				// The shifts of 4, 0, 12 and 8 below place SP, SL, LP and LL in the word 4 nibbles
				// that the reader uses. With the non-A3 defaults (SP BindTop 3, SL BindLeft 1, LP
				// BindTop 3, LL BindLeft 1), the packed word is 0x30 | 0x1 | 0x3000 | 0x100 =
				// 0x3131.
				if (printTicketValues.ContainsKey("JobBindAllDocumentsSP"))
				{
					array[4] |= (ushort)((ushort)Enum.Parse(typeof(enumBindAllDocumentsFeedingEdge), printTicketValues["JobBindAllDocumentsSP"]) << 4);
				}
				if (printTicketValues.ContainsKey("JobBindAllDocumentsSL"))
				{
					array[4] |= (ushort)Enum.Parse(typeof(enumBindAllDocumentsFeedingEdge), printTicketValues["JobBindAllDocumentsSL"]);
				}
				if (printTicketValues.ContainsKey("JobBindAllDocumentsLP"))
				{
					array[4] |= (ushort)((ushort)Enum.Parse(typeof(enumBindAllDocumentsFeedingEdge), printTicketValues["JobBindAllDocumentsLP"]) << 12);
				}
				if (printTicketValues.ContainsKey("JobBindAllDocumentsLL"))
				{
					array[4] |= (ushort)((ushort)Enum.Parse(typeof(enumBindAllDocumentsFeedingEdge), printTicketValues["JobBindAllDocumentsLL"]) << 8);
				}
				// Writes all five words at once, replacing the stored binding record.
				updData.WriteData(UPDData.FeaturesEnum.Binding, array);
			}
		}
	}
}
