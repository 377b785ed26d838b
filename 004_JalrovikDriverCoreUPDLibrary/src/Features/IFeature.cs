/*
 * Contract for each printer feature: add its options to the print capabilities, and convert
 * settings between print tickets and UPDData in both directions.
 */
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    internal interface IFeature
    {
        void AddToPrintCapabities(KxPrintCapabilities printCap);
        void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData);
        void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData);
    }
}
