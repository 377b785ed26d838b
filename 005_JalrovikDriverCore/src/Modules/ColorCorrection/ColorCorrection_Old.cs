/*
 * Applies hue, lightness, contrast, saturation or per-channel RGB gain adjustments in place to a
 * buffer of 3-byte pixels. AdjustHSL and AdjustRGBL each unpack the bytes into 0..1 floats. They
 * then call ColorCorrectionStart to reset every level, table, gain and flag and to copy the data
 * into c_image, converting it to HLS on the HSL path. Next they set the chosen parameters and
 * their function flags, run ColorCorrection, clear the flags and write rounded bytes back. The
 * Set*Parameter methods check a level and rebuild the matching gain or lookup table, which the
 * per-pixel Adjust* methods then read. All of this state belongs to the instance and is shared by
 * every call on it.
 */
namespace Jalrovik.Driver.Core.Modules.ColorCorrection
{
    /// <summary>
    /// 色補正クラス
    /// </summary>
    internal class ColorCorrection_Old
    {
        // 変換テーブル
        static double[] lDefConvertTable =
        {
             0.0,
			 0.25,
			 0.5,
			 0.75,
			 1.0
        };
        /// <summary>
        /// Default hue curve: entry i holds -1 + 0.2 * i, so index (h + 1) * 5 maps a hue h in
        /// sextant units (0 red, 1 yellow, 2 green, 3 cyan, 4 blue, 5 magenta, 6 red again) back to
        /// h itself. The entries below index 5 and above 35 extend the curve past the 0/6 wrap, so
        /// colors next to red have neighbours on both sides.
        /// </summary>
        static double[] hDefConvertTable =
        {
            -1.0, -0.8, -0.6, -0.4, -0.2,
             0.0, +0.2, +0.4, +0.6, +0.8,
            +1.0, +1.2, +1.4, +1.6, +1.8,
            +2.0, +2.2, +2.4, +2.6, +2.8,
            +3.0, +3.2, +3.4, +3.6, +3.8,
            +4.0, +4.2, +4.4, +4.6, +4.8,
            +5.0, +5.2, +5.4, +5.6, +5.8,
            +6.0, +6.2, +6.4, +6.6, +6.8
        };

        // ゲインテーブル
        static double[] lDefGainTable =
        {
			0.25, 0.30, 0.35, 0.40, 0.45,
			0.50, 0.55, 0.60, 0.65, 0.70, 0.75
        };
        /// <summary>
        /// Contrast gains for levels -10..10 in steps of 2, at index 5 + level / 2. The middle
        /// value 0.25 equals lDefConvertTable[1]. Higher levels give smaller values, which
        /// SetLightnessConvertTable turns into a steeper lightness curve.
        /// </summary>
        static double[] cDefGainTable =
        {
			0.40, 0.37, 0.34, 0.31, 0.28,
			0.25, 0.22, 0.19, 0.16, 0.13, 0.10
        };
        /// <summary>
        /// Saturation gains, indexed like the contrast table. The middle entry 0.5 makes
        /// AdjustSaturation the identity, and each step of 2 in level moves the gain by 0.05.
        /// </summary>
        static double[] sDefGainTable =
        {
			0.25, 0.30, 0.35, 0.40, 0.45,
			0.50, 0.55, 0.60, 0.65, 0.70, 0.75
        };
        /// <summary>
        /// Red channel gains for AdjustRGB, with the same layout as the saturation table and the
        /// same 0.5 identity point.
        /// </summary>
        static double[] rDefGainTable =
        {
			0.25, 0.30, 0.35, 0.40, 0.45,
			0.50, 0.55, 0.60, 0.65, 0.70, 0.75
        };
        /// <summary>
        /// Green channel gains, laid out like the red table.
        /// </summary>
        static double[] gDefGainTable =
        {
			0.25, 0.30, 0.35, 0.40, 0.45,
			0.50, 0.55, 0.60, 0.65, 0.70, 0.75
        };
        /// <summary>
        /// Blue channel gains, laid out like the red table.
        /// </summary>
        static double[] bDefGainTable =
        {
			0.25, 0.30, 0.35, 0.40, 0.45,
			0.50, 0.55, 0.60, 0.65, 0.70, 0.75
        };

        /// <summary>
        /// Hue rotation in sextant units (degrees / 60), added to each hue by AdjustHueAngle. Only
        /// SetAngleParameter assigns it.
        /// </summary>
        private float hCurAngle;
        /// <summary>
        /// Current lightness gain. The value 0.5 leaves the lightness curve unchanged.
        /// </summary>
        private float lCurGain;
        /// <summary>
        /// Current contrast gain. The value 0.25 leaves entries 1 and 3 of the lightness curve at
        /// their defaults.
        /// </summary>
        private float cCurGain;
        /// <summary>
        /// Current saturation gain, read directly by AdjustSaturation.
        /// </summary>
        private float sCurGain;
        /// <summary>
        /// Per-channel gains set by SetRGBGain and read by AdjustRGB for channels 0, 1 and 2
        /// (colorIDs 0, 2 and 4).
        /// </summary>
        private float rCurGain;
        private float gCurGain;
        private float bCurGain;

        /// <summary>
        /// Raw levels and angle as last accepted by the Set*Parameter methods. ClearParameter
        /// zeroes them at the start of each adjustment.
        /// </summary>
        private Adjust_Parameter curParameter = new Adjust_Parameter();
        /// <summary>
        /// Flags that choose which adjustments ColorCorrectionHLS and ColorCorrectionRGB apply. The
        /// public methods set them before ColorCorrection and clear them afterwards.
        /// </summary>
        private Function_State curFState = new Function_State();


        /// <summary>
        /// Working buffers of size * 3 values each. original holds the unpacked values, converted
        /// to HLS on the HSL path. corrected holds the per-channel results.
        /// </summary>
        private Color_Image c_image = new Color_Image();

        /// <summary>
        /// Lightness curve with five control points at l = 0, 0.25, 0.5, 0.75 and 1, interpolated
        /// by AdjustLightness.
        /// </summary>
        private float[] lCurConvertTable = new float[5];
        /// <summary>
        /// Hue curve read by AdjustHueLevel. ResetConvertParameter rebuilds it from
        /// hDefConvertTable, and SetHueConvertTable reshapes it.
        /// </summary>
        private float[] hCurConvertTable = new float[40];

        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public ColorCorrection_Old()
        {
            // The buffers stay null until ColorCorrectionStart allocates them. The size of 256 is
            // replaced by pixelCount at the start of each public adjustment.
            c_image.corrected = null;
            c_image.original = null;
            c_image.size = 256;
        }

