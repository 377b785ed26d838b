/*
 * Two profile kinds: Base, numbered 0, and Custom, numbered 1.
 */
namespace Jalrovik.Driver.Core.Modules.Profiles
{
    public enum ProfileType
    {
        Base,

        Custom
    }
}
