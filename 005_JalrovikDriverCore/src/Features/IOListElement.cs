namespace Jalrovik.Driver.Core.Features
{
    /// <summary>
    /// Element of an option list that is known by one unique value (the option name).
    /// </summary>
    public interface IOListElement
    {
        bool IsSame(string uniqueValue);

        bool IsSame(IOListElement element);

        string GetUniquePropertyValue();
    }
}
