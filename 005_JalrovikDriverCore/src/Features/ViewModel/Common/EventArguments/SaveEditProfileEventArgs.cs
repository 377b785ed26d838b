using System;
using Jalrovik.Driver.Core.Modules.Profiles;

namespace Jalrovik.Driver.Core.Features.ViewModel.Common.EventArguments
{
    /// <summary>
    /// Sent when a profile is to be saved, edited or viewed; the window closes on SaveEditCloseEvent.
    /// </summary>
    public class SaveEditProfileEventArgs : EventArgs
    {
        public Profile ProfileArg { get; set; }

        public event EventHandler<bool> SaveEditCloseEvent;

        public SaveEditProfileEventArgs(Profile profile)
        {
            ProfileArg = profile;
        }

        public void CloseSaveEdit(bool result)
        {
            if (SaveEditCloseEvent != null)
            {
                SaveEditCloseEvent(this, result);
            }
        }
    }
}
