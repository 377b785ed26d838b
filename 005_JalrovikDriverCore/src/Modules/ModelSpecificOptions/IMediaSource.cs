/*
 * Read-only view of one paper source of a printer model. It covers availability, whether custom
 * paper or envelope sizes are allowed, the smallest and largest paper size, and the media types
 * and sizes the source accepts.
 */
using System.Collections.ObjectModel;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// A media source (tray, feeder) of the printer model.
    /// </summary>
    public interface IMediaSource
    {
        SourceViewModel.SourceValue Value { get; }

        bool IsAvailable { get; }

        bool IsSupportCustomPaperSize { get; }

        bool IsSupportCustomEnvelopeSize { get; }

        SizeLN MinimumPaperSize { get; }

        SizeLN MaximumPaperSize { get; }

        /// <summary>
        /// Both lists are ReadOnlyCollection, so consumers can enumerate the source's types and
        /// sizes but cannot add to or remove from them.
        /// </summary>
        ReadOnlyCollection<IMediaType> MediaTypes { get; }

        ReadOnlyCollection<IMediaSize> MediaSizes { get; }
    }
}
