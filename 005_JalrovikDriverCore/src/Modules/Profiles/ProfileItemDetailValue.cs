/*
 * Lists the detail values a profile item can name, from yes/no answers and copy settings through
 * finishing, color, image and cover or insert options. No member has an explicit number, so each
 * takes its position counted from zero.
 */
namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// This class contains enumerations of profile item detail values.
    /// </summary>
    public enum ProfileItemDetailValue
    {
        /// <summary>
        /// Yes is 0 and No is 1; a member added anywhere but the end renumbers every member after
        /// it.
        /// </summary>
        Yes,

        No,

        Copies,

        Collate,

        Reverse,

        Description,

        BasicSettings,

        CustomSettings,

        NoneString,

        Orientation,

        Black,

        Color,

        ColorString,

        ColorLabel,

        Destination,

        Duplex,

        CarbonCopy,

        BatchCopy,

        EcoPrint,

        MediaType,

        PagesPerSheet,

        BookletMode,

        FinishingEdge,

        GutterX,

        GutterY,

        GutterFitToScale,

        ColorAdjustmentForProfile,

        GrayscaleAdjustmentForProfile,

        BrightnessForProfile,

        ContrastForProfile,

        Poster,

        BookletLeftBinding,

        BookletRightBinding,

        PageSize,

        PrintSize,

        WatermarkTitle,

        Source,

        Punch,

        Separation,

        Rotate,

        Offset,

        Staple,

        FoldLabel,

        BiFold,

        TriFold,

        ZFold,

        HalfZFold,

        ColorReproduction,

        ColorCorrection,

        /// <summary>
        /// ICM_None is 49 and ICM_ICM is 50, counted by position like the rest.
        /// </summary>
        ICM_None,

        ICM_ICM,

        ICCProfile,

        GlossMode,

        Trapping,

        GraphicsPatternScalingSetting,

        GraphicsHalftoneScreenSetting,

        NegativeImage,

        MirrorImage,

        GraphicsOptimizationSetting,

        KIR,

        PrintGraphicsAsBlack,

        PrintGraysWithBlackToner,

        PrintTextAsBlack,

        JobAccounting,

        ResolutionLabel,

        Rotated,

        UserLogin,

        Monochrome,

        CoverMode,

        PageInsert,

        TransparencyInterleaving,

        AutoColor,

        TwoColor,

        TwoColorMode,

        /// <summary>
        /// ChapterPageInsert is the last member, at 74, so the values run from 0 to 74.
        /// </summary>
        ChapterPageInsert,
    }
}
