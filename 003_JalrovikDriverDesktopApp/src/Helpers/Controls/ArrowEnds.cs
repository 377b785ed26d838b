/*
 * Flag set for which ends of a line carry an arrow; Both is Start | End.
 */
using System;

namespace Jalrovik.Driver.DesktopApp.Helpers.Controls
{
    [Flags]
    public enum ArrowEnds
    {
        None = 0,
        Start = 1,
        End = 2,
        Both = 3,
    }
}
