using System;

namespace Jalrovik.Driver.Core.Features.ViewModel.Common.EventArguments
{
    /// <summary>
    /// Sent when an import or export has finished, so that the view can close its stream.
    /// </summary>
    public class EventCompletResultEventArgs : EventArgs
    {
    }
}
