namespace Jalrovik.Driver.Core.Modules.ColorCorrection
{
    /// <summary>
    /// Hue colour id; the value is the index of the colour in CcsHue.Angles.
    /// </summary>
    public enum CCS_HUE_COLOR_ID
    {
        CCS_HUE_COLOR_ALL = 0,
        CCS_HUE_COLOR_RED = 1,
        CCS_HUE_COLOR_GREEN = 2,
        CCS_HUE_COLOR_BLUE = 3,
        CCS_HUE_COLOR_CYAN = 4,
        CCS_HUE_COLOR_MAGENTA = 5,
        CCS_HUE_COLOR_YELLOW = 6
    }
}
