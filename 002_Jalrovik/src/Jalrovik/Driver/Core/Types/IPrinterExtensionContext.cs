/*
 * What a printer extension works with: the queue, the print ticket, and the driver and user
 * property bags.
 */
namespace Jalrovik.Driver.Core.Types
{
    public interface IPrinterExtensionContext
    {
        IPrinterQueue Queue { get; }
        IPrintSchemaTicket Ticket { get; }
        IPrinterPropertyBag DriverProperties { get; }
        IPrinterPropertyBag UserProperties { get; }
    }
}
