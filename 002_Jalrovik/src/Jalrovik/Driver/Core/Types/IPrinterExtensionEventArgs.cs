/*
 * Context of one printer-extension event, adding reason ids, the bidi notification, the source
 * application, a request object, and the parent window's modality and handle.
 */
using System;

namespace Jalrovik.Driver.Core.Types
{
    public interface IPrinterExtensionEventArgs : IPrinterExtensionContext
    {
        string BidiNotification { get; }
        Guid ReasonId { get; }
        IPrinterExtensionRequest Request { get; }
        string SourceApplication { get; }
        Guid DetailedReasonId { get; }
        bool WindowModal { get; }
        IntPtr WindowParent { get; }
    }
}
