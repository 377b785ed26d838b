/*
 * Describes one media size entry of model data as a DataContract class whose public fields a
 * data-contract serializer fills by member name. A shared table, MediaSizeValuesMap, turns a
 * ValueID into a Print Schema page size name. The static table is not a data member and never
 * comes from the serialized input. Many keys share one name, most often NorthAmericaLetter, and
 * names such as Oficio, JapanYou2Envelope and JapanHagakiPostcard also appear under several keys,
 * so a name does not lead back to a single ValueID. A duplicate key added to the initializer would
 * throw ArgumentException while the type initializes, making every use of the class fail.
 */
using System.Collections.Generic;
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
        /// <summary>
        /// The table is keyed by int, so this ushort converts implicitly for lookup. Its keys are 1
        /// to 118, 256 to 260, 265 to 281, 283 to 299, 396 and 540. For any other ValueID, the
        /// indexer throws KeyNotFoundException and TryGetValue returns false.
        /// </summary>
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
        /// <summary>
        /// The ushort arrays come in X/Y pairs and stay null when the input omits them, because
        /// deserialization does not run field initializers. Nothing here ties the lengths of a pair
        /// together, so readers must check each array.
        /// </summary>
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

        /// <summary>
        /// Page size names by ValueID.
        /// </summary>
        public static readonly Dictionary<int, string> MediaSizeValuesMap = new Dictionary<int, string>()
            {
                {1, "NorthAmericaLetter"}, {2, "NorthAmericaLetter"}, {3, "NorthAmericaTabloid"}, {4, "NorthAmericaLetter"}, {5, "NorthAmericaLegal"},
                {6, "NorthAmericaStatement"}, {7, "NorthAmericaExecutive"}, {8, "ISOA3"}, {9, "ISOA4"}, {10, "NorthAmericaLetter"},
                {11, "ISOA5"}, {12, "JISB4"}, {13, "JISB5"}, {14, "OtherMetricFolio"}, {15, "NorthAmericaLetter"},
                {16, "NorthAmericaLetter"}, {17, "NorthAmericaLetter"}, {18, "NorthAmericaLetter"}, {19, "NorthAmericaNumber9Envelope"}, {20, "NorthAmericaNumber10Envelope"},
                {21, "NorthAmericaLetter"}, {22, "NorthAmericaLetter"}, {23, "NorthAmericaLetter"}, {24, "NorthAmericaLetter"}, {25, "NorthAmericaLetter"},
                {26, "NorthAmericaLetter"}, {27, "ISODLEnvelope"}, {28, "ISOC5Envelope"}, {29, "NorthAmericaLetter"}, {30, "ISOC4Envelope"},
                {31, "JapanYou2Envelope"}, {32, "NorthAmericaLetter"}, {33, "NorthAmericaLetter"}, {34, "NorthAmericaLetter"}, {35, "NorthAmericaLetter"},
                {36, "NorthAmericaLetter"}, {37, "NorthAmericaMonarchEnvelope"}, {38, "NorthAmericaLetter"}, {39, "NorthAmericaLetter"}, {40, "NorthAmericaLetter"},
                {41, "NorthAmericaLetter"}, {42, "NorthAmericaLetter"}, {43, "JapanHagakiPostcard"}, {44, "NorthAmericaLetter"}, {45, "NorthAmericaLetter"},
                {46, "NorthAmericaLetter"}, {47, "NorthAmericaLetter"}, {48, "NorthAmericaLetter"}, {49, "NorthAmericaLetter"}, {50, "NorthAmericaLetter"},
                {51, "NorthAmericaLetter"}, {52, "NorthAmericaLetter"}, {53, "NorthAmericaLetter"}, {54, "NorthAmericaLetter"}, {55, "NorthAmericaLetter"},
                {56, "NorthAmericaLetter"}, {57, "NorthAmericaLetter"}, {58, "NorthAmericaLetter"}, {59, "NorthAmericaLetter"}, {60, "NorthAmericaLetter"},
                {61, "NorthAmericaLetter"}, {62, "NorthAmericaLetter"}, {63, "NorthAmericaLetter"}, {64, "NorthAmericaLetter"}, {65, "NorthAmericaLetter"},
                {66, "NorthAmericaLetter"}, {67, "NorthAmericaLetter"}, {68, "NorthAmericaLetter"}, {69, "NorthAmericaLetter"}, {70, "NorthAmericaLetter"},
                {71, "KAKUGATA2"}, {72, "NorthAmericaLetter"}, {73, "NAGAGATA3"}, {74, "NAGAGATA4"}, {75, "NorthAmericaLetter"},
                {76, "NorthAmericaLetter"}, {77, "NorthAmericaLetter"}, {78, "NorthAmericaLetter"}, {79, "NorthAmericaLetter"}, {80, "NorthAmericaLetter"},
                {81, "NorthAmericaLetter"}, {82, "JapanDoubleHagakiPostcardRotated"}, {83, "NorthAmericaLetter"}, {84, "NorthAmericaLetter"}, {85, "NorthAmericaLetter"},
                {86, "NorthAmericaLetter"}, {87, "NorthAmericaLetter"}, {88, "NorthAmericaLetter"}, {89, "NorthAmericaLetter"}, {90, "NorthAmericaLetter"},
                {91, "JapanYou4Envelope"}, {92, "NorthAmericaLetter"}, {93, "NorthAmericaLetter"}, {94, "NorthAmericaLetter"}, {95, "NorthAmericaLetter"},
                {96, "NorthAmericaLetter"}, {97, "NorthAmericaLetter"}, {98, "NorthAmericaLetter"}, {99, "NorthAmericaLetter"}, {100, "NorthAmericaLetter"},
                {101, "NorthAmericaLetter"}, {102, "NorthAmericaLetter"}, {103, "NorthAmericaLetter"}, {104, "NorthAmericaLetter"}, {105, "NorthAmericaLetter"},
                {106, "NorthAmericaLetter"}, {107, "NorthAmericaLetter"}, {108, "NorthAmericaLetter"}, {109, "NorthAmericaLetter"}, {110, "NorthAmericaLetter"},
                {111, "NorthAmericaLetter"}, {112, "NorthAmericaLetter"}, {113, "NorthAmericaLetter"}, {114, "NorthAmericaLetter"}, {115, "NorthAmericaLetter"},
                {116, "NorthAmericaLetter"}, {117, "NorthAmericaLetter"}, {118, "NorthAmericaLetter"}, {256, "NorthAmericaLetter"}, {257, "ISOA6"}, {258, "JISB6"}, {259, "ISOB5Envelope"}, {260, "NorthAmericaPersonalEnvelope"},
                {265, "NorthAmericaLetter"}, {266, "Stockform"}, {267, "JapanHagakiPostcard"}, {268, "JapanDoubleHagakiPostcardRotated"},
                {269, "NorthAmericaLetter"}, {270, "NorthAmericaLetter"}, {271, "NorthAmericaLetter"}, {272, "NorthAmericaLetter"}, {273, "NorthAmericaLetter"},
                {274, "NorthAmericaLetter"}, {275, "NorthAmericaLetter"}, {276, "NorthAmericaLetter"}, {277, "NorthAmericaLetter"}, {278, "NorthAmericaLetter"},
                {279, "JapanYou2Envelope"}, {280, "JapanYou4Envelope"}, {281, "Oficio2"},
                {283, "NorthAmericaLetter"}, {284, "NorthAmericaLetter"}, {285, "LedgerFull"}, {286, "PRC8K"}, {287, "PRC16K"}, {288, "Oficio"},
                {289, "Oficio"}, {290, "Oficio"}, {291, "NorthAmericaLetter"}, {292, "Foolscap"}, {293, "ISOA0"}, {294, "ISOA1"}, {295, "ISOA2"}, {296, "JISB1"}, {297, "JISB2"}, {298, "JISB3"}, {299, "ISOSRA3"},
                {396, "NorthAmericaLetter"}, {540, "YOUNAGA3"},
            };
    }
}
