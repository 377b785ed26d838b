using System;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// The media size.
    /// </summary>
    public class MediaSize : IMediaSize
    {
        /// <summary>
        /// Value.
        /// </summary>
        public PageSizeViewModel.PageSizeValue Value { get; private set; }

        /// <summary>
        /// Display name.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Paper size (the model data holds 0.1 mm).
        /// </summary>
        public SizeLN PaperSize { get; private set; }

        /// <summary>
        /// This media size is an envelope or not.
        /// </summary>
        public bool IsEnvelope { get; private set; }

        /// <summary>
        /// This media size supports duplex or not.
        /// </summary>
        public bool IsSupportDuplex { get; private set; }

        /// <summary>
        /// This media size supports staple or not.
        /// </summary>
        public bool IsSupportStaple { get; private set; }

        /// <summary>
        /// Supported fold mode.
        /// </summary>
        public FoldValue SupportedFold { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mediaSize">MD_MEDIA_SIZE.</param>
        public MediaSize(MD_MEDIA_SIZE mediaSize)
        {
            PageSizeViewModel.PageSizeValue value;
            string name;
            if (MD_MEDIA_SIZE.MediaSizeValuesMap.TryGetValue(mediaSize.ValueID, out name) && Enum.TryParse(name, out value))
            {
                Value = value;
            }
            else
            {
                Value = PageSizeViewModel.PageSizeValue.CustomMediaSize;
            }
            PaperSize = new SizeLN {Width = new LengthNumber {MM = mediaSize.PageSizeMmX / 10.0m}, Height = new LengthNumber {MM = mediaSize.PageSizeMmY / 10.0m}};
            IsEnvelope = Value.ToString().Contains("Envelope");
            IsSupportDuplex = mediaSize.bDuplex;
            IsSupportStaple = mediaSize.bStaple;
            SupportedFold = (FoldValue) mediaSize.Fold;
        }

        public MediaSize(MD_MEDIA_SIZE mediaSize, string displayName) : this(mediaSize)
        {
            DisplayName = displayName;
            Description = displayName;
        }
    }
}
