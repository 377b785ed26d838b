/*
 * Print-schema capabilities contract: copy-count limits and imageable size, features found by
 * name, by name and namespace, or by key name, each feature's options, the option a print ticket
 * selects, and read and write streams.
 */
using System.Collections.Generic;
using System.IO;

namespace Jalrovik.Driver.Core.Types
{
    public interface IPrintSchemaCapabilities
    {
        uint JobCopiesAllDocumentsMaxValue { get; }
        uint JobCopiesAllDocumentsMinValue { get; }
        IPrintSchemaPageImageableSize PageImageableSize { get; }
        IPrintSchemaFeature GetFeature(string featureName);
        IPrintSchemaFeature GetFeature(string featureName, string xmlNamespace);
        IPrintSchemaFeature GetFeatureByKeyName(string keyName);
        IEnumerable<IPrintSchemaOption> GetOptions(IPrintSchemaFeature feature);
        IPrintSchemaOption GetSelectedOptionInPrintTicket(IPrintSchemaFeature feature);
        Stream GetReadStream();
        Stream GetWriteStream();
    }
}
