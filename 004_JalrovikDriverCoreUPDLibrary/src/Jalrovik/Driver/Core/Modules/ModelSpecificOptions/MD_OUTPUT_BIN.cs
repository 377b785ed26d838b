using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// Model data record read from the driver property bag (JSON).
    /// </summary>
    [DataContract]
    public class MD_OUTPUT_BIN
    {
        [DataMember]
        public ushort StringID;
        [DataMember]
        public ushort ValueID;
        [DataMember]
        public ushort Finisher;
        [DataMember]
        public ushort Direction;
        [DataMember]
        public bool bIsSorter;
        [DataMember]
        public ushort Mailbox;
    }
}
