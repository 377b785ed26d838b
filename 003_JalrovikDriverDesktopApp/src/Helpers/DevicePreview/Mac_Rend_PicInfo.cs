/*
 * Holds numeric constants for a device preview: vendor and feeder codes, and bit masks naming
 * drawable device parts. Masks from different device families reuse the same bits, so a bit's
 * meaning depends on which family of constants it is read against. Combined masks are built by
 * OR-ing single bits.
 */
namespace Jalrovik.Driver.DesktopApp.Helpers.DevicePreview
{
    public static class DeviceOptionsConstants
    {
        /// <summary>
        /// Vendor and feeder values are plain codes; the feeder values 0x104 and 0x106 are not
        /// single bits.
        /// </summary>
        public const uint KCMV3D_VENDER_JALROVIK = 0x00000001u;
        public const uint KCMV3D_VENDER_CYDALIO = 0x00000002u;

        public const uint UNIVERSAL_FEEDER = 0x00000104u;
        public const uint KM_BULK_FEEDER = 0x00000106u; 
    }

    public static class DrawingItems
    {
        public const uint DRAW_CASSETTE_1 = 0x00000001u;
        public const uint DRAW_CASSETTE_2 = 0x00000002u;
        public const uint DRAW_CASSETTE_3 = 0x00000004u;
        public const uint DRAW_CASSETTE_4 = 0x00000008u;
        public const uint DRAW_CASSETTE_5 = 0x00000010u;
        /// <summary>
        /// Written in decimal but equals 0x20, the next bit after cassette 5.
        /// </summary>
        public const uint DRAW_CASSETTE_6 = 32u;
        public const uint DRAW_MULTYPURPOSE_TRAY = 0x00000800u;
        public const uint DRAW_ENVELOP_FEEDER = 0x00001000u;
        public const uint DRAW_LARGECAPACITY = 0x00000100u;

        public const uint DRAW_SIDEDECK = 0x00000200u;
        public const uint DRAW_INSERTER = 0x00000040u;
        /// <summary>
        /// Cassettes 4 to 6 together: 0x08 | 0x10 | 0x20 = 0x38.
        /// </summary>
        public const uint DRAW_PF645 = DRAW_CASSETTE_4 | DRAW_CASSETTE_5 | DRAW_CASSETTE_6;
        /// <summary>
        /// 0x100 | 0x200 | 0x40 = 0x340, the same bits as DRAW_LARGECAPACITY, DRAW_SIDEDECK and
        /// DRAW_INSERTER combined.
        /// </summary>
        public const uint DRAW_PF647 = 0x00000100u | 0x00000200u | 0x00000040u;
        public const uint DRAW_FIRSTTRAY_PF647 = 0x00000040u;

        /// <summary>
        /// Shares bit 0x800 with DRAW_MULTYPURPOSE_TRAY.
        /// </summary>
        public const uint DRAW_SCANNER = 0x00000800u;

        public const uint DRAW_STACKER = 0x00100000u;
        public const uint DRAW_DOC_FINISHER = 0x00200000u;
        public const uint DRAW_SORTER_30 = 0x00400000u;

        /// <summary>
        /// The KM group reuses bits from the group above: finisher, booklet stitcher and job
        /// separator equal stacker, document finisher and sorter.
        /// </summary>
        public const uint DRAW_KM_FINISHER = 0x00100000u;
        public const uint DRAW_KM_JOB_SEPARATOR = 0x00400000u;
        public const uint DRAW_KM_BOOKLETSTITCHER = 0x00200000u;
        public const uint DRAW_KM_FINISHER_MULTI = 0x00100000u;
        public const uint DRAW_KM_FINISHER_SUBTRAY = 0x00200000u;
        public const uint DRAW_KM_BOOKLETFOLDER = 0x00400000u;
        public const uint DRAW_KM_MULTITRAY = 0x00800000u;
        public const uint DRAW_KM_MAILBOX = 0x00800000u;
        public const uint DRAW_KM_INNER_FINISHER = 0x01000000u;
        public const uint DRAW_KM_SIDEDECK = 0x00000200u;
        public const uint DRAW_KM_LARGE_SIDE_DECK = 0x00000400u;
        public const uint DRAW_KM_BYPASSTRAY = 0x00001000u;

        public const uint DRAW_DUPLEXER = 0x00010000u;
        public const uint DRAW_DUPLEXER2 = 0x00020000u;
        public const uint DRAW_FACEDOWNTRAY = 0x00040000u;
        public const uint DRAW_FACEUPTRAY = 0x00080000u;

        /// <summary>
        /// 0x10000001 combines a high bit with 0x1, the same bit as DRAW_CASSETTE_1; mailbox and
        /// bulk tray share this value.
        /// </summary>
        public const uint DRAW_MAILBOX_0 = 0x10000001u;
        public const uint DRAW_BULK_TRAY_0 = 0x10000001u;
        public const uint DRAW_SPACER = 0x01000000u;

        public const uint DRAW_KM_FINISHER_DF73 = 0x08000000u;
        public const uint DRAW_KM_DOCUMENT_FEEDER = 0x04000000u;

        public const uint DRAW_002 = 0x00200000u;
        public const uint DRAW_ATLANTIS_COVER = 0x02000000u;
        public const uint DRAW_PF470 = 0x00000100u;
        /// <summary>
        /// 0x01020000 is DRAW_SPACER | DRAW_DUPLEXER2.
        /// </summary>
        public const uint DRAW_500sheet_FINISHER = 0x01020000u;
        public const uint DRAW_AK730 = 0x00020000u;

        public const uint DRAW_MAILBOX_TOP = 0x00008000u;

        /// <summary>
        /// Decimal 128 is bit 0x80.
        /// </summary>
        public const uint DRAW_KM_BOOKLET_FOLDER_Z = 128;
    }
}
