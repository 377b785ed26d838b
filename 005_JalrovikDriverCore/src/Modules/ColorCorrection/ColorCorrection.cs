/*
 * Adjusts an 8-bit pixel buffer in place for printing. adjustLSH converts each pixel to HSL when a
 * hue or saturation change is requested, shifts hue bands, scales saturation and converts back. It
 * then applies a linear lightness curve to each channel and maps the result through a 256-entry
 * contrast table. adjustRGBL instead runs a separate curve over each colour channel. Both step
 * warp bytes per pixel, with red at offset 2 and blue at offset 0. The vendor and group stored by
 * SetModel choose between two contrast formulas; until SetModel is called both are 0, which
 * selects the older one.
 */
using System;

namespace Jalrovik.Driver.Core.Modules.ColorCorrection
{
    /// <summary>
    /// C#移植した色補正処理
    /// </summary>
    class ColorCorrection
    {
        public ColorCorrection()
        { }

        //ベンダーはSOHO用かそれ以外か(SOHO用は、全モデルForest用プリンタドライバで微妙に色補正が異なる)
        int m_iVendor;
        //VMCを呼び出す。
        int m_iGroup;

        //ベンダーと、VMCを取得。
        //そのプリンタの機種判定を行い、取得する
        public void SetModel(int iVendor, int iGroup)
        {
            // Read by contrastCorrection and by the contrast scaling in adjustLSH: vendor 2 with
            // group 28 or more, or vendor 1 with group 33 or more, takes the S-curve path, and
            // every other pair takes the clipped linear path.
            m_iVendor = iVendor;
            m_iGroup = iGroup;
        }

        /// <summary>
        /// RGBからHSLへ変換
        /// </summary>
        /// 
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <param name="ph"></param>
        /// <param name="ps"></param>
        /// <param name="pl"></param>
        private void rgb2hsl(byte r, byte g, byte b, out float ph, out float ps, out float pl)
        {
            // Lightness is (max+min)/510 and saturation lies in 0..1. Hue is in degrees 0..<360,
            // or -1 for a gray pixel (max equal to min), which callers treat as "no hue". Example:
            // (255,0,0) gives sum 255, lightness 0.5, saturation 255/(510-255)=1 and hue 0.
            byte cmin = 0;
            byte cmax = 0;
            byte dif = 0;
            float sum = 0;

            cmin = Math.Min(Math.Min(r, g), b);
            cmax = Math.Max(Math.Max(r, g), b);
            dif = (byte)(cmax - cmin);
            sum = (float)(cmax + cmin);
            pl = (sum / (float)(255 * 2));
            if ((dif == 0))
            {
                ps = 0;
                ph = -1;
            }
            else
            {
                // sum cannot be 0 here because dif>0 implies max>0, and 510-sum cannot be 0
                // because min<255.
                if ((pl < 0.5F))
                {
                    ps = (dif / sum);
                }
                else
                {
                    ps = (dif / ((float)(255 * 2) - sum));
                }
                // The channel holding the maximum sets the sector base (0 red, 2 green, 4 blue),
                // and red wins ties. The difference of the other two channels over dif adds an
                // offset within ±1. Multiplying by 60 gives degrees, so (0,0,255) gives 240, and
                // negative red-sector results wrap by adding 360.
                if ((r == cmax))
                {
                    ph = ((float)(g - b) / (float)(dif));
                }
                else if ((g == cmax))
                {
                    ph = (2 + ((float)(b - r) / (float)(dif)));
                }
                else
                {
                    ph = (4 + ((float)(r - g) / (float)(dif)));
                }
                ph = (ph * 60);
                if ((ph < 0))
                {
                    ph = (ph + 360);
                }
            }
        }

        //h,s,vを0..1に調整
        private float hue_2_rgb(float p, float q, float tc)
        {
            // tc is the hue fraction shifted by ±1/3 and wrapped once into 0..1. The curve rises
            // from p to q over the first sixth, stays at q up to one half, falls back to p by two
            // thirds and stays at p after that.
            if ((tc < 0))
            {
                tc++;
            }
            if ((tc > 1))
            {
                tc--;
            }
            if ((((6 * tc)
                        < 1)))
            {
                return ((p 
                            + ((q - p) * 6 * tc)));
            }
            if ((((2 * tc)
                        < 1)))
            {
                return q;
            }
            if ((((3 * tc)
                        < 2)))
            {
                return (p + ((q - p)
                                * (4 
                                    - (6 * tc))));
            }

            return p;
        }

