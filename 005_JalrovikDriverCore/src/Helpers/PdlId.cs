namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// Page description languages, by the IDs of the model data (driver property "Pdl").
    /// </summary>
    public enum PdlId
    {
        PD_PDL_ID_XL = 0,
        PD_PDL_ID_XPS = 11,
        PD_PDL_ID_OPENXPS = 12
    }
}
