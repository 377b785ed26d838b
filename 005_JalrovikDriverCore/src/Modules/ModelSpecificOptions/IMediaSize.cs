/*
 * Read-only view of one media size a printer model offers: its page size value, names, physical
 * size, envelope flag, duplex and staple support, and fold support. MediaSize implements it from
 * MD_MEDIA_SIZE, turning the model data's tenth-millimetre sizes into millimetres.
 */
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// A media size of the printer model.
    /// </summary>
    public interface IMediaSize
    {
        PageSizeViewModel.PageSizeValue Value { get; }

        string DisplayName { get; }

        string Description { get; }

        SizeLN PaperSize { get; }

        bool IsEnvelope { get; }

        bool IsSupportDuplex { get; }

        bool IsSupportStaple { get; }

        /// <summary>
        /// MediaSize casts the raw Fold number, so 0 means NoFoldSupport and 4 means HalfZFoldOnly.
        /// </summary>
        FoldValue SupportedFold { get; }
    }
}
