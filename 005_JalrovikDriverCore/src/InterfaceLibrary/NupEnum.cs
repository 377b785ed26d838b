namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// Pages per sheet allowed by the NetManager policy.
    /// </summary>
    public enum NupEnum
    {
        Off,
        Nup_2,
        Nup_4,
        Nup_6,
        Nup_9,
        Nup_12,
        Nup_16,
        Nup_25
    }
}
