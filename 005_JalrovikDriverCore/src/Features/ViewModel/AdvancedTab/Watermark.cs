using System.ComponentModel;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab
{
    /// <summary>
    /// A watermark: its name, a text or an image, and where and how it is laid on the page
    /// </summary>
    [DataContract]
    public class Watermark : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _Name = "";

        [DataMember]
        public WatermarkItemType ItemType { get; set; }

        [DataMember]
        public WatermarkType Type { get; set; }

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        [DataMember]
        public WatermarkText Text { get; set; }

        [DataMember]
        public WatermarkImage Image { get; set; }

        // percent
        [DataMember]
        public int Transparency { get; set; }

        // degrees
        [DataMember]
        public int Angle { get; set; }

        // from the page centre, -150 to 150
        [DataMember]
        public int OffsetX { get; set; }

        [DataMember]
        public int OffsetY { get; set; }

        [DataMember]
        public bool RotateAroundCenter { get; set; }

        public Watermark()
        {
            Text = new WatermarkText();
            Image = new WatermarkImage();
        }

        /// <summary>
        /// A copy that shares nothing with this one
        /// </summary>
        public Watermark Copy()
        {
            Watermark copy = (Watermark)MemberwiseClone();
            copy.PropertyChanged = null;
            copy.Text = Text.Copy();
            copy.Image = Image.Copy();
            return copy;
        }
    }
}
