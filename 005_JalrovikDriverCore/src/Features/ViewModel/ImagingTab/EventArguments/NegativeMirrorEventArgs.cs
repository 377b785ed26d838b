/*
 * Carries the negative-image and mirror-image flags together as one event payload.
 */
namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.EventArguments
{
    public class NegativeMirrorEventArgs 
    {
        public bool NegativeImage { set; get; }
        public bool MirrorImage { set; get; }
    }
}
