namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// A collection of enumeration members.
    /// </summary>
    public enum ProfileRequestType
    {
        /// <summary>
        /// CheckProfileData = 0
        /// </summary>
        CheckProfileData
    }
}
