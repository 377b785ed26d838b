/*
 * Wraps a print ticket as an IPrintSchemaTicket working over either a system-supplied ticket or a
 * raw data stream. The constructor converts the incoming data into a private KxPrintTicket through
 * a PTPCLibrary built from the property bags, GPD data and driver flags; features, copies and the
 * read stream are then served from that in-memory ticket. Commit and CommitAsync send a ticket
 * back: in system mode they convert it and write it into the system ticket, in stream mode they
 * rewind the stream.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.Data;
using Jalrovik.Driver.Core.UPDLibrary.GPD;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.IO;
using System.Linq;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    internal class UPDPrintSchemaTicket : IPrintSchemaTicket
    {
        /// <summary>
        /// Null selects stream mode; it is checked before _PTDataStream everywhere, so a system
        /// ticket wins when both are given.
        /// </summary>
        IPrintSchemaTicket _SystemPrintSchemaTicket;
        private PTPCLibrary _PTPCLibrary;
        private KxPrintTicket _PrintTicket;
        private Stream _PTDataStream;
        private IPrintSchemaCapabilities _PrintSchemaCapabilities;

        public PTPCLibrary PTPCLibrary => _PTPCLibrary;

        public UPDPrintSchemaTicket(
            IPrintSchemaTicket printSchemaTicket,
            string driverVersion,
            IPrinterPropertyBag dpb,
            IPrinterPropertyBag qpb,
            GpdData gpd,
            Stream ptData,
            bool isPCLDriver)
        {
            _SystemPrintSchemaTicket = printSchemaTicket;
            _PTPCLibrary = new PTPCLibrary(dpb, qpb, gpd, driverVersion, isPCLDriver);
            _PrintTicket = new KxPrintTicket();
            // The stream is kept, not disposed, because later commits rewind it and write into it.
            _PTDataStream = ptData;

            if (_SystemPrintSchemaTicket != null)
            {
                using (var stream = _SystemPrintSchemaTicket.GetReadStream())
                {
                    _PTPCLibrary.DataToPrintTicket(_PrintTicket, stream);
                }
            }
            else if (_PTDataStream != null)
            {
                // Reads from the stream's current position and leaves the stream open.
                _PTPCLibrary.DataToPrintTicket(_PrintTicket, _PTDataStream);
            }
        }

        public uint JobCopiesAllDocuments
        {
            // A missing parameter passes null to uint.Parse, which throws ArgumentNullException;
            // non-numeric text throws FormatException.
            get => uint.Parse(_PrintTicket.Parameters.FirstOrDefault(x => x.ParameterInitName == "JobCopiesAllDocuments")?.ParameterInitValue);
            set
            {
                var v =_PrintTicket.Parameters.FirstOrDefault(x => x.ParameterInitName == "JobCopiesAllDocuments");
                // Setting when the parameter is absent does nothing; a value of 3 is stored as the
                // text "3".
                if (v != null) 
                    v.ParameterInitValue =  value.ToString();
            }
        }

        public IPrintSchemaAsyncOperation CommitAsync(IPrintSchemaTicket printTicketCommit)
        {
            if (_SystemPrintSchemaTicket != null)
            {
                using (var stream = printTicketCommit.GetReadStream())
                {
                    var pt = new KxPrintTicket();
                    pt.LoadFromPT(stream);

                    using (var stream2 = _SystemPrintSchemaTicket.GetWriteStream())
                    {
                        _PTPCLibrary.PrintTicketToData(pt, stream2);
                    }
                }
            }
            else if  (_PTDataStream != null)
            {
                // Only rewinds; the ticket is written into the stream later by
                // UPDPrintSchemaAsyncOperation.Start, which also trims the stream's length.
                _PTDataStream?.Seek(0, SeekOrigin.Begin);
            }

            // In system mode the operation's constructor starts the system ticket's own commit
            // right after the data above was written to it.
            return new UPDPrintSchemaAsyncOperation(_PTPCLibrary, _SystemPrintSchemaTicket, printTicketCommit, _PTDataStream);
        }

        public void Commit(IPrintSchemaTicket printTicketCommit)
        {
            if (_SystemPrintSchemaTicket != null)
            {
                using (var stream = printTicketCommit.GetReadStream())
                {
                    var pt = new KxPrintTicket();
                    pt.LoadFromPT(stream);

                    using (var stream2 = _SystemPrintSchemaTicket.GetWriteStream())
                    {
                        _PTPCLibrary.PrintTicketToData(pt, stream2);
                        return;
                    }
                }
            }

            // Reached only without a system ticket; unlike CommitAsync's operation, nothing is
            // written into the data stream, it is just rewound.
            if  (_PTDataStream != null)
            {
                _PTDataStream?.Seek(0, SeekOrigin.Begin);
            }
        }

        public IPrintSchemaCapabilities GetCapabilities()
        {
            // Created once and cached, so every call returns the same capabilities object.
            if (_PrintSchemaCapabilities == null)
                _PrintSchemaCapabilities = new UPDPrintSchemaCapabilities(_PTPCLibrary);

           return _PrintSchemaCapabilities;
        }

        public IPrintSchemaFeature GetFeature(string featureName)
        {
            // All three lookups build the same wrapper from the name alone, without checking that
            // the feature exists in the ticket.
            return new UPDPrintSchemaFeature(_PrintTicket, featureName);
        }
        public IPrintSchemaFeature GetFeature(string featureName, string xmlNamespace)
        {
            return new UPDPrintSchemaFeature(_PrintTicket, featureName);
        }
        public IPrintSchemaFeature GetFeatureByKeyName(string featureName)
        {
            return new UPDPrintSchemaFeature(_PrintTicket, featureName);
        }

        public Stream GetReadStream()
        {
            // Serializes the current in-memory ticket into a new, rewound MemoryStream on each
            // call; the caller owns it.
            var stream = new MemoryStream();
            _PrintTicket.WriteToPT(stream);
            stream.Seek(0, SeekOrigin.Begin);

            return stream;
        }

        public Stream GetWriteStream()
        {
            return new KxPTWriteStream(_PrintTicket);
        }

        public void NotifyXmlChanged()
        {
            throw new NotImplementedException();
        }

        public IPrintSchemaAsyncOperation ValidateAsync()
        {
            throw new NotImplementedException();
        }
    }
}
