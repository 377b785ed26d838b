/*
 * Event argument types for preview controls; each carries a settable Handled flag, and the
 * rotation one also carries horizontal and vertical offsets.
 */
using System;

namespace Jalrovik.Driver.DesktopApp.Helpers.Controls
{
    public class PreviewOffsetChangeByRotationEventArgs : EventArgs
    {
        public bool Handled { get; set; }

        public double HorizontalOffset { get; set; }

        public double VerticalOffset { get; set; }
    }

    public class PreviewUpdateWatermarkEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
