using System;
using System.IO;

namespace Jalrovik.Driver.Core.Features.ViewModel.Common.EventArguments
{
    /// <summary>
    /// Sent to ask the view for the stream of a profile file to import.
    /// </summary>
    public class ImportProfileEventArgs : EventArgs
    {
        public Stream stream { get; set; }
    }
}
