/*
 * Holds one finisher record of model data as a value type. Its public fields are DataContract
 * members, so a data-contract serializer fills them by name, and fields absent from the input keep
 * their default values. Being a struct, each assignment copies the whole record.
 */
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// Model data record read from the driver property bag (JSON).
    /// </summary>
    [DataContract]
    public struct MD_FINISHER
    {
        [DataMember]
        public bool bSort;
        [DataMember]
        public bool bStaple;
        [DataMember]
        public bool bCollate;
        [DataMember]
        public bool bBulkMailbox;
        [DataMember]
        public ushort Punch;
        [DataMember]
        public bool bOffset;
        [DataMember]
        public bool bBookletStitch;
        [DataMember]
        public ushort Direction;
        [DataMember]
        public uint MediaSize_FD;
        [DataMember]
        public uint MediaSize_FU;
        [DataMember]
        public bool bStapleCount;
        [DataMember]
        public ushort MAXStapleA;
        [DataMember]
        public ushort MAXStapleB;
    }
}
