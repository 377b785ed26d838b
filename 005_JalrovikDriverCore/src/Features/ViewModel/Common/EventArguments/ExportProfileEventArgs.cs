using System;
using System.Collections.Generic;
using System.IO;
using Jalrovik.Driver.Core.Modules.Profiles;

namespace Jalrovik.Driver.Core.Features.ViewModel.Common.EventArguments
{
    /// <summary>
    /// Sent to ask the view for the stream to export the profiles to.
    /// </summary>
    public class ExportProfileEventArgs : EventArgs
    {
        public IEnumerable<Profile> ProfileList { get; protected set; }

        public Stream ExportStream { get; set; }

        public ExportProfileEventArgs(IEnumerable<Profile> profileList)
        {
            ProfileList = profileList;
        }
    }
}
