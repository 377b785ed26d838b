/*
 * Plain data holder for a client-server flag plus server and printer names.
 */
namespace Jalrovik.Driver.Core.Helpers
{
    public class PrinterEnvironment
    {
        public bool IsClientServerEnvironment { get; set; }
        public string ServerName { get; set; }
        public string PrinterName { get; set; }
    }
}