        /// <summary>
        /// 色補正メイン関数
        /// </summary>
        /// <param name="pixels"></param>
        /// <param name="pixelCount"></param>
        /// <param name="pixelSize"></param>
        /// <param name="master"></param>
        /// <param name="red"></param>
        /// <param name="green"></param>
        /// <param name="blue"></param>
        /// <param name="cyan"></param>
        /// <param name="magenta"></param>
        /// <param name="yellow"></param>
        /// <param name="lightness"></param>
        /// <param name="contrast"></param>
        /// <param name="saturation"></param>
        /// <param name="hueId"></param>
        public void AdjustHSL(byte[] pixels, int pixelCount, int pixelSize,
                   float master, float red, float green, float blue,
                   float cyan, float magenta, float yellow, float lightness, float contrast, float saturation,
                   int hueId)
        {
            // 色補正前の色データ
            float[] src = new float[pixelCount * 3];

            // 色補正後の色データ
            float[] dst = new float[pixelCount * 3];

            int count = pixelCount;
            byte[] pixelDatas = pixels;

            // SetOriginalImage and SetCorrectedImage size their buffers from c_image.size, so it
            // must be set before ColorCorrectionStart runs.
            this.c_image.size = pixelCount;

            // 色補正前データ
            for (int ii = 0, xx = 0; ii < count; ii++)
            {
                // Each pixel is three bytes, read last to first. Byte 2 becomes channel 0, which
                // ConvertRGB2HLS treats as red, and byte 0 becomes channel 2, blue. Dividing by
                // 255 scales the values to 0..1. dst receives the same values, but ColorCorrection
                // overwrites every element of it.
                dst[xx] = src[xx] = ((float)(pixelDatas[ii * 3 + 2])) / 0xFF;
                xx++;

                dst[xx] = src[xx] = ((float)(pixelDatas[ii * 3 + 1])) / 0xFF;
                xx++;
                dst[xx] = src[xx] = ((float)(pixelDatas[ii * 3])) / 0xFF;
                xx++;
            }

            // 色補正前の色データ
            this.ColorCorrectionStart(src, count, 1, c_image);

            // HUE
            switch (hueId)
            {
                // Only one hue mode runs per call. hueId lists the colors as R, G, B, C, M, Y,
                // while SetHueParameter uses the hue-circle order R=0, Y=1, G=2, C=3, B=4, M=5,
                // hence the remapped colorIDs below. An id outside 0..6 makes no hue change.
                case 0:
                    // master is truncated toward zero to whole degrees before SetAngleParameter
                    // checks its range.
                    curFState.hrot = true;

                    // 自動色相
                    this.SetAngleParameter((int)master);
                    break;
                // A hue level reshapes only the part of hCurConvertTable around the chosen color;
                // the rest keeps the default restored by ColorCorrectionStart.
                case 1:
                    curFState.hlevel_r = true;

                    // 赤
                    this.SetHueParameter(red, (int)0);
                    break;
                case 2:
                    curFState.hlevel_g = true;

                    // 緑
                    this.SetHueParameter(green, (int)2);
                    break;
                case 3:
                    curFState.hlevel_b = true;

                    // 青
                    this.SetHueParameter(blue, (int)4);
                    break;
                case 4:
                    curFState.hlevel_c = true;

                    // シアン
                    this.SetHueParameter(cyan, (int)3);
                    break;
                case 5:
                    curFState.hlevel_m = true;

                    // マゼンダ
                    this.SetHueParameter(magenta, (int)5);
                    break;
                case 6:
                    curFState.hlevel_y = true;

                    // 黄
                    this.SetHueParameter(yellow, 1);
                    break;
            }

            // Lightness, contrast and saturation are set on every call; level 0 gives the middle
            // gains and an identity curve. Both lightness and contrast rebuild lCurConvertTable
            // from the current pair of gains, so after the contrast call the table reflects both.
            // A refused out-of-range level is not examined here, so the cleared default of 0 stays
            // in effect.
            curFState.llevel = true;
            this.SetLightnessParameter(lightness);

            curFState.lcontrast = true;
            this.SetContrastParameter(contrast);

            curFState.slevel = true;
            this.SetSaturationParameter(saturation);

            // Type 1 is the HLS path: each pixel of the converted copy is adjusted, then converted
            // back to RGB into dst.
            this.ColorCorrection(dst, count, 1, c_image);

            // Clears exactly the hue flag set above, so every function flag is off again after the
            // call.
            switch (hueId)
            {
                case 0:
                    curFState.hrot = false;
                break;
                case 1:
                    curFState.hlevel_r = false;
                break;
                case 2:
                    curFState.hlevel_g = false;
                break;
                case 3:
                    curFState.hlevel_b = false;
                break;
                case 4:
                    curFState.hlevel_c = false;
                break;
                case 5:
                    curFState.hlevel_m = false;
                break;
                case 6:
                    curFState.hlevel_y = false;
                break;
            }

            curFState.llevel = false;
            curFState.lcontrast = false;
            curFState.slevel = false;

            for (int ii = 0, xx = 0; ii < count; ii++)
            {
                // Adding 0.5 before the byte cast rounds to nearest; for example 128/255 * 255 +
                // 0.5 = 128.5 becomes 128. The channels go back in the same reversed byte order
                // used when reading.
                pixelDatas[ii * 3 + 2] = ((byte)((dst[xx++]) * 255.0F + 0.5F));
                pixelDatas[ii * 3 + 1] = ((byte)((dst[xx++]) * 255.0F + 0.5F));
                pixelDatas[ii * 3 + 0] = ((byte)((dst[xx++]) * 255.0F + 0.5F));
            }
        }

