/*
 * Data-contract pair of a property name and an option name; GpdConstraintCombination holds lists
 * of these.
 */
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.UPDLibrary.GPD
{
    [DataContractAttribute]
    class GpdPrinterProperty
    {
        [DataMemberAttribute]
        public string Property { get; private set; }

        [DataMemberAttribute]
        public string Option { get; private set; }

        public GpdPrinterProperty(string property, string option)
        {
            Property = property;
            Option = option;
        }
    }
}