        private void hsl2rgb(float h, float s, float l, out byte pr, out byte pg, out byte pb)
        {
            // Lightness is clamped to 0..1 and saturation is capped at 1. Zero saturation, or the
            // -1 hue flag, gives a gray of 255*l. Channel bytes are truncated, not rounded.
            float p1 = 0;
            float p2 = 0;


            // do not accept values >1.0 or <0
            if (l > 1)
            {
                l = (float)1.0;
            }
            if (l < 0)
            {
                l = (float)0.0;
            }
            if (s > 1)
            {
                s = (float)1.0;
            }

            if ((s <= 0) || (h < 0))
            {
                pr = (byte)(255F * l);
                pg = (byte)(255F * l);
                pb = (byte)(255F * l);
            }
            else
            {

                // p2 and p1 are the high and low channel levels, and the three channels sample the
                // circle at h+1/3, h and h-1/3. Example: h 0, s 1, l 0.5 gives p2 1 and p1 0, so
                // red is 255 and green is 0.
                p2 =  l < 0.5F 
                        ? l * (1F + s) 
                        : (l + s-( l * s));

                p1 = (2F * l) - p2;

                h = h / 360F;
                pr = (byte)(255F * hue_2_rgb(p1, p2, h + (0.33333334F)));
                pg = (byte)(255F * hue_2_rgb(p1, p2, h));
                pb = (byte)(255F * hue_2_rgb(p1, p2, h - (0.33333334F)));
            }
            return;
        }

        /// <summary>
        /// Map value from one range to another.
        /// </summary>
        public void maprange( float i0 ,float i1 ,float  o0 ,float o1 ,ref float v )
        {
            // Linear map taking i0 to o0 and i1 to o1. Example: 0..1 to 0..255 with v 0.5 gives A
            // 255, B 0 and v 127.5. If i0 equals i1, the float division yields infinity or NaN
            // rather than throwing.
            float A = ( o1 - o0 ) / ( i1 - i0 );
            float B = o0 - ( A * i0 );
            v = (A * v) + B;
        }

        //ここはソフト側で調整する場所
        /// <summary>
        /// Adjust Level
        /// </summary>
        /// 
        /// <param name="level"></param>
        /// <param name="v_max"></param>
        /// <param name="pV"></param>
        private void leveladjust(float level ,float v_max ,ref float pV)
        {
            // Exactly 100 and -100 return v_max and 0. A negative level scales V by log10(9A+10),
            // which runs from 0 at A=-1 to 1 at A=0. A positive level raises V to the power 1-A.
            // Example with v_max 255 and pV 64: level 50 gives 0.251^0.5 ≈ 0.501, about 127.8, and
            // level -50 gives 0.251*log10(5.5), about 47.4.
            float A;
            float V = pV;

            if (level == 100)
            {
                pV = v_max;
                return;
            }

            if (level == -100)
            {
                pV = 0;
                return;
            }

            V /= v_max;
            A = (float)((float)(level) / (float)(100));
            V = A < 0
                ? (float)(V * Math.Log10((A * 9) + 10))
                : (float)(Math.Pow((float)(V + 1E-06), 1 - A));
            pV = (v_max*V);
        }

        private void leveladjust2(float level ,float v_max ,ref float pV)
        {
            // A negative level scales V down by (1+A), and a positive level blends it toward 1 as
            // V(1-A)+A, capped at 1. Example: level 50 with pV 51 gives 0.2*0.5+0.5 = 0.6, which
            // is 153.
            float A;
            float V = pV;

            if (level == 100)
            {
                pV = v_max;
                return;
            }

            if (level == -100)
            {
                pV = 0;
                return;
            }

            V /= v_max;
            A = (float)((float)(level) / (float)(100));
            V = A < 0 
                ? (float)(V * ((1+A))) 
                : (float)(((V * ((1-A))) + A));
            if ((V > 1))
            {
                V = 1;
            }
            pV = (v_max*V);
        }