        /// <summary>
        /// 色補正メイン関数
        /// </summary>
        /// <param name="pixels"></param>
        /// <param name="pixelCount"></param>
        /// <param name="pixelSize"></param>
        /// <param name="red"></param>
        /// <param name="green"></param>
        /// <param name="blue"></param>
        public void AdjustRGBL(byte[] pixels, int pixelCount, int pixelSize,
                   float red, float green, float blue)
        {
            // 色補正前の色データ
            float[] src = new float[pixelCount * 3];

            // 色補正後の色データ
            float[] dst = new float[pixelCount * 3];

            int count = pixelCount;
            byte[] pixelDatas = pixels;

            this.c_image.size = pixelCount;

            // 色補正前データ
            for (int ii = 0, xx = 0; ii < count; ii++)
            {
                // Same unpacking as AdjustHSL: byte 2 goes to channel 0 (red) and byte 0 to
                // channel 2 (blue).
                dst[xx] = src[xx] = ((float)(pixelDatas[ii * 3 + 2])) / 0xFF;
                xx++;
                dst[xx] = src[xx] = ((float)(pixelDatas[ii * 3 + 1])) / 0xFF;
                xx++;
                dst[xx] = src[xx] = ((float)(pixelDatas[ii * 3])) / 0xFF;
                xx++;
            }

            // Type 2 skips the HLS conversion, so original and corrected stay in RGB.
            this.ColorCorrectionStart(src, count, 2, c_image);

            //RGB
            //赤
            curFState.rlevel = true;
            // All three channels are set on every call. colorIDs 0, 2 and 4 select the red, green
            // and blue tables, and level 0 gives gain 0.5, the identity.
            this.SetRGBParameter(red, 0);

            //緑
            curFState.glevel = true;
            this.SetRGBParameter(green, 2);

            //青
            curFState.blevel = true;
            this.SetRGBParameter(blue, 4);

            // 色補正
            this.ColorCorrection(dst, count, 2, c_image);

            // Turns the channel flags off again so the next call starts with nothing active.
            curFState.rlevel = false;
            curFState.glevel = false;
            curFState.blevel = false;

            // 色補正後のデータ
            for (int ii = 0, xx = 0; ii < count; ii++)
            {
                // Rounds and writes back in the reversed byte order used for reading, as in
                // AdjustHSL.
                pixelDatas[ii * 3 + 2] = ((byte)((dst[xx++]) * 255.0F + 0.5F));
                pixelDatas[ii * 3 + 1] = ((byte)((dst[xx++]) * 255.0F + 0.5F));
                pixelDatas[ii * 3 + 0] = ((byte)((dst[xx++]) * 255.0F + 0.5F));
            }

        }

        /// <summary>
        /// SetAngleParameter
        /// </summary>
        /// <param name="angle"></param>
        /// <returns> 0 Success -1 Failure</returns>
        private int SetAngleParameter(int angle)
        {
            // Accepts -180..180 inclusive. On rejection neither the stored angle nor hCurAngle
            // changes.
            if (angle > 180 || -180 > angle) return (-1);

            curParameter.hue.angle = angle;

            // Converts degrees to sextant units, so 90 becomes 1.5 and -180 becomes -3.
            // AdjustHueAngle adds this value to each hue and wraps the result into 0..6.
            this.hCurAngle = curParameter.hue.angle * (1.0F / 60.0F);

            return (0);
        }
        /// <summary>
        /// SetHueParameter
        /// </summary>
        /// <param name="level"></param>
        /// <param name="colorID"></param>
        /// <returns> 0 Success -1 Failure</returns>
        private int SetHueParameter(float level, int colorID)
        {
            // colorID follows the hue circle (0 R, 1 Y, 2 G, 3 C, 4 B, 5 M). Each level must lie
            // in -10..10, and ±10 moves that color's point on the hue curve by a whole sextant.
            switch (colorID)
            {
                case 0:
                    if (level > 10 || -10 > level) return (-1);

                    curParameter.hue.levelR = level;
                    break;
                case 1:
                    if (level > 10 || -10 > level) return (-1);

                    curParameter.hue.levelY = level;
                    break;
                case 2:
                    if (level > 10 || -10 > level) return (-1);

                    curParameter.hue.levelG = level;
                    break;
                case 3:
                    if (level > 10 || -10 > level) return (-1);

                    curParameter.hue.levelC = level;
                    break;
                case 4:
                    if (level > 10 || -10 > level) return (-1);

                    curParameter.hue.levelB = level;
                    break;
                case 5:
                    if (level > 10 || -10 > level) return (-1);

                    curParameter.hue.levelM = level;
                    break;
            }

            // 変換テーブル修正
            this.SetHueConvertTable(colorID);

            return (0);
        }

        /// <summary>
        /// SetLightnessParameter
        /// </summary>
        /// <param name="level"></param>
        /// <returns> 0 Success -1 Failure</returns>
        private int SetLightnessParameter(float level)
        {
            // Range -10..10. SetLightnessGain turns the level into lCurGain and rebuilds the
            // lightness curve.
            if (level > 10 || -10 > level) return (-1);

            curParameter.lightness.level = level;
            this.SetLightnessGain();

            return (0);
        }

        /// <summary>
        /// SetContrastParameter
        /// </summary>
        /// <param name="level"></param>
        /// <returns> 0 Success -1 Failure</returns>
        private int SetContrastParameter(float level)
        {
            // Range -10..10. SetContrastGain turns the level into cCurGain and rebuilds the same
            // lightness curve.
            if (level > 10 || -10 > level) return (-1);

            curParameter.lightness.contrast = level;
            this.SetContrastGain();

            return (0);
        }

        /// <summary>
        /// SetSaturationParameter
        /// </summary>
        /// <param name="level"></param>
        /// <returns> 0 Success -1 Failure</returns>
        private int SetSaturationParameter(float level)
        {
            // Range -10..10. Only sCurGain is computed; AdjustSaturation applies it directly
            // without a table.
            if (level > 10 || -10 > level) return (-1);

            curParameter.saturation.level = level;
            this.SetSaturationGain();

            return (0);
        }

