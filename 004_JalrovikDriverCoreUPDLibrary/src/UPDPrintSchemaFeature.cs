/*
 * Presents one named feature of a shared KxPrintTicket as an IPrintSchemaFeature, holding only the
 * ticket reference and the feature name.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    internal class UPDPrintSchemaFeature : IPrintSchemaFeature
    {
        private KxPrintTicket _PrintTicket;
        private string _Feature;

        public UPDPrintSchemaFeature(KxPrintTicket pt, string feature)
        {
            _PrintTicket = pt;
            _Feature = feature;
        }

        public string DisplayName => throw new NotImplementedException();
        public bool DisplayUI => throw new NotImplementedException();
        public string Name => _Feature;
        /// <summary>
        /// Builds a new option wrapper on every get; the wrapper reads the ticket when asked, so it
        /// reflects changes made to the shared ticket after this feature was created.
        /// </summary>
        public IPrintSchemaOption SelectedOption { get => new UPDPrintSchemaOption(_PrintTicket, _Feature); set => throw new NotImplementedException(); }
        public PrintSchemaSelectionType SelectionType => throw new NotImplementedException();
        public string XmlNamespace => throw new NotImplementedException();

        public IPrintSchemaOption GetOption(string optionName)
        {
            throw new NotImplementedException();
        }

        public IPrintSchemaOption GetOption(string optionName, string xmlNamespace)
        {
            throw new NotImplementedException();
        }
    }
}
