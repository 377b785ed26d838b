using System;

namespace Jalrovik.Driver.Core.InterfaceLibrary.Tools
{
    /// <summary>
    /// Runs an action on the UI thread.
    /// </summary>
    public interface IUIThreadExecutionContext
    {
        void Execute(Action action);
    }
}