        /// <summary>
        /// SetRGBParameter
        /// </summary>
        /// <param name="level"></param>
        /// <param name="colorID"></param>
        /// <returns> 0 Success -1 Failure</returns>
        private int SetRGBParameter(float level, int colorID)
        {
            // Only ids 0, 2 and 4 store a level. SetRGBGain then reads the stored level for that
            // id.
            switch (colorID)
            {
                case 0:
                    if (level > 10 || -10 > level) return (-1);

                    curParameter.rgb.levelR = level;
                    break;
                case 2:
                    if (level > 10 || -10 > level) return (-1);

                    curParameter.rgb.levelG = level;
                    break;
                case 4:
                    if (level > 10 || -10 > level) return (-1);

                    curParameter.rgb.levelB = level;
                    break;
            }

            this.SetRGBGain(colorID);

            return (0);
        }

        /// <summary>
        /// 色補正デフォルト値初期化
        /// </summary>
        private void ClearParameter()
        {
            // Zeroes every level, then resets the hue and lightness curves and all six gains to
            // their defaults. hCurAngle is assigned only in SetAngleParameter.
            curParameter.hue.angle = 0;
            curParameter.hue.levelR = 0.0F;
            curParameter.hue.levelY = 0.0F;
            curParameter.hue.levelG = 0.0F;
            curParameter.hue.levelC = 0.0F;
            curParameter.hue.levelB = 0.0F;
            curParameter.hue.levelM = 0.0F;
            curParameter.lightness.level = 0.0F;
            curParameter.lightness.contrast = 0.0F;
            curParameter.saturation.level = 0.0F;
            curParameter.rgb.levelR = 0.0F;
            curParameter.rgb.levelG = 0.0F;
            curParameter.rgb.levelB = 0.0F;
            this.ResetConvertParameter();
        }

        private void DeactivateAll()
        {
            this.curFState.Deactivate();
        }

        /// <summary>
        /// 色相テーブルへ色補正値をセット
        /// </summary>
        /// <param name="colorID"></param>
        private void SetHueConvertTable(int colorID)
        {
            int ii;
            // ss, se and sg are fractional indices into hDefConvertTable for the previous, current
            // and next color on the hue circle, computed as (level / 10 + position + 1) * 5 for
            // positions c-1, c and c+1. For example, red (c = 0) at level 10 gives se = 10, so
            // table[5] becomes hDefConvertTable[10] = 1.0 and pure red maps to the hue of yellow.
            float ss = 0.0F, se = 0.0F, sg = 0.0F;
            switch (colorID)
            {
                case 0:
                    ss = ((float)curParameter.hue.levelM / 10.0F + colorID) * 5.0F;
                    se = ((float)curParameter.hue.levelR / 10.0F + colorID + 1) * 5.0F;
                    sg = ((float)curParameter.hue.levelY / 10.0F + colorID + 2) * 5.0F;
                    break;
                case 1:
                    ss = ((float)curParameter.hue.levelR / 10.0F + colorID) * 5.0F;
                    se = ((float)curParameter.hue.levelY / 10.0F + colorID + 1) * 5.0F;
                    sg = ((float)curParameter.hue.levelG / 10.0F + colorID + 2) * 5.0F;
                    break;
                case 2:
                    ss = ((float)curParameter.hue.levelY / 10.0F + colorID) * 5.0F;
                    se = ((float)curParameter.hue.levelG / 10.0F + colorID + 1) * 5.0F;
                    sg = ((float)curParameter.hue.levelC / 10.0F + colorID + 2) * 5.0F;
                    break;
                case 3:
                    ss = ((float)curParameter.hue.levelG / 10.0F + colorID) * 5.0F;
                    se = ((float)curParameter.hue.levelC / 10.0F + colorID + 1) * 5.0F;
                    sg = ((float)curParameter.hue.levelB / 10.0F + colorID + 2) * 5.0F;
                    break;
                case 4:
                    ss = ((float)curParameter.hue.levelC / 10.0F + colorID) * 5.0F;
                    se = ((float)curParameter.hue.levelB / 10.0F + colorID + 1) * 5.0F;
                    sg = ((float)curParameter.hue.levelM / 10.0F + colorID + 2) * 5.0F;
                    break;
                case 5:
                    ss = ((float)curParameter.hue.levelB / 10.0F + colorID) * 5.0F;
                    se = ((float)curParameter.hue.levelM / 10.0F + colorID + 1) * 5.0F;
                    sg = ((float)curParameter.hue.levelR / 10.0F + colorID + 2) * 5.0F;
                    break;
            }

            float ww, xx;
            // base0 is the unshifted index of this color: 5 for red, 30 for magenta. The code
            // below fills entries base0-4 to base0+4.
            int base0 = (colorID + 1) * 5;
            // Interpolates the default curve at se. The cast truncates toward zero, so fi is the
            // neighbour away from zero. For se = 7.5: ri = 7, fi = 8, and 0.5 * 0.6 + 0.5 * 0.4 =
            // 0.5.
            int ri = (int)se;
            int fi;
            if (ri < 0) fi = ri - 1; else fi = ri + 1;
            xx = se - ri;
            this.hCurConvertTable[base0] = ((float)(xx * hDefConvertTable[fi] + (1.0F - xx) * hDefConvertTable[ri]));
            for (ii = 1; ii < 5; ii++)
            {
                // Left half: ww moves linearly from se toward ss in fifths, so the four entries
                // below base0 stretch or squeeze the segment between the two colors. With all
                // levels 0, ww = se - ii and the entries stay equal to the default.
                xx = ii / 5.0F;
                ww = se - (se - ss) * (xx);
                ri = (int)ww;
                if (ri < 0) fi = ri - 1; else fi = ri + 1;
                xx = ww - ri;
                // At index 0 or below there is no lower default data. The lookup therefore moves
                // 30 entries (six sextants) up and subtracts 6 to express the same hue below zero.
                if (ri > 0)
                {
                    this.hCurConvertTable[base0 - ii] = ((float)(xx * hDefConvertTable[fi] + (1.0F - xx) * hDefConvertTable[ri]));
                }
                else
                {
                    ri += 30;
                    fi += 30;
                    this.hCurConvertTable[base0 - ii] = ((float)(xx * hDefConvertTable[fi] + (1.0F - xx) * hDefConvertTable[ri] - 6.0F));
                }

                // Right half: ww moves from se toward sg in fifths, filling base0+1 to base0+4.
                xx = (ii / 5.0F);
                ww = se + (sg - se) * xx;
                ri = (int)ww;
                if (ri < 0) fi = ri - 1; else fi = ri + 1;
                xx = ww - ri;
                // With ri of 39 or more, fi would fall past the 40-entry table, so the lookup
                // moves 30 entries down and adds 6.
                if (ri < 39)
                {
                    this.hCurConvertTable[base0 + ii] = ((float)(xx * hDefConvertTable[fi] + (1.0F - xx) * hDefConvertTable[ri]));
                }
                else
                {
                    ri -= 30;
                    fi -= 30;
                    this.hCurConvertTable[base0 + ii] = ((float)(xx * hDefConvertTable[fi] + (1.0F - xx) * hDefConvertTable[ri] + 6.0F));
                }
            }

            // AdjustHueLevel reads only indices 5..35. Red's entries 0..9 are copied, plus 6, to
            // 30..39, so hues just below 6 and the value at 6 see the change. Magenta's entries
            // 30..34 are copied, minus 6, to 0..4 so the lower margin matches.
            switch (colorID)
            {
                case 0:
                    for (ii = 0; ii < 10; ii++)
                    {
                        this.hCurConvertTable[30 + ii] = this.hCurConvertTable[ii] + 6.0F;
                    }
                    break;
                case 5:
                    for (ii = 0; ii < 5; ii++)
                    {
                        this.hCurConvertTable[ii] = this.hCurConvertTable[30 + ii] - 6.0F;
                    }
                    break;
            }

        }

