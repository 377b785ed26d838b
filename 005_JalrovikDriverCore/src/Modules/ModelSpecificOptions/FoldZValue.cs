namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// Z-folds a media type supports.
    /// </summary>
    public enum FoldZValue
    {
    }
}
