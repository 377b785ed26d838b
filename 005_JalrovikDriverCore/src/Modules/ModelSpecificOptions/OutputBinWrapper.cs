/*
 * Pairs an existing IOutputBin with a DestinationViewModel.DestinationValue supplied by the
 * caller. Every other property forwards to the wrapped bin on each read, so later changes in that
 * bin show through the wrapper.
 */
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using System.Collections.ObjectModel;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    public class OutputBinWrapper : IOutputBin
    {
        /// <summary>
        /// Set only in the constructor and never replaced, so all forwarding properties read the
        /// same object.
        /// </summary>
        IOutputBin _OutputBin;
        /// <summary>
        /// Held by the wrapper itself rather than read from the wrapped bin; the private setter
        /// leaves the constructor as its only writer.
        /// </summary>
        public DestinationViewModel.DestinationValue Value { get; private set; }
        public string DisplayName { get { return _OutputBin.DisplayName; } }
        public bool IsAvailable { get { return _OutputBin.IsAvailable; } }
        public DestinationViewModel.DirectionValue OutputBinDirection { get { return _OutputBin.OutputBinDirection; } }
        public DestinationViewModel.DirectionValue Direction { get { return _OutputBin.Direction; } }
        public DestinationViewModel.DirectionValue FinisherDirection { get { return _OutputBin.FinisherDirection; } }
        public bool IsSupportStaple { get { return _OutputBin.IsSupportStaple; } }
        public bool IsSupportCollate { get { return _OutputBin.IsSupportCollate; } }
        public bool IsSupportSort { get { return _OutputBin.IsSupportSort; } }
        public bool IsSupportPunch { get { return _OutputBin.IsSupportPunch; } }
        public bool IsSupportOffset { get { return _OutputBin.IsSupportOffset; } }
        public bool IsSupportBookletStitch { get { return _OutputBin.IsSupportBookletStitch; } }
        public bool IsUseStapleCountMax { get { return _OutputBin.IsUseStapleCountMax; } }
        /// <summary>
        /// Both staple maximums pass through unchanged; the wrapper does not consult
        /// IsUseStapleCountMax before returning them.
        /// </summary>
        public int StapleCountMaxA { get { return _OutputBin.StapleCountMaxA; } }
        public int StapleCountMaxB { get { return _OutputBin.StapleCountMaxB; } }
        /// <summary>
        /// The wrapper returns the wrapped bin's collection as given and builds no copy of its own.
        /// </summary>
        public ReadOnlyCollection<IMediaSize> MediaSizesFaceUp { get { return _OutputBin.MediaSizesFaceUp; } }
        public ReadOnlyCollection<IMediaSize> MediaSizesFaceDown { get { return _OutputBin.MediaSizesFaceDown; } }

        /// <summary>
        /// The constructor does no null check on outputBin; a null bin makes each forwarding
        /// property throw NullReferenceException when read.
        /// </summary>
        public OutputBinWrapper(IOutputBin outputBin, DestinationViewModel.DestinationValue value)
        {
            _OutputBin = outputBin;
            this.Value = value;
        }
    }
}