        private void contrastCorrection( float c ,float v_max ,ref float v )
        {
            float V;
            if ((m_iVendor == 2 && m_iGroup >= 28) || (m_iVendor == 1 && m_iGroup >= 33))
            {
                // S-curve about the midpoint: 0, 0.5 and 1 stay fixed, and for positive c values
                // below 0.5 darken while values above it brighten. Example: c ≈ 1.506 with V 0.25
                // gives about 0.156.
                V = (v / v_max);
                V = (float)((V < 0.5
                                ? c * V * (V - 0.5)
                                : c * (V - 0.5) * (1 - V)) + V);
                v = (v_max*V);
            }
            else
            {
                // The older formula uses d = c/2. With c ≥ 1 the curve becomes a threshold at 0.5.
                // With 0<c<1, t ≤ d goes to 0, t > 1-d goes to 1 and the middle is stretched; for
                // example c 0.5 and t 0.3 give 0.1. With c ≤ 0 values are compressed toward the
                // middle; for example c -0.5 maps 0 to 0.25 and 1 to 0.75.
                float t = v / v_max;
                float d = c / 2;
                if ((c >= 1))
                {
                    if ((t >= 0.5))
                    {
                        t = 1;
                    }
                    else
                    {
                        t = 0;
                    }

                }
                else
                {
                    if ((c > 0))
                    {
                        if ((t > (1 
                                    - d)))
                        {
                            t = 1;
                        }

                        else if ((t > d))
                        {
                            t = (t - d) / (1 - c);
                        }
                        else
                        {
                            t = 0;
                        }

                    }
                    else
                    {
                        t = ((1 + c) * t) - d;
                    }

                }
                v = (v_max*t);
            }
        }

        private void forcehuerange(ref float pH)
        {
            // Only one 360° step is applied in each direction, so only inputs from -360 to below
            // 720 land in 0..<360.
            float H = pH;
            if ((H >= 360))
            {
                H = (H - 360);
            }
            if ((H < 0))
            {
                H = (360 + H);
            }
            pH = H;
        }

        private int hueadjust(CCS_HUE_COLOR_ID id ,float angle ,ref float pH)
        {
            // ocnt is the shift measured in 60° sectors. ALL rotates the whole circle. A single
            // colour moves only hues strictly within 60° of its centre (red 0, yellow 60, green
            // 120, cyan 180, blue 240, magenta 300). The band edges stay put, the centre moves by
            // angle, and values in between are interpolated linearly. Returns 1 when a band
            // matched.
            float H = pH;

            int result = 0;
            float ocnt = angle / 60;
            switch (id)
            {
                case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_ALL:
                    H = (H 
                            + angle);
                    forcehuerange(ref H);
                    result = 0;
                    break;

                case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_RED:
                    if (((H < 60) 
                                || ((360 - H) 
                                    < 60)))
                    {
                        // Red straddles 0°, so hues below 60 are lifted by 360 first. Example:
                        // angle 10 with H 0 gives (5/6)*360+70 = 370, which wraps to 10.
                        H = (H < 180
                                ? ((1 - ocnt) * (H + 360)) + (ocnt * 420)
                                : ((1 + ocnt) * H) - (ocnt * 300));
                        forcehuerange(ref H);
                        result = 1;
                    }
                    break;

                case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_GREEN:
                    if (((Math.Abs((H - 120)) 
                                < 60)))
                    {
                        // Example: angle 10 moves 150 to 155 and 120 to 130, while 60 and 180 stay
                        // where they are.
                        H = (H > 120
                                ? ((1 - ocnt) * H) + (ocnt * 180)
                                : ((1 + ocnt) * H) - (ocnt * 60));
                        result = 1;
                    }
                    break;

                case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_BLUE:
                    if (((Math.Abs((H - 240)) 
                                < 60)))
                    {
                        H = (H > 240
                                ? ((1 - ocnt) * H) + (ocnt * 300)
                                : ((1 + ocnt) * H) - (ocnt * 180));
                        result = 1;
                    }
                    break;

                case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_CYAN:
                    if (((Math.Abs((H - 180)) 
                                < 60)))
                    {
                        H = (H > 180
                                ? ((1 - ocnt) * H) + (ocnt * 240)
                                : ((1 + ocnt) * H) - (ocnt * 120));
                        result = 1;
                    }
                    break;

                case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_MAGENTA:
                    if (((Math.Abs((H - 300)) 
                                < 60)))
                    {
                        H = (H > 300
                                ? ((1 - ocnt) * H) + (ocnt * 360)
                                : ((1 + ocnt) * H) - (ocnt * 240));
                        result = 1;
                    }
                    break;

                case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_YELLOW:
                    if (((Math.Abs((H - 60)) < 60)))
                    {
                        // The lower edge of the yellow band is 0°, so the subtracted edge term is
                        // zero and this side reduces to (1+ocnt)*H.
                        H = (H > 60   ?
                                           ((float)((1F - ocnt) * H)
                                             + (ocnt * 120F)) :
                    ((1F + ocnt)
                                               * (H +
                                                  (-((ocnt)) * 0F))));
                        result = 1;
                    }
                    break;

                default:
                    H = pH;
                    break;
            }
           
            pH = H;

            return result;
        }

