/*
 * One option of a feature: its names, namespace, selected flag and constraint state.
 */
namespace Jalrovik.Driver.Core.Types
{
    public interface IPrintSchemaOption
    {
        PrintSchemaConstrainedSetting Constrained { get; }
        string DisplayName { get; }
        string Name { get; }
        bool Selected { get; }
        string XmlNamespace { get; }
    }
}
