namespace Jalrovik.Driver.Core.Modules.ColorCorrection
{
    /// <summary>
    /// CcsLightnessBuffer : CCS 明度データフォーマット
    /// </summary>
    /// <remarks>INTLEVEL 明度</remarks>
    /// <remarks>INTLCONTRAST コントラスト</remarks>
    internal class CcsLightness
    {
        /// <summary>新しいインスタンスを生成します</summary>
        public CcsLightness()
        {
            // Both start at zero. The setters accept any int, so range limits are left to the
            // caller.
            this.lightness = 0;
            this.contrast = 0;
        }
        /// <summary>明度</summary>
        public int lightness { get; set; }

        /// <summary>コントラスト</summary>
        public int contrast { get; set; }

    }
}
