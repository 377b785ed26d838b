/*
 * Translates printer settings between a print ticket, print capabilities built from parsed GPD
 * data, and a packed block of UPD data for one printer model. AddToPrintCapabities turns the GPD
 * paper sizes and feature lists into capability features and parameters. Both conversion methods
 * rebuild those capabilities first and use them to decide which ticket values are valid.
 * ConvertPrintTicketToData copies the standard features into the data ticket, maps the input bin
 * name, and packs output bin, gloss mode, accounting and edge smoothing into four ushorts.
 * ConvertDataToPrintTicket reads the data ticket and that block back into a print ticket, while
 * GetNS decides per name whether it is emitted in the Public or the Private namespace.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.GPD;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Apart from the PCL XL flag, all state is the base class's property bags and GPD data plus
    /// the fixed tables below, and each conversion call builds a new capability set from them.
    /// </summary>
    internal class GpdFeature : BaseModelConfigFeature
    {
        /// <summary>
        /// The numeric value of each member is what the UPD data stores at index 0 of the settings
        /// block: Manual is 0, DestPrinterDefault is 1, and so on in declaration order. Inserting
        /// or reordering members therefore changes the meaning of already stored data. Member names
        /// must equal the JobOutputBin option names for Enum.Parse in ConvertPrintTicketToData to
        /// succeed.
        /// </summary>
        enum enumOutputBin : ushort { Manual, DestPrinterDefault, DestTopTray, DestSideTray, DestRearTray, DestFinisher, DestDocumentFinisher, DestFaceDownTracker, DestSorterStacker, DestOffsetStacker, DestBulkStacker, DestBookletStitcher, DestMainTray, DestSubTray, DestMailbox, DestBulkTray, DestInnerTray, DestJobSeparator, DestSideTrayFD, DestBulkTrayFU, DestBookletStitcher2FU, DestBookletStitcher2FD, DestMailboxFU, DestMailboxFD, DestMainMultiFinisherFU, DestMainMultiFinisherFD, DestSubMultiFinisherFU, DestSubMultiFinisherFD, DestSimpleFinisherFU, DestSimpleFinisherFD, DestBookletFolder, DestMultiTray1FU, DestMultiTray2FU, DestMultiTray3FU, DestMultiTray4FU, DestMultiTray5FU, DestMultiTray1FD, DestMultiTray2FD, DestMultiTray3FD, DestMultiTray4FD, DestMultiTray5FD, DestSideTray2FU, DestSideTray2FD, DestBulkTraySO60, DestSubMultiFInisherFU2, DestMultiTray1FU2, DestMultiTray2FU2, DestMultiTray3FU2, DestMultiTray4FU2, DestMultiTray5FU2, DestMultiTray1FD2, DestMultiTray2FD2, DestMultiTray3FD2, DestMultiTray4FD2, DestMultiTray5FD2, DestMainMultiFinisherFD2, DestSimpleFinisherFD2, DestMailbox2FU, DestMailbox2FU2, DestMailbox2FU3, DestMailbox2FU4, DestMailbox2FU5, DestMailbox2FU6, DestMailbox2FU7, DestMailbox2FD, DestMailbox2FD2, DestMailbox2FD3, DestMailbox2FD4, DestMailbox2FD5, DestMailbox2FD6, DestMailbox2FD7, DestFinisherDF73FD, DestMultiTray1FD3, DestMultiTray2FD3, DestMultiTray3FD3, DestMultiTray4FD3, DestMultiTray5FD3, DestReverseBookletFolder, DestSubTray2FU, DestSubTray2FD, DestSubTrayFD, DestFoldingTray, DestFoldingTrayEagle, DestJobSeparator2FD, DestFinisherTopFD, DestUpperLeftFD }

        /// <summary>
        /// Stored at index 2 of the settings block. None is 0 and Account_00000000 is 1, so
        /// Account_N is stored as N + 1; for example, the stored value 3 converts to
        /// Account_00000002. A stored value past the last member has no name, and the enum's
        /// ToString then yields the plain number.
        /// </summary>
        enum enumJobAccounting : ushort { None,
            Account_00000000,  Account_00000001,  Account_00000002,  Account_00000003,  Account_00000004,  Account_00000005,  Account_00000006,  Account_00000007,
            Account_00000008,  Account_00000009,  Account_00000010,  Account_00000011,  Account_00000012,  Account_00000013,  Account_00000014,  Account_00000015,
            Account_00000016,  Account_00000017,  Account_00000018,  Account_00000019,  Account_00000020,  Account_00000021,  Account_00000022,  Account_00000023,
            Account_00000024,  Account_00000025,  Account_00000026,  Account_00000027,  Account_00000028,  Account_00000029,  Account_00000030 }

        /// <summary>
        /// Number of ushort entries in the GPDPrintSettings block: index 0 is the output bin, 1
        /// gloss mode, 2 job accounting, 3 edge smoothing. A block read back with any other length
        /// is ignored in favour of fixed defaults.
        /// </summary>
        private int FeatureDataSize = 4;
        /// <summary>
        /// Set once by the constructor; when true, ConvertDataToPrintTicket uses "PCLXL" as the
        /// fallback JobOutputDocumentType.
        /// </summary>
        private bool _IsPCLXL;

        /// <summary>
        /// Names listed here get the Public namespace, and any other string gets Private, for
        /// example the vendor bin name Cassette3. Matching is exact and case-sensitive, so
        /// "cassette" would be Private while "Cassette" is Public. The method is passed as a
        /// delegate to the capability and scored property constructors throughout this class, so
        /// this switch decides the namespace of each name they are given.
        /// </summary>
        private static KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case "JobCopiesAllDocuments":
                case "PhotographicHighGloss":
                case "PhotographicSemiGloss":
                case "NorthAmericaExecutive":
                case "NorthAmericaStatement":
                case "Off":
                case "On":
                case "PageMediaSize":
                case "PageMediaType":
                case "BackPrintFilm":
                case "EnvelopePlain":
                case "MultiPartForm":
                case "ISOB4Envelope":
                case "ISOC4Envelope":
                case "ISOB5Envelope":
                case "ISOC5Envelope":
                case "ISOC3Envelope":
                case "ISOC6Envelope":
                case "PRC16KRotated":
                case "ISODLEnvelope":
                case "PRC10Envelope":
                case "PRC32KRotated":
                case "MediaSizeWidth":
                case "EnvelopeWindow":
                case "HighResolution":
                case "MultiLayerForm":
                case "TabStockPreCut":
                case "TShirtTransfer":
                case "MediaSizeHeight":
                case "PageOrientation":
                case "DocumentCollate":
                case "PageOutputColor":
                case "ISOC6C5Envelope":
                case "NorthAmerica4x6":
                case "NorthAmerica4x8":
                case "NorthAmerica5x7":
                case "CustomMediaSize":
                case "PageMediaSizeMediaSizeWidth":
                case "NorthAmericaMonarchEnvelope":
                case "NorthAmericaNumber9Envelope":
                case "PageMediaSizeMediaSizeHeight":
                case "JapanQuadrupleHagakiPostcard":
                case "NorthAmericaNumber10Envelope":
                case "NorthAmericaNumber11Envelope":
                case "NorthAmericaNumber12Envelope":
                case "NorthAmericaNumber14Envelope":
                case "NorthAmericaPersonalEnvelope":
                case "Portrait":
                case "Cassette":
                case "OneSided":
                case "Archival":
                case "FeedFace":
                case "FaceDown":
                case "Collated":
                case "Landscape":
                case "CardStock":
                case "Continous":
                case "PRC32KBig":
                case "PageInputBin":
                case "Photographic":
                case "TabStockFull":
                case "Transparency":
                case "JobOutputBin":
                case "ISOA3Rotated":
                case "ISOA4Rotated":
                case "ISOA5Rotated":
                case "ISOA6Rotated":
                case "JISB4Rotated":
                case "JISB5Rotated":
                case "JISB6Rotated":
                case "PRC1Envelope":
                case "PRC2Envelope":
                case "PRC3Envelope":
                case "PRC4Envelope":
                case "PRC5Envelope":
                case "PRC6Envelope":
                case "PRC7Envelope":
                case "PRC8Envelope":
                case "PRC9Envelope":
                case "Japan2LPhoto":
                case "BusinessCard":
                case "AutoSelect":
                case "Stationery":
                case "Uncollated":
                case "Monochrome":
                case "ISOA3Extra":
                case "ISOA4Extra":
                case "ISOA5Extra":
                case "ISOB5Extra":
                case "Roll04Inch":
                case "Roll24Inch":
                case "Roll54Inch":
                case "Roll06Inch":
                case "Roll36Inch":
                case "Roll08Inch":
                case "Roll18Inch":
                case "Roll12Inch":
                case "Roll22Inch":
                case "Roll15Inch":
                case "Roll30Inch":
                case "CreditCard":
                case "Manual":
                case "Fabric":
                case "Screen":
                case "FaceUp":
                case "ISOA10":
                case "ISOB10":
                case "ISOC10":
                case "JISB10":
                case "PRC32K":
                case "JobDuplexAllDocumentsContiguously":
                case "NorthAmericaGermanStandardFanfold":
                case "TwoSidedLongEdge":
                case "PhotographicFilm":
                case "NorthAmerica9x11":
                case "NorthAmericaNote":
                case "OtherMetricFolio":
                case "NorthAmerica8x10":
                case "TwoSidedShortEdge":
                case "PhotographicMatte":
                case "PhotographicSatin":
                case "JapanYou4Envelope":
                case "JapanYou1Envelope":
                case "JapanYou3Envelope":
                case "JapanYou6Envelope":
                case "NorthAmerica10x11":
                case "NorthAmerica10x14":
                case "NorthAmerica11x17":
                case "NorthAmerica10x12":
                case "NorthAmerica14x17":
                case "NorthAmericaLegal":
                case "OtherMetricA4Plus":
                case "OtherMetricA3Plus":
                case "Bond":
                case "None":
                case "Label":
                case "Plain":
                case "Color":
                case "ISOA0":
                case "ISOB0":
                case "ISOC0":
                case "JISB0":
                case "ISOA1":
                case "ISOB1":
                case "ISOC1":
                case "JISB1":
                case "ISOA2":
                case "ISOB2":
                case "ISOC2":
                case "JISB2":
                case "ISOA3":
                case "ISOB3":
                case "ISOC3":
                case "JISB3":
                case "ISOA4":
                case "ISOB4":
                case "ISOC4":
                case "JISB4":
                case "ISOA5":
                case "ISOC5":
                case "JISB5":
                case "ISOA6":
                case "ISOC6":
                case "JISB6":
                case "ISOA7":
                case "ISOB7":
                case "ISOC7":
                case "JISB7":
                case "ISOA8":
                case "ISOB8":
                case "ISOC8":
                case "JISB8":
                case "ISOA9":
                case "ISOB9":
                case "ISOC9":
                case "JISB9":
                case "PhotographicGlossy":
                case "JapanChou3Envelope":
                case "JapanChou4Envelope":
                case "JapanKaku2Envelope":
                case "JapanKaku3Envelope":
                case "NorthAmericaCSheet":
                case "NorthAmericaDSheet":
                case "NorthAmericaESheet":
                case "NorthAmericaLetter":
                case "NorthAmericaQuarto":
                case "NorthAmericaSuperA":
                case "NorthAmericaSuperB":
                case "DriverBitsPerPixel":
                case "DeviceBitsPerPixel":
                case "ScreenPaged":
                case "JapanLPhoto":
                case "ISODLEnvelopeRotated":
                case "PRC10EnvelopeRotated":
                case "ISOSRA3":
                case "JapanChou3EnvelopeRotated":
                case "JapanChou4EnvelopeRotated":
                case "JapanKaku2EnvelopeRotated":
                case "JapanKaku3EnvelopeRotated":
                case "NorthAmericaLetterRotated":
                case "OtherMetricInviteEnvelope":
                case "JapanDoubleHagakiPostcard":
                case "JapanHagakiPostcard":
                case "NorthAmericaTabloid":
                case "PRC1EnvelopeRotated":
                case "PRC2EnvelopeRotated":
                case "PRC3EnvelopeRotated":
                case "PRC4EnvelopeRotated":
                case "PRC5EnvelopeRotated":
                case "PRC6EnvelopeRotated":
                case "PRC7EnvelopeRotated":
                case "PRC8EnvelopeRotated":
                case "PRC9EnvelopeRotated":
                case "JapanHagakiPostcardRotated":
                case "OtherMetricItalianEnvelope":
                case "NorthAmericaArchitectureASheet":
                case "NorthAmericaArchitectureBSheet":
                case "NorthAmericaArchitectureCSheet":
                case "NorthAmericaArchitectureDSheet":
                case "NorthAmericaArchitectureESheet":
                case "NorthAmericaGermanLegalFanfold":
                case "NorthAmericaLegalExtra":
                case "NorthAmericaLetterPlus":
                case "NorthAmericaLetterExtra":
                case "NorthAmericaNumber10EnvelopeRotated":
                case "NorthAmericaTabloidExtra":
                case "JapanYou4EnvelopeRotated":
                case "JapanYou6EnvelopeRotated":
                case "JapanDoubleHagakiPostcardRotated":
                    // Color is listed because it is a standard PageOutputColor option;
                    // PageMediaType overrides this for its own Color option.
                    return KxPTPCNamespace.Public;
                default:
                    return KxPTPCNamespace.Private;
            }
        }

        /// <summary>
        /// Maps capability input bin names to the name stored in the data ticket. Several names
        /// share one target: LargeCapacityTray, UniversalFeeder5 and Cassette5 all become
        /// Cassette5. The reverse lookup in GetPTInputBinFromUPD therefore cannot tell them apart
        /// and takes the first installed match. Indexing with a name absent from this table throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, string> _InputBinMap = new Dictionary<string, string>()
            {
                { "Cassette"             , "Cassette"  },
                { "Cassette3"            , "Cassette3" },
                { "Cassette2"            , "Cassette2" },
                { "Manual"               , "Manual"    },
                { "Envelope"             , "Envelope"  },
                { "AutoSelect"           , "AutoSelect"},
                { "LargeCapacityTray"    , "Cassette5" },
                { "Cassette4"            , "Cassette4" },
                { "Cassette5"            , "Cassette5" },
                { "Cassette6"            , "Cassette6" },
                { "SideDeck"             , "Cassette6" },
                { "BulkFeeder"           , "Manual"    },
                { "LargeCapacityFeeder"  , "Cassette3" },
                { "UniversalFeeder2"     , "Cassette2" },
                { "UniversalFeeder3"     , "Cassette3" },
                { "UniversalFeeder4"     , "Cassette4" },
                { "UniversalFeeder5"     , "Cassette5" },
                { "Cassette7"            , "Cassette7" },
                { "LargeCapacity3_PF740" , "Cassette3" },
                { "LargeCapacity4"       , "Cassette4" },
                { "LargeCapacity6"       , "Cassette6" },
                { "LargeCapacity7"       , "Cassette7" },
                { "Inserter1"            , "Inserter1" },
                { "Inserter2"            , "Inserter2" },
            };
        /// <summary>
        /// Preferred order for the PageMediaSize options, compared case-insensitively by the sort
        /// in AddToPrintCapabities. Sizes in the GPD data that are not listed here end up after all
        /// listed ones.
        /// </summary>
        private readonly List<string> _PageSizeOrder = new List<string>()
            { "NorthAmericaLetter", "NorthAmericaTabloid", "NorthAmericaLegal", "NorthAmericaStatement", "NorthAmericaExecutive",
                "ISOA3", "ISOA4", "ISOA5", "JISB4", "JISB5", "OtherMetricFolio", "NorthAmericaNumber9Envelope", "NorthAmericaNumber10Envelope", "ISODLEnvelope", "ISOC5Envelope", "ISOC4Envelope", "ISOB5Envelope",
                "NorthAmericaMonarchEnvelope", "NorthAmericaPersonalEnvelope", "ISOA2", "ISOA6", "JISB6", "ISOA0", "ISOA1", "JISB1", "JISB2", "JISB3", "Oficio2", "PRC8K", "PRC16K",
                "Foolscap", "LedgerFull", "KAKUGATA2", "NAGAGATA3", "NAGAGATA4", "YOUNAGA3" };

        /// <summary>
        /// The base receives the two property bags and the GPD data; only the PCL XL flag is kept
        /// here.
        /// </summary>
        public GpdFeature(IPrinterPropertyBag dpb, IPrinterPropertyBag qpb, GpdData gpd, bool isPCLXL) : base(dpb, qpb, gpd) { _IsPCLXL = isPCLXL; }

        /// <summary>
        /// Rebuilds the capability description from _GpdData on every call, and the conversion
        /// methods rely on it to know which features, options and parameters exist. Each feature is
        /// added only when the GPD data lists at least one option for it. A model without, say,
        /// JobGlossMode gets no such feature, and later lookups of that name in the capabilities
        /// find nothing.
        /// </summary>
        public override void AddToPrintCapabities(KxPrintCapabilities printCap)
        {
            // The copy limit is 9999 only for vendor 3 with one of the listed extension group IDs;
            // every other combination gets 999. The minimum and the default are 1 in all three
            // branches.
            if(VendorID == 3)
            {
                if(ExtGroupID_Value == 51 ||
                    ExtGroupID_Value == 52 ||
                    ExtGroupID_Value == 58 ||
                    ExtGroupID_Value == 59 ||
                    ExtGroupID_Value == 36 ||
                    ExtGroupID_Value == 62 ||
                    ExtGroupID_Value == 63 ||
                    ExtGroupID_Value == 64 ||
                    ExtGroupID_Value == 65)
                {
                    printCap.Parameters.Add(new KxPCParameterDef("JobCopiesAllDocuments", GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "1", MinValue = "1", MaxValue = "9999", Unit = "copies", Mandatory = "Unconditional" });
                }
                else
                {
                    printCap.Parameters.Add(new KxPCParameterDef("JobCopiesAllDocuments", GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "1", MinValue = "1", MaxValue = "999", Unit = "copies", Mandatory = "Unconditional" });
                }
            }
            else
            {
                printCap.Parameters.Add(new KxPCParameterDef("JobCopiesAllDocuments", GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = "1", MinValue = "1", MaxValue = "999", Unit = "copies", Mandatory = "Unconditional" });
            }

            // The List constructor copies the elements, so sorting here leaves the order of
            // _GpdData.PaperSizes untouched. When the GPD data has no paper sizes the whole block
            // is skipped, including the custom size option and its width and height parameters.
            var pageMediaSize = new List<GpdPaperSizeOption>(_GpdData.PaperSizes);
            if (pageMediaSize?.Count > 0)
            {
                // The comparer ranks two sizes by whichever name matches an earlier _PageSizeOrder
                // entry. For x ISOA4 and y NorthAmericaLetter, the loop meets NorthAmericaLetter
                // first, matches y and returns 1, so Letter sorts ahead of A4. Two unlisted sizes
                // compare equal, and because List.Sort is not stable their relative order is not
                // guaranteed.
                pageMediaSize.Sort((x, y) =>
                {
                    if (x.Media.ToLower() == y.Media.ToLower())
                        return 0;
                    foreach (var item in _PageSizeOrder)
                    {
                        if (x.Media.ToLower() == item.ToLower())
                            return -1;
                        else if (y.Media.ToLower() == item.ToLower())
                            return 1;
                    }
                    return 0;
                });

                var pmsFeature = new KxPCFeature("PageMediaSize", GetNS);
                printCap.Features.Add(pmsFeature);

                // Each GPD size becomes an option whose width and height are fixed scored values
                // taken from that paper size entry.
                foreach (var item in pageMediaSize)
                {
                    var pmsOption = new KxPCOption(item.Media, KxPTPCConstraint.None, GetNS);
                    pmsFeature.Options.Add(pmsOption);

                    pmsOption.ScoredProperties.Add(new KxPTPCScoredProperty("MediaSizeWidth", GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = item.Width.ToString() });
                    pmsOption.ScoredProperties.Add(new KxPTPCScoredProperty("MediaSizeHeight", GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = item.Height.ToString() });
                }
                // Custom PageSize
                var cmsOption = new KxPCOption("CustomMediaSize", KxPTPCConstraint.None, GetNS);
                pmsFeature.Options.Add(cmsOption);
                // Unlike the fixed sizes, the custom option's width and height are parameter
                // references, so their values come from the two parameters defined just below.
                cmsOption.ScoredProperties.Add(new KxPTPCScoredProperty("MediaSizeWidth", GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = KxPTPCNamespace.Public,
                    ScoredPropertyValue = "PageMediaSizeMediaSizeWidth"
                });
                cmsOption.ScoredProperties.Add(new KxPTPCScoredProperty("MediaSizeHeight", GetNS)
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = KxPTPCNamespace.Public,
                    ScoredPropertyValue = "PageMediaSizeMediaSizeHeight"
                });

                // Both dimensions are in microns, range from the GPD minimum to the GPD maximum,
                // and default to the minimum. Width also carries a Multiple of 1, while height
                // does not.
                printCap.Parameters.Add(new KxPCParameterDef("PageMediaSizeMediaSizeWidth", GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = _GpdData.MinimumWidth.ToString(), MinValue = _GpdData.MinimumWidth.ToString(), MaxValue = _GpdData.MaximumWidth.ToString(), Multiple = "1", Unit = "microns" });
                printCap.Parameters.Add(new KxPCParameterDef("PageMediaSizeMediaSizeHeight", GetNS) { ParameterDefValueType = KxPTPCValueType.Int, DefValue = _GpdData.MinimumHeight.ToString(), MinValue = _GpdData.MinimumHeight.ToString(), MaxValue = _GpdData.MaximumHeight.ToString(), Unit = "microns" });
            }

            // Only the first feature set named PageInputBin is used, and the same first-match rule
            // applies to every feature lookup below.
            GpdFeatureSet inputBin = _GpdData.Features.FirstOrDefault(x => x.Feature == "PageInputBin");
            if (inputBin != null)
            {
                if (inputBin.Options?.Count > 0)
                {
                    var pibFeature = new KxPCFeature("PageInputBin", GetNS);
                    printCap.Features.Add(pibFeature);
                    // AutoSelect always comes first, ahead of the GPD's own options. That makes it
                    // the fallback returned by GetPTInputBinFromUPD when no installed bin matches.
                    pibFeature.Options.Add(new KxPCOption("AutoSelect", KxPTPCConstraint.None, GetNS));
                    foreach (var i in inputBin.Options)
                    {
                        // An option is marked Locked when EvalCondition returns true for the
                        // constraint combinations the GPD lists for that bin; otherwise it has no
                        // constraint. Either way the option is still offered.
                        pibFeature.Options.Add(new KxPCOption(i, EvalCondition((_GpdData.DeviceConstraintCombinations.Where(
                            x => x.Feature == "PageInputBin" && x.Option == i)).Select(x => x.ConstraintCombination)) ? KxPTPCConstraint.Locked : KxPTPCConstraint.None, GetNS));
                    }
                }
            }

            GpdFeatureSet pageOrientation = _GpdData.Features.FirstOrDefault(x => x.Feature == "PageOrientation");
            if (pageOrientation != null)
            {
                if (pageOrientation.Options?.Count > 0)
                {
                    var poFeature = new KxPCFeature("PageOrientation", GetNS);
                    printCap.Features.Add(poFeature);
                    foreach (var i in pageOrientation.Options)
                    {
                        poFeature.Options.Add(new KxPCOption(i, KxPTPCConstraint.None, GetNS));
                    }
                }
            }

            // Duplex options are copied as listed, and the chosen one reaches the data ticket
            // through the copy loop in ConvertPrintTicketToData.
            GpdFeatureSet dublex = _GpdData.Features.FirstOrDefault(x => x.Feature == "JobDuplexAllDocumentsContiguously");
            if (dublex != null)
            {
                if (dublex.Options?.Count > 0)
                {
                    var dcFeature = new KxPCFeature("JobDuplexAllDocumentsContiguously", GetNS);
                    printCap.Features.Add(dcFeature);
                    foreach (var i in dublex.Options)
                    {
                        dcFeature.Options.Add(new KxPCOption(i, KxPTPCConstraint.None, GetNS));
                    }
                }
            }

            GpdFeatureSet mediaType = _GpdData.Features.FirstOrDefault(x => x.Feature == "PageMediaType");
            if (mediaType != null)
            {
                if (mediaType.Options?.Count > 0)
                {
                    var pmtFeature = new KxPCFeature("PageMediaType", GetNS);
                    printCap.Features.Add(pmtFeature);
                    foreach (var i in mediaType.Options)
                    {
                        // GetNS would place Color in Public because it is a standard output color
                        // name, so the media type's Color option is forced into Private
                        // explicitly.
                        if (i == "Color")
                            pmtFeature.Options.Add(new KxPCOption(i, KxPTPCConstraint.None, KxPTPCNamespace.Private));
                        else
                            pmtFeature.Options.Add(new KxPCOption(i, KxPTPCConstraint.None, GetNS));
                    }
                }
            }

            GpdFeatureSet outputColor = _GpdData.Features.FirstOrDefault(x => x.Feature == "PageOutputColor");
            if (outputColor != null)
            {
                if (outputColor.Options?.Count > 0)
                {
                    var pocFeature = new KxPCFeature("PageOutputColor", GetNS);
                    printCap.Features.Add(pocFeature);
                    foreach (var i in outputColor.Options)
                    {
                        pocFeature.Options.Add(new KxPCOption(i, KxPTPCConstraint.None, GetNS));
                    }

                    // Only the Color option, when present, gets driver and device bits-per-pixel
                    // values of 4. The null-conditional calls make both lines do nothing if the
                    // GPD offers no Color output option.
                    pocFeature.Options.FirstOrDefault(x => x.OptionName == "Color")?.ScoredProperties?.Add(new KxPTPCScoredProperty("DriverBitsPerPixel", GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "4" });
                    pocFeature.Options.FirstOrDefault(x => x.OptionName == "Color")?.ScoredProperties?.Add(new KxPTPCScoredProperty("DeviceBitsPerPixel", GetNS) { ScoredPropertyType = KxPTScoredPropertyType.Value, ScoredPropertyValueType = KxPTPCValueType.Int, ScoredPropertyValue = "4" });
                }
            }

            // Each output bin option name has to be an enumOutputBin member, because the chosen
            // bin is saved as that member's number rather than through the ticket.
            GpdFeatureSet outputBin = _GpdData.Features.FirstOrDefault(x => x.Feature == "JobOutputBin");
            if (outputBin != null)
            {
                if (outputBin.Options?.Count > 0)
                {
                    var obFeature = new KxPCFeature("JobOutputBin", GetNS);
                    printCap.Features.Add(obFeature);
                    foreach (var i in outputBin.Options)
                    {
                        // Uses the same locking rule as the input bins, but with the JobOutputBin
                        // constraint combinations.
                        obFeature.Options.Add(new KxPCOption(i, EvalCondition((_GpdData.DeviceConstraintCombinations.Where(
                            x => x.Feature == "JobOutputBin" && x.Option == i)).Select(x => x.ConstraintCombination)) ? KxPTPCConstraint.Locked : KxPTPCConstraint.None, GetNS));
                    }
                }
            }

            // Edge smoothing, gloss mode and accounting appear in the capabilities, but their
            // selected values travel through the packed ushort block rather than the ticket copy
            // loop. Their option names must therefore parse as enumOffOn or enumJobAccounting
            // names.
            GpdFeatureSet edgmooth = _GpdData.Features.FirstOrDefault(x => x.Feature == "JobEdgeSmoothing");
            if (edgmooth != null)
            {
                if (edgmooth.Options?.Count > 0)
                {
                    var emFeature = new KxPCFeature("JobEdgeSmoothing", GetNS);
                    printCap.Features.Add(emFeature);
                    foreach (var i in edgmooth.Options)
                    {
                        emFeature.Options.Add(new KxPCOption(i, KxPTPCConstraint.None, GetNS));
                    }
                }
            }

            GpdFeatureSet glossMode = _GpdData.Features.FirstOrDefault(x => x.Feature == "JobGlossMode");
            if (glossMode != null)
            {
                if (glossMode.Options?.Count > 0)
                {
                    var gmFeature = new KxPCFeature("JobGlossMode", GetNS);
                    printCap.Features.Add(gmFeature);
                    foreach (var i in glossMode.Options)
                    {
                        gmFeature.Options.Add(new KxPCOption(i, KxPTPCConstraint.None, GetNS));
                    }
                }
            }

            GpdFeatureSet docCollate = _GpdData.Features.FirstOrDefault(x => x.Feature == "DocumentCollate");
            if (docCollate != null)
            {
                if (docCollate.Options?.Count > 0)
                {
                    var dcFeature = new KxPCFeature("DocumentCollate", GetNS);
                    printCap.Features.Add(dcFeature);
                    foreach (var i in docCollate.Options)
                    {
                        dcFeature.Options.Add(new KxPCOption(i, KxPTPCConstraint.None, GetNS));
                    }
                }
            }

            // The selected accounting option is stored as a number via Enum.Parse, so it must
            // match an enumJobAccounting member such as Account_00000005.
            GpdFeatureSet jobAccount = _GpdData.Features.FirstOrDefault(x => x.Feature == "JobAccounting");
            if (jobAccount != null)
            {
                if (jobAccount.Options?.Count > 0)
                {
                    var jaFeature = new KxPCFeature("JobAccounting", GetNS);
                    printCap.Features.Add(jaFeature);
                    foreach (var i in jobAccount.Options)
                    {
                        jaFeature.Options.Add(new KxPCOption(i, KxPTPCConstraint.None, GetNS));
                    }
                }
            }

            // Options are copied verbatim. ConvertDataToPrintTicket falls back to PCLXL for this
            // feature when _IsPCLXL is set and the data ticket holds no offered option.
            GpdFeatureSet jobOutputDocumentType = _GpdData.Features.FirstOrDefault(x => x.Feature == "JobOutputDocumentType");
            if (jobOutputDocumentType != null)
            {
                if (jobOutputDocumentType.Options?.Count > 0)
                {
                    var jodtFeature = new KxPCFeature("JobOutputDocumentType", GetNS);
                    printCap.Features.Add(jodtFeature);
                    foreach (var i in jobOutputDocumentType.Options)
                    {
                        jodtFeature.Options.Add(new KxPCOption(i, KxPTPCConstraint.None, GetNS));
                    }
                }
            }
        }

        /// <summary>
        /// Fills pt from the data ticket ptData and the packed UPD values. Nothing happens when pt
        /// or updData is null. ptData is dereferenced without a check, so callers must supply it.
        /// </summary>
        public override void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                // Fresh capabilities are built so that GetPTData can check each stored option
                // against what this model currently offers.
                KxPrintCapabilities pc = new KxPrintCapabilities();
                AddToPrintCapabities(pc);
                // This runs on pt before the collected values are added to it.
                RemoveExistingPrintTicket(pc, pt);

                Dictionary<string, string> updVal = new Dictionary<string, string>();
                // Each value falls back as GetPTData describes, so an entry can be null when the
                // capabilities lack that name. For example, both custom size parameters are null
                // when the GPD has no paper sizes. All keys are distinct, which Dictionary.Add
                // requires.
                updVal.Add("JobCopiesAllDocuments", GetPTData(pc, ptData, "JobCopiesAllDocuments", null));
                updVal.Add("PageMediaSize", GetPTData(pc, ptData, "PageMediaSize", null));
                updVal.Add("PageMediaSizeMediaSizeWidth", GetPTData(pc, ptData, "PageMediaSizeMediaSizeWidth", null));
                updVal.Add("PageMediaSizeMediaSizeHeight", GetPTData(pc, ptData, "PageMediaSizeMediaSizeHeight", null));
                // The data ticket holds the mapped bin name, for example Cassette5, and
                // GetPTInputBinFromUPD turns it back into a capability option name.
                updVal.Add("PageInputBin", GetPTInputBinFromUPD(pc, ptData.Features.FirstOrDefault(x => x.FeatureName == "PageInputBin")?.Option?.OptionName));
                updVal.Add("PageOrientation", GetPTData(pc, ptData, "PageOrientation", null));
                updVal.Add("JobDuplexAllDocumentsContiguously", GetPTData(pc, ptData, "JobDuplexAllDocumentsContiguously", null));
                updVal.Add("PageMediaType", GetPTData(pc, ptData, "PageMediaType", null));
                // The fallback is Color only when the capabilities offer a Color output option.
                // Otherwise defVal is null and GetPTData returns the first offered option.
                updVal.Add("PageOutputColor", GetPTData(pc, ptData, "PageOutputColor", pc?.Features?.FirstOrDefault(x => x.FeatureName == "PageOutputColor")?.Options?.FirstOrDefault(x => x.OptionName == "Color")!=null?"Color":null));
                updVal.Add("DocumentCollate", GetPTData(pc, ptData, "DocumentCollate", null));
                updVal.Add("JobOutputDocumentType", GetPTData(pc, ptData, "JobOutputDocumentType", _IsPCLXL ? "PCLXL" : null));

                // JobOutput Bind, GlossMode, JobAccounting, EdgeSmoothing
                UInt16[] outputValues = updData.ReadData(UPDData.FeaturesEnum.GPDPrintSettings);
                // The packed values are used only when the block holds exactly FeatureDataSize
                // entries. A missing or differently sized block yields the fixed defaults in the
                // else branch.
                if (outputValues != null && outputValues.Length == FeatureDataSize)
                {
                    // Each cast turns a stored number back into a member name. For example, a
                    // block whose entries at index 0 and 2 are 1 and 3 yields DestPrinterDefault
                    // for the bin and Account_00000002 for accounting.
                    updVal.Add("JobOutputBin", ((enumOutputBin)outputValues[0]).ToString());
                    updVal.Add("JobGlossMode", ((enumOffOn)outputValues[1]).ToString());
                    updVal.Add("JobAccounting", ((enumJobAccounting)outputValues[2]).ToString());
                    updVal.Add("JobEdgeSmoothing", ((enumOffOn)outputValues[3]).ToString());
                }
                else
                {
                    // The defaults are the printer's default output bin, gloss mode off, no
                    // accounting and edge smoothing on.
                    updVal.Add("JobOutputBin", enumOutputBin.DestPrinterDefault.ToString());
                    updVal.Add("JobGlossMode", enumOffOn.Off.ToString());
                    updVal.Add("JobAccounting", enumJobAccounting.None.ToString());
                    updVal.Add("JobEdgeSmoothing", enumOffOn.On.ToString());
                }
                // All collected values, including the four unpacked settings, go to
                // AddToPrintTicket together with the freshly built capabilities and pt.
                AddToPrintTicket(pc, pt, updVal);
            }
        }

        /// <summary>
        /// Reads pt and writes the standard settings into ptData and the packed settings into
        /// updData. Nothing happens when pt or updData is null. Nothing happens either when
        /// GetPrintTicketValues finds no values in pt, and then neither ptData nor updData is
        /// changed.
        /// </summary>
        public override void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                KxPrintCapabilities pc = new KxPrintCapabilities();
                AddToPrintCapabities(pc);
                Dictionary<string, string> ptVal = GetPrintTicketValues(pc, pt);

                if (ptVal.Count > 0)
                {
                    // ptData goes through RemoveExistingPrintTicket before the new entries are
                    // written into it.
                    RemoveExistingPrintTicket(pc, ptData);
                    // pc2 collects only the capability entries for keys actually copied, so
                    // AddToPrintTicket is given exactly the features and parameters that have
                    // values.
                    KxPrintCapabilities pc2 = new KxPrintCapabilities();
                    Dictionary<string, string> updVal = new Dictionary<string, string>();
                    // Only these ten names are copied through the ticket. PageInputBin needs the
                    // bin name mapping and the four packed settings go to updData, so both are
                    // handled after this loop.
                    foreach (var pair in ptVal.Where(x =>
                        x.Key == "JobCopiesAllDocuments" ||
                        x.Key == "JobOutputDocumentType" ||
                        x.Key == "PageMediaSize" ||
                        x.Key == "PageMediaType" ||
                        x.Key == "PageMediaSizeMediaSizeWidth" ||
                        x.Key == "PageMediaSizeMediaSizeHeight" ||
                        x.Key == "PageOrientation" ||
                        x.Key == "PageOutputColor" ||
                        x.Key == "DocumentCollate" ||
                        x.Key == "JobDuplexAllDocumentsContiguously"))
                    {
                        updVal.Add(pair.Key, pair.Value);
                        var f = pc.Features.FirstOrDefault(x => x.FeatureName == pair.Key);
                        var p = pc.Parameters.FirstOrDefault(x => x.ParameterDefName == pair.Key);
                        // Each copied key must exist in pc as a feature or a parameter. A key
                        // found in neither throws InvalidOperationException before
                        // AddToPrintTicket and WriteData run.
                        if (f != null)
                            pc2.Features.Add(f);
                        else if (p != null)
                            pc2.Parameters.Add(p);
                        else
                            throw new InvalidOperationException();
                    }
                    AddToPrintTicket(pc2, ptData, updVal);

                    // The option name is translated through _InputBinMap, so LargeCapacityTray is
                    // stored as Cassette5. The namespace still comes from the ticket's own name,
                    // so that entry is Private, while Manual maps to Manual in Public. A bin name
                    // absent from the map throws KeyNotFoundException.
                    if (ptVal.ContainsKey("PageInputBin"))
                    {
                        ptData.Features.Add(new KxPTFeature("PageInputBin", KxPTPCNamespace.Public) { Option = new KxPTOption(GetUPDInputBinFromPT(ptVal["PageInputBin"]), GetNS(ptVal["PageInputBin"])) });
                    }

                    // JobOutput Bind, GlossMode, JobAccounting, EdgeSmoothing
                    UInt16[] outputValues = new UInt16[FeatureDataSize];
                    // The array starts zero-filled and stays so, meaning a setting missing from pt
                    // is stored as 0: Manual for the output bin and None for accounting. OR-ing
                    // into 0 then acts as plain assignment.
                    for (int i = 0; i < outputValues.Length; i++) outputValues[i] = 0;

                    // Enum.Parse maps a member name to its number, so DestMainTray gives 12. A
                    // name that is not a member throws ArgumentException, and then nothing is
                    // written to updData.
                    if (ptVal.ContainsKey("JobOutputBin")) outputValues[0] |= (UInt16)Enum.Parse(typeof(enumOutputBin), ptVal["JobOutputBin"]);
                    if (ptVal.ContainsKey("JobGlossMode")) outputValues[1] |= (UInt16)Enum.Parse(typeof(enumOffOn), ptVal["JobGlossMode"]);
                    if (ptVal.ContainsKey("JobAccounting")) outputValues[2] |= (UInt16)Enum.Parse(typeof(enumJobAccounting), ptVal["JobAccounting"]);
                    if (ptVal.ContainsKey("JobEdgeSmoothing")) outputValues[3] |= (UInt16)Enum.Parse(typeof(enumOffOn), ptVal["JobEdgeSmoothing"]);

                    // The four values are written back as one block of FeatureDataSize entries,
                    // the only length ConvertDataToPrintTicket accepts when reading.
                    updData.WriteData(UPDData.FeaturesEnum.GPDPrintSettings, outputValues);
                }
            }
        }

        /// <summary>
        /// Resolves one value by looking up the keyword first among capability features, then
        /// parameters, then properties. For a feature, the ticket's option is kept only if the
        /// capabilities offer it; otherwise defVal is used when it is not blank, and failing that
        /// the first offered option. For parameters and properties the ticket's value is taken
        /// without checking it against the capabilities. A keyword the capabilities lack entirely
        /// yields defVal, which may be null.
        /// </summary>
        private string GetPTData(KxPrintCapabilities pc, KxPrintTicket ptData, string keyword, string defVal)
        {
            if (pc.Features.FirstOrDefault(x => x.FeatureName == keyword) != null)
            {
                var feature = ptData.Features.FirstOrDefault(x => x.FeatureName == keyword);
                if (feature != null && pc.Features.FirstOrDefault(x => x.FeatureName == keyword)?.Options.FirstOrDefault(x => x.OptionName == (feature.Option.OptionName)) != null)
                {
                    return feature.Option.OptionName;
                }
                if (!string.IsNullOrWhiteSpace(defVal))
                {
                    return defVal;
                }
                return pc.Features.FirstOrDefault(x => x.FeatureName == keyword)?.Options?.First()?.OptionName;
            }
            else if (pc.Parameters.FirstOrDefault(x => x.ParameterDefName == keyword) != null)
            {
                // Parameters are matched by their init name. When ptData has no
                // JobCopiesAllDocuments init and defVal is null, the parameter's DefValue "1" is
                // returned.
                var param = ptData.Parameters.FirstOrDefault(x => x.ParameterInitName == keyword);
                if (param != null)
                {
                    return param.ParameterInitValue;
                }
                if (!string.IsNullOrWhiteSpace(defVal))
                {
                    return defVal;
                }
                return pc.Parameters.FirstOrDefault(x => x.ParameterDefName == keyword)?.DefValue;
            }
            else if (pc.Properties.FirstOrDefault(x => x.PropertyName == keyword) != null)
            {
                var param = ptData.Properties.FirstOrDefault(x => x.PropertyName == keyword);
                if (param != null)
                {
                    return param.PropertyValue;
                }
                if (!string.IsNullOrWhiteSpace(defVal))
                {
                    return defVal;
                }
                return pc.Properties.FirstOrDefault(x => x.PropertyName == keyword).PropertyValue;
            }
            return defVal;
        }

        /// <summary>
        /// Reverses the _InputBinMap translation. It walks the PageInputBin options in capability
        /// order and returns the first one that is installed and whose mapped name equals the
        /// stored value. With Cassette5 stored, an installed LargeCapacityTray listed before
        /// Cassette5 wins. No match, including a null stored value, gives the first option,
        /// AutoSelect; the result is null when the capabilities have no input bins.
        /// </summary>
        private string GetPTInputBinFromUPD(KxPrintCapabilities pc, string inputBin)
        {
            var inputBinOption = pc.Features.FirstOrDefault(x => x.FeatureName == "PageInputBin")?.Options;
            if (inputBinOption != null)
            {
                foreach (var item in inputBinOption)
                {
                    // IsInputBinInstalled is checked first, so the map is indexed only for
                    // installed bins. An installed bin missing from the map throws
                    // KeyNotFoundException.
                    if (IsInputBinInstalled(item.OptionName) && _InputBinMap[item.OptionName] == inputBin)
                        return item.OptionName;
                }
                return inputBinOption.FirstOrDefault()?.OptionName;
            }
            return null;
        }

        /// <summary>
        /// The caller passes the ticket's option name, and the map gives the name stored in the
        /// data ticket, such as Cassette3 for LargeCapacityFeeder. A name missing from _InputBinMap
        /// throws KeyNotFoundException.
        /// </summary>
        private string GetUPDInputBinFromPT(string inputBin)
        {
            return _InputBinMap[inputBin];
        }
    }
}
