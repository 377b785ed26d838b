namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// Levels of the AnalyticsMember attribute.
    /// </summary>
    public static class AnalyticsMemberType
    {
        public const int Feature = 1;
    }
}
