using System;

namespace Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.EventArguments
{
    /// <summary>
    /// Asks the view for an image file; the view sets the file chosen, or leaves it null
    /// </summary>
    public class ImageFileEventArgs : EventArgs
    {
        public string ImageFileName { get; set; }
    }
}
