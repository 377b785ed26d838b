/*
 * Turns one output-bin record from the model data into a fixed description that the destination
 * view model can read. The description covers which destination the bin is, whether the current
 * entry code enables it, which paper direction applies, which finishing functions its finisher
 * offers, and which media sizes each direction accepts. The main constructor does everything in
 * one pass: it maps the raw bin ID and direction codes through the two mapping methods, then tests
 * the bin's bit in the entry code. It then copies flags and limits from the finisher entry that
 * the bin points at, and expands that finisher's two size bitmasks into lists. The other two
 * constructors run the main one first, then change one more property: either the Mailbox2
 * destination or the display name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// Every property has a private setter and only the constructors assign them, so outside code
    /// cannot change an instance once it is built.
    /// </summary>
    public class OutputBin : IOutputBin
    {
        /// <summary>
        /// Raw destination codes as they appear in the output-bin record's ValueID.
        /// MapValueIdToViewModelValue reads them after casting the unsigned 16-bit ID to this type.
        /// </summary>
        protected enum DestinationValueId : int
        {
            DEST_PRINTER_DEFAULT = 0,
            DEST_TOP_TRAY = 1,
            DEST_SIDE_TRAY = 2,
            DEST_REAR_TRAY = 3,
            DEST_FINISHER = 4,
            DEST_VMB = 5,
            DEST_DOCUMENT_FINISHER = 6,
            DEST_FACE_DOWN_STACKER = 7,
            DEST_SORTER_STACKER = 8,
            DEST_OFFSET_STACKER = 9,
            DEST_BULK_STACKER = 10,
            DEST_BOOKLET_STITCHER = 11,
            DEST_HARDDISK = 12,
            DEST_EMPS = 13,
            DEST_6230HARDDISK = 14,
            DEST_MAILBOX_FINISHER = 15,
            DEST_MAIN_TRAY = 16,
            DEST_SUB_TRAY = 17,
            DEST_MAILBOX = 18,
            DEST_BULK_TRAY = 19,
            DEST_INNER_TRAY = 20,
            DEST_JOB_SEPARATOR = 21,
            DEST_SIDE_TRAY_FD = 22,
            DEST_BULK_TRAY_FU = 23,
            DEST_BOOKLET_STITCHER2_FU = 24,
            DEST_BOOKLET_STITCHER2_FD = 25,
            DEST_MAILBOX_FU = 26,
            DEST_MAILBOX_FD = 27,
            DEST_MAIN_MULTIFINISHER_FU = 28,
            DEST_MAIN_MULTIFINISHER_FD = 29,
            DEST_SUB_MULTIFINISHER_FU = 30,
            DEST_SUB_MULTIFINISHER_FD = 31,
            DEST_SIMPLE_FINISHER_FU = 32,
            DEST_SIMPLE_FINISHER_FD = 33,
            DEST_BOOKLET_FOLDER = 34,
            DEST_MULTI_TRAY1_FU = 35,
            DEST_MULTI_TRAY2_FU = 36,
            DEST_MULTI_TRAY3_FU = 37,
            DEST_MULTI_TRAY4_FU = 38,
            DEST_MULTI_TRAY5_FU = 39,
            DEST_MULTI_TRAY1_FD = 40,
            DEST_MULTI_TRAY2_FD = 41,
            DEST_MULTI_TRAY3_FD = 42,
            DEST_MULTI_TRAY4_FD = 43,
            DEST_MULTI_TRAY5_FD = 44,
            DEST_SIDE_TRAY2_FU = 45,
            DEST_SIDE_TRAY2_FD = 46,
            DEST_BULK_TRAY_SO60 = 47,
            DEST_SUB_MULTIFINISHER_FU2 = 48,
            DEST_MULTI_TRAY1_FU2 = 49,
            DEST_MULTI_TRAY2_FU2 = 50,
            DEST_MULTI_TRAY3_FU2 = 51,
            DEST_MULTI_TRAY4_FU2 = 52,
            DEST_MULTI_TRAY5_FU2 = 53,
            DEST_MULTI_TRAY1_FD2 = 54,
            DEST_MULTI_TRAY2_FD2 = 55,
            DEST_MULTI_TRAY3_FD2 = 56,
            DEST_MULTI_TRAY4_FD2 = 57,
            DEST_MULTI_TRAY5_FD2 = 58,
            DEST_MAIN_MULTIFINISHER_FD2 = 59,
            DEST_SIMPLE_FINISHER_FD2 = 60,
            DEST_MAILBOX2_FU = 61,
            DEST_MAILBOX2_FD = 62,
            DEST_FINISHER_DF73_FD = 63,
            DEST_MULTI_TRAY1_FD3 = 64,
            DEST_MULTI_TRAY2_FD3 = 65,
            DEST_MULTI_TRAY3_FD3 = 66,
            DEST_MULTI_TRAY4_FD3 = 67,
            DEST_MULTI_TRAY5_FD3 = 68,
            DEST_REVERSE_BOOKLET_FOLDER = 69,
            DEST_SUB_TRAY2_FU = 70,
            DEST_SUB_TRAY2_FD = 71,
            DEST_SUB_TRAY_FD = 72,
            DEST_JOB_SEPARATOR_R = 73,
            DEST_FINISHER_TOP_FD = 74,
            DEST_UPPER_LEFT_FD = 75,
            /// <summary>
            /// These four names reuse the numbers 22 to 25, so they are aliases of
            /// DEST_SIDE_TRAY_FD, DEST_BULK_TRAY_FU and the two DEST_BOOKLET_STITCHER2 members. A
            /// switch may carry only one label per number, so the mapping method matches these
            /// codes under the earlier names.
            /// </summary>
            DEST_BULKTRAY_FACEUP = 22,
            DEST_BULKTRAY_FACEDOWN = 23,
            DEST_STACKER_FACEUP = 24,
            DEST_SIDE_TRAY_FACEUP = 25
        }

        /// <summary>
        /// Destination as the view model knows it. The main constructor sets it from the raw ID,
        /// and the mailbox constructor may replace it with a numbered Mailbox2 value.
        /// </summary>
        public DestinationViewModel.DestinationValue Value { get; private set; }

        /// <summary>
        /// Only the constructor that takes a display name assigns this. Instances built by the
        /// other two constructors leave it null.
        /// </summary>
        public String DisplayName { get; private set; }

        /// <summary>
        /// True when this bin's bit, chosen by its index in the bin list, is set in the entry
        /// code's OutputBin mask.
        /// </summary>
        public Boolean IsAvailable { get; private set; }

        public DestinationViewModel.DirectionValue OutputBinDirection { get; private set; }

        /// <summary>
        /// A finisher index of 0 makes the bin report its own direction. Any other index makes it
        /// report the direction of the finisher it is attached to. The finisher entry is read in
        /// both cases, but its direction is only exposed through this property when the index is
        /// non-zero.
        /// </summary>
        public DestinationViewModel.DirectionValue Direction
        {
            get
            {
                return _FinisherIndex == 0 ? this.OutputBinDirection : this.FinisherDirection;
            }
        }

        /// <summary>
        /// Index into the finisher list passed to the constructor, copied from the bin record.
        /// Direction uses it to decide whose direction to report.
        /// </summary>
        private int _FinisherIndex;

        /// <summary>
        /// Mapped from the Direction field of the finisher entry at _FinisherIndex. The constructor
        /// fills it even when the index is 0.
        /// </summary>
        public DestinationViewModel.DirectionValue FinisherDirection { get; private set; }

        /// <summary>
        /// This flag and the support flags below it are copied straight from the bin's finisher
        /// entry. Punch is the one exception, because it is turned into a flag by testing for
        /// non-zero.
        /// </summary>
        public Boolean IsSupportStaple { get; private set; }

        public Boolean IsSupportCollate { get; private set; }

        public Boolean IsSupportSort { get; private set; }

        public Boolean IsSupportPunch { get; private set; }

        public Boolean IsSupportOffset { get; private set; }

        public Boolean IsSupportBookletStitch { get; private set; }

        /// <summary>
        /// Copied from the finisher's bStapleCount flag. The two maximums below are filled whatever
        /// this flag says.
        /// </summary>
        public Boolean IsUseStapleCountMax { get; private set; }

        /// <summary>
        /// The finisher's MAXStapleA and MAXStapleB are cast to Int32 for these two properties.
        /// </summary>
        public Int32 StapleCountMaxA { get; private set; }
        
        public Int32 StapleCountMaxB { get; private set; }

        /// <summary>
        /// Built from the finisher's MediaSize_FU bitmask, where bit i selects entry i of the media
        /// size list given to the constructor. The face-down list is built the same way from
        /// MediaSize_FD.
        /// </summary>
        public ReadOnlyCollection<IMediaSize> MediaSizesFaceUp { get; private set; }

        public ReadOnlyCollection<IMediaSize> MediaSizesFaceDown { get; private set; }

        /// <summary>
        /// Translates a raw ValueID into the view-model destination. The ID is cast to
        /// DestinationValueId, and each listed code returns its own view-model value. Any code
        /// without a case falls to DestPrinterDefault, so unknown IDs never throw.
        /// </summary>
        protected DestinationViewModel.DestinationValue MapValueIdToViewModelValue(UInt16 valueId)
        {
            // The cast does not check the value. A number outside the enum, such as 200, simply
            // matches no case and reaches the default branch.
            switch ((DestinationValueId)valueId)
            {
                case DestinationValueId.DEST_PRINTER_DEFAULT:
                    return DestinationViewModel.DestinationValue.DestPrinterDefault;
                case DestinationValueId.DEST_TOP_TRAY:
                    return DestinationViewModel.DestinationValue.DestTopTray;
                case DestinationValueId.DEST_SIDE_TRAY:
                    return DestinationViewModel.DestinationValue.DestSideTray;
                case DestinationValueId.DEST_REAR_TRAY:
                    return DestinationViewModel.DestinationValue.DestRearTray;
                case DestinationValueId.DEST_FINISHER:
                    return DestinationViewModel.DestinationValue.DestFinisher;
                case DestinationValueId.DEST_DOCUMENT_FINISHER:
                    return DestinationViewModel.DestinationValue.DestDocumentFinisher;
                case DestinationValueId.DEST_FACE_DOWN_STACKER:
                    return DestinationViewModel.DestinationValue.DestFaceDownTracker;
                case DestinationValueId.DEST_SORTER_STACKER:
                    return DestinationViewModel.DestinationValue.DestSorterStacker;
                case DestinationValueId.DEST_OFFSET_STACKER:
                    return DestinationViewModel.DestinationValue.DestOffsetStacker;
                case DestinationValueId.DEST_BULK_STACKER:
                    return DestinationViewModel.DestinationValue.DestBulkStacker;
                case DestinationValueId.DEST_BOOKLET_STITCHER:
                    return DestinationViewModel.DestinationValue.DestBookletStitcher;
                case DestinationValueId.DEST_MAIN_TRAY:
                    return DestinationViewModel.DestinationValue.DestMainTray;
                case DestinationValueId.DEST_SUB_TRAY:
                    return DestinationViewModel.DestinationValue.DestSubTray;
                case DestinationValueId.DEST_MAILBOX:
                    return DestinationViewModel.DestinationValue.DestMailbox;
                case DestinationValueId.DEST_BULK_TRAY:
                    return DestinationViewModel.DestinationValue.DestBulkTray;
                case DestinationValueId.DEST_INNER_TRAY:
                    return DestinationViewModel.DestinationValue.DestInnerTray;
                case DestinationValueId.DEST_JOB_SEPARATOR:
                    return DestinationViewModel.DestinationValue.DestJobSeparator;
                case DestinationValueId.DEST_SIDE_TRAY_FD:
                    return DestinationViewModel.DestinationValue.DestSideTrayFD;
                case DestinationValueId.DEST_BULK_TRAY_FU:
                    return DestinationViewModel.DestinationValue.DestBulkTrayFU;
                case DestinationValueId.DEST_BOOKLET_STITCHER2_FU:
                    return DestinationViewModel.DestinationValue.DestBookletStitcher2FU;
                case DestinationValueId.DEST_BOOKLET_STITCHER2_FD:
                    return DestinationViewModel.DestinationValue.DestBookletStitcher2FD;
                case DestinationValueId.DEST_MAILBOX_FU:
                    return DestinationViewModel.DestinationValue.DestMailboxFU;
                case DestinationValueId.DEST_MAILBOX_FD:
                    return DestinationViewModel.DestinationValue.DestMailboxFD;
                case DestinationValueId.DEST_MAIN_MULTIFINISHER_FU:
                    return DestinationViewModel.DestinationValue.DestMainMultiFinisherFU;
                case DestinationValueId.DEST_MAIN_MULTIFINISHER_FD:
                    return DestinationViewModel.DestinationValue.DestMainMultiFinisherFD;
                case DestinationValueId.DEST_SUB_MULTIFINISHER_FU:
                    return DestinationViewModel.DestinationValue.DestSubMultiFinisherFU;
                case DestinationValueId.DEST_SUB_MULTIFINISHER_FD:
                    return DestinationViewModel.DestinationValue.DestSubMultiFinisherFD;
                case DestinationValueId.DEST_SIMPLE_FINISHER_FU:
                    return DestinationViewModel.DestinationValue.DestSimpleFinisherFU;
                case DestinationValueId.DEST_SIMPLE_FINISHER_FD:
                    return DestinationViewModel.DestinationValue.DestSimpleFinisherFD;
                // These two folder codes map to view-model names that differ from their own: code
                // 34 gives DestFoldingTrayEagle and code 69 gives DestFoldingTray.
                case DestinationValueId.DEST_BOOKLET_FOLDER:
                    return DestinationViewModel.DestinationValue.DestFoldingTrayEagle;
                case DestinationValueId.DEST_MULTI_TRAY1_FU:
                    return DestinationViewModel.DestinationValue.DestMultiTray1FU;
                case DestinationValueId.DEST_MULTI_TRAY2_FU:
                    return DestinationViewModel.DestinationValue.DestMultiTray2FU;
                case DestinationValueId.DEST_MULTI_TRAY3_FU:
                    return DestinationViewModel.DestinationValue.DestMultiTray3FU;
                case DestinationValueId.DEST_MULTI_TRAY4_FU:
                    return DestinationViewModel.DestinationValue.DestMultiTray4FU;
                case DestinationValueId.DEST_MULTI_TRAY5_FU:
                    return DestinationViewModel.DestinationValue.DestMultiTray5FU;
                case DestinationValueId.DEST_MULTI_TRAY1_FD:
                    return DestinationViewModel.DestinationValue.DestMultiTray1FD;
                case DestinationValueId.DEST_MULTI_TRAY2_FD:
                    return DestinationViewModel.DestinationValue.DestMultiTray2FD;
                case DestinationValueId.DEST_MULTI_TRAY3_FD:
                    return DestinationViewModel.DestinationValue.DestMultiTray3FD;
                case DestinationValueId.DEST_MULTI_TRAY4_FD:
                    return DestinationViewModel.DestinationValue.DestMultiTray4FD;
                case DestinationValueId.DEST_MULTI_TRAY5_FD:
                    return DestinationViewModel.DestinationValue.DestMultiTray5FD;
                case DestinationValueId.DEST_SIDE_TRAY2_FU:
                    return DestinationViewModel.DestinationValue.DestSideTray2FU;
                case DestinationValueId.DEST_SIDE_TRAY2_FD:
                    return DestinationViewModel.DestinationValue.DestSideTray2FD;
                case DestinationValueId.DEST_BULK_TRAY_SO60:
                    return DestinationViewModel.DestinationValue.DestBulkTraySO60;
                case DestinationValueId.DEST_SUB_MULTIFINISHER_FU2:
                    return DestinationViewModel.DestinationValue.DestSubMultiFInisherFU2;
                case DestinationValueId.DEST_MULTI_TRAY1_FU2:
                    return DestinationViewModel.DestinationValue.DestMultiTray1FU2;
                case DestinationValueId.DEST_MULTI_TRAY2_FU2:
                    return DestinationViewModel.DestinationValue.DestMultiTray2FU2;
                case DestinationValueId.DEST_MULTI_TRAY3_FU2:
                    return DestinationViewModel.DestinationValue.DestMultiTray3FU2;
                case DestinationValueId.DEST_MULTI_TRAY4_FU2:
                    return DestinationViewModel.DestinationValue.DestMultiTray4FU2;
                case DestinationValueId.DEST_MULTI_TRAY5_FU2:
                    return DestinationViewModel.DestinationValue.DestMultiTray5FU2;
                case DestinationValueId.DEST_MULTI_TRAY1_FD2:
                    return DestinationViewModel.DestinationValue.DestMultiTray1FD2;
                case DestinationValueId.DEST_MULTI_TRAY2_FD2:
                    return DestinationViewModel.DestinationValue.DestMultiTray2FD2;
                case DestinationValueId.DEST_MULTI_TRAY3_FD2:
                    return DestinationViewModel.DestinationValue.DestMultiTray3FD2;
                case DestinationValueId.DEST_MULTI_TRAY4_FD2:
                    return DestinationViewModel.DestinationValue.DestMultiTray4FD2;
                case DestinationValueId.DEST_MULTI_TRAY5_FD2:
                    return DestinationViewModel.DestinationValue.DestMultiTray5FD2;
                case DestinationValueId.DEST_MAIN_MULTIFINISHER_FD2:
                    return DestinationViewModel.DestinationValue.DestMainMultiFinisherFD2;
                case DestinationValueId.DEST_SIMPLE_FINISHER_FD2:
                    return DestinationViewModel.DestinationValue.DestSimpleFinisherFD2;
                case DestinationValueId.DEST_MAILBOX2_FU:
                    return DestinationViewModel.DestinationValue.DestMailbox2FU;
                case DestinationValueId.DEST_MAILBOX2_FD:
                    return DestinationViewModel.DestinationValue.DestMailbox2FD;
                case DestinationValueId.DEST_FINISHER_DF73_FD:
                    return DestinationViewModel.DestinationValue.DestFinisherDF73FD;
                case DestinationValueId.DEST_MULTI_TRAY1_FD3:
                    return DestinationViewModel.DestinationValue.DestMultiTray1FD3;
                case DestinationValueId.DEST_MULTI_TRAY2_FD3:
                    return DestinationViewModel.DestinationValue.DestMultiTray2FD3;
                case DestinationValueId.DEST_MULTI_TRAY3_FD3:
                    return DestinationViewModel.DestinationValue.DestMultiTray3FD3;
                case DestinationValueId.DEST_MULTI_TRAY4_FD3:
                    return DestinationViewModel.DestinationValue.DestMultiTray4FD3;
                case DestinationValueId.DEST_MULTI_TRAY5_FD3:
                    return DestinationViewModel.DestinationValue.DestMultiTray5FD3;
                case DestinationValueId.DEST_REVERSE_BOOKLET_FOLDER:
                    return DestinationViewModel.DestinationValue.DestFoldingTray;
                case DestinationValueId.DEST_SUB_TRAY2_FU:
                    return DestinationViewModel.DestinationValue.DestSubTray2FU;
                case DestinationValueId.DEST_SUB_TRAY2_FD:
                    return DestinationViewModel.DestinationValue.DestSubTray2FD;
                case DestinationValueId.DEST_SUB_TRAY_FD:
                    return DestinationViewModel.DestinationValue.DestSubTrayFD;
                case DestinationValueId.DEST_JOB_SEPARATOR_R:
                    return DestinationViewModel.DestinationValue.DestJobSeparator2FD;
                case DestinationValueId.DEST_FINISHER_TOP_FD:
                    return DestinationViewModel.DestinationValue.DestFinisherTopFD;
                case DestinationValueId.DEST_UPPER_LEFT_FD:
                    return DestinationViewModel.DestinationValue.DestUpperLeftFD;
                // Codes 5, 12, 13, 14 and 15 have no case above. They land here along with
                // unlisted numbers and are reported as DestPrinterDefault, the same as code 0.
                default:
                    return DestinationViewModel.DestinationValue.DestPrinterDefault;
            }
        }

        /// <summary>
        /// Raw direction codes used both by the Direction field of the output-bin record and by the
        /// Direction field of a finisher record.
        /// </summary>
        public enum DirectionEnum : int
        {
            Default = 0,
            FaceDown = 1,
            FaceUp = 2,
            Both = 3,
            ST20 = 4,
            HS8E = 5
        }

        /// <summary>
        /// Maps a raw direction code to the view model's DirectionValue. The codes 1 to 5 each have
        /// their own value.
        /// </summary>
        protected DestinationViewModel.DirectionValue MapDirectionToViewModelDirectionValue(ushort valueDirection)
        {
            switch ((DirectionEnum)valueDirection)
            {
                case DirectionEnum.FaceDown:
                    return DestinationViewModel.DirectionValue.FaceDownOnly;
                case DirectionEnum.FaceUp:
                    return DestinationViewModel.DirectionValue.FaceUpOnly;
                case DirectionEnum.Both:
                    return DestinationViewModel.DirectionValue.FaceDownAndFaceUp;
                case DirectionEnum.ST20:
                    return DestinationViewModel.DirectionValue.ST20BulkTray;
                case DirectionEnum.HS8E:
                    return DestinationViewModel.DirectionValue.HS8EBulkTray;
                // Code 0, and any code above 5, becomes DirectionValue.None, so an unknown
                // direction is reported as no direction rather than raising an error.
                case DirectionEnum.Default:
                default:
                    return DestinationViewModel.DirectionValue.None;
            }
        }

        /// <summary>
        /// Builds the bin from its record, its position in the bin list, the entry code's
        /// availability mask, the finisher table and the full media size list. The deviceOptions
        /// and mediaTypes parameters are not read here. The two other constructors chain to this
        /// one, so everything below runs first for every instance.
        /// </summary>
        public OutputBin(MD_OUTPUT_BIN outputBin, Int32 outputBinIndex, MD_ENTRY_CODE entryCode,
                            List<MD_FINISHER> finishers, IList<IDeviceOption> deviceOptions, IList<IMediaSize> mediaSizes, IList<IMediaType> mediaTypes)
        {
            // Value must be set before the mailbox constructor body runs, because that body
            // chooses its branch by reading it.
            Value = this.MapValueIdToViewModelValue(outputBin.ValueID);

            // Index 3, for example, gives the mask 0x8, so IsAvailable becomes true exactly when
            // bit 3 of entryCode.OutputBin is set.
            UInt32 flag = (UInt32)(1 << outputBinIndex);
            IsAvailable = (entryCode.OutputBin & flag) != 0x0;

            OutputBinDirection = MapDirectionToViewModelDirectionValue(outputBin.Direction);

            // The Finisher field is used as a plain list index here and on every finisher lookup
            // below. A value at or beyond the finisher list's count makes the List indexer throw
            // ArgumentOutOfRangeException.
            _FinisherIndex = (Int32)outputBin.Finisher;

            // This runs even for index 0, so the finisher table must contain an entry 0 for any
            // bin to be built.
            FinisherDirection = MapDirectionToViewModelDirectionValue(finishers[(Int32)outputBin.Finisher].Direction);

            // The support flags come only from the finisher entry. The bin record itself carries
            // no such flags here, so bins that share a finisher report the same support.
            IsSupportStaple = finishers[(Int32)outputBin.Finisher].bStaple;
            IsSupportCollate = finishers[(Int32)outputBin.Finisher].bCollate;
            IsSupportSort = finishers[(Int32)outputBin.Finisher].bSort;
            // Punch is numeric, so any non-zero value counts as punch support.
            IsSupportPunch = finishers[(Int32)outputBin.Finisher].Punch != 0;
            IsSupportOffset = finishers[(Int32)outputBin.Finisher].bOffset;
            IsSupportBookletStitch = finishers[(Int32)outputBin.Finisher].bBookletStitch;
            IsUseStapleCountMax = finishers[(Int32)outputBin.Finisher].bStapleCount;
            StapleCountMaxA = (Int32)finishers[(Int32)outputBin.Finisher].MAXStapleA;
            StapleCountMaxB = (Int32)finishers[(Int32)outputBin.Finisher].MAXStapleB;

            // Bit i of the face-down mask selects mediaSizes[i]. The resulting list keeps the
            // order of mediaSizes, not any order taken from the mask.
            List<IMediaSize> mediaSizeList = new List<IMediaSize>();
            UInt32 mediaSizeFlags = finishers[(Int32)outputBin.Finisher].MediaSize_FD;
            // The loop shifts the mask right each pass and stops as soon as no set bits remain. A
            // mask of 0 therefore yields an empty list without touching mediaSizes.
            for (Int32 i = 0; mediaSizeFlags > 0; mediaSizeFlags >>= 1, i++)
            {
                // Set bits beyond the end of the size list are skipped. Example: mask 0xB with
                // three sizes adds sizes 0 and 1, skips bit 2 because it is clear, and skips bit 3
                // because index 3 is not below Count 3.
                if (mediaSizes.Count() > i && (mediaSizeFlags & 0x1) == 0x1)
                {
                    mediaSizeList.Add(mediaSizes[i]);
                }
            }
            // ReadOnlyCollection wraps the list it is given rather than copying it.
            MediaSizesFaceDown = new ReadOnlyCollection<IMediaSize>(mediaSizeList);

            // A fresh list is needed for that reason. Clearing and refilling the old list would
            // also change the face-down collection built just above.
            mediaSizeList = new List<IMediaSize>();
            mediaSizeFlags = finishers[(Int32)outputBin.Finisher].MediaSize_FU;
            for (Int32 i = 0; mediaSizeFlags > 0; mediaSizeFlags >>= 1, i++)
            {
                if (mediaSizes.Count() > i && (mediaSizeFlags & 0x1) == 0x1)
                {
                    mediaSizeList.Add(mediaSizes[i]);
                }
            }
            MediaSizesFaceUp = new ReadOnlyCollection<IMediaSize>(mediaSizeList);
        }

        /// <summary>
        /// Used for bins whose Value is either Mailbox2 variant. It first runs the main constructor
        /// and then replaces Value with the variant for mailBoxNumber. Any other mapped destination
        /// throws NotImplementedException once the main constructor has already finished.
        /// </summary>
        public OutputBin(MD_OUTPUT_BIN outputBin, Int32 outputBinIndex, MD_ENTRY_CODE entryCode,
                    List<MD_FINISHER> finishers, IList<IDeviceOption> deviceOptions, IList<IMediaSize> mediaSizes, IList<IMediaType> mediaTypes, Int32 mailBoxNumber)
                        : this(outputBin, outputBinIndex, entryCode, finishers, deviceOptions, mediaSizes, mediaTypes)
        {
            //Mailbox2 FD/FUをMailBox番号に従ってオーバーライド.
            switch (this.Value)
            {
                case DestinationViewModel.DestinationValue.DestMailbox2FD:
                    // Numbers 2 to 7 pick DestMailbox2FD2 through DestMailbox2FD7. Any other
                    // number, such as 1, leaves Value as DestMailbox2FD.
                    switch (mailBoxNumber)
                    {
                        case 2:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FD2;
                            break;
                        case 3:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FD3;
                            break;
                        case 4:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FD4;
                            break;
                        case 5:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FD5;
                            break;
                        case 6:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FD6;
                            break;
                        case 7:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FD7;
                            break;
                    }
                    // Leaves the outer switch so that the default branch below never runs for a
                    // Mailbox2 bin.
                    break;
                case DestinationViewModel.DestinationValue.DestMailbox2FU:
                    // The face-up branch follows the same rule: 2 to 7 pick DestMailbox2FU2 to
                    // DestMailbox2FU7, and any other number keeps DestMailbox2FU.
                    switch (mailBoxNumber)
                    {
                        case 2:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FU2;
                            break;
                        case 3:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FU3;
                            break;
                        case 4:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FU4;
                            break;
                        case 5:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FU5;
                            break;
                        case 6:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FU6;
                            break;
                        case 7:
                            this.Value = DestinationViewModel.DestinationValue.DestMailbox2FU7;
                            break;
                    }
                    break;
                // Reached when the raw ID mapped to anything other than the two Mailbox2 values,
                // including the DestPrinterDefault fallback for unknown codes.
                default:
                    throw new NotImplementedException();  // Mailbox2 FD/FU以外のケースは想定しない.
            }
        }

        /// <summary>
        /// Same as the main constructor, but it also records a display name. It is the only path
        /// that sets DisplayName.
        /// </summary>
        public OutputBin(MD_OUTPUT_BIN outputBin, Int32 outputBinIndex, MD_ENTRY_CODE entryCode,
            List<MD_FINISHER> finishers, IList<IDeviceOption> deviceOptions, IList<IMediaSize> mediaSizes, IList<IMediaType> mediaTypes, String displayName)
            : this(outputBin, outputBinIndex, entryCode, finishers, deviceOptions, mediaSizes, mediaTypes)
        {
            // The name is stored exactly as given, without any check, so a null or empty name is
            // kept as it is.
            this.DisplayName = displayName;
        }
    }
}
