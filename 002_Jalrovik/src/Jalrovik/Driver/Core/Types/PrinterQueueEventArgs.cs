/*
 * Event data for OnBidiResponseReceived, carrying nothing beyond EventArgs.
 */
using System;

namespace Jalrovik.Driver.Core.Types
{
    public class PrinterQueueEventArgs : EventArgs
    {
    }
}
