/*
 * Declares no members; IPrintSchemaCapabilities exposes it as PageImageableSize.
 */
namespace Jalrovik.Driver.Core.Types
{
    public interface IPrintSchemaPageImageableSize
    {
    }
}