        /// <summary>
        /// 明度ゲインテーブルへ色補正値をセット
        /// </summary>
        private void SetLightnessGain()
        {
            float cur0;
            int last, first, temp;

            float step = 0.5F;
            // Half-level steps index the 11-entry table around its middle. first = 5 + integer
            // part, temp is the neighbour on the side of the sign, and the fraction interpolates
            // between them. Level 3 gives 1.5, so first = 6, temp = 7, and 0.5 * 0.60 + 0.5 * 0.55
            // = 0.575. Level -3 gives first = 4, temp = 3 and a gain of 0.425.
            cur0 = curParameter.lightness.level * step;
            last = (int)(cur0);
            cur0 -= last;
            // The fraction is made positive only when the integer part is negative. For levels
            // between -2 and 0 it stays negative, and the formula extrapolates from entries 5 and
            // 6. Level -1 gives -0.5 * 0.55 + 1.5 * 0.50 = 0.475; because the table is evenly
            // spaced, this equals interpolating toward entry 4.
            if (cur0 < 0.0F && last < 0)
            {
                cur0 = -cur0;
            }
            first = (5 + last);

            if (last < 0)
            {
                temp = first - 1;
            }
            else
            {
                temp = first + 1;
            }
            // A zero fraction uses the entry alone. At ±10, temp would be 11 or -1, both outside
            // the table.
            if (cur0 == 0)
            {
                this.lCurGain = ((float)lDefGainTable[first]);
            }
            else
            {
                this.lCurGain = ((float)(cur0 * lDefGainTable[temp] + (1.0F - cur0) * lDefGainTable[first]));
            }

            // Rebuilds the lightness curve from the new lightness gain and the current contrast
            // gain.
            this.SetLightnessConvertTable();
        }

        /// <summary>
        /// コントラストゲインテーブルへ色補正値をセット
        /// </summary>
        private void SetContrastGain()
        {
            float cur0;
            int last, first, temp;

            float step = 0.5F;
            // Same indexing as SetLightnessGain over cDefGainTable; for example, level 4 gives
            // index 7 and a gain of 0.19. The lightness curve is rebuilt because contrast sets its
            // points 1 and 3.
            cur0 = curParameter.lightness.contrast * step;
            last = (int)(cur0);
            cur0 -= last;
            if (cur0 < 0.0F && last < 0)
            {
                cur0 = -cur0;
            }
            first = (5 + last);

            if (last < 0)
            {
                temp = first - 1;
            }
            else
            {
                temp = first + 1;
            }
            if (cur0 == 0)
            {
                this.cCurGain = ((float)cDefGainTable[first]);
            }
            else
            {
                this.cCurGain = ((float)(cur0 * cDefGainTable[temp] + (1.0F - cur0) * cDefGainTable[first]));
            }

            this.SetLightnessConvertTable();
        }

        /// <summary>
        /// 明度変換テーブルへ色補正値をセット
        /// </summary>
        private void SetLightnessConvertTable()
        {
            int ii;

            //defdataをセット
            for (ii = 0; ii < 5; ii++)
            {
                // Starts from the identity curve 0, 0.25, 0.5, 0.75, 1 every time, so the two
                // gains are applied fresh and never pile up across calls.
                this.lCurConvertTable[ii] = (float)lDefConvertTable[ii];
            }

            // Contrast moves the quarter points symmetrically. Gain 0.10 (level 10) gives 0, 0.10,
            // 0.5, 0.90, 1, which is steeper in the middle. Gain 0.40 (level -10) gives 0, 0.40,
            // 0.5, 0.60, 1.
            if (this.cCurGain != cDefGainTable[5])
            {
                this.lCurConvertTable[1] = cCurGain;
                this.lCurConvertTable[3] = 1.0F - cCurGain;
            }

            // Lightness then bends entries 1..3 with the same piecewise-linear curve as
            // saturation: 0.5 goes to lCurGain, while 0 and 1 stay fixed. With gain 0.75, 0.25
            // becomes 0.375, 0.5 becomes 0.75 and 0.75 becomes 0.875.
            if (this.lCurGain != lDefGainTable[5])
            {
                for (ii = 1; ii < 4; ii++)
                {
                    float temp2;
                    temp2 = this.lCurConvertTable[ii];
                    if (temp2 < 0.5)
                    {
                        temp2 = (2.0F * lCurGain * temp2);
                    }
                    else
                    {
                        temp2 = (2.0F * (1.0F - lCurGain) * (temp2 - 0.5F) + lCurGain);
                    }
                    this.lCurConvertTable[ii] = temp2;
                }
            }
        }

