namespace Jalrovik.Driver.Core.Types
{
    /// <summary>
    /// The parts of a printer extension context, as the printer extension host hands them over.
    /// </summary>
    public class PrinterExtensionContext : IPrinterExtensionContext
    {
        public IPrinterQueue Queue { get; set; }
        public IPrintSchemaTicket Ticket { get; set; }
        public IPrinterPropertyBag DriverProperties { get; set; }
        public IPrinterPropertyBag UserProperties { get; set; }
    }
}
