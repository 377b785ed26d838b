namespace Jalrovik.Driver.Core.Types
{
    /// <summary>
    /// Stands in for the context object of the Windows printer-extension host (not rebuilt here):
    /// a plain holder of the parts of a printer extension context.
    /// </summary>
    public class PrinterExtensionContext : IPrinterExtensionContext
    {
        public IPrinterQueue Queue { get; set; }
        public IPrintSchemaTicket Ticket { get; set; }
        public IPrinterPropertyBag DriverProperties { get; set; }
        public IPrinterPropertyBag UserProperties { get; set; }
    }
}
