/*
 * Data contract record for one media source in model data. It holds identifiers, size and feature
 * flags, duplex and staple support, size limits in tenths of a millimetre, and media type and size
 * fields.
 */
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// Model data record read from the driver property bag (JSON): one media source. Sizes in 0.1 mm.
    /// </summary>
    [DataContract]
    public class MD_MEDIA_SOURCE
    {
        /// <summary>
        /// A DataMember with no Name is serialized under the field's own name, so renaming any
        /// field here stops it from being read from existing data.
        /// </summary>
        [DataMember]
        public ushort StringID;
        [DataMember]
        public ushort ValueID;
        [DataMember]
        public bool bStandSize;
        [DataMember]
        public bool bEnvSize;
        [DataMember]
        public bool bCustomPaper;
        [DataMember]
        public bool bCustomEnv;
        [DataMember]
        public bool bDuplex;
        [DataMember]
        public bool bStaple;
        /// <summary>
        /// Limits are in 0.1 mm, so 1480 means 148.0 mm, and a ushort caps them at 6553.5 mm.
        /// </summary>
        [DataMember]
        public ushort WidthMin;
        [DataMember]
        public ushort HeightMin;
        [DataMember]
        public ushort WidthMax;
        [DataMember]
        public ushort HeightMax;
        [DataMember]
        public uint MediaType;
        [DataMember]
        public uint MediaSize;
    }
}
