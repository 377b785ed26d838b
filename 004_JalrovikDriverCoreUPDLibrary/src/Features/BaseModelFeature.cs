/*
 * Answers model-capability questions for print features from a printer property bag passed in at
 * construction. Simple flags and numbers are read straight from boolean or integer keys in the
 * bag. Resolution, output-bin and finisher data are stored in the bag as JSON strings. They are
 * parsed with DataContractJsonSerializer on first access and cached in private fields, while media
 * sizes are parsed again on every read. Offset and staple checks walk each output bin and use its
 * Finisher value as an index into the finisher list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Json;
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Subclasses pick the page-description-language record by the PDL id passed to the
    /// constructor; the one-argument constructor uses 0.
    /// </summary>
    internal abstract class BaseModelFeature : BaseFeature, IFeature
    {
        /// <summary>
        /// One entry of the JSON list stored under "Default_Resolution", one per PDL id. DataMember
        /// without a Name uses the field name, so these names must match the JSON keys exactly.
        /// </summary>
        [DataContract]
        public class MD_DEFAULT_RESOLUTION
        {
            [DataMember]
            public ushort PDLID;
            [DataMember]
            public ushort NumRes;
            /// <summary>
            /// Resolution codes 0 to 3, checked by the IsSupportResolution properties. Only the
            /// first NumRes entries are read, so the array needs at least NumRes items or those
            /// properties throw IndexOutOfRangeException.
            /// </summary>
            [DataMember]
            public ushort[] RangeRes;
            /// <summary>
            /// Bits 0 to 3 are read by IsSupportHighQuality, IsSupportProof, IsSupportDraft and
            /// IsSupportCustom.
            /// </summary>
            [DataMember]
            public uint MaskPrintQua;
            [DataMember]
            public ushort MaskRes;
            [DataMember]
            public ushort DefPrintQua;
            [DataMember]
            public ushort DefResHighQua;
            [DataMember]
            public ushort DefResProof;
            [DataMember]
            public ushort DefResDraft;
            [DataMember]
            public ushort DefResCustom;
        }

        /// <summary>
        /// Lazy caches, null until their getter first runs. They are only assigned inside those
        /// getters and never cleared, so later changes to the bag are not seen by this instance.
        /// </summary>
        private MD_DEFAULT_RESOLUTION _MdsDefaultResolution;
        private List<MD_OUTPUT_BIN> _MdsOutputBins;
        private List<MD_FINISHER> _MdsFinishers;

        protected IPrinterPropertyBag _DriverPropertyBag { get; private set; }
        protected int _PdlId { get; private set; }

        /// <summary>
        /// Keys are sparse (for example 5 to 15 are absent), so an indexer lookup of an unlisted id
        /// throws KeyNotFoundException.
        /// </summary>
        protected readonly Dictionary<int, string> OutputBinMap = new Dictionary<int, string>()
            {
                { 0, "DestPrinterDefault" },
                { 1, "DestTopTray" },
                { 2, "DestSideTray" },
                { 3, "DestRearTray" },
                { 4, "DestFinisher" },
                { 16, "DestMainTray" },
                { 17, "DestSubTray" },
                { 21, "DestJobSeparator" },
                { 24, "DestBookletStitcher2FU" },
                { 61, "DestMailbox2FU" },
                { 62, "DestMailbox2FD" },
                { 63, "DestFinisherDF73FD" },
                { 69, "DestFoldingTray" },
                { 70, "DestSubTray2FU" },
                { 71, "DestSubTray2FD" },
                { 72, "DestSubTrayFD" },
                { 73, "DestJobSeparator2FD" },
                { 74, "DestFinisherTopFD" },
                { 75, "DestUpperLeftFD" },
            };

        /// <summary>
        /// Static field holding the same dictionary reference as MD_MEDIA_SIZE.MediaSizeValuesMap,
        /// shared by every instance.
        /// </summary>
        protected static Dictionary<int, string> MediaSizeValuesMap = MD_MEDIA_SIZE.MediaSizeValuesMap;

        protected BaseModelFeature(IPrinterPropertyBag dpb)
        {
            _DriverPropertyBag = dpb;
            _PdlId = 0;
        }

        protected BaseModelFeature(IPrinterPropertyBag dpb, int pdlId)
        {
            _DriverPropertyBag = dpb;
            _PdlId = pdlId;
        }

        /// <summary>
        /// IsA3Machine, IsSupportJob and the three integer ID properties below call the bag without
        /// ?., so a null bag throws NullReferenceException. The other flags fall back to false or 0
        /// instead.
        /// </summary>
        protected bool IsA3Machine { get { return _DriverPropertyBag.GetBool("A3Machine"); } }

        protected bool IsSupportPrintGraysWithBlackToner { get { return (_DriverPropertyBag?.GetBool("ColorPrinter") ?? false) && (_DriverPropertyBag?.GetBool("PrintGrayBlackToner") ?? false); } }

        protected bool IsSupportTwoColor { get { return (_DriverPropertyBag?.GetBool("ColorPrinter") ?? false) && (_DriverPropertyBag?.GetBool("TwoColorSupport") ?? false); } }

        protected bool IsSupportChapterPageInsert { get { return _DriverPropertyBag?.GetBool("ChapterPageInsert") ?? false; } }

        protected bool IsSupportColorCorrection { get { return _DriverPropertyBag?.GetBool("ColorPrinter") ?? false; } }

        protected int ModelEcoPrintLevel { get { return _DriverPropertyBag?.GetInt("EcoPrintLevel") ?? 0; } }

        protected bool IsSupportTrapping { get { return _DriverPropertyBag?.GetBool("SupportTrapping") ?? false; } }

        protected bool IsSupportScreenMode { get { return (_DriverPropertyBag?.GetBool("SupportScreenSetting") ?? false) && (_DriverPropertyBag?.GetBool("ColorPrinter") ?? false); } }

        protected bool IsSupportUserLogin { get { return _DriverPropertyBag?.GetBool("UserLoginSupport") ?? false; } }

        /// <summary>
        /// Job support needs a hard disk, or else a RAM disk together with NewEMPS; a RAM disk
        /// alone gives false.
        /// </summary>
        protected bool IsSupportJob { get { return _DriverPropertyBag.GetBool("HardDiskSupport") || (_DriverPropertyBag.GetBool("RamDiskSupport") && _DriverPropertyBag.GetBool("NewEMPS")); } }

        protected bool IsSupportBiFold { get { return _DriverPropertyBag?.GetBool("SupportBiFold") ?? false; } }

        protected bool IsSupportTriFold { get { return _DriverPropertyBag?.GetBool("SupportTriFold") ?? false; } }

        protected bool IsSupportZFold { get { return _DriverPropertyBag?.GetBool("SupportZFold") ?? false; } }

        protected bool IsSupportHalfZFold { get { return _DriverPropertyBag?.GetBool("SupportHalfZFold") ?? false; } }

        protected bool IsSupportPunch { get { return _DriverPropertyBag?.GetBool("PunchSupport") ?? false; } }

        /// <summary>
        /// Feeding edge is reported only when punch is also supported.
        /// </summary>
        protected bool IsSupportFeedingEdge { get { return IsSupportPunch && (_DriverPropertyBag?.GetBool("FeedingEdgeSupport") ?? false); } }

        protected bool IsSupportRotateCollate { get { return _DriverPropertyBag?.GetBool("RotateCollate") ?? false; } }

        /// <summary>
        /// True as soon as any output bin's finisher has bOffset set; an empty bin list gives
        /// false. If Finisher is outside the finisher list's range, this throws
        /// ArgumentOutOfRangeException. A null bin or finisher list throws NullReferenceException.
        /// </summary>
        protected bool IsSupportOffset
        {
            get
            {
                foreach (var outputBin in MdsOutputBins)
                {
                    if (MdsFinishers[outputBin.Finisher].bOffset)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        protected bool IsSupportStaple
        {
            get
            {
                foreach (var outputBin in MdsOutputBins)
                {
                    if (MdsFinishers[outputBin.Finisher].bStaple)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Both bStaple and bBookletStitch must be set on the same finisher.
        /// </summary>
        protected bool IsSupportSaddleStitch
        {
            get
            {
                foreach (var outputBin in MdsOutputBins)
                {
                    if (MdsFinishers[outputBin.Finisher].bStaple && MdsFinishers[outputBin.Finisher].bBookletStitch)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Largest MAXStapleA or MAXStapleB among finishers reached through a bin that have both
        /// bStaple and bStapleCount. For example, finishers with (A=50, B=30) and (A=65, B=0) give
        /// 65. If no finisher qualifies, the result is 0.
        /// </summary>
        protected int MaximumStapleCount
        {
            get
            {
                int max = 0;
                foreach (var outputBin in MdsOutputBins)
                {
                    if (MdsFinishers[outputBin.Finisher].bStaple && MdsFinishers[outputBin.Finisher].bStapleCount)
                    {
                        max = Math.Max(max, MdsFinishers[outputBin.Finisher].MAXStapleA);
                        max = Math.Max(max, MdsFinishers[outputBin.Finisher].MAXStapleB);
                    }
                }
                return max;
            }
        }

        /// <summary>
        /// Scans the first NumRes codes for 0; NumRes of 0 gives false. The next three properties
        /// do the same for codes 1, 2 and 3.
        /// </summary>
        protected bool IsSupportResolution1200Fine
        {
            get
            {
                for (int i = 0; i < MdsDefaultResolution.NumRes; i++)
                {
                    if (MdsDefaultResolution.RangeRes[i] == 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        protected bool IsSupportResolution1200Fast
        {
            get
            {
                for (int i = 0; i < MdsDefaultResolution.NumRes; i++)
                {
                    if (MdsDefaultResolution.RangeRes[i] == 1)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        protected bool IsSupportResolution600
        {
            get
            {
                for (int i = 0; i < MdsDefaultResolution.NumRes; i++)
                {
                    if (MdsDefaultResolution.RangeRes[i] == 2)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        protected bool IsSupportResolution300
        {
            get
            {
                for (int i = 0; i < MdsDefaultResolution.NumRes; i++)
                {
                    if (MdsDefaultResolution.RangeRes[i] == 3)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// One bit per quality level. For example, MaskPrintQua = 5 (binary 0101) makes HighQuality
        /// and Draft true and Proof and Custom false.
        /// </summary>
        protected bool IsSupportHighQuality
        {
            get
            {
                if ((MdsDefaultResolution.MaskPrintQua & (0x1u << 0)) != 0)
                {
                    return true;
                }
                return false;
            }
        }

        protected bool IsSupportProof
        {
            get
            {
                if ((MdsDefaultResolution.MaskPrintQua & (0x1u << 1)) != 0)
                {
                    return true;
                }
                return false;
            }
        }

        protected bool IsSupportDraft
        {
            get
            {
                if ((MdsDefaultResolution.MaskPrintQua & (0x1u << 2)) != 0)
                {
                    return true;
                }
                return false;
            }
        }

        protected bool IsSupportCustom
        {
            get
            {
                if ((MdsDefaultResolution.MaskPrintQua & (0x1u << 3)) != 0)
                {
                    return true;
                }
                return false;
            }
        }

        protected bool IsSupportEmailNotification { get { return _DriverPropertyBag?.GetBool("PrintCompletedEmail") ?? false; } }

        protected bool IsSupportEmailNotificationSuspendMode { get { return _DriverPropertyBag?.GetBool("PrintSuspendEmail") ?? false; } }

        protected int ResolutionGroupID { get { return _DriverPropertyBag.GetInt("NewResolutionGroupID"); } }

        protected int ExtGroupID_Value { get { return _DriverPropertyBag.GetInt("ExtGroupIDValue"); } }

        protected int VendorID { get { return _DriverPropertyBag.GetInt("Vendor"); } }

        /// <summary>
        /// These defaults come from the cached record for the current PDL id, so they share
        /// MdsDefaultResolution's failure cases.
        /// </summary>
        protected int DefaultResolutionHighQuality { get { return MdsDefaultResolution.DefResHighQua; } }

        protected int DefaultResolutionProof { get { return MdsDefaultResolution.DefResProof; } }

        protected int DefaultResolutionDraft { get { return MdsDefaultResolution.DefResDraft; } }

        protected int DefaultResolutionCustom { get { return MdsDefaultResolution.DefResCustom; } }

        protected int DefaultPrintQuality { get { return MdsDefaultResolution.DefPrintQua; } }

        /// <summary>
        /// Indexer lookup, so an id missing from the map throws KeyNotFoundException.
        /// </summary>
        protected string ValueIDToPTOption(int valueId)
        {
            return MediaSizeValuesMap[valueId];
        }

        /// <summary>
        /// Not cached: every read parses the "MediaSize" JSON again and returns a newly
        /// deserialized list.
        /// </summary>
        protected List<MD_MEDIA_SIZE> MediaSizes
        {
            get
            {
                var mediaSizesString = _DriverPropertyBag.GetString("MediaSize");
                // The string is written as UTF-8 through the StreamWriter. Flush pushes the bytes
                // into the MemoryStream, and Position is reset to 0 because writing leaves it at
                // the end; without either step the serializer would read nothing.
                using (var mediaSizesStringStream = new MemoryStream())
                using (var sw = new StreamWriter(mediaSizesStringStream))
                {
                    sw.Write(mediaSizesString);
                    sw.Flush();
                    var jsonSerializer = new DataContractJsonSerializer(typeof(List<MD_MEDIA_SIZE>));
                    mediaSizesStringStream.Position = 0;
                    var obj = jsonSerializer.ReadObject(mediaSizesStringStream);

                    // The as cast yields null if the parsed object is not a List<MD_MEDIA_SIZE>.
                    return obj as List<MD_MEDIA_SIZE>;
                }
            }
        }

        private MD_DEFAULT_RESOLUTION MdsDefaultResolution
        {
            get
            {
                // The cache test is a null check, so if parsing produced null, every later access
                // parses again.
                if (_MdsDefaultResolution == null)
                {
                    var defaultResolutionString = _DriverPropertyBag.GetString("Default_Resolution");
                    using (var defaultResolutionStringStream = new MemoryStream())
                    using (var sw = new StreamWriter(defaultResolutionStringStream))
                    {
                        sw.Write(defaultResolutionString);
                        sw.Flush();
                        var jsonSerializer = new DataContractJsonSerializer(typeof(List<MD_DEFAULT_RESOLUTION>));
                        defaultResolutionStringStream.Position = 0;
                        var obj = jsonSerializer.ReadObject(defaultResolutionStringStream);
                        var defaultResolutions = obj as List<MD_DEFAULT_RESOLUTION>;

                        // First throws InvalidOperationException when no entry has a PDLID equal
                        // to _PdlId; if several match, the earliest wins. When the list is null,
                        // ?. leaves the cache null and callers then fail with
                        // NullReferenceException.
                        _MdsDefaultResolution = defaultResolutions?.First(x => x.PDLID == _PdlId);
                    }
                }
                return _MdsDefaultResolution;
            }
        }

        protected List<MD_OUTPUT_BIN> MdsOutputBins
        {
            get
            {
                // Same parse-once pattern, reading the "OutputBin" JSON; each bin's Finisher is
                // later used as a list index into MdsFinishers.
                if (_MdsOutputBins == null)
                {
                    var outputBinString = _DriverPropertyBag.GetString("OutputBin");
                    using (var outputBinStringStream = new MemoryStream())
                    using (var sw = new StreamWriter(outputBinStringStream))
                    {
                        sw.Write(outputBinString);
                        sw.Flush();
                        var jsonSerializer = new DataContractJsonSerializer(typeof(List<MD_OUTPUT_BIN>));
                        outputBinStringStream.Position = 0;
                        _MdsOutputBins = jsonSerializer.ReadObject(outputBinStringStream) as List<MD_OUTPUT_BIN>;
                    }
                }
                return _MdsOutputBins;
            }
        }

        protected List<MD_FINISHER> MdsFinishers
        {
            get
            {
                // Parses the "Finisher" JSON once. The order of the list matters, because output
                // bins refer to finishers by position rather than by id.
                if (_MdsFinishers == null)
                {
                    var mdsFinisherString = _DriverPropertyBag.GetString("Finisher");
                    using (var mdsFinisherStringStream = new MemoryStream())
                    using (var sw = new StreamWriter(mdsFinisherStringStream))
                    {
                        sw.Write(mdsFinisherString);
                        sw.Flush();
                        var jsonSerializer = new DataContractJsonSerializer(typeof(List<MD_FINISHER>));
                        mdsFinisherStringStream.Position = 0;
                        _MdsFinishers = jsonSerializer.ReadObject(mdsFinisherStringStream) as List<MD_FINISHER>;
                    }
                }
                return _MdsFinishers;
            }
        }
    }
}