        private void adjustMultiHues( float [] hues ,byte [] hueflag ,ref float pH)
        {
            // Slots are 0 all, 1 red, 2 green, 3 blue, 4 cyan, 5 magenta, 6 yellow. Bands run
            // around the circle from red to magenta, with the global rotation last. Each call sees
            // the hue left by the previous one, so reordering these lines changes the output.
            if (hueflag[1] != 0) hueadjust(CCS_HUE_COLOR_ID.CCS_HUE_COLOR_RED, hues[1], ref pH);
            if (hueflag[6] != 0) hueadjust(CCS_HUE_COLOR_ID.CCS_HUE_COLOR_YELLOW, hues[6], ref pH);
            if (hueflag[2] != 0) hueadjust(CCS_HUE_COLOR_ID.CCS_HUE_COLOR_GREEN, hues[2], ref pH);
            if (hueflag[4] != 0) hueadjust(CCS_HUE_COLOR_ID.CCS_HUE_COLOR_CYAN, hues[4], ref pH);
            if (hueflag[3] != 0) hueadjust(CCS_HUE_COLOR_ID.CCS_HUE_COLOR_BLUE, hues[3], ref pH);
            if (hueflag[5] != 0) hueadjust(CCS_HUE_COLOR_ID.CCS_HUE_COLOR_MAGENTA, hues[5], ref pH);
            if (hueflag[0] != 0) hueadjust(CCS_HUE_COLOR_ID.CCS_HUE_COLOR_ALL, hues[0], ref pH);
        }

        /// <summary>
        /// Adjust light
        /// </summary>
        /// 
        /// <param name="lght"></param>
        /// <param name="saturationlevel"></param>
        /// <param name="hue"></param>
        /// <param name="pixCnt"></param>
        /// <param name="rgb"></param>
        /// <param name="warp"></param>
        public void adjustLSH(CcsLightness lght, int saturationlevel, CcsHue hue, int pixCnt, byte[] rgb, int warp)
        {
            int g = 0;
            int r = 0;
            int b = 0;
            byte ubR = 0;
            byte ubG = 0;
            byte ubB = 0;
            int i = 0;

            // For lightness, contrast and saturation, both -101 and 0 mean "unchanged". Hue needs
            // a non-negative angle, an id other than -1, and an angle that does not round to 180,
            // the neutral value.
            bool bLightnessAdj = lght.lightness != -101 && lght.lightness != 0;
            
            bool bContraAdj = lght.contrast != -101 && lght.contrast != 0;
            
            bool bLightnessAdj2 = saturationlevel != -101 && saturationlevel != 0;
            
            bool bHueAdj = (hue.angle > -1) && (hue.id != -1) && ((int)(hue.angle + 0.5) != 180);

            float angle = hue.angle;
            float contrast = lght.contrast;
            float lightness = lght.lightness;
            float h, s, l;
            float[] hues = new float[7];
            byte[] hueflag = new byte[7];
            float fLMax = 100, fSMax =100;
            byte[] checkbuff = new byte[256];

            // Hue check flag
            for (i = 0; i < hueflag.Length; i++)
            {
                hueflag[i] = 0;
            }
            for (i = 0; i < checkbuff.Length; i++)
            {
                checkbuff[i] = 0;
            }

            // The variables named r and b hold offsets 0 and 2, and the loop reads rgb[b] as red,
            // so pixels are stored blue, green, red.
            r = 0;
            g = 1;
            b = 2;

            // Merge lightness
            if (bLightnessAdj == true)
            {
                lightness = ((fLMax * lightness) / 100);
            }

            if ((bContraAdj == true))
            {
                if (m_iVendor == 2 && m_iGroup >= 28 || m_iVendor == 1 && m_iGroup >= 33)
                {
                    // Contrast 100 scales to about 1.506 on newer models and to 1, the threshold
                    // case, on older ones.
                    contrast = (((6 * 64) * contrast) / 25500);
                }
                else
                {
                    contrast = ((fSMax / 100) * contrast / 100);
                }
                {
                    // The curve depends only on the channel value, so it is computed once for all
                    // 256 inputs and stored truncated.
                    for (i = 0; i < 256; i++)
                    {
                        float c = i;
                        // make Contrast table
                        contrastCorrection(contrast, 255, ref c);
                        checkbuff[i] = (byte)c;
                    }
                }
            }

            if ((bHueAdj == true))
            {
                CCS_HUE_COLOR_ID hueid = (CCS_HUE_COLOR_ID)hue.id;

                switch (hueid)
                {
                    case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_ALL:
                        angle = (hue.angle - 180) ;
                        break;
                    case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_RED:
                    case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_GREEN:
                    case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_BLUE:
                    case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_CYAN:
                    case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_MAGENTA:
                    case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_YELLOW:
                        angle = ((hue.angle - 180) / 3) ;
                        break;
                    default:
                        angle = 0;
                        break;
                }
                for (i = 0; i < 7; i++)
                {
                    // Band entries are measured from 180 and divided by 3, so 210 shifts a band by
                    // 10°. Slot 0 is kept undivided, so 200 rotates every hue by 20°. An entry
                    // below -0.5 disables its band.
                    hues[i] = ((hue.Angles[i] - 180F) / 3) ;
                    hueflag[i] = (byte)(hue.Angles[i] > -0.5 ? 1 : 0);
                }
                hues[0] = (hue.Angles[0] - 180F);
            }

            for (i = 0; i <= pixCnt - 1; i++)
            {
                ubR = rgb[b];
                ubG = rgb[g];
                ubB = rgb[r];

                if (bHueAdj | bLightnessAdj2)
                {
                    rgb2hsl(ubR, ubG, ubB, out h, out s, out l);
                    // Gray pixels come back with hue -1 and keep their original bytes.
                    if ((h >= 0))
                    {
                        if ((bHueAdj == true))
                        {

                            adjustMultiHues(hues, hueflag, ref h);
                        }

                        if ((bLightnessAdj2 == true))
                        {
                            leveladjust(saturationlevel, 1, ref s);
                        }

                        hsl2rgb(h, s, l, out ubR, out ubG, out ubB);
                    }
                }

                var fr = (float)(ubR);
                var fg = (float)(ubG);
                var fb = (float)(ubB);
              
                // The lightness curve runs after the HSL step, and the contrast table is indexed
                // by its truncated result.
                if (bLightnessAdj == true)
                {
                    leveladjust2(lightness, 255, ref fr);
                    leveladjust2(lightness, 255, ref fg);
                    leveladjust2(lightness, 255, ref fb);
                }

                if (bContraAdj == true)
                {
                    fr = (float)(checkbuff[(byte)fr]);
                    fg = (float)(checkbuff[(byte)fg]);
                    fb = (float)(checkbuff[(byte)fb]);
                }

                // Adding 0.5 rounds. The buffer must hold at least (pixCnt-1)*warp+3 bytes.
                rgb[b] = (byte)(fr + 0.5);
                rgb[g] = (byte)(fg + 0.5);
                rgb[r] = (byte)(fb + 0.5);
                b = b + warp;
                g = g + warp;
                r = r + warp;
            }
        }

