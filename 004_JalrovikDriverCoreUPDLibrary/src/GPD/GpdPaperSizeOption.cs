/*
 * Data-contract record of a media name with an integer width and height; GpdData keeps these in
 * PaperSizes.
 */
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.UPDLibrary.GPD
{
    [DataContractAttribute]
    class GpdPaperSizeOption
    {
        [DataMemberAttribute]
        public string Media { get; private set; }

        [DataMemberAttribute]
        public int Width { get; private set; }

        [DataMemberAttribute]
        public int Height { get; private set; }

        /// <summary>
        /// The setters are private, so the three values are set only here or by deserialization.
        /// </summary>
        public GpdPaperSizeOption(string media, int width, int height)
        {
            Media = media;
            Width = width;
            Height = height;
        }
    }
}
