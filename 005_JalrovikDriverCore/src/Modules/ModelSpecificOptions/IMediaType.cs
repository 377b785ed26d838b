using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// A media type of the printer model.
    /// </summary>
    public interface IMediaType
    {
        MediaTypeViewModel.MediaTypeValue Value { get; }

        /// <summary>
        /// These flags and SupportedFold describe only what this media type allows.
        /// </summary>
        bool IsSupportDuplex { get; }

        bool IsSupportStaple { get; }

        FoldValue SupportedFold { get; }
    }
}
