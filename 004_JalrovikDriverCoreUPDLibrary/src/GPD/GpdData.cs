/*
 * Data-contract container for one set of GPD data: integer minimum and maximum width and height,
 * plus lists of paper sizes, printer property sets, feature sets and device constraint
 * combinations.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.UPDLibrary.GPD
{
    [DataContractAttribute]
    class GpdData
    {
        [DataMemberAttribute]
        public int MinimumWidth { get; set; }

        [DataMemberAttribute]
        public int MinimumHeight { get; set; }

        [DataMemberAttribute]
        public int MaximumWidth { get; set; }

        [DataMemberAttribute]
        public int MaximumHeight { get; set; }

        [DataMemberAttribute]
        public List<GpdPaperSizeOption> PaperSizes { get; private set; }

        [DataMemberAttribute]
        public List<GpdPrinterPropertySet> PrinterProperties { get; private set; }

        [DataMemberAttribute]
        public List<GpdFeatureSet> Features { get; private set; }

        [DataMemberAttribute]
        public List<GpdConstraintCombination> DeviceConstraintCombinations { get; private set; }

        /// <summary>
        /// Starts every list empty. Because the list setters are private, callers fill these lists
        /// with Add rather than replacing them.
        /// </summary>
        public GpdData()
        {
            PaperSizes = new List<GpdPaperSizeOption>();
            PrinterProperties = new List<GpdPrinterPropertySet>();
            Features = new List<GpdFeatureSet>();
            DeviceConstraintCombinations = new List<GpdConstraintCombination>();
        }
    }
}
