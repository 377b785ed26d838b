namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// Rules of the features that do not depend on the print ticket.
    /// </summary>
    public interface IFeatureLogic
    {
        /// <summary>
        /// 0: valid, 1: empty, 2: contains a space, 3: not ASCII, 4: not of the form local@domain.
        /// </summary>
        int IsValidEmailAddress(string address);
    }
}
