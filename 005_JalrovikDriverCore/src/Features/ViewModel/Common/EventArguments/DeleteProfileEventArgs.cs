using System;

namespace Jalrovik.Driver.Core.Features.ViewModel.Common.EventArguments
{
    /// <summary>
    /// Sent before profiles are deleted; the view answers in Response.
    /// </summary>
    public class DeleteProfileEventArgs : EventArgs
    {
        public EventResponseEnum Response { get; set; }
    }
}
