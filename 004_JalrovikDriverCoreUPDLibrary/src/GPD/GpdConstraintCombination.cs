/*
 * Data-contract record pairing a feature name and option with a list of property-option pairs
 * called ConstraintCombination; GpdData keeps these in DeviceConstraintCombinations.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.UPDLibrary.GPD
{
    [DataContractAttribute]
    class GpdConstraintCombination
    {
        [DataMemberAttribute]
        public string Feature { get; private set; }

        [DataMemberAttribute]
        public string Option { get; private set; }

        [DataMemberAttribute]
        public List<GpdPrinterProperty> ConstraintCombination { get; set; }

        /// <summary>
        /// The property argument is stored as Feature, and the list is kept by reference.
        /// </summary>
        public GpdConstraintCombination(string property, string option, List<GpdPrinterProperty> constraintCombination)
        {
            Feature = property;
            Option = option;
            ConstraintCombination = constraintCombination;
        }
    }
}
