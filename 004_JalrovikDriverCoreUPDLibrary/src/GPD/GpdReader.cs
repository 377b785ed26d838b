/*
 * Loads printer description data into a GpdData object from resources embedded in this assembly.
 * GetGpdData looks for a Model element in an embedded XML resource by case-insensitive name and
 * deserializes the JSON text inside it. GetGpdData2 instead reads a line-based GPD resource and
 * keeps a stack of GpdEntry records for the nested brace blocks. As each option block closes, it
 * fills paper sizes, features and printer properties; constraint lines are handled as they are
 * read. Names become PrintTicket names through a PrintSchemaKeywordMap line in the block if there
 * is one, otherwise through _GpdToPTKeywordMap. InvalidCombination lines are collected during the
 * scan and resolved only after the whole file is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Runtime.Serialization.Json;
using System.Linq;
using System.Reflection;

namespace Jalrovik.Driver.Core.UPDLibrary.GPD
{
    /// <summary>
    /// GPDファイルを読み込む。
    /// </summary>
    internal class GpdReader
    {
        /// <summary>
        /// GetGpdData matches this value case-insensitively against Model names, and GetGpdData2
        /// appends it to the library namespace to form a resource name; it is set once, in the
        /// constructor.
        /// </summary>
        private string _GpdName;

        /// <summary>
        /// GPDファイルの読み込みを行うことができる、<see cref="GpdReader"/> クラスの新しいインスタンスを初期化する。
        /// </summary>
        /// <param name="gpdName">読み込むGPDファイル名。</param>
        public GpdReader(string gpdName)
        {
            _GpdName = gpdName;
        }

        /// <summary>
        /// GPDファイルをUPD内部構造に読み込む。
        /// </summary>
        /// <returns><see cref="GpdData"/> インスタンス。</returns>
        public GpdData GetGpdData()
        {
            // The XML resource name is fixed and does not depend on _GpdName; if no resource has
            // that name, GetManifestResourceStream returns null and XmlReader.Create throws
            // ArgumentNullException.
            using (var stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream("Jalrovik.Driver.Core.UPDLibrary.Data.UPDgpd.xml"))
            {
                // Comments, processing instructions and whitespace-only nodes are skipped, so the
                // single Read after a Model start tag lands directly on its content instead of on
                // indentation.
                var readerSettings = new XmlReaderSettings();
                readerSettings.IgnoreComments = true;
                readerSettings.IgnoreProcessingInstructions = true;
                readerSettings.IgnoreWhitespace = true;

                using (var reader = XmlReader.Create(stream, readerSettings))
                {
                    // ReadToFollowing moves forward in document order to the next Model element at
                    // any depth; it returns false at the end of the document, which leads to the
                    // null return.
                    while (reader.ReadToFollowing("Model"))
                    {
                        // Both sides are lowered with the current culture, so ModelA and modela
                        // match; the first matching Model wins, and any later one with the same
                        // name is never read.
                        if (reader["Name"].ToLower() == _GpdName.ToLower())
                        {
                            // Read moves from the Model start tag to its first child node; if the
                            // document ends there, the loop is left and null is returned.
                            if (!reader.Read())
                            {
                                break;
                            }
                            // The model data must be plain text directly inside Model; a nested
                            // element or a CDATA section gives another node type and ends in
                            // InvalidDataException.
                            if (reader.NodeType == XmlNodeType.Text)
                            {
                                // The text is copied into a memory stream because
                                // DataContractJsonSerializer reads from a Stream; new
                                // StreamWriter(Stream) writes UTF-8, which the serializer accepts.
                                using(var ms = new MemoryStream())
                                using(var sw = new StreamWriter(ms))
                                {
                                    sw.Write(reader.Value);
                                    // Flush moves the buffered characters into ms before
                                    // rewinding; without it the serializer could see an empty or
                                    // partial stream.
                                    sw.Flush();
                                    var ser = new DataContractJsonSerializer(typeof(GpdData));
                                    // Rewinding is required because writing left the position at
                                    // the end of the JSON.
                                    ms.Position = 0;
                                    // Returning from inside the using blocks disposes the writer
                                    // and the memory stream only after ReadObject has built the
                                    // object; malformed JSON surfaces as a serializer exception.
                                    return ser.ReadObject(ms) as GpdData;
                                }
                            }
                            else
                            {
                                throw new InvalidDataException();
                            }
                        }
                    }
                }
            }
            // Reached when no Model name matches, or when the reader runs out of nodes right after
            // a matching start tag.
            return null;
        }

        /// <summary>
        /// GPD解析のために一時的に格納するデータ構造。
        /// </summary>
        private class GpdEntry
        {
            /// <summary>
            /// GPDエントリの名前を取得または設定する。
            /// </summary>
            public GpdEntryType EntryName { get; set; }

            /// <summary>
            /// GPDエントリの値を取得または設定する。
            /// </summary>
            public string EntryValue { get; set; }

            /// <summary>
            /// 置換後GPDエントリの値を取得または設定する。
            /// </summary>
            public string EntryValueSubst { get; set; }

            /// <summary>
            /// GPDキーワードがPrinterPropertiesであることを示す値を取得または設定する。
            /// </summary>
            public bool IsPrinterProperty { get; set; }

            /// <summary>
            /// エントリ値が未設定の <see cref="GpdEntry"/> クラスの新しいインスタンスを初期化する。
            /// </summary>
            public GpdEntry()
            {
                // A fresh entry starts as None, so a brace that follows no keyword line pushes an
                // entry that matches none of the Feature or Option checks.
                this.EntryName = GpdEntryType.None;
            }

            /// <summary>
            /// エントリ値に指定した値を設定する <see cref="GpdEntry"/> クラスの新しいインスタンスを初期化する。
            /// </summary>
            /// <param name="name">エントリ名。</param>
            /// <param name="value">値。</param>
            public GpdEntry(GpdEntryType name, string value)
            {
                this.EntryName = name;
                this.EntryValue = value;
            }

            /// <summary>
            /// 指定した <see cref="GpdEntry"/> インスタンスをもとにした <see cref="GpdEntry"/> クラスの新しいインスタンスを初期化する。
            /// </summary>
            /// <param name="entry">初期データとなる <see cref="GpdEntry"/> インスタンス。</param>
            public GpdEntry(GpdEntry entry)
            {
                // All four values are copied so that invalids keeps a snapshot. If a live entry
                // later has its EntryValueSubst renamed from On to Collated, the snapshot still
                // holds On.
                this.EntryName = entry.EntryName;
                this.EntryValue = entry.EntryValue;
                this.EntryValueSubst = entry.EntryValueSubst;
                this.IsPrinterProperty = entry.IsPrinterProperty;
            }
        }

        /// <summary>
        /// GPD解析時の言語レベル。
        /// </summary>
        private enum GpdEntryType
        {
            /// <summary>
            /// Feature and Option are set from *Feature and *Option lines, and they are the kinds
            /// the block-closing and keyword-map logic acts on.
            /// </summary>
            Feature,
            Option,
            Constraints,
            /// <summary>
            /// Switch and Case blocks are pushed like any other block, but an option inside them
            /// sits more than one level below its feature and is not recorded on close.
            /// </summary>
            Switch,
            Case,
            InvalidCombination,
            /// <summary>
            /// Others marks any line the parser does not recognise, and it carries a null value.
            /// </summary>
            Others,
            None
        }

        /// <summary>
        /// One table serves feature names and option names alike, so a key such as A4 is translated
        /// wherever it appears; lookups use the default case-sensitive comparer.
        /// </summary>
        private readonly Dictionary<string, string> _GpdToPTKeywordMap = new Dictionary<string, string>()
        {
            {"PaperSize", "PageMediaSize"},

            {"Orientation", "PageOrientation"},
            {"PORTRAIT", "Portrait"},
            {"LANDSCAPE_CC90", "Landscape"},

            {"MediaType", "PageMediaType"},

            {"Duplex", "JobDuplexAllDocumentsContiguously"},

            {"OutputBin", "JobOutputBin"},

            {"ColorMode", "PageOutputColor"},

            {"Collate", "DocumentCollate"},

            {"CUSTOMSIZE", "CustomMediaSize"},
            {"10X11", "NorthAmerica10x11"},
            {"10X14", "NorthAmerica10x14"},
            {"11X17", "NorthAmerica11x17"},
            {"9X11", "NorthAmerica9x11"},
            {"A_PLUS", "NorthAmericaSuperA"},
            {"A2", "ISOA2"},
            {"A3", "ISOA3"},
            {"A3_EXTRA", "ISOA3Extra"},
            {"A4", "ISOA4"},
            {"A4_EXTRA", "ISOA4Extra"},
            {"A4_PLUS", "OtherMetricA4Plus"},
            {"A5", "ISOA5"},
            {"A5_EXTRA", "ISOA5Extra"},
            {"A6", "ISOA6"},
            {"B_PLUS", "NorthAmericaSuperB"},
            {"B4", "JISB4"},
            {"B5", "JISB5"},
            {"B5_EXTRA", "ISOB5Extra"},
            {"B6_JIS", "JISB6"},
            {"CSHEET", "NorthAmericaCSheet"},
            {"DBL_JAPANESE_POSTCARD", "JapanDoubleHagakiPostcard"},
            {"DSHEET", "NorthAmericaDSheet"},
            {"ENV_10", "NorthAmericaNumber10Envelope"},
            {"ENV_11", "NorthAmericaNumber11Envelope"},
            {"ENV_12", "NorthAmericaNumber12Envelope"},
            {"ENV_14", "NorthAmericaNumber14Envelope"},
            {"ENV_9", "NorthAmericaNumber9Envelope"},
            {"ENV_B4", "ISOB4Envelope"},
            {"ENV_B5", "ISOB5Envelope"},
            {"ENV_C3", "ISOC3Envelope"},
            {"ENV_C4", "ISOC4Envelope"},
            {"ENV_C5", "ISOC5Envelope"},
            {"ENV_C6", "ISOC6Envelope"},
            {"ENV_C65", "ISOC6C5Envelope"},
            {"ENV_DL", "ISODLEnvelope"},
            {"ENV_INVITE", "OtherMetricInviteEnvelope"},
            {"ENV_ITALY", "OtherMetricItalianEnvelope"},
            {"ENV_MONARCH", "NorthAmericaMonarchEnvelope"},
            {"ENV_PERSONAL", "NorthAmericaPersonalEnvelope"},
            {"ESHEET", "NorthAmericaESheet"},
            {"EXECUTIVE", "NorthAmericaExecutive"},
            {"FANFOLD_LGL_GERMAN", "NorthAmericaGermanLegalFanfold"},
            {"FANFOLD_STD_GERMAN", "NorthAmericaGermanStandardFanfold"},
            {"FOLIO", "OtherMetricFolio"},
            {"ISO_B4", "ISOB4"},
            {"JAPANESE_POSTCARD", "JapanHagakiPostcard"},
            {"JENV_CHOU3", "JapanChou3Envelope"},
            {"JENV_CHOU4", "JapanChou4Envelope"},
            {"JENV_KAKU2", "JapanKaku2Envelope"},
            {"JENV_KAKU3", "JapanKaku3Envelope"},
            {"JENV_YOU4", "JapanYou4Envelope"},
            {"LEGAL", "NorthAmericaLegal"},
            {"LEGAL_EXTRA", "NorthAmericaLegalExtra"},
            {"LETTER", "NorthAmericaLetter"},
            {"LETTER_EXTRA", "NorthAmericaLetterExtra"},
            {"LETTER_PLUS", "NorthAmericaLetterPlus"},
            {"NOTE", "NorthAmericaNote"},
            {"P16K", "PRC16K"},
            {"P32K", "PRC32K"},
            {"P32KBIG", "PRC32KBig"},
            {"PENV_1", "PRC1Envelope"},
            {"PENV_10", "PRC10Envelope"},
            {"PENV_2", "PRC2Envelope"},
            {"PENV_3", "PRC3Envelope"},
            {"PENV_4", "PRC4Envelope"},
            {"PENV_5", "PRC5Envelope"},
            {"PENV_6", "PRC6Envelope"},
            {"PENV_7", "PRC7Envelope"},
            {"PENV_8", "PRC8Envelope"},
            {"PENV_9", "PRC9Envelope"},
            {"QUARTO", "NorthAmericaQuarto"},
            {"STATEMENT", "NorthAmericaStatement"},
            {"TABLOID", "NorthAmericaTabloid"},
            {"TABLOID_EXTRA", "NorthAmericaTabloidExtra"}
        };

        /// <summary>
        /// GPDファイルの解析で使用される用紙サイズの規定値を取得する。
        /// </summary>
        /// <value>用紙サイズの規定値の一覧。</value>
        private static readonly List<GpdPaperSizeOption> _PublicMediaSizes = new List<GpdPaperSizeOption>
        {
            new GpdPaperSizeOption("ISOA0", 841000, 1189000),
            new GpdPaperSizeOption("ISOA1", 594000, 841000),
            new GpdPaperSizeOption("ISOA10", 26000, 37000),
            new GpdPaperSizeOption("ISOA2", 420000, 594000),
            new GpdPaperSizeOption("ISOA3", 297000, 420000),
            new GpdPaperSizeOption("ISOA3Rotated", 420000, 297000),
            new GpdPaperSizeOption("ISOA3Extra", 322000, 445000),
            new GpdPaperSizeOption("ISOA4", 210000, 297000),
            new GpdPaperSizeOption("ISOA4Rotated", 297000, 210000),
            new GpdPaperSizeOption("ISOA4Extra", 235500, 322300),
            new GpdPaperSizeOption("ISOA5", 148000, 210000),
            new GpdPaperSizeOption("ISOA5Rotated", 210000, 148000),
            new GpdPaperSizeOption("ISOA5Extra", 174000, 235000),
            new GpdPaperSizeOption("ISOA6", 105000, 148000),
            new GpdPaperSizeOption("ISOA6Rotated", 148000, 105000),
            new GpdPaperSizeOption("ISOA7", 74000, 105000),
            new GpdPaperSizeOption("ISOA8", 52000, 74000),
            new GpdPaperSizeOption("ISOA9", 37000, 52000),
            new GpdPaperSizeOption("ISOB0", 1000000, 1414000),
            new GpdPaperSizeOption("ISOB1", 707000, 1000000),
            new GpdPaperSizeOption("ISOB10", 31000, 44000),
            new GpdPaperSizeOption("ISOB2", 500000, 707000),
            new GpdPaperSizeOption("ISOB3", 353000, 500000),
            new GpdPaperSizeOption("ISOB4", 250000, 353000),
            new GpdPaperSizeOption("ISOB4Envelope", 250000, 353000),
            new GpdPaperSizeOption("ISOB5Envelope", 176000, 250000),
            new GpdPaperSizeOption("ISOB5Extra", 201000, 276000),
            new GpdPaperSizeOption("ISOB7", 88000, 125000),
            new GpdPaperSizeOption("ISOB8", 62000, 88000),
            new GpdPaperSizeOption("ISOB9", 44000, 62000),
            new GpdPaperSizeOption("ISOC0", 917000, 1297000),
            new GpdPaperSizeOption("ISOC1", 648000, 917000),
            new GpdPaperSizeOption("ISOC10", 28000, 40000),
            new GpdPaperSizeOption("ISOC2", 458000, 648000),
            new GpdPaperSizeOption("ISOC3", 324000, 458000),
            new GpdPaperSizeOption("ISOC3Envelope", 324000, 458000),
            new GpdPaperSizeOption("ISOC4", 229000, 324000),
            new GpdPaperSizeOption("ISOC4Envelope", 229000, 324000),
            new GpdPaperSizeOption("ISOC5", 162000, 229000),
            new GpdPaperSizeOption("ISOC5Envelope", 162000, 229000),
            new GpdPaperSizeOption("ISOC6", 114000, 162000),
            new GpdPaperSizeOption("ISOC6Envelope", 114000, 162000),
            new GpdPaperSizeOption("ISOC6C5Envelope", 114000, 229000),
            new GpdPaperSizeOption("ISOC7", 81000, 114000),
            new GpdPaperSizeOption("ISOC8", 57000, 81000),
            new GpdPaperSizeOption("ISOC9", 40000, 57000),
            new GpdPaperSizeOption("ISODLEnvelope", 110000, 220000),
            new GpdPaperSizeOption("ISODLEnvelopeRotated", 220000, 110000),
            new GpdPaperSizeOption("ISOSRA3", 320000, 450000),
            new GpdPaperSizeOption("JapanQuadrupleHagakiPostcard", 200000, 296000),
            new GpdPaperSizeOption("JISB0", 1030000, 1456000),
            new GpdPaperSizeOption("JISB1", 728000, 1030000),
            new GpdPaperSizeOption("JISB10", 32000, 45000),
            new GpdPaperSizeOption("JISB2", 515000, 728000),
            new GpdPaperSizeOption("JISB3", 364000, 515000),
            new GpdPaperSizeOption("JISB4", 257000, 364000),
            new GpdPaperSizeOption("JISB4Rotated", 364000, 257000),
            new GpdPaperSizeOption("JISB5", 182000, 257000),
            new GpdPaperSizeOption("JISB5Rotated", 257000, 182000),
            new GpdPaperSizeOption("JISB6", 128000, 182000),
            new GpdPaperSizeOption("JISB6Rotated", 182000, 128000),
            new GpdPaperSizeOption("JISB7", 91000, 128000),
            new GpdPaperSizeOption("JISB8", 64000, 91000),
            new GpdPaperSizeOption("JISB9", 45000, 64000),
            new GpdPaperSizeOption("JapanChou3Envelope", 120000, 235000),
            new GpdPaperSizeOption("JapanChou3EnvelopeRotated", 235000, 120000),
            new GpdPaperSizeOption("JapanChou4Envelope", 90000, 205000),
            new GpdPaperSizeOption("JapanChou4EnvelopeRotated", 205000, 90000),
            new GpdPaperSizeOption("JapanHagakiPostcard", 100000, 148000),
            new GpdPaperSizeOption("JapanHagakiPostcardRotated", 148000, 100000),
            new GpdPaperSizeOption("JapanKaku2Envelope", 240000, 332000),
            new GpdPaperSizeOption("JapanKaku2EnvelopeRotated", 332000, 240000),
            new GpdPaperSizeOption("JapanKaku3Envelope", 216000, 277000),
            new GpdPaperSizeOption("JapanKaku3EnvelopeRotated", 277000, 216000),
            new GpdPaperSizeOption("JapanYou4Envelope", 105000, 235000),
            new GpdPaperSizeOption("NorthAmerica10x11", 254000, 279400),
            new GpdPaperSizeOption("NorthAmerica10x14", 254000, 355600),
            new GpdPaperSizeOption("NorthAmerica11x17", 279400, 431800),
            new GpdPaperSizeOption("NorthAmerica9x11", 228600, 279400),
            new GpdPaperSizeOption("NorthAmericaArchitectureASheet", 228600, 304800),
            new GpdPaperSizeOption("NorthAmericaArchitectureBSheet", 304800, 457200),
            new GpdPaperSizeOption("NorthAmericaArchitectureCSheet", 457200, 609600),
            new GpdPaperSizeOption("NorthAmericaArchitectureDSheet", 609600, 914400),
            new GpdPaperSizeOption("NorthAmericaArchitectureESheet", 914400, 1219200),
            new GpdPaperSizeOption("NorthAmericaCSheet", 431800, 558800),
            new GpdPaperSizeOption("NorthAmericaDSheet", 558800, 863600),
            new GpdPaperSizeOption("NorthAmericaESheet", 863600, 1117600),
            new GpdPaperSizeOption("NorthAmericaExecutive", 184150, 266700),
            new GpdPaperSizeOption("NorthAmericaGermanLegalFanfold", 215900, 330200),
            new GpdPaperSizeOption("NorthAmericaGermanStandardFanfold", 215900, 304800),
            new GpdPaperSizeOption("NorthAmericaLegal", 215900, 355600),
            new GpdPaperSizeOption("NorthAmericaLegalExtra", 241300, 381000),
            new GpdPaperSizeOption("NorthAmericaLetter", 215900, 279400),
            new GpdPaperSizeOption("NorthAmericaLetterRotated", 279400, 215900),
            new GpdPaperSizeOption("NorthAmericaLetterExtra", 241300, 304800),
            new GpdPaperSizeOption("NorthAmericaLetterPlus", 215900, 322326),
            new GpdPaperSizeOption("NorthAmericaMonarchEnvelope", 98425, 190500),
            new GpdPaperSizeOption("NorthAmericaNote", 215900, 279400),
            new GpdPaperSizeOption("NorthAmericaNumber10Envelope", 104775, 241300),
            new GpdPaperSizeOption("NorthAmericaNumber10EnvelopeRotated", 241300, 104775),
            new GpdPaperSizeOption("NorthAmericaNumber9Envelope", 98425, 225425),
            new GpdPaperSizeOption("NorthAmericaNumber11Envelope", 114300, 263525),
            new GpdPaperSizeOption("NorthAmericaNumber12Envelope", 120650, 279400),
            new GpdPaperSizeOption("NorthAmericaNumber14Envelope", 127000, 292100),
            new GpdPaperSizeOption("NorthAmericaPersonalEnvelope", 92075, 165100),
            new GpdPaperSizeOption("NorthAmericaQuarto", 215000, 275000),
            new GpdPaperSizeOption("NorthAmericaStatement", 139700, 215900),
            new GpdPaperSizeOption("NorthAmericaSuperA", 227000, 356000),
            new GpdPaperSizeOption("NorthAmericaSuperB", 305000, 487000),
            new GpdPaperSizeOption("NorthAmericaTabloid", 279400, 431800),
            new GpdPaperSizeOption("NorthAmericaTabloidExtra", 296926, 457200),
            new GpdPaperSizeOption("OtherMetricA4Plus", 210000, 330000),
            new GpdPaperSizeOption("OtherMetricA3Plus", 329000, 483000),
            new GpdPaperSizeOption("OtherMetricFolio", 215900, 330200),
            new GpdPaperSizeOption("OtherMetricInviteEnvelope", 220000, 220000),
            new GpdPaperSizeOption("OtherMetricItalianEnvelope", 110000, 230000),
            new GpdPaperSizeOption("PRC1Envelope", 102000, 165000),
            new GpdPaperSizeOption("PRC1EnvelopeRotated", 165000, 102000),
            new GpdPaperSizeOption("PRC10Envelope", 324000, 458000),
            new GpdPaperSizeOption("PRC10EnvelopeRotated", 458000, 324000),
            new GpdPaperSizeOption("PRC16K", 146000, 215000),
            new GpdPaperSizeOption("PRC16KRotated", 215000, 146000),
            new GpdPaperSizeOption("PRC2Envelope", 102000, 176000),
            new GpdPaperSizeOption("PRC2EnvelopeRotated", 176000, 102000),
            new GpdPaperSizeOption("PRC32K", 97000, 151000),
            new GpdPaperSizeOption("PRC32KRotated", 151000, 97000),
            new GpdPaperSizeOption("PRC32KBig", 97000, 151000),
            new GpdPaperSizeOption("PRC3Envelope", 125000, 176000),
            new GpdPaperSizeOption("PRC3EnvelopeRotated", 176000, 125000),
            new GpdPaperSizeOption("PRC4Envelope", 110000, 208000),
            new GpdPaperSizeOption("PRC4EnvelopeRotated", 208000, 110000),
            new GpdPaperSizeOption("PRC5Envelope", 110000, 220000),
            new GpdPaperSizeOption("PRC5EnvelopeRotated", 220000, 110000),
            new GpdPaperSizeOption("PRC6Envelope", 120000, 230000),
            new GpdPaperSizeOption("PRC6EnvelopeRotated", 230000, 120000),
            new GpdPaperSizeOption("PRC7Envelope", 160000, 230000),
            new GpdPaperSizeOption("PRC7EnvelopeRotated", 230000, 160000),
            new GpdPaperSizeOption("PRC8Envelope", 120000, 309000),
            new GpdPaperSizeOption("PRC8EnvelopeRotated", 309000, 120000),
            new GpdPaperSizeOption("PRC9Envelope", 229000, 324000),
            new GpdPaperSizeOption("PRC9EnvelopeRotated", 324000, 229000),
            new GpdPaperSizeOption("Roll04Inch", 101600, 0),
            new GpdPaperSizeOption("Roll06Inch", 152400, 0),
            new GpdPaperSizeOption("Roll08Inch", 203200, 0),
            new GpdPaperSizeOption("Roll12Inch", 304800, 0),
            new GpdPaperSizeOption("Roll15Inch", 381000, 0),
            new GpdPaperSizeOption("Roll18Inch", 457200, 0),
            new GpdPaperSizeOption("Roll22Inch", 558800, 0),
            new GpdPaperSizeOption("Roll24Inch", 609600, 0),
            new GpdPaperSizeOption("Roll30Inch", 762000, 0),
            new GpdPaperSizeOption("Roll36Inch", 914400, 0),
            new GpdPaperSizeOption("Roll54Inch", 1371600, 0),
            new GpdPaperSizeOption("JapanDoubleHagakiPostcard", 200000, 148000),
            new GpdPaperSizeOption("JapanDoubleHagakiPostcardRotated", 148000, 200000),
            new GpdPaperSizeOption("JapanLPhoto", 89000, 127000),
            new GpdPaperSizeOption("Japan2LPhoto", 127000, 178000),
            new GpdPaperSizeOption("JapanYou1Envelope", 120000, 176000),
            new GpdPaperSizeOption("JapanYou3Envelope", 98000, 148000),
            new GpdPaperSizeOption("JapanYou4EnvelopeRotated", 235000, 105000),
            new GpdPaperSizeOption("JapanYou6Envelope", 98000, 190000),
            new GpdPaperSizeOption("JapanYou6EnvelopeRotated", 190000, 98000),
            new GpdPaperSizeOption("NorthAmerica4x6", 101600, 152400),
            new GpdPaperSizeOption("NorthAmerica4x8", 101600, 203200),
            new GpdPaperSizeOption("NorthAmerica5x7", 127000, 177800),
            new GpdPaperSizeOption("NorthAmerica8x10", 203200, 254000),
            new GpdPaperSizeOption("NorthAmerica10x12", 254000, 304800),
            new GpdPaperSizeOption("NorthAmerica14x17", 355600, 431800),
            new GpdPaperSizeOption("BusinessCard", 55000, 91000),
            new GpdPaperSizeOption("CreditCard", 54000, 86000)
        };

        /// <summary>
        /// GPDのキーワードをUPDつまりPrintTicketのキーワードにマッピングする。
        /// </summary>
        /// <param name="kw">GPDのキーワード。</param>
        /// <returns>UPDつまりPrintTicketのキーワード。</returns>
        private string MapGpdKeywords(string kw)
        {
            // For example, LETTER becomes NorthAmericaLetter, while Letter is not a key and comes
            // back as Letter.
            if (this._GpdToPTKeywordMap.Keys.Contains(kw))
            {
                return this._GpdToPTKeywordMap[kw];
            }
            else
            {
                // マッピング予定をしていないキーワードはパススルーしておく。
                return kw;
            }
        }

        /// <summary>
        /// 埋め込みリソースのGPDファイルを解析し、UPD内部構造に読み込む。
        /// </summary>
        /// <returns><see cref="GpdData"/> インスタンス。</returns>
        private GpdData GetGpdData2()
        {
            // param is filled in place during the scan and returned as is, so a resource with no
            // recognised lines yields an object with nothing added.
            var param = new GpdData();

            // The resource name is the library namespace plus _GpdName, so _GpdName must carry any
            // remaining segments of the embedded name; a missing resource gives a null stream,
            // which the StreamReader constructor rejects with ArgumentNullException.
            using (var reader = new StreamReader(GetType().GetTypeInfo().Assembly.GetManifestResourceStream("Jalrovik.Driver.Core.UPDLibrary." + _GpdName)))
            {
                // Each entry on the stack is the keyword line that opened an enclosing brace
                // block; Stack enumerates from the top, so stack.First() is the innermost block
                // and stack.Last() is the outermost.
                var stack = new Stack<GpdEntry>();
                // Holds a snapshot of the whole stack for each PrintSchemaKeywordMap line; after
                // the scan these snapshots translate the names inside InvalidCombination lists.
                var invalids = new List<List<GpdEntry>>();
                // Holds the raw list bodies of InvalidCombination lines; they are resolved only
                // after the scan, when invalids holds every keyword-map snapshot in the file.
                var comConstraints = new List<string>();

                string line;
                // tempEntry holds the most recent keyword line that has not yet been pushed; the
                // next "{" makes it the opener of the new block.
                GpdEntry tempEntry = new GpdEntry();

                // tWidth and tHeight collect *PageDimensions values, in master units, for the
                // option block being read; zero means that no dimensions were given.
                int tWidth = 0;
                int tHeight = 0;
                // mul is the first *MasterUnits value and divides every size conversion; it stays
                // 600 until such a line is read, and each conversion uses the value mul holds at
                // that moment.
                int mul = 600;

                // ReadLine returns null at the end of the resource, and the null-conditional Trim
                // keeps it null so the loop stops; every other line loses its surrounding
                // whitespace.
                while ((line = reader.ReadLine()?.Trim()) != null)
                {
                    // Text from *% to the end of the line is a comment and is cut off; a line that
                    // starts with *% becomes empty and is skipped below.
                    if (line?.Contains("*%") == true)
                    {
                        line = line?.Substring(0, line.IndexOf("*%"));
                    }
                    // Skipped lines leave tempEntry untouched, so blank lines and comment lines
                    // may sit between a keyword and its opening brace.
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        // Keywords match without regard to case, but values come from the original
                        // line, so *option: A4 and *Option: A4 both give A4. A brace must stand
                        // alone on its line to hit the first two cases, and the guarded cases are
                        // tested in order.
                        switch (line?.ToLower())
                        {
                            case "{":
                                {
                                    // Opening an option block clears dimensions left over from an
                                    // earlier option, so each option starts with none.
                                    if (tempEntry.EntryName == GpdEntryType.Option)
                                    {
                                        tWidth = 0;
                                        tHeight = 0;
                                    }
                                    // The keyword line just before the brace becomes the block's
                                    // opener, and a fresh entry then waits for the first keyword
                                    // inside the block.
                                    stack.Push(tempEntry);
                                    tempEntry = new GpdEntry();
                                }
                                break;
                            case "}":
                                {
                                    // Popping restores the entry that opened the block being
                                    // closed; a "}" with no open block makes Stack.Pop throw
                                    // InvalidOperationException.
                                    tempEntry = stack.Pop();
                                    // An option is recorded only if its sole enclosing block is a
                                    // feature. In *Feature: PaperSize { *Option: A4 { ... } },
                                    // closing A4 leaves just PaperSize on the stack; options at
                                    // the top level or inside deeper blocks are ignored.
                                    if (tempEntry.EntryName == GpdEntryType.Option && stack.Count() == 1 && stack.First().EntryName == GpdEntryType.Feature)
                                    {
                                        var mainEntry = stack.First();
                                        var feature = mainEntry.EntryValueSubst;
                                        // A name from *PrintSchemaKeywordMap on the feature takes
                                        // precedence; only without one does the GPD name go
                                        // through the keyword table, so PaperSize becomes
                                        // PageMediaSize.
                                        if (string.IsNullOrWhiteSpace(feature))
                                        {
                                            feature = this.MapGpdKeywords(mainEntry.EntryValue);
                                        }

                                        // Paper size options go to PaperSizes rather than to
                                        // Features.
                                        if (feature == "PageMediaSize")
                                        {
                                            var option = tempEntry.EntryValueSubst;
                                            if (string.IsNullOrWhiteSpace(option))
                                            {
                                                option = this.MapGpdKeywords(tempEntry.EntryValue);
                                            }
                                            // The custom size option adds no paper size entry; its
                                            // limits come from *MinSize and *MaxSize instead.
                                            if (option != "CustomMediaSize")
                                            {
                                                // Without *PageDimensions, the size is looked up by
                                                // PrintTicket name in _PublicMediaSizes: A4 maps to
                                                // ISOA4 and gives 210000 by 297000. First throws
                                                // InvalidOperationException if the name is not in
                                                // that list.
                                                if (tWidth == 0)
                                                {
                                                    tWidth = _PublicMediaSizes.First(x => x.Media == option).Width;
                                                    tHeight = _PublicMediaSizes.First(x => x.Media == option).Height;
                                                }
                                                else
                                                {
                                                    // Explicit dimensions are scaled to the unit of
                                                    // _PublicMediaSizes. With mul 600 and PAIR(5100,
                                                    // 6600), 5100 * 25400 / 600 = 215900 and 6600 *
                                                    // 25400 / 600 = 279400, the NorthAmericaLetter
                                                    // values. The product is computed in double, and
                                                    // Math.Round sends halves to the even integer.
                                                    tWidth = Convert.ToInt32(Math.Round(tWidth * 25400d / mul));
                                                    tHeight = Convert.ToInt32(Math.Round(tHeight * 25400d / mul));
                                                }

                                                // Each closed option adds its own entry, so an
                                                // option listed twice appears twice in PaperSizes.
                                                param.PaperSizes.Add(new GpdPaperSizeOption(option, tWidth, tHeight));
                                            }

                                            // The dimensions are cleared after every paper option,
                                            // the custom one included, so they never carry into
                                            // the next option.
                                            tWidth = 0;
                                            tHeight = 0;
                                        }
                                        else if (mainEntry.IsPrinterProperty)
                                        {
                                            // A printer property set is created on the first
                                            // option of its feature and reused by name after that;
                                            // its constraints arrive separately through
                                            // *Constraints lines.
                                            var prop = param.PrinterProperties.FirstOrDefault(x => x.Property == feature);
                                            if (prop == null)
                                            {
                                                prop = new GpdPrinterPropertySet(feature, new List<string>(), new List<string>());
                                                param.PrinterProperties.Add(prop);
                                            }
                                            var option = tempEntry.EntryValueSubst;
                                            if (string.IsNullOrWhiteSpace(option))
                                            {
                                                option = this.MapGpdKeywords(tempEntry.EntryValue);
                                            }
                                            prop.Options.Add(option);
                                        }
                                        else
                                        {
                                            // Collate values from a keyword map are renamed to
                                            // PrintTicket option names: On becomes Collated and
                                            // Off becomes Uncollated; any other value is left as
                                            // it is.
                                            if (feature == "DocumentCollate")
                                            {
                                                if (tempEntry.EntryValueSubst == "On")
                                                {
                                                    tempEntry.EntryValueSubst = "Collated";
                                                }
                                                else if (tempEntry.EntryValueSubst == "Off")
                                                {
                                                    tempEntry.EntryValueSubst = "Uncollated";
                                                }
                                            }
                                            else
                                                if (feature == "JobDuplexAllDocumentsContiguously" && string.IsNullOrWhiteSpace(tempEntry.EntryValueSubst))
                                            {
                                                if (tempEntry.EntryValue == "NONE")
                                                {
                                                    tempEntry.EntryValueSubst = "OneSided";
                                                }
                                                else if (tempEntry.EntryValue == "VERTICAL")
                                                {
                                                    tempEntry.EntryValueSubst = "TwoSidedLongEdge";
                                                }
                                                else if (tempEntry.EntryValue == "HORIZONTAL")
                                                {
                                                    tempEntry.EntryValueSubst = "TwoSidedShortEdge";
                                                }
                                            }

                                            // Features are grouped by their final PrintTicket
                                            // name, so two GPD features mapped to the same name
                                            // share one option list.
                                            var prop = param.Features.FirstOrDefault(x => x.Feature == feature);
                                            if (prop == null)
                                            {
                                                prop = new GpdFeatureSet(feature, new List<string>());
                                                param.Features.Add(prop);
                                            }
                                            var option = tempEntry.EntryValueSubst;
                                            if (string.IsNullOrWhiteSpace(option))
                                            {
                                                option = this.MapGpdKeywords(tempEntry.EntryValue);
                                            }
                                            prop.Options.Add(option);
                                        }
                                    }

                                    // A fresh entry keeps the closed block's opener from being
                                    // pushed again if another "{" follows directly.
                                    tempEntry = new GpdEntry();
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*constraints:") == true:
                                {
                                    // Constraints are read only inside an option block whose raw
                                    // name is True, and they belong to the property of the
                                    // outermost block, stack.Last(). Outside any block,
                                    // stack.First() throws InvalidOperationException.
                                    if (stack.First().EntryName == GpdEntryType.Option && stack.First().EntryValue == "True")
                                    {
                                        var mainEntry = stack.Last();
                                        var feature = mainEntry.EntryValueSubst;
                                        if (string.IsNullOrWhiteSpace(feature))
                                        {
                                            feature = this.MapGpdKeywords(mainEntry.EntryValue);
                                        }

                                        var prop = param.PrinterProperties.FirstOrDefault(x => x.Property == feature);
                                        if (prop == null)
                                        {
                                            prop = new GpdPrinterPropertySet(feature, new List<string>(), new List<string>());
                                            param.PrinterProperties.Add(prop);
                                        }

                                        // tempEntry serves as scratch here: its name and value
                                        // change, but it is pushed only if a "{" follows.
                                        tempEntry.EntryName = GpdEntryType.Constraints;
                                        // Split(':')[1] keeps only the text between the first
                                        // colon and the second one.
                                        tempEntry.EntryValue = line.Split(':')[1].Trim();

                                        // The LIST form is unwrapped without regard to case:
                                        // LIST(A.B, C.D) becomes A.B, C.D and is stored as one
                                        // string.
                                        if (tempEntry.EntryValue.ToLower().Trim().StartsWith("list"))
                                        {
                                            tempEntry.EntryValue = tempEntry.EntryValue.Substring("list".Length).Trim().Trim('(', ')').Trim();
                                        }
                                        // Nothing assigns EntryValueSubst to tempEntry before this
                                        // point, so the text goes through MapGpdKeywords; a
                                        // comma-separated list matches no key and is stored
                                        // unchanged.
                                        var option = tempEntry.EntryValueSubst;
                                        if (string.IsNullOrWhiteSpace(option))
                                        {
                                            option = this.MapGpdKeywords(tempEntry.EntryValue);
                                        }
                                        prop.Constraints.Add(option);
                                    }
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*feature:") == true:
                                {
                                    // The feature is only recorded here; it takes effect when the
                                    // next "{" pushes it.
                                    tempEntry.EntryName = GpdEntryType.Feature;
                                    tempEntry.EntryValue = line.Split(':')[1].Trim();
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*option:") == true:
                                {
                                    // Option names are kept raw here and translated only when the
                                    // option block closes.
                                    tempEntry.EntryName = GpdEntryType.Option;
                                    tempEntry.EntryValue = line.Split(':')[1].Trim();
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*featuretype:") == true:
                                {
                                    // *FeatureType must be PRINTER_PROPERTY and must sit directly
                                    // inside a feature block; any other value or position throws,
                                    // and outside any block stack.First() throws too.
                                    if (line.Split(':')[1].Trim() == "PRINTER_PROPERTY" && stack.First().EntryName == GpdEntryType.Feature)
                                    {
                                        stack.First().IsPrinterProperty = true;
                                    }
                                    else
                                    {
                                        // 未想定のフォーマットまたはXMLの内容が誤っている。
                                        throw new InvalidOperationException();
                                    }
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*printschemakeywordmap:") == true:
                                {
                                    switch (stack.First().EntryName)
                                    {
                                        case GpdEntryType.Feature:
                                        case GpdEntryType.Option:
                                            {
                                                // The quoted PrintTicket name is attached to the
                                                // innermost feature or option, so "PageMediaType"
                                                // becomes PageMediaType. Every stack entry is copied
                                                // at that moment, so the mapping can later be found
                                                // by the raw feature and option names.
                                                stack.First().EntryValueSubst = line.Split(':')[1].Trim().Trim('\"');
                                                invalids.Add(new List<GpdEntry>(stack.Select(x => new GpdEntry(x))));
                                            }
                                            break;
                                        default:
                                            {
                                                // The map is accepted only inside a feature block or
                                                // an option block.
                                                throw new InvalidOperationException();
                                            }
                                    }
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*switch:") == true:
                                {
                                    tempEntry.EntryName = GpdEntryType.Switch;
                                    tempEntry.EntryValue = line.Split(':')[1].Trim();
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*case:") == true:
                                {
                                    tempEntry.EntryName = GpdEntryType.Case;
                                    tempEntry.EntryValue = line.Split(':')[1].Trim();
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*masterunits:") == true:
                                {
                                    // PAIR(600, 600) becomes 600, 600 once PAIR and the
                                    // parentheses are removed, and the first number is kept;
                                    // int.Parse allows the spaces around it and throws
                                    // FormatException on non-numeric text.
                                    mul = int.Parse(line.Split(':')[1].Replace("PAIR", "").Trim().Trim('(', ')').Split(',')[0]);
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*invalidcombination:") == true:
                                {
                                    // Only the LIST form is accepted; a body such as PaperSize.A4,
                                    // MediaType.Plain is stored raw and parsed after the scan.
                                    line = line.Split(':')[1].Trim();
                                    if (line.ToLower().Trim().StartsWith("list"))
                                    {
                                        line = line.Substring("list".Length).Trim().Trim('(', ')').Trim();
                                        comConstraints.Add(line);
                                    }
                                    else
                                    {
                                        //リストでない場合、認められていない
                                        throw new InvalidOperationException();
                                    }
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*pagedimensions:") == true:
                                {
                                    // Dimensions are stored as written, in master units, and
                                    // converted only when the enclosing option closes; a later
                                    // *PageDimensions in the same block overwrites an earlier one.
                                    var tVal = line.Split(':')[1].Replace("PAIR", "").Trim().Trim('(', ')');
                                    tWidth = int.Parse(tVal.Split(',')[0]);
                                    tHeight = int.Parse(tVal.Split(',')[1]);
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*minsize:") == true:
                                {
                                    // MinSize is valid only in the block opened by the custom size
                                    // option, written in either its GPD or its PrintTicket form;
                                    // anywhere else it throws.
                                    if (stack.First().EntryValue == "CUSTOMSIZE" || stack.First().EntryValue == "CustomMediaSize")
                                    {
                                        var tVal = line.Split(':')[1].Replace("PAIR", "").Trim().Trim('(', ')');
                                        // Integer arithmetic truncates: with mul 600, PAIR(600,
                                        // 720) gives 25400 by 30480. The product is formed in int
                                        // before the division, so the parsed value times 25400
                                        // must fit in an int.
                                        param.MinimumWidth = int.Parse(tVal.Split(',')[0]) * 25400 / mul;
                                        param.MinimumHeight = int.Parse(tVal.Split(',')[1]) * 25400 / mul;
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException();
                                    }
                                }
                                break;
                            case string _ when line?.ToLower().StartsWith("*maxsize:") == true:
                                {
                                    if (stack.First().EntryValue == "CUSTOMSIZE" || stack.First().EntryValue == "CustomMediaSize")
                                    {
                                        var tVal = line.Split(':')[1].Replace("PAIR", "").Trim().Trim('(', ')');
                                        // The same conversion as *MinSize, this time filling the
                                        // upper bound of the custom size range.
                                        param.MaximumWidth = int.Parse(tVal.Split(',')[0]) * 25400 / mul;
                                        param.MaximumHeight = int.Parse(tVal.Split(',')[1]) * 25400 / mul;
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException();
                                    }
                                }
                                break;
                            default:
                                // An unrecognised line resets tempEntry to Others. If such a line
                                // sits between a keyword and its "{", the block is pushed as
                                // Others and its options are not recorded.
                                tempEntry.EntryName = GpdEntryType.Others;
                                tempEntry.EntryValue = null;
                                break;
                        }
                    }
                }

                // Each stored combination becomes one GpdConstraintCombination, in which the first
                // item names a feature and option and the rest are combined with it. PaperSize.A4,
                // MediaType.Plain gives feature PaperSize, option A4 and the remaining item
                // MediaType.Plain.
                foreach (var combi in comConstraints)
                {
                    // comは "Feature.Option,Fe.item, ... , Fe.item"
                    var splittedCombi = new List<string>(combi.Split(','));
                    // The first item is not trimmed, which works because the list body was trimmed
                    // when it was stored; an item without a dot makes Split('.')[1] throw
                    // IndexOutOfRangeException.
                    var feature = splittedCombi[0].Split('.')[0];
                    var option = splittedCombi[0].Split('.')[1];
                    splittedCombi.RemoveAt(0);

                    // Snapshots are searched by raw GPD names. A feature or option renamed by
                    // *PrintSchemaKeywordMap takes that name, using the first matching snapshot;
                    // otherwise the keyword table is used.
                    var foundInvalidFeature = invalids.FindAll(x => x.FindAll(y => y.EntryName == GpdEntryType.Feature && y.EntryValue == feature).Count > 0);
                    var foundInvalidFeatureSubst = foundInvalidFeature.FindAll(x => x.FindAll(y => y.EntryName == GpdEntryType.Feature && !string.IsNullOrWhiteSpace(y.EntryValueSubst)).Count > 0);
                    var foundInvalidOption = foundInvalidFeature.FindAll(x => x.FindAll(y => y.EntryName == GpdEntryType.Option && y.EntryValue == option && !string.IsNullOrWhiteSpace(y.EntryValueSubst)).Count > 0);
                    if (foundInvalidFeatureSubst.Count > 0)
                    {
                        feature = foundInvalidFeatureSubst[0].First(x => x.EntryName == GpdEntryType.Feature).EntryValueSubst;
                    }
                    else
                    {
                        feature = this.MapGpdKeywords(feature);
                    }
                    if (foundInvalidOption.Count > 0)
                    {
                        option = foundInvalidOption[0].First(x => x.EntryName == GpdEntryType.Option).EntryValueSubst;
                    }
                    else
                    {
                        option = this.MapGpdKeywords(option);
                    }
                    var cc = new GpdConstraintCombination(feature, option, new List<GpdPrinterProperty>());
                    foreach (var item in splittedCombi)
                    {
                        // The remaining items are split into raw feature and option names and kept
                        // without keyword translation, so MediaType.Plain stays MediaType and
                        // Plain.
                        cc.ConstraintCombination.Add(new GpdPrinterProperty(item.Trim().Split('.')[0], item.Trim().Split('.')[1]));
                    }
                    // Combinations are appended in the order their lines appeared in the file.
                    param.DeviceConstraintCombinations.Add(cc);
                }
            }
            // Returned after the using block has disposed the StreamReader and, with it, the
            // resource stream.
            return param;
        }
    }
}
