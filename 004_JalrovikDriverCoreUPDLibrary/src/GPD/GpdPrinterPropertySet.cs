/*
 * Data-contract record of a property name with its option names and constraint strings; GpdData
 * keeps these in PrinterProperties.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.UPDLibrary.GPD
{
    [DataContractAttribute]
    class GpdPrinterPropertySet
    {
        [DataMemberAttribute]
        public string Property { get; private set; }

        [DataMemberAttribute]
        public List<string> Options { get; private set; }

        [DataMemberAttribute]
        public List<string> Constraints { get; private set; }

        /// <summary>
        /// Both lists are kept by reference rather than copied.
        /// </summary>
        public GpdPrinterPropertySet(string property, List<string> options, List<string> constraints)
        {
            Property = property;
            Options = options;
            Constraints = constraints;
        }
    }
}
