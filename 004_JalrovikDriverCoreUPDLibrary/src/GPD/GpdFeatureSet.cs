/*
 * Data-contract record holding a feature name and a list of option names; GpdData keeps these in
 * Features.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.UPDLibrary.GPD
{
    [DataContractAttribute]
    class GpdFeatureSet
    {
        [DataMemberAttribute]
        public string Feature { get; private set; }

        [DataMemberAttribute]
        public List<string> Options { get; private set; }

        /// <summary>
        /// The options list is stored by reference and shared with the caller.
        /// </summary>
        public GpdFeatureSet(string feature, List<string> options)
        {
            Feature = feature;
            Options = options;
        }
    }
}
