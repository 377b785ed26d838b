using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// Model data record read from the driver property bag (JSON): one media type.
    /// </summary>
    [DataContract]
    public class MD_MEDIA_TYPE
    {
        [DataMember]
        public ushort StringID;
        [DataMember]
        public ushort ValueID;
        [DataMember]
        public bool bDuplex;
        [DataMember]
        public bool bStaple;
        [DataMember]
        public bool bPunch;
        [DataMember]
        public ushort Fold;
        [DataMember]
        public ushort FoldZ;
        [DataMember]
        public bool ZStaple;
        [DataMember]
        public bool ZPunch;
        [DataMember]
        public ushort ZFold;
    }
}
