namespace Jalrovik.Driver.Core.Modules.KNetManager
{
    /// <summary>
    /// Value of an on/off NetManager policy.
    /// </summary>
    public enum OnOffEnum
    {
        Off,
        On
    }
}
