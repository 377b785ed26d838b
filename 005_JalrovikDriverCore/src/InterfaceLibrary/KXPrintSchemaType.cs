namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// The print schema document an element belongs to.
    /// </summary>
    public enum KXPrintSchemaType
    {
        PrintSchemaType_None,
        PrintSchemaType_PrintTicket,
        PrintSchemaType_PrintCapabilities
    }
}