        /// <summary>
        /// 彩度ゲインテーブルへ色補正値をセット
        /// </summary>
        private void SetSaturationGain()
        {
            float cur0;
            int last, first, temp;

            float step = 0.5F;
            // Same half-level indexing and interpolation as SetLightnessGain over sDefGainTable.
            // Level 0 gives 0.5, the identity for AdjustSaturation.
            cur0 = curParameter.saturation.level * step;
            last = (int)(cur0);
            cur0 -= last;
            if (cur0 < 0.0F && last < 0)
            {
                cur0 = -cur0;
            }
            first = (5 + last);

            if (last < 0)
            {
                temp = first - 1;
            }
            else
            {
                temp = first + 1;
            }

            if (cur0 == 0)
            {
                this.sCurGain = ((float)sDefGainTable[first]);
            }
            else
            {
                this.sCurGain = ((float)(cur0 * sDefGainTable[temp] + (1.0F - cur0) * sDefGainTable[first]));
            }
        }

        /// <summary>
        /// 色ゲインテーブルへ色補正値をセット
        /// </summary>
        /// <param name="colorID"></param>
        private void SetRGBGain(int colorID)
        {
            double[] gainTable = null;
            float cur0 = 0;
            int last, first, temp;

            float step = 0.5F;

            // colorID picks both the channel's table and its stored level. The ids match
            // SetRGBParameter: 0 red, 2 green, 4 blue.
            switch (colorID)
            {
                case 0:
                    gainTable = rDefGainTable;
                    cur0 = curParameter.rgb.levelR * step;
                    break;
                case 2:
                    gainTable = gDefGainTable;
                    cur0 = curParameter.rgb.levelG * step;
                    break;
                case 4:
                    gainTable = bDefGainTable;
                    cur0 = curParameter.rgb.levelB * step;
                    break;
            }

            // Same half-level indexing as the other gain setters; for example, level -10 gives -5,
            // index 0 and a gain of 0.25.
            last = (int)(cur0);
            cur0 -= last;
            if (cur0 < 0.0F && last < 0)
            {
                cur0 = -cur0;
            }
            first = (5 + last);

            if (last < 0)
            {
                temp = first - 1;
            }
            else
            {
                temp = first + 1;
            }

            if (cur0 == 0)
            {
                cur0 = (float)gainTable[first];
            }
            else
            {
                cur0 = (float)(cur0 * gainTable[temp] + (1.0F - cur0) * gainTable[first]);
            }

            // cur0 now holds the interpolated gain, stored into the field for the chosen channel.
            switch (colorID)
            {
                case 0:
                    this.rCurGain = cur0;
                    break;
                case 2:
                    this.gCurGain = cur0;
                    break;
                case 4:
                    this.bCurGain = cur0;
                    break;
            }
        }

        /// <summary>
        /// 補正値テーブルへ色補正値をセット
        /// </summary>
        private void ResetConvertParameter()
        {
            int ii;

            //defdataをセット
            for (ii = 0; ii < 40; ii++)
            {
                // Restores the identity hue curve, the identity lightness curve and the middle
                // (index 5) gain of every table, which together change nothing.
                hCurConvertTable[ii] = ((float)hDefConvertTable[ii]);
            }

            //defdataをセット
            for (ii = 0; ii < 5; ii++)
            {
                lCurConvertTable[ii] = ((float)lDefConvertTable[ii]);
            }

            this.lCurGain = (float)lDefGainTable[5];
            this.cCurGain = (float)cDefGainTable[5];
            this.sCurGain = (float)sDefGainTable[5];
            this.rCurGain = (float)rDefGainTable[5];
            this.gCurGain = (float)gDefGainTable[5];
            this.bCurGain = (float)bDefGainTable[5];
        }

        /// <summary>
        /// ExecuteColorCorrect
        /// </summary>
        private int ColorCorrectionStart(float[] data, long size, int type, Color_Image c_image)
        {
            int retVal;

            retVal = 0;

            // Every adjustment starts from defaults: levels zeroed, tables and gains reset and all
            // function flags off.
            this.ClearParameter();
            this.DeactivateAll();

            // original receives a copy of data, and for type 1 it is converted to HLS in place.
            // corrected then starts as an exact copy, so channels left unadjusted pass through
            // unchanged.
            retVal = this.SetOriginalImage(data, c_image);
            if (type == 1)
                this.CreateHLSImage(c_image.original, c_image);

            retVal = this.SetCorrectedImage(c_image);

            return 0;

        }

        /// <summary>
        /// SetOriginalImage
        /// </summary>
        private int SetOriginalImage(float[] data, Color_Image c_image)
        {
            float[] original;

            // The length comes from c_image.size, not from data, so data must hold at least size *
            // 3 values.
            long size = c_image.size;
            original = new float[size * 3];
            if ((c_image.original = original) == null) return (-2);

            original = c_image.original;

            for (int ii = 0; ii < (size * 3); ii++)
            {
                original[ii] = data[ii];
            }

            return (0);
        }

        /// <summary>
        /// CreateHLSImage
        /// </summary>
        private void CreateHLSImage(float[] data, Color_Image c_image)
        {
            long size = c_image.size;
            int idx = 0;

            // size counts pixels. Each triplet is converted in place and idx advances by 3.
            while (size-- > 0)
            {
                this.ConvertRGB2HLS(ref data[idx + 0], ref data[idx + 1], ref data[idx + 2]);
                idx += 3;
            }

        }

        /// <summary>
        /// SetCorrectedImage
        /// </summary>
        private int SetCorrectedImage(Color_Image c_image)
        {
            float[] original;
            float[] corrected;

            // Allocates a fresh buffer on each call and copies original into it.
            long size = c_image.size;
            corrected = new float[size * 3];
            if ((c_image.corrected = corrected) == null) return (-2);

            corrected = c_image.corrected;
            original = c_image.original;

            for (int ii = 0; ii < (size * 3); ii++)
            {
                corrected[ii] = original[ii];
            }

            return (0);
        }

        /// <summary>
        /// ColorCorrection
        /// </summary>
        /// <return> void </return>
        private void ColorCorrection(float[] dst, long size, int type, Color_Image c_image)
        {

            // type 1 selects the HLS path and type 2 the RGB path. Any other value leaves dst as
            // the caller filled it.
            switch (type)
            {
                case 1:
                    this.ColorCorrectionHLS(dst, size, c_image);
                    break;
                case 2:
                    this.ColorCorrectionRGB(dst, size, c_image);
                    break;
            }
        }

