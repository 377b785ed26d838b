/*
 * Exposes the library's print capabilities through IPrintSchemaCapabilities, keeping only the
 * PTPCLibrary it was given. GetReadStream serializes the library's PrintCapabilities object anew
 * on each call.
 */
using Jalrovik.Driver.Core.Types;
using System;
using System.Collections.Generic;
using System.IO;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    internal class UPDPrintSchemaCapabilities : IPrintSchemaCapabilities
    {
        private PTPCLibrary _PTPCLibrary;

        public UPDPrintSchemaCapabilities(PTPCLibrary ptpcLibrary)
        {
            _PTPCLibrary = ptpcLibrary;
        }

        public uint JobCopiesAllDocumentsMaxValue => throw new NotImplementedException();
        public uint JobCopiesAllDocumentsMinValue => throw new NotImplementedException();
        public IPrintSchemaPageImageableSize PageImageableSize => throw new NotImplementedException();
         
        public IPrintSchemaFeature GetFeature(string featureName)
        {
            throw new NotImplementedException();
        }

        public IPrintSchemaFeature GetFeature(string featureName, string xmlNamespace)
        {
            throw new NotImplementedException();
        }

        public IPrintSchemaFeature GetFeatureByKeyName(string keyName)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IPrintSchemaOption> GetOptions(IPrintSchemaFeature feature)
        {
            throw new NotImplementedException();
        }

        public Stream GetReadStream()
        {
            // Each call builds a new MemoryStream, so the caller owns and disposes it, and the
            // content reflects the capabilities at the moment of the call.
            var stream = new MemoryStream();
            _PTPCLibrary.PrintCapabilities.WriteToPC(stream);
            // Rewinds after writing so readers start at the first byte instead of the end of the
            // data.
            stream.Seek(0, SeekOrigin.Begin);

            return stream;
        }

        public IPrintSchemaOption GetSelectedOptionInPrintTicket(IPrintSchemaFeature feature)
        {
            throw new NotImplementedException();
        }

        public Stream GetWriteStream()
        {
            throw new NotImplementedException();
        }
    }
}
