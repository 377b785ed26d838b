/*
 * Holds the color adjustment settings as a data contract, so a DataContractSerializer can save and
 * restore them. Only members marked DataMember are written; both enum-style selections, the
 * preview index and every HSL and RGB slider value are included. Properties are plain get/set with
 * no validation, so any value range must be enforced elsewhere.
 */
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
    [DataContract]
    public class ColorAdjustmentSettingSerializable
    {
        /// <summary>
        /// These two members use types nested in ColorAdjustmentViewModel, so those types must
        /// themselves be serializable by the data contract serializer.
        /// </summary>
        [DataMember]
        public ColorAdjustmentViewModel.ColorAdjustmentValue ColorAdjustment { set; get; }
        [DataMember]
        public ColorAdjustmentViewModel.HSLHueAdjModifyValue HSLHueAdjModify { set; get; }
        [DataMember]
        public int PreviewImageIndex { get; set; }

        // hsl sliders value
        [DataMember]
        public int HSLHueMaster { get; set; }
        /// <summary>
        /// HSLHueMaster is stored as an int, while the per-color hues are decimal, so fractional
        /// slider positions round-trip exactly.
        /// </summary>
        [DataMember]
        public decimal HSLHueRed { get; set; }
        [DataMember]
        public decimal HSLHueGreen { get; set; }
        [DataMember]
        public decimal HSLHueBlue { get; set; }
        [DataMember]
        public decimal HSLHueCyan { get; set; }
        [DataMember]
        public decimal HSLHueMagenta { get; set; }
        [DataMember]
        public decimal HSLHueYellow { get; set; }
        [DataMember]
        public decimal HSLSaturation { get; set; }
        [DataMember]
        public decimal HSLLightness { get; set; }
        [DataMember]
        public decimal HSLContrast { get; set; }
        // rgb sliders value
        [DataMember]
        public decimal RGBRedLevel { get; set; }
        /// <summary>
        /// The three RGB levels are independent decimal values and are saved alongside the HSL
        /// values.
        /// </summary>
        [DataMember]
        public decimal RGBGreenLevel { get; set; }
        [DataMember]
        public decimal RGBBlueLevel { get; set; }

    }
}
