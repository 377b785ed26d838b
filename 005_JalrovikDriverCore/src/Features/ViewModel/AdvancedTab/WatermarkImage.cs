/*
 * Image settings of a watermark, serialized as a data contract. Copy is a member-wise copy, which
 * shares nothing changeable because every member is a string, an enum or an int.
 */
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab
{
    [DataContract]
    public class WatermarkImage
    {
        [DataMember]
        public string FilePath { get; set; } = "";

        [DataMember]
        public ImageColorValue Color { get; set; }

        [DataMember]
        public ImageScaleOptionValue ScaleOption { get; set; }

        // percent
        [DataMember]
        public int Scale { get; set; }

        public WatermarkImage Copy()
        {
            return (WatermarkImage)MemberwiseClone();
        }
    }
}
