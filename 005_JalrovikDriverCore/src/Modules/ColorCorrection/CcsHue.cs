namespace Jalrovik.Driver.Core.Modules.ColorCorrection
{
    /// <summary>
    /// CcsHueBuffer : CCS 色相データフォーマット
    /// </summary>
    /// <remarks>INTRHUE 自動色相</remarks>
    /// <remarks>INTRHUER 赤</remarks>
    /// <remarks>INTRHUEY 黄</remarks>
    /// <remarks>INTRHUEG 緑</remarks>
    /// <remarks>INTRHUEC シアン</remarks>
    /// <remarks>INTRHUEB 青</remarks>
    /// <remarks>INTRHUEM マゼンダ</remarks>
    internal class CcsHue
    {
        /// <summary>新しいインスタンスを生成します</summary>
        public CcsHue()
        {
            this.id = 0;
            this.angle = 0.0F;
            // Seven slots, matching the seven items in the class remarks (automatic hue plus six
            // colors). All start at zero, so callers can index without allocating.
            this.Angles = new float[7];
        }

        /// <summary>色相id</summary>
        public int id { get; set; }
        /// <summary>色相調整角度</summary>
        public float angle { get; set; }

        /// <summary>成分ごとの調整</summary>
        public float[] Angles { get; set; }

    }

}
