using System.Collections.Generic;
using System.Collections.ObjectModel;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// The media source.
    /// </summary>
    public class MediaSource : IMediaSource
    {
        /// <summary>
        /// Value.
        /// </summary>
        public SourceViewModel.SourceValue Value { get; private set; }

        /// <summary>
        /// Display name.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// This media source is available or not.
        /// </summary>
        public bool IsAvailable { get; private set; }

        /// <summary>
        /// This media source supports standard paper or not.
        /// </summary>
        public bool IsSupportStandardPaper { get; private set; }

        /// <summary>
        /// This media source supports envelope or not.
        /// </summary>
        public bool IsSupportEnvelope { get; private set; }

        /// <summary>
        /// This media source supports custom paper size or not.
        /// </summary>
        public bool IsSupportCustomPaperSize { get; private set; }

        /// <summary>
        /// This media source supports custom envelope size or not.
        /// </summary>
        public bool IsSupportCustomEnvelopeSize { get; private set; }

        /// <summary>
        /// This media source supports duplex or not.
        /// </summary>
        public bool IsSupportDuplex { get; private set; }

        /// <summary>
        /// This media source supports staple or not.
        /// </summary>
        public bool IsSupportStaple { get; private set; }

        /// <summary>
        /// Minimum paper size supported by this media source.
        /// </summary>
        public SizeLN MinimumPaperSize { get; private set; }

        /// <summary>
        /// Maximum paper size supported by this media source.
        /// </summary>
        public SizeLN MaximumPaperSize { get; private set; }

        /// <summary>
        /// A collection of supported media types.
        /// </summary>
        public ReadOnlyCollection<IMediaType> MediaTypes { get; private set; }

        /// <summary>
        /// Supported media sizes.
        /// </summary>
        public ReadOnlyCollection<IMediaSize> MediaSizes { get; private set; }

        /// <summary>
        /// Map value.
        /// </summary>
        /// <param name="valueId">Value ID.</param>
        /// <returns>Value.</returns>
        protected SourceViewModel.SourceValue MapValueIdToViewModelValue(uint valueId)
        {
            switch ((MediaSourceValueId) valueId)
            {
                case MediaSourceValueId.DMBIN_AUTO:
                    return SourceViewModel.SourceValue.AutoSelect;
                case MediaSourceValueId.DMBIN_CASSETTE:
                    return SourceViewModel.SourceValue.Cassette;
                case MediaSourceValueId.DMBIN_MIDDLE:
                    return SourceViewModel.SourceValue.Cassette3;
                case MediaSourceValueId.DMBIN_LOWER:
                    return SourceViewModel.SourceValue.Cassette2;
                case MediaSourceValueId.DMBIN_USER_TRAY4:
                    return SourceViewModel.SourceValue.Cassette4;
                case MediaSourceValueId.DMBIN_USER_LARGECAPACITY3_PF740:
                    return SourceViewModel.SourceValue.LargeCapacity3_PF740;
                case MediaSourceValueId.DMBIN_USER_LARGECAPACITY4:
                    return SourceViewModel.SourceValue.LargeCapacity4;
                case MediaSourceValueId.DMBIN_SIDEDECK:
                    return SourceViewModel.SourceValue.SideDeck;
                case MediaSourceValueId.DMBIN_USER_INSERTER1:
                    return SourceViewModel.SourceValue.Inserter1;
                case MediaSourceValueId.DMBIN_USER_INSERTER2:
                    return SourceViewModel.SourceValue.Inserter2;
                case MediaSourceValueId.DMBIN_USER_TRAY5:
                    return SourceViewModel.SourceValue.Cassette5;
                case MediaSourceValueId.DMBIN_USER_TRAY6:
                    return SourceViewModel.SourceValue.Cassette6;
                case MediaSourceValueId.DMBIN_USER_TRAY7:
                    return SourceViewModel.SourceValue.Cassette7;
                case MediaSourceValueId.DMBIN_USER_LARGECAPACITY6:
                    return SourceViewModel.SourceValue.LargeCapacity6;
                case MediaSourceValueId.DMBIN_USER_LARGECAPACITY7:
                    return SourceViewModel.SourceValue.LargeCapacity7;
                case MediaSourceValueId.DMBIN_UNIVERSAL_FEEDER2:
                    return SourceViewModel.SourceValue.UniversalFeeder2;
                case MediaSourceValueId.DMBIN_UNIVERSAL_FEEDER3:
                    return SourceViewModel.SourceValue.UniversalFeeder3;
                case MediaSourceValueId.DMBIN_UNIVERSAL_FEEDER4:
                    return SourceViewModel.SourceValue.UniversalFeeder4;
                case MediaSourceValueId.DMBIN_UNIVERSAL_FEEDER5:
                    return SourceViewModel.SourceValue.UniversalFeeder5;
                case MediaSourceValueId.DMBIN_USER_BULKTRAY:
                    return SourceViewModel.SourceValue.BulkFeeder;
                case MediaSourceValueId.DMBIN_USER_LARGECAPACITY:
                    return SourceViewModel.SourceValue.LargeCapacityFeeder;
                case MediaSourceValueId.DMBIN_ENVELOPE:
                    return SourceViewModel.SourceValue.Envelope;
                default:
                    return SourceViewModel.SourceValue.Manual;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mediaSource">MD_MEDIA_SOURCE.</param>
        /// <param name="mediaSourceIndex">Media source index.</param>
        /// <param name="entryCode">Entry code.</param>
        /// <param name="deviceOptions">Device options.</param>
        /// <param name="mediaSizes">Media sizes.</param>
        /// <param name="mediaTypes">Media types.</param>
        public MediaSource(MD_MEDIA_SOURCE mediaSource, int mediaSourceIndex, MD_ENTRY_CODE entryCode, IList<IDeviceOption> deviceOptions, IList<IMediaSize> mediaSizes, IList<IMediaType> mediaTypes)
        {
            Value = MapValueIdToViewModelValue(mediaSource.ValueID);

            // Available status.
            var sourceBitFlag = (uint) (1 << mediaSourceIndex);
            IsAvailable = (entryCode.MediaSource & sourceBitFlag) != 0;

            IsSupportStandardPaper = mediaSource.bStandSize;
            IsSupportEnvelope = mediaSource.bEnvSize;
            IsSupportCustomPaperSize = mediaSource.bCustomPaper;
            IsSupportCustomEnvelopeSize = mediaSource.bCustomEnv;
            IsSupportDuplex = mediaSource.bDuplex;
            IsSupportStaple = mediaSource.bStaple;

            MinimumPaperSize = new SizeLN {Width = new LengthNumber {MM = mediaSource.WidthMin / 10.0m}, Height = new LengthNumber {MM = mediaSource.HeightMin / 10.0m}};
            MaximumPaperSize = new SizeLN {Width = new LengthNumber {MM = mediaSource.WidthMax / 10.0m}, Height = new LengthNumber {MM = mediaSource.HeightMax / 10.0m}};

            // Media types.
            var tmpMediaTypes = new List<IMediaType>();
            var mediaTypeBitField = mediaSource.MediaType;
            for (var i = 0; mediaTypeBitField > 0 && i < mediaTypes.Count; ++i, mediaTypeBitField >>= 1)
            {
                if ((mediaTypeBitField & 1) == 1)
                {
                    tmpMediaTypes.Add(mediaTypes[i]);
                }
            }

            MediaTypes = new ReadOnlyCollection<IMediaType>(tmpMediaTypes);

            // Media sizes.
            var tmpMediaSizes = new List<IMediaSize>();
            var mediaSizeBitField = mediaSource.MediaSize;
            for (var i = 0; mediaSizeBitField > 0 && i < mediaSizes.Count; ++i, mediaSizeBitField >>= 1)
            {
                if ((mediaSizeBitField & 1) == 1)
                {
                    tmpMediaSizes.Add(mediaSizes[i]);
                }
            }

            MediaSizes = new ReadOnlyCollection<IMediaSize>(tmpMediaSizes);
        }

        public MediaSource(MD_MEDIA_SOURCE mediaSource, int mediaSourceIndex, MD_ENTRY_CODE entryCode, IList<IDeviceOption> deviceOptions, IList<IMediaSize> mediaSizes, IList<IMediaType> mediaTypes, string displayName) : this(mediaSource, mediaSourceIndex, entryCode, deviceOptions, mediaSizes, mediaTypes)
        {
            DisplayName = displayName;
        }

        /// <summary>
        /// Enumeration of media source value ID
        /// </summary>
        public enum MediaSourceValueId
        {
            /// <summary>
            /// ・At time of value check, use this DMBIN_FIRST value
            ///   when lying outside of range of DMBIN_FIRST =< x =< DMBIN_LAST.
            /// </summary>
            DMBIN_FIRST = 1,

            /// <summary>
            /// First cassette (top cassette)
            /// </summary>
            DMBIN_UPPER = 1,

            /// <summary>
            /// Cassette 1, standard for OK-230.
            /// </summary>
            DMBIN_ONLYONE = 1,

            /// <summary>
            /// Second cassette, for OK-230 Cassette 2.
            /// </summary>
            DMBIN_LOWER = 2,

            /// <summary>
            /// Third cassette, for Cassette 3.
            /// </summary>
            DMBIN_MIDDLE = 3,

            /// <summary>
            /// Manual feed
            /// </summary>
            DMBIN_MANUAL = 4,

            /// <summary>
            /// Envelope the stacker
            /// </summary>
            DMBIN_ENVELOPE = 5,

            /// <summary>
            /// It is set as alias of DMBIN_MANUAL.
            /// </summary>
            DMBIN_ENVMANUAL = 6,

            /// <summary>
            /// Auto selection
            /// </summary>
            DMBIN_AUTO = 7,

            /// <summary>
            /// Pin feeder for continuous paper
            /// </summary>
            DMBIN_TRACTOR = 8,

            /// <summary>
            /// Small-size paper feeding port
            /// </summary>
            DMBIN_SMALLFMT = 9,

            /// <summary>
            /// Large-size paper feeding port
            /// </summary>
            DMBIN_LARGEFMT = 10,

            /// <summary>
            /// Additional cassette (mass supply cassette)
            /// </summary>
            DMBIN_LARGECAPACITY = 11,

            /// <summary>
            /// Use DMBIN_CASSETTE when PF-1 is installed.
            /// </summary>
            DMBIN_CASSETTE = 14,

            DMBIN_FORMSOURCE = 15,

            /// <summary>
            /// DMBIN_LAST is the maximum value of paper inserting port
            ///           standard specification.
            /// </summary>
            DMBIN_LAST = 15,

            /// <summary>
            /// DMBIN_USER
            /// </summary>
            DMBIN_USER = 256,

            /// <summary>
            /// Fourth cassette
            /// </summary>
            DMBIN_USER_TRAY4 = 257,

            /// <summary>
            /// Fifth cassette
            /// </summary>
            DMBIN_USER_TRAY5 = 258,

            /// <summary>
            /// Sixth cassette
            /// </summary>
            DMBIN_USER_TRAY6 = 259,

            /// <summary>
            /// Large-capacity paper fed cassette connected to the upper layer of this unit
            /// </summary>
            DMBIN_UNIVERSAL = 260,

            /// <summary>
            /// Special settings for DF735 (DMBIN_DECK_TRAY8 in the old driver)
            /// </summary>
            DMBIN_SIDEDECK = 261,

            /// <summary>
            /// Bulk Tray
            /// </summary>
            DMBIN_USER_BULKTRAY = 262,

            /// <summary>
            /// Large capacity paper sheet feed cassette (High Capacity)
            /// </summary>
            DMBIN_USER_LARGECAPACITY = 263,

            /// <summary>
            /// Small size large capacity feeding for Option PF-90
            /// </summary>
            DMBIN_USER_LARGECAPACITY1 = 264,

            /// <summary>
            /// Large size large capacity feeding for Option PF-90
            /// </summary>
            DMBIN_USER_LARGECAPACITY2 = 265,

            /// <summary>
            /// Large capacity paper source for OPTION PF-740
            /// </summary>
            DMBIN_USER_LARGECAPACITY3 = 266,

            /// <summary>
            /// Special settings for DF740 (DMBIN_DECK_TRAY8 of old program)
            /// </summary>
            DMBIN_LARGE_SIDEDECK = 267,

            /// <summary>
            /// Pin feeder for continuous paper (feeder)
            /// </summary>
            DMBIN_UNIVERSAL_FEEDER2 = 268,

            /// <summary>
            /// Small size and envelope feeding for 'Universal feeder'
            /// </summary>
            DMBIN_UNIVERSAL_FEEDER3 = 269,

            /// <summary>
            /// Large size for OP  Universal Feeder
            /// </summary>
            DMBIN_UNIVERSAL_FEEDER4 = 270,

            /// <summary>
            /// Pin feeder for continuous paper (universal)
            /// </summary>
            DMBIN_UNIVERSAL_FEEDER5 = 271,

            /// <summary>
            /// Seventh cassette
            /// </summary>
            DMBIN_USER_TRAY7 = 272,

            /// <summary>
            /// Option PF-740 mass supply cassette (high capacity).
            /// </summary>
            DMBIN_USER_LARGECAPACITY3_PF740 = 273,

            /// <summary>
            /// Large capacity paper sheet feed cassette 2 (High Capacity #2)
            /// </summary>
            DMBIN_USER_LARGECAPACITY4 = 274,

            /// <summary>
            /// Large capacity paper sheet feed cassette 3 (High Capacity #3)
            /// </summary>
            DMBIN_USER_LARGECAPACITY6 = 275,

            /// <summary>
            /// Large capacity paper sheet feed cassette 4 (High Capacity #4)
            /// </summary>
            DMBIN_USER_LARGECAPACITY7 = 276,

            /// <summary>
            /// Inserter 1
            /// </summary>
            DMBIN_USER_INSERTER1 = 279,

            /// <summary>
            /// Inserter 2
            /// </summary>
            DMBIN_USER_INSERTER2 = 280,

            /// <summary>
            /// Sources of the models that name their trays by letter (IsKmTypeA), as the device preview knows them.
            /// </summary>
            ManualLong,
            ManualLongColor,
            ManualLongBlack,
            TrayA,
            TrayA1,
            TrayA2,
            TrayB,
            TrayC,
            TrayC1,
            TrayC3,
            TrayC4,
            Tray1,
            Tray2,
            Tray3,
            Tray4,
            Tray5,
            Tray6,
            Tray7,
            RemovableTray1,
            RemovableTray2,
            RemovableTray3,
            RemovableTray4,
            RemovableTray5,
            RemovableTray6,
            RemovableTray7
        }
    }
}
