using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// Model data record: for one choice of installed device options, the bits of the available media sources and output bins.
    /// </summary>
    [DataContract]
    public struct MD_ENTRY_CODE
    {
        [DataMember]
        public uint Choice;
        [DataMember]
        public uint MediaSource;
        [DataMember]
        public uint OutputBin;
    }
}
