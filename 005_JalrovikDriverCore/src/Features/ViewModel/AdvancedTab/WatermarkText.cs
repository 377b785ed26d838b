/*
 * Text settings of a watermark, serialized as a data contract. Copy clones the members and then
 * gives the copy its own CustomColors list, so adding a colour to one watermark's picker leaves
 * the other's list unchanged. The strings are shared, and strings can't be changed in place.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab
{
    [DataContract]
    public class WatermarkText
    {
        [DataMember]
        public string Text { get; set; } = "";

        [DataMember]
        public string FontName { get; set; } = "";

        [DataMember]
        public FontStyle FontStyle { get; set; }

        // points
        [DataMember]
        public int FontSize { get; set; }

        // "#AARRGGBB"
        [DataMember]
        public string Color { get; set; } = "";

        // the colours of the colour picker, and the one picked
        [DataMember]
        public List<string> CustomColors { get; set; }

        [DataMember]
        public string CustomColorSelected { get; set; }

        public WatermarkText Copy()
        {
            WatermarkText copy = (WatermarkText)MemberwiseClone();
            copy.CustomColors = (CustomColors == null) ? null : new List<string>(CustomColors);
            return copy;
        }
    }
}
