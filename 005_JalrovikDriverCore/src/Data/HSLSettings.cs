/*
 * Plain data holder for colour adjustment: each of ten settings (lightness, contrast, saturation,
 * master hue and six colour levels) has a current value with a minimum and a maximum beside it.
 * The class only stores them, and no setter checks that a value lies within its range, so whoever
 * fills or reads it must keep that rule.
 */
namespace Jalrovik.Driver.Core.Data
{
    /// <summary>
    /// Hue, saturation, lightness and contrast adjustment, each value with the range it is set in.
    /// </summary>
    public class HSLSettings
    {
        /// <summary>
        /// The current value goes with LightnessMin and LightnessMax below, and the same value,
        /// minimum and maximum pattern repeats for every setting in this class.
        /// </summary>
        public decimal Lightness { get; set; }
        public decimal LightnessMin { get; set; }
        public decimal LightnessMax { get; set; }

        public decimal Contrast { get; set; }
        public decimal ContrastMin { get; set; }
        public decimal ContrastMax { get; set; }

        public decimal Saturation { get; set; }
        public decimal SaturationMin { get; set; }
        public decimal SaturationMax { get; set; }

        public decimal HueMaster { get; set; }
        public decimal HueMasterMin { get; set; }
        public decimal HueMasterMax { get; set; }

        /// <summary>
        /// Red, green and blue levels use the same names as in RGBSettings, while the cyan, yellow
        /// and magenta levels exist only here.
        /// </summary>
        public decimal RedLevel { get; set; }
        public decimal RedLevelMin { get; set; }
        public decimal RedLevelMax { get; set; }

        public decimal GreenLevel { get; set; }
        public decimal GreenLevelMin { get; set; }
        public decimal GreenLevelMax { get; set; }

        public decimal BlueLevel { get; set; }
        public decimal BlueLevelMin { get; set; }
        public decimal BlueLevelMax { get; set; }

        public decimal CyanLevel { get; set; }
        public decimal CyanLevelMin { get; set; }
        public decimal CyanLevelMax { get; set; }

        public decimal YellowLevel { get; set; }
        public decimal YellowLevelMin { get; set; }
        public decimal YellowLevelMax { get; set; }

        public decimal MagentaLevel { get; set; }
        public decimal MagentaLevelMin { get; set; }
        public decimal MagentaLevelMax { get; set; }
    }
}
