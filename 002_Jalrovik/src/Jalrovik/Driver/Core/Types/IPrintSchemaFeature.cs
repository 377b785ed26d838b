/*
 * One print-schema feature: display name and UI flag, name and namespace, a settable selected
 * option, selection type, and option lookup by name.
 */
namespace Jalrovik.Driver.Core.Types
{
    public interface IPrintSchemaFeature
    {
        string DisplayName { get; }
        bool DisplayUI { get; }
        string Name { get; }
        string XmlNamespace { get; }
        IPrintSchemaOption SelectedOption { get; set; }
        PrintSchemaSelectionType SelectionType { get; }
        IPrintSchemaOption GetOption(string optionName);
        IPrintSchemaOption GetOption(string optionName, string xmlNamespace);
    }
}
