namespace Jalrovik.Driver.Core.Data
{
    /// <summary>
    /// Red, green and blue level adjustment, each value with the range it is set in.
    /// </summary>
    public class RGBSettings
    {
        public decimal RedLevel { get; set; }
        public decimal RedLevelMin { get; set; }
        public decimal RedLevelMax { get; set; }

        public decimal GreenLevel { get; set; }
        public decimal GreenLevelMin { get; set; }
        public decimal GreenLevelMax { get; set; }

        public decimal BlueLevel { get; set; }
        public decimal BlueLevelMin { get; set; }
        public decimal BlueLevelMax { get; set; }
    }
}
