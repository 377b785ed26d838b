namespace Jalrovik.Driver.Core.Modules.ColorCorrection
{
    /// <summary>
    /// CCS RGBガンマ データフォーマット
    /// </summary>
    /// <remarks>INTRGBGAMMA ガンマ</remarks>
    internal class CcsRgbgamma
    {
        /// <summary>新しいインスタンスを生成します</summary>
        public CcsRgbgamma()
        {
            // All three channels start at zero. The setters accept any int, so range limits are
            // left to the caller.
            this.rgamma = 0;
            this.ggamma = 0;
            this.bgamma = 0;
        }

        /// <summary>RGB 赤</summary>
        public int rgamma { get; set; }
        /// <summary>RGB 緑</summary>
        public int ggamma { get; set; }
        /// <summary>RGB 青</summary>
        public int bgamma { get; set; }

    }
}
