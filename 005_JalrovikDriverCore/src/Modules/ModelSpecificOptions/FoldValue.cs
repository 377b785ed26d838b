namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// Folds a media type or size supports.
    /// </summary>
    public enum FoldValue
    {
        NoFoldSupport,
        BiFoldOnly,
        TriFoldOnly,
        ZFoldOnly,
        HalfZFoldOnly
    }
}
