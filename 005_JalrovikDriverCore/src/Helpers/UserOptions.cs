namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// Answers a user can give to a ValidateOptions question.
    /// </summary>
    public enum UserOptions
    {
        Ok,
        Yes,
        No,
        Cancel
    }
}
