using System;

namespace Jalrovik.Driver.Core.Types
{
    public static class PrinterExtensionReason
    {
        /// <summary>
        /// The printing preferences are to be shown (PRINTER_EXTENSION_REASON_PRINT_PREFERENCES).
        /// </summary>
        public static readonly Guid PrintPreferences = new Guid("ec8f261f-267c-469f-b5d6-3933023c29cc");
    }
}
