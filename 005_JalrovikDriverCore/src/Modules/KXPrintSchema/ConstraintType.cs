/*
 * Holds the constrained values as an enum, whereas PSOption.Constrained returns the raw attribute
 * text.
 */
namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// Optionのconstrained属性（psk:None、psk:PrintTicketSettings、psk:AdminSettings、psk:DeviceSettings）
    /// NotSpecified: 属性なし DEFAULT: 既定の扱い
    /// </summary>
    public enum ConstraintType
    {
        NotSpecified,
        DEFAULT,
        None,
        PrintTicketSettings,
        AdminSettings,
        DeviceSettings
    }
}
