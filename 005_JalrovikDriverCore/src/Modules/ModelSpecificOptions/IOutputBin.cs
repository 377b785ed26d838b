/*
 * Read-only view of one output bin of a printer model. It gives the bin's name and availability,
 * three direction values, which finishing operations it supports (staple, collate, sort, punch,
 * offset, booklet stitch), two staple count limits with a flag, and the media sizes it accepts
 * face up and face down.
 */
using System.Collections.ObjectModel;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// An output bin of the printer model, with the finisher it goes through.
    /// </summary>
    public interface IOutputBin
    {
        string DisplayName { get; }

        bool IsAvailable { get; }

        DestinationViewModel.DirectionValue OutputBinDirection { get; }

        DestinationViewModel.DirectionValue Direction { get; }

        DestinationViewModel.DirectionValue FinisherDirection { get; }

        bool IsSupportStaple { get; }

        bool IsSupportCollate { get; }

        bool IsSupportSort { get; }

        bool IsSupportPunch { get; }

        bool IsSupportOffset { get; }

        bool IsSupportBookletStitch { get; }

        bool IsUseStapleCountMax { get; }

        int StapleCountMaxA { get; }

        int StapleCountMaxB { get; }

        /// <summary>
        /// Face-up and face-down delivery each have their own size collection, so a size can be
        /// listed for one face and not the other.
        /// </summary>
        ReadOnlyCollection<IMediaSize> MediaSizesFaceUp { get; }

        ReadOnlyCollection<IMediaSize> MediaSizesFaceDown { get; }
    }
}
