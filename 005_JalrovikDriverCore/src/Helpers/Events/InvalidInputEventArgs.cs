using System;

namespace Jalrovik.Driver.Core.Helpers.Events
{
    /// <summary>
    /// Raised by a view model when an input cannot be taken; names what was wrong.
    /// </summary>
    public class InvalidInputEventArgs : EventArgs
    {
        public string InvalidInputType { get; private set; }

        public InvalidInputEventArgs(string invalidInputType)
        {
            InvalidInputType = invalidInputType;
        }
    }
}
