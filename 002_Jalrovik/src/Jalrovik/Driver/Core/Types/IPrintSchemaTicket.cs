using System.IO;

namespace Jalrovik.Driver.Core.Types
{
    /// <summary>
    /// Print ticket contract: the copy count, feature lookup, validate and commit calls that each
    /// return an IPrintSchemaAsyncOperation, NotifyXmlChanged, the matching capabilities, and read
    /// and write streams.
    /// </summary>
    public interface IPrintSchemaTicket
    {
        uint JobCopiesAllDocuments { get; set; }
        IPrintSchemaFeature GetFeature(string featureName);
        IPrintSchemaFeature GetFeature(string featureName, string xmlNamespace);
        IPrintSchemaFeature GetFeatureByKeyName(string featureName);
        IPrintSchemaAsyncOperation ValidateAsync();
        IPrintSchemaAsyncOperation CommitAsync(IPrintSchemaTicket printTicketCommit);
        void NotifyXmlChanged();
        IPrintSchemaCapabilities GetCapabilities();
        Stream GetReadStream();
        Stream GetWriteStream();
    }
}
