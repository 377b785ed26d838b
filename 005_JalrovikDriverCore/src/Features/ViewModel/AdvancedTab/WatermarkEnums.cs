namespace Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab
{
    /// <summary>
    /// A watermark being made (New) or a made one (Custom)
    /// </summary>
    public enum WatermarkItemType
    {
        New,
        Custom
    }

    /// <summary>
    /// What the watermark prints: a text or an image
    /// </summary>
    public enum WatermarkType
    {
        Text,
        Image
    }

    /// <summary>
    /// The input the watermark window moves the focus to
    /// </summary>
    public enum WatermarkViewFocus
    {
        None,
        Text,
        Image,
        Name
    }

    public enum FontStyle
    {
        Regular,
        Bold,
        Italic,
        BoldItalic
    }

    public enum ImageColorValue
    {
        Black,
        Color
    }

    public enum ImageScaleOptionValue
    {
        AutoFit,
        Manual
    }

    /// <summary>
    /// Pages the watermark prints on; PageList: the pages of the page range
    /// </summary>
    public enum PageSelectionValue
    {
        AllPages,
        FirstPageOnly,
        ExceptFirstPage,
        PageList
    }

    public enum PrintOnCoverValue
    {
        Off,
        On
    }

    /// <summary>
    /// Text colours of a colour printer (value: ARGB)
    /// </summary>
    public enum TextColorValue : uint
    {
        Black = 0xFF000000,
        Gray = 0xFF808080,
        Red = 0xFFFF0000,
        Green = 0xFF008000,
        Blue = 0xFF0000FF
    }

    /// <summary>
    /// Text colours of a monochrome printer (value: ARGB)
    /// </summary>
    public enum TextBWValue : uint
    {
        Black = 0xFF000000,
        Gray = 0xFF808080,
        LightGray = 0xFFC0C0C0
    }
}
