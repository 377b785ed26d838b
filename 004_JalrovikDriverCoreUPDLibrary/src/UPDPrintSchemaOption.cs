/*
 * Reports the option chosen for one feature of a KxPrintTicket, looked up by feature name each
 * time Name is read.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Linq;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    internal class UPDPrintSchemaOption : IPrintSchemaOption
    {
        private KxPrintTicket _PrintTicket;
        private string _Feature;

        public UPDPrintSchemaOption(KxPrintTicket pt, string feature)
        {
            _PrintTicket = pt;
            _Feature = feature;
        }

        public PrintSchemaConstrainedSetting Constrained => throw new NotImplementedException();
        public string DisplayName => throw new NotImplementedException();
        /// <summary>
        /// Matches the first feature whose name equals _Feature exactly and case-sensitively;
        /// yields null when the ticket is null, no feature matches, or the feature has no option.
        /// </summary>
        public string Name => _PrintTicket?.Features.FirstOrDefault(x => x.FeatureName == _Feature)?.Option?.OptionName;
        public bool Selected => throw new NotImplementedException();
        public string XmlNamespace => throw new NotImplementedException();
    }
}
