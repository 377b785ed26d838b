/*
 * Plain data holders for colour-adjustment settings: sample arrays for an image, hue angle and
 * per-colour levels, lightness and contrast, saturation, and per-channel RGB levels. A set of
 * on/off switches, one per adjustment, goes with them.
 */
using System.Security.Cryptography.X509Certificates;

namespace Jalrovik.Driver.Core.Modules.ColorCorrection
{
    class Color_Image
    {
        public float[] original { get; set; }
        public float[] corrected { get; set; }
        public long size { get; set; }
    }

    class hue
    {
        public int angle { get; set; }
        public float levelR { get; set; }
        public float levelY { get; set; }
        public float levelG { get; set; }
        public float levelC { get; set; }
        public float levelB { get; set; }
        public float levelM { get; set; }
    }

    class lightness
    {
        public float level { get; set; }
        public float contrast { get; set; }
    }

    class saturation
    {
        public float level { get; set; }
    }

    class rgb
    {
        public float levelR { get; set; }
        public float levelG { get; set; }
        public float levelB { get; set; }
    }

    /// <summary>
    /// All four sub-objects are created here and the setters are private, so callers edit these
    /// objects in place rather than replacing them.
    /// </summary>
    class Adjust_Parameter
    {
        public Adjust_Parameter()
        {
            this.hue = new hue();
            this.lightness = new lightness();
            this.saturation = new saturation();
            this.rgb = new rgb();
        }

        public hue hue { get; private set; }
        public lightness lightness { get; private set; }
        public saturation saturation { get; private set; }
        public rgb rgb { get; private set; }
    }

    class Function_State
    {
        /// <summary>
        /// Turns off all thirteen switches; each one has to be turned back on through its own
        /// property.
        /// </summary>
        public void Deactivate()
        {
            hrot = false;
            hlevel_r = false;
            hlevel_y = false;
            hlevel_g = false;
            hlevel_c = false;
            hlevel_b = false;
            hlevel_m = false;
            llevel = false;
            lcontrast = false;
            slevel = false;
            rlevel = false;
            glevel = false;
            blevel = false;
        }

        public bool hrot { get; set; }
        public bool hlevel_r { get; set; }
        public bool hlevel_y { get; set; }
        public bool hlevel_g { get; set; }
        public bool hlevel_c { get; set; }
        public bool hlevel_b { get; set; }
        public bool hlevel_m { get; set; }
        public bool llevel { get; set; }
        public bool lcontrast { get; set; }
        public bool slevel { get; set; }
        public bool rlevel { get; set; }
        public bool glevel { get; set; }
        public bool blevel { get; set; }
    }
}
