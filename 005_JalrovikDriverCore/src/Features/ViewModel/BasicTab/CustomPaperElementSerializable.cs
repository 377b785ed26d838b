using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
    /// <summary>
    /// One custom paper size as kept (JSON) in the print ticket's custom paper list; width and height in microns.
    /// </summary>
    [DataContract]
    public class CustomPaperElementSerializable
    {
        [DataMember]
        public string name { get; set; }

        [DataMember]
        public int width { get; set; }

        [DataMember]
        public int height { get; set; }

        [DataMember]
        public bool isSelected { get; set; }
    }
}