        /// <summary>
        /// ColorCorrectionRGB
        /// </summary>
        private void ColorCorrectionRGB(float[] dst, long size, Color_Image c_image)
        {
            float[] original;
            float[] corrected;
            int dstIndex;
            int corIndex, oriIndex;

            original = c_image.original;
            corrected = c_image.corrected;
            oriIndex = 0;  //n*3
            corIndex = 0;   //n*3
            dstIndex = 0;   //n*3

            // Only channels whose flag is set are recomputed from original; the others keep the
            // copy made by SetCorrectedImage. Channel 0 uses colorID 0 (red), channel 1 uses 2 and
            // channel 2 uses 4.
            while (size-- > 0)
            {
                //RGB
                if (curFState.rlevel == true) corrected[corIndex] = this.AdjustRGB(original[oriIndex], 0);
                if (curFState.glevel == true) corrected[corIndex + 1] = this.AdjustRGB(original[oriIndex + 1], 2);
                if (curFState.blevel == true) corrected[corIndex + 2] = this.AdjustRGB(original[oriIndex + 2], 4);

                dst[dstIndex] = corrected[corIndex];
                dst[dstIndex + 1] = corrected[corIndex + 1];
                dst[dstIndex + 2] = corrected[corIndex + 2];

                oriIndex += 3;
                corIndex += 3;
                dstIndex += 3;
            }
        }

        /// <summary>
        /// ColorCorrectionHLS
        /// </summary>
        private void ColorCorrectionHLS(float[] dst, long size, Color_Image c_image)
        {
            float[] original;
            float[] corrected;
            int dstIndex;
            int corIndex, oriIndex;

            original = c_image.original;
            corrected = c_image.corrected;
            oriIndex = 0;  //n*3
            corIndex = 0;   //n*3
            dstIndex = 0;   //n*3

            while (size-- > 0)
            {
                // The integer part of the hue is the sextant between two primaries, from 0
                // red–yellow to 5 magenta–red. The level curve applies when either bounding color
                // was adjusted, because SetHueConvertTable reshapes the curve on both sides of a
                // color.
                switch ((int)original[oriIndex])
                {
                    case 0:
                        if (curFState.hlevel_r == true || curFState.hlevel_y == true)
                            corrected[corIndex] = this.AdjustHueLevel(original[oriIndex]);
                        break;
                    case 1:
                        if (curFState.hlevel_y == true || curFState.hlevel_g == true)
                            corrected[corIndex] = this.AdjustHueLevel(original[oriIndex]);
                        break;
                    case 2:
                        if (curFState.hlevel_g == true || curFState.hlevel_c == true)
                            corrected[corIndex] = this.AdjustHueLevel(original[oriIndex]);
                        break;
                    case 3:
                        if (curFState.hlevel_c == true || curFState.hlevel_b == true)
                            corrected[corIndex] = this.AdjustHueLevel(original[oriIndex]);
                        break;
                    case 4:
                        if (curFState.hlevel_b == true || curFState.hlevel_m == true)
                            corrected[corIndex] = this.AdjustHueLevel(original[oriIndex]);
                        break;
                    case 5:
                        if (curFState.hlevel_m == true || curFState.hlevel_r == true)
                            corrected[corIndex] = this.AdjustHueLevel(original[oriIndex]);
                        break;
                }
                // Rotation is computed from the original hue and replaces any level result.
                // AdjustHSL sets only one hue mode per call.
                if (curFState.hrot == true) corrected[corIndex] = this.AdjustHueAngle(original[oriIndex]);
                // Contrast lives in the lightness curve, so either flag triggers the same lookup.
                if (curFState.llevel == true || curFState.lcontrast == true) corrected[corIndex + 1] = this.AdjustLightness(original[oriIndex + 1]);
                if (curFState.slevel == true) corrected[corIndex + 2] = this.AdjustSaturation(original[oriIndex + 2]);

                dst[dstIndex] = corrected[corIndex];
                dst[dstIndex + 1] = corrected[corIndex + 1];
                dst[dstIndex + 2] = corrected[corIndex + 2];

                // dst now holds H, L and S, which are converted back to R, G and B in place.
                this.ConvertHLS2RGB(ref dst[dstIndex], ref dst[dstIndex + 1], ref dst[dstIndex + 2]);

                oriIndex += 3;
                corIndex += 3;
                dstIndex += 3;
            }
        }

        /// <summary>
        /// AdjustHueAngle
        /// </summary>
        private float AdjustHueAngle(float h)
        {
            // Adds the rotation and wraps once into 0..6; for example, hue 5.5 rotated by 1.5
            // gives 7, which wraps to 1. One wrap suffices because SetAngleParameter limits the
            // rotation to ±3 sextants.
            h += this.hCurAngle;

            if (h < 0.0)
            {
                h += 6;
            }
            else if (h >= 6)
            {
                h -= 6;
            }

            return h;
        }

        /// <summary>
        /// AdjustHueLevel
        /// </summary>
        private float AdjustHueLevel(float h)
        {
            int base0;
            float param;

            // Maps hue 0..6 to table index 5..35 and interpolates linearly. For h = 0.5 the index
            // is 7.5, giving the average of entries 7 and 8, which is 0.5 on the default table. A
            // zero fraction reads the entry alone.
            h = (h + 1) * 5;
            base0 = (int)h;
            param = h - base0;
            if (param == 0.0F) h = hCurConvertTable[base0];
            else h = ((1.0F - param) * hCurConvertTable[base0] + param * hCurConvertTable[base0 + 1]);

            // A reshaped curve can return values below 0 or at 6 and above; one wrap brings them
            // back into 0..6.
            if (h < 0.0F)
            {
                h += 6.0F;
            }
            else if (h >= 6.0F)
            {
                h -= 6.0F;
            }

            return h;
        }

        /// <summary>
        /// AdjustLightness
        /// </summary>
        private float AdjustLightness(float l)
        {
            float param;
            int base0;

            // Lightness 0..1 indexes the five-point curve at quarter steps. l = 0.3 gives 1.2, so
            // the result is 0.8 * entry 1 + 0.2 * entry 2, which is 0.3 on the default curve. At l
            // = 1 the fraction is 0, so entry 4 is read without a fifth neighbour.
            l *= 4;
            base0 = (int)l;
            param = l - base0;
            if (param == 0.0F) l = (lCurConvertTable[base0]);
            else l = ((1.0F - param) * lCurConvertTable[base0] + param * lCurConvertTable[base0 + 1]);

            return l;
        }

