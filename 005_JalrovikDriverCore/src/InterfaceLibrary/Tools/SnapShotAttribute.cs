using System;

namespace Jalrovik.Driver.Core.InterfaceLibrary.Tools
{
    /// <summary>
    /// Marks a class whose state is taken in a snapshot.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class SnapShotAttribute : Attribute
    {
    }
}