        private void colorGammaCorrection( int gamma ,int pixCnt ,int warp ,int bCMY ,byte [] rgb ,int rgbIndex )
        {
            // The curve runs over one channel, starting at rgbIndex. A non-zero bCMY applies it to
            // 255-v and complements the result back. Example with gamma 50 and byte 64: the plain
            // path stores 127, and the CMY path curves 191 to about 220.7 and stores 34.
            int i = 0;
            float pv;
            float g = (float)((float)(gamma));

            if (bCMY != 0)
            {
                for (i = 0; i <= (pixCnt - 1); i++)
                {
                    pv = (255 - rgb[rgbIndex]);
                    leveladjust(g, 255F, ref pv);
                    rgb[rgbIndex] = (byte)((255F - pv));
                    rgbIndex = (rgbIndex + warp);
                }
            }
            else
            {
                for (i = 0; i <= (pixCnt - 1); i++)
                {
                    pv = (float)(rgb[rgbIndex]);
                    leveladjust(g, 255F, ref pv);
                    rgb[rgbIndex] = (byte)(pv);
                    rgbIndex = (rgbIndex + warp);
                }
            }
        }

        public void adjustRGBL(CcsRgbgamma rgbl, int pixCnt, byte[] rgb, int warp)
        {
            int b = 0;
            int g = 0;
            int r = 0;

            // Each enabled channel gets its own pass over the buffer. rgamma targets offset 2 and
            // bgamma offset 0, matching adjustLSH.
            bool rgammaAdj = rgbl.rgamma != -101 && rgbl.rgamma != 0;
            bool ggammaAdj = rgbl.ggamma != -101 && rgbl.ggamma != 0;
            bool bgammaAdj = rgbl.bgamma != -101 && rgbl.bgamma != 0;
        
            r = 0;
            g = 1;
            b = 2;
            if (rgammaAdj == true)
            {
                colorGammaCorrection(rgbl.rgamma, pixCnt, warp, 0, rgb, b);
            }

            if (ggammaAdj == true)
            {
                colorGammaCorrection(rgbl.ggamma, pixCnt, warp, 0, rgb, g);
            }

            if (bgammaAdj == true)
            {
                colorGammaCorrection(rgbl.bgamma, pixCnt, warp, 0, rgb, r);
            }
        }
    }
}