        /// <summary>
        /// AdjustSaturation
        /// </summary>
        private float AdjustSaturation(float s)
        {
            // Piecewise-linear curve through (0,0), (0.5, sCurGain) and (1,1). With gain 0.75, s =
            // 0.25 becomes 0.375 and s = 0.75 becomes 0.875; gain 0.5 leaves s unchanged.
            if (s < 0.5)
            {
                s = (2.0F * (sCurGain) * s);
            }
            else
            {
                s = (2.0F * (1 - sCurGain) * (s - 0.5F) + sCurGain);
            }

            return s;
        }

        /// <summary>
        /// AdjustRGB
        /// </summary>
        private float AdjustRGB(float rgb, int colorID)
        {
            float gainTable;

            // Picks the gain for the channel; ids other than 0, 2 and 4 return the value
            // unchanged.
            switch (colorID)
            {
                case 0:
                    gainTable = rCurGain;
                    break;
                case 2:
                    gainTable = gCurGain;
                    break;
                case 4:
                    gainTable = bCurGain;
                    break;
                default:
                    return (rgb);
            }

            // Same curve as AdjustSaturation. Gain 0.25 (level -10) sends 0.5 to 0.25 and 0.8 to
            // 0.7.
            if (rgb < 0.5)
            {
                rgb = (2.0F * (gainTable) * rgb);
            }
            else
            {
                rgb = (2.0F * (1 - gainTable) * (rgb - 0.5F) + gainTable);
            }

            return rgb;
        }

        /// <summary>
        /// ConvertHLS2RGB
        /// </summary>
        private void ConvertHLS2RGB(ref float point0, ref float point1, ref float point2)
        {
            float h, l, s;
            float r, g, b;
            float max, min;

            h = point0;
            l = point1;
            s = point2;

            // s値が0の場合は、rgb値としてl値をそれぞれ入れればよい

            if (s == 0)
            {
                point0 = point1 = point2 = l;
            }
            else
            {
                // max and min are the largest and smallest channel values for this lightness and
                // saturation, the inverse of ConvertRGB2HLS. For example, l = 0.5 and s = 1 give
                // max 1 and min 0.
                if (l > 0.5)
                {
                    max = l + (1.0F - l) * s;
                    min = l - (1.0F - l) * s;
                }
                else
                {
                    max = l * (1.0F + s);
                    min = l * (1.0F - s);
                }

                // The sextant decides which channel is max, which is min and which ramps between
                // them. For h = 0.5 with max 1 and min 0, the result is r = 1, g = 0.5, b = 0.
                switch ((int)h)
                {
                    default:
                        break;
                    case 0://red
                        r = max;
                        g = min + (max - min) * h;
                        b = min;
                        point0 = r;
                        point1 = g;
                        point2 = b;
                        break;

                    // In sextant 1, red falls from max to min: min - (max - min) * (h - 2) equals
                    // max at h = 1 and min at h = 2.
                    case 1://yellow
                        r = min - (max - min) * (h - 2);
                        g = max;
                        b = min;
                        point0 = r;
                        point1 = g;
                        point2 = b;
                        break;

                    case 2://green
                        r = min;
                        g = max;
                        b = min + (max - min) * (h - 2);
                        point0 = r;
                        point1 = g;
                        point2 = b;
                        break;

                    // Green falls from max at h = 3 to min at h = 4, the same falling form as
                    // sextant 1. Sextant 5 uses it again for blue with h - 6.
                    case 3://cyan
                        r = min;
                        g = min - (max - min) * (h - 4);
                        b = max;
                        point0 = r;
                        point1 = g;
                        point2 = b;
                        break;

                    case 4://blue
                        r = min + (max - min) * (h - 4);
                        g = min;
                        b = max;
                        point0 = r;
                        point1 = g;
                        point2 = b;
                        break;

                    case 5://magenta
                        r = max;
                        g = min;
                        b = min - (max - min) * (h - 6);
                        point0 = r;
                        point1 = g;
                        point2 = b;
                        break;
                }
            }

        }

        /// <summary>
        /// ConvertRGB2HLS
        /// </summary>
        private void ConvertRGB2HLS(ref float point0, ref float point1, ref float point2)
        {
            float minval, maxval;
            float mdiff;

            float r = point0;
            float g = point1;
            float b = point2;

            // Produces hue in sextant units 0..6 and lightness and saturation in 0..1, the ranges
            // every Adjust* method expects.
            minval = (r < g) ? ((r < b) ? r : b) : ((g < b) ? g : b);
            maxval = (r > g) ? ((r > b) ? r : b) : ((g > b) ? g : b);
            mdiff = maxval - minval;

            /* 無彩色ならばh値,s値は0となる
             * h値,s値が0の場合は、輝度l値として最大輝度maxvalを入れればよい
             */
            if ((maxval - minval) <= 0.001)
            {
                // The 0.001 threshold also treats nearly gray pixels as gray. Their saturation
                // stays 0 under AdjustSaturation, so ConvertHLS2RGB returns three equal channels.
                point0 = 0;
                point1 = maxval;
                point2 = 0;
            }
            else
            {
                // Lightness is the mid-range value. Saturation divides the spread by the distance
                // to the nearer extreme. For r = 1, g = 0.5, b = 0 this gives l = 0.5, s = 1 and h
                // = 0.5.
                point1 = (maxval + minval) / 2;

                if (point1 > 0.5)
                {
                    point2 = (mdiff) / (2 - (maxval + minval));
                }
                else
                {
                    point2 = (mdiff) / (maxval + minval);
                }

                // Hue locates the middle channel between the max and min channels, offset by 0, 2
                // or 4 depending on which channel is max. A negative result in the red case wraps
                // by 6, so hues between magenta and red land just below 6.
                if (r == maxval)
                {
                    point0 = (g - b) / (mdiff);
                    if (point0 < 0)
                    {
                        point0 = point0 + 6;
                    }
                }
                else if (g == maxval)
                {
                    point0 = 2 + (b - r) / (mdiff);
                }
                else
                {
                    point0 = 4 + (r - g) / (mdiff);
                }
            }
        }
    }
}
