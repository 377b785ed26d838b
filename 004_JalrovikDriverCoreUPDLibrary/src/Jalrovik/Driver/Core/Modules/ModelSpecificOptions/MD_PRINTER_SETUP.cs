/*
 * Describes one device option of model data as a DataContract class filled by member name. It
 * carries two 64-bit fields that this class does not interpret. A shared table maps StringID
 * values to device option names. The static table is not a data member, so it is never read from
 * the serialized data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// Model data record read from the driver property bag (JSON): one device option.
    /// </summary>
    [DataContract]
    public class MD_PRINTER_SETUP
    {
        /// <summary>
        /// DeviceOptionMap is keyed by int, so this ushort converts implicitly for lookup, and an
        /// unlisted ID makes the indexer throw KeyNotFoundException. Keys 1086 and 1135 both map to
        /// InternalFinisher, so that name does not identify a single ID.
        /// </summary>
        [DataMember]
        public ushort StringID;
        [DataMember]
        public ushort Description;
        [DataMember]
        public ulong Confliction;
        [DataMember]
        public ulong Requirement;

        /// <summary>
        /// Device option names by StringID; the name is the Config: property of the queue.
        /// </summary>
        public static readonly Dictionary<int, string> DeviceOptionMap = new Dictionary<int, string>()
            {
                {330, "BulkFeeder"},
                {1002, "EnvelopeFeeder"},
                {1023, "HardDisk"},
                {1024, "RAMDisk"},
                {1031, "Cassette1"},
                {1032, "Cassette2"},
                {1033, "Cassette3"},
                {1034, "Cassette4"},
                {1035, "Cassette12"},
                {1036, "Cassette34"},
                {1049, "Cassette5"},
                {1060, "1000SheetFinisher"},
                {1061, "3000SheetFinisher"},
                {1062, "500SheetFinisher"},
                {1078, "Mailbox"},
                {1080, "LargeCapacityFeeder"},
                {1086, "InternalFinisher"},
                {1089, "JobSeparator"},
                {1095, "FoldingUnit"},
                {1135, "InternalFinisher"},
                {1136, "InnerFinisher"},
                {6802, "MultipurposeFeeder2"},
                {6803, "MultipurposeFeeder3"},
                {6804, "MultipurposeFeeder4"},
                {6805, "MultipurposeFeeder5"},
                {6806, "SideFeeder567"},
                {6807, "LargeCapacityFeeder34"},
                {6808, "LargeCapacitySideFeeder567"},
                {6809, "RightJobSeparator"},
                {6810, "InnerJobSeparator"},
                {6811, "4000SheetFinisher"},
                {6812, "SideFeeder5"},
                {6813, "PrinterSSD"},
                {6814, "PrinterSDCard"},
                {6815, "MailboxMainUnit"},
                {6816, "MailboxFinisher"},
                {6817, "InnerShiftTray"},
                {6818, "Inserter"},
                {6819, "ZFoldUnit"},
                {6822, "4000SheetFinisherDF7130"},
                {6823, "4000SheetFinisherDF7150"},
            };
    }
}
