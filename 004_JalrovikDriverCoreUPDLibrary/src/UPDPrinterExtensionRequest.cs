/*
 * Satisfies IPrinterExtensionRequest with no effect: Cancel and Complete both return without doing
 * anything.
 */
using Jalrovik.Driver.Core.Types;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    internal class UPDPrinterExtensionRequest : IPrinterExtensionRequest
    {
        public UPDPrinterExtensionRequest()
        {
        }

        public void Cancel(int statusHResult, string logMessage) {}
        public void Complete() {}
    }
}
