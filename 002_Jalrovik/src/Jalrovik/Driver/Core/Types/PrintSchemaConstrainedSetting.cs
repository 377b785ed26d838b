/*
 * An enum with no named members, so its default is the unnamed value 0.
 */
namespace Jalrovik.Driver.Core.Types
{
    public enum PrintSchemaConstrainedSetting
    {
    }
}
