using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// Model data record read from the driver property bag (JSON).
    /// </summary>
    [DataContract]
    public class MD_MEDIA_SIZE
    {
        [DataMember]
        public ushort StringID;
        [DataMember]
        public ushort Description;
        [DataMember]
        public ushort ValueID;
        [DataMember]
        public uint BitmapID;
        [DataMember]
        public ushort Mode;
        [DataMember]
        public ushort PageSizeMmX;
        [DataMember]
        public ushort PageSizeMmY;
        [DataMember]
        public ushort[] PageOffsetPortMmX;
        [DataMember]
        public ushort[] PageOffsetPortMmY;
        [DataMember]
        public ushort[] PrintablePortX;
        [DataMember]
        public ushort[] PrintablePortY;
        [DataMember]
        public ushort[] PageOffsetLandMmX;
        [DataMember]
        public ushort[] PageOffsetLandMmY;
        [DataMember]
        public ushort[] PrintableLandX;
        [DataMember]
        public ushort[] PrintableLandY;
        [DataMember]
        public bool bStaple;
        [DataMember]
        public bool bDuplex;
        [DataMember]
        public ushort Punch;
        [DataMember]
        public ushort Fold;
    }
}
