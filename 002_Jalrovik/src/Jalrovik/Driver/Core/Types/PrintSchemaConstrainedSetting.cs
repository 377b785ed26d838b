namespace Jalrovik.Driver.Core.Types
{
    public enum PrintSchemaConstrainedSetting
    {
        None,
        PrintTicket,
        Admin,
        Device
    }
}
