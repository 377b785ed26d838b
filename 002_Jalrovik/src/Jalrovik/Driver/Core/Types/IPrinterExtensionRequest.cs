/*
 * A pending request, ended either by Complete or by Cancel with an HRESULT and log text.
 */
namespace Jalrovik.Driver.Core.Types
{
    public interface IPrinterExtensionRequest
    {
        void Cancel(int statusHResult, string logMessage);
        void Complete();
    }
}
