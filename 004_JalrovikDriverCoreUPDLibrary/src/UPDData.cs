/*
 * Packs per-feature settings into a checksummed block of 16-bit words and carries the block as a
 * Base64 string. The constructor decodes a string with GetData and checks the header identifier,
 * the version, the footer marker and the XOR hash from GetUPDHash. It then walks the footer's
 * offset table to load the entries, and any failure leaves the object empty. ReadData and
 * WriteData work on the in-memory entry list, and EncodedDataString rebuilds the header, entries,
 * footer and hash from that list. The static helpers pack text into word arrays and back, either
 * two ASCII characters or one UTF-16 unit per word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    internal class UPDData
    {
        /// <summary>
        /// Word layout at the start of the block: index 0 holds Identifier, 1 holds Version, 2
        /// holds OffsetTableIndex and 3 to 10 hold the eight Hash words. Entries begin at index 11,
        /// which is also the default OffsetTableIndex for a block with no entries.
        /// </summary>
        private class UPDDataHeader
        {
            public ushort Identifier = 0x4D44;
            public ushort Version = 1;
            public ushort OffsetTableIndex = 11;
            public ushort[] Hash = new ushort[8];
        }

        /// <summary>
        /// Feature ids, stored as the first word of each entry and in the footer's offset table.
        /// MAX has the same value, 50, as ChapterPageInsert.
        /// </summary>
        public enum FeaturesEnum : ushort
        {
            PageOrder = 0,
            Poster = 1,
            NUp = 2,
            Binding = 3,
            Staple = 4,
            Punch = 5,
            Negative = 6,
            Mirror = 7,
            Watermark = 8,
            CarbonCopy = 9,
            PrintMediaSize = 10,
            PageOrientationReverse = 11,
            CustomPaperList = 12,
            SelectedPrintSize = 13,
            Scaling = 14,
            Fold = 15,
            Separation = 16,
            PrintGraysWithBlackToner = 17,
            BlackText = 18,
            BlackGraphics = 19,
            ColorCorrection = 20,
            ICMRenderingIntent = 21,
            ColorAdjustment = 22,
            EcoPrint = 23,
            UserLogin = 24,
            NetManager = 25,
            JobStorage = 26,
            Cover = 27,
            PageInsert = 28,
            Trapping = 29,
            OutputColor = 30,
            TransparencyInterleaving = 31,
            SaveAndPrint = 32,
            OutputOptimization = 33,
            PatternScaling = 34,
            ScreenMode = 35,
            Profile = 36,
            PrintQuality = 37,
            Resolution = 38,
            JobName = 39,
            SendTelemetry = 40,
            UPDPrintSettings = 41,
            GPDPrintSettings = 42,
            TwoColor = 43,
            EmailNotification = 44,
            JobEmailNotificationSuspend = 45,
            LockBWModeApp = 46,
            LockSettingsInApp = 47,
            DuplexLockValue = 48,
            JobAccountingPrompt = 49,
            ChapterPageInsert = 50,
            MAX = 50
        };

        /// <summary>
        /// One feature record as laid out in the block: the Identifier word, the EntrySize word,
        /// then EntryData. EntrySize counts the two leading words too, so an entry with 3 data
        /// words has EntrySize 5.
        /// </summary>
        private class UPDDataEntry
        {
            public FeaturesEnum Identifier;
            public ushort EntrySize;
            public ushort[] EntryData;
        }

        /// <summary>
        /// Trailer that starts at OffsetTableIndex: the Identifer marker word, OffsetTableSize,
        /// OffsetTableCount, then one pair per entry of feature id and the entry's word offset.
        /// OffsetTableSize is count * 2 + 3, so 2 entries give 7.
        /// </summary>
        private class UPDDataFooter
        {
            public ushort OffsetTableSize;
            public ushort OffsetTableCount;
            public ushort Identifer = 0xFFFF;
            public List<Tuple<FeaturesEnum, ushort>> FeatureIndexList = new List<Tuple<FeaturesEnum, ushort>>();
        }

        /// <summary>
        /// Parsed or edited state. Each read of EncodedDataString also rewrites header and footer
        /// fields here.
        /// </summary>
        private UPDDataHeader _DataHeader = new UPDDataHeader();
        private List<UPDDataEntry> _DataEntries = new List<UPDDataEntry>();
        private UPDDataFooter _DataFooter = new UPDDataFooter();

        /// <summary>
        /// A null, empty or whitespace string leaves the object with no entries and with default
        /// header and footer.
        /// </summary>
        public UPDData(string encodedDataString)
        {
            if (!String.IsNullOrWhiteSpace(encodedDataString))
            {
                try
                {
                    // GetData throws FormatException on invalid Base64, and the catch below turns
                    // that into an empty object.
                    var decodedData = GetData(encodedDataString);
                    // The hash covers every word from index 11 on, that is the entries plus the
                    // footer. Header words 0 to 10 therefore never affect it.
                    var updHash = GetUPDHash(new List<ushort>(decodedData), 11);

                    // Every check must pass or nothing is loaded. Indexes 0 to 10 are read before
                    // the length check, so a block shorter than 11 words can throw
                    // IndexOutOfRangeException, which ends in the catch.
                    if (decodedData[0] == _DataHeader.Identifier && decodedData[3] == updHash[0]
                        && decodedData[4] == updHash[1] && decodedData[5] == updHash[2]
                        && decodedData[6] == updHash[3] && decodedData[7] == updHash[4]
                        && decodedData[8] == updHash[5] && decodedData[9] == updHash[6]
                        && decodedData[10] == updHash[7]
                        && decodedData.Length > decodedData[2]
                        && decodedData[decodedData[2]] == _DataFooter.Identifer
                        && decodedData[1] == _DataHeader.Version)
                    {
                        _DataHeader.Hash[0] = updHash[0];
                        _DataHeader.Hash[1] = updHash[1];
                        _DataHeader.Hash[2] = updHash[2];
                        _DataHeader.Hash[3] = updHash[3];
                        _DataHeader.Hash[4] = updHash[4];
                        _DataHeader.Hash[5] = updHash[5];
                        _DataHeader.Hash[6] = updHash[6];
                        _DataHeader.Hash[7] = updHash[7];

                        // The footer position is taken from the block, not from the default of 11.
                        _DataHeader.OffsetTableIndex = decodedData[2];

                        // If the footer marker is among the last two words, these reads throw and
                        // the catch resets the object.
                        _DataFooter.OffsetTableSize = decodedData[_DataHeader.OffsetTableIndex + 1];
                        _DataFooter.OffsetTableCount = decodedData[_DataHeader.OffsetTableIndex + 2];

                        // A size that disagrees with the count skips the whole offset table, so no
                        // entries are loaded even though the header was accepted.
                        if (_DataFooter.OffsetTableSize == (_DataFooter.OffsetTableCount * 2) + 3)
                        {
                            // Pairs are read from OffsetTableIndex + 3. The j + 1 bound stops at a
                            // truncated table without throwing.
                            for (int i = 0, j = _DataHeader.OffsetTableIndex + 3; (i < _DataFooter.OffsetTableCount) && (j + 1 < decodedData.Length); i++, j += 2)
                            {
                                _DataFooter.FeatureIndexList.Add(new Tuple<FeaturesEnum, ushort>((FeaturesEnum)decodedData[j], decodedData[j + 1]));
                            }
                        }

                        foreach (var idx in _DataFooter.FeatureIndexList)
                        {
                            // An offset whose word does not hold the same feature id is skipped.
                            // An offset past the end of the array throws into the catch.
                            if ((ushort)idx.Item1 == decodedData[idx.Item2])
                            {
                                var entry = new UPDDataEntry();
                                entry.Identifier = idx.Item1;
                                entry.EntrySize = decodedData[idx.Item2 + 1];
                                var entryData = new System.Collections.Generic.List<ushort>();
                                // Data words run from offset + 2 up to offset + EntrySize - 1. An
                                // EntrySize of 0, 1 or 2 gives an empty EntryData.
                                for (int i = 2; i < entry.EntrySize; i++)
                                {
                                    entryData.Add(decodedData[idx.Item2 + i]);
                                }
                                entry.EntryData = entryData.ToArray();

                                _DataEntries.Add(entry);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception discards partial results, including entries already added and
                    // hash words already copied. This leaves the same state as an empty input
                    // string.
                    _DataHeader = new UPDDataHeader();
                    _DataEntries = new List<UPDDataEntry>();
                    _DataFooter = new UPDDataFooter();
                }
            }
        }

        /// <summary>
        /// Returns the data of the first entry with this key, or a new empty array when there is
        /// none. The stored array itself is returned, so changing its elements changes the entry.
        /// </summary>
        public ushort[] ReadData(FeaturesEnum key)
        {
            var ret = _DataEntries?.FirstOrDefault(x => x.Identifier == key)?.EntryData;

            if (ret == null)
            {
                ret = new ushort[0];
            }
            return ret;
        }

        /// <summary>
        /// Replaces any existing entry for the key by removing it and appending a new one, so a
        /// rewritten feature moves to the end of the encoded order. data must not be null because
        /// its Length is read, and the array is stored by reference.
        /// </summary>
        public void WriteData(FeaturesEnum key, ushort[] data)
        {
            var entry = _DataEntries?.FirstOrDefault(x => x.Identifier == key);
            if (entry != null)
            {
                _DataEntries?.Remove(entry);
            }

            _DataEntries?.Add(new UPDDataEntry() { Identifier = key, EntrySize = (ushort)(2 + data.Length), EntryData = data });
        }

        /// <summary>
        /// Serializes the current entries. As a side effect, each read also replaces
        /// _DataHeader.Hash, OffsetTableIndex and the footer fields.
        /// </summary>
        public string EncodedDataString
        {
            get
            {
                var rawData = new System.Collections.Generic.List<ushort>();

                rawData.Add(_DataHeader.Identifier);
                rawData.Add(_DataHeader.Version);
                rawData.Add(0);//OffsetTableIndex

                // The hash words stay zero here. GetUPDHash starts at index 11, so these
                // placeholders never feed into the hash.
                for (int i = 0; i < 8; i++)
                {
                    rawData.Add(0);//Hash
                }

                // Each offset is the word count just before its entry is appended, so the first
                // entry always lands at 11.
                _DataFooter.FeatureIndexList.Clear();
                foreach (var entry in _DataEntries)
                {
                    _DataFooter.FeatureIndexList.Add(new Tuple<FeaturesEnum, ushort>(entry.Identifier, (ushort)rawData.Count));

                    rawData.Add((ushort)entry.Identifier);
                    rawData.Add(entry.EntrySize);
                    for (int j = 0; j < entry.EntryData.Length; j++)
                    {
                        rawData.Add(entry.EntryData[j]);
                    }
                }

                // Example: one entry with two data words fills indexes 11 to 14 (id, size 4, d0,
                // d1). The footer then starts at 15 and holds 0xFFFF, 5, 1, id, 11, giving 20
                // words in all.
                _DataHeader.OffsetTableIndex = (ushort)rawData.Count;
                rawData[2] = (ushort)rawData.Count;

                _DataFooter.OffsetTableCount = (ushort)_DataFooter.FeatureIndexList.Count;
                _DataFooter.OffsetTableSize = (ushort)((_DataFooter.OffsetTableCount * 2) + 3);

                rawData.Add(_DataFooter.Identifer);
                rawData.Add(_DataFooter.OffsetTableSize);
                rawData.Add(_DataFooter.OffsetTableCount);

                foreach (var feature in _DataFooter.FeatureIndexList)
                {
                    rawData.Add((ushort)feature.Item1);
                    rawData.Add(feature.Item2);
                }

                // The hash is taken after the footer is written, which matches the constructor's
                // check over every word from index 11 on.
                var updHash = GetUPDHash(rawData, 11);
                _DataHeader.Hash = updHash;
                // The i < 8 bound keeps the copy within header indexes 3 to 10.
                for (int i = 0; (i < updHash.Length) && (i < 8); i++)
                {
                    rawData[i + 3] = updHash[i];
                }

                return GetBase64EncodedData(rawData);
            }
        }

        /// <summary>
        /// Packs two characters per word, the first in the low byte and the second in the high
        /// byte, so "AB" gives 0x4241. charCount counts characters, so an odd count leaves the last
        /// word holding only one character. Writing stops at the end of binArray, the string or
        /// charCount, and later words keep their old values.
        /// </summary>
        public static void AsciiStringToBin(string str, ushort[] binArray, int startIndex, int charCount)
        {
            for (int i = startIndex, j = 0; (i < binArray.Length) && (j < str.Length) && (j < charCount); i++, j += 2)
            {
                if ((j + 1 < str.Length) && (j + 1 < charCount))
                {
                    binArray[i] = (ushort)(str[j] | (str[j + 1] << 8));
                }
                else
                {
                    binArray[i] = (ushort)str[j];
                }
            }
        }

        /// <summary>
        /// Reverses AsciiStringToBin by reading ceil(charCount / 2) words from startIndex and
        /// masking each byte to 7 bits. Zero bytes are kept as '\0' characters rather than ending
        /// the string. For example, charCount 3 reads two words and only the low byte of the second
        /// one.
        /// </summary>
        public static string AsciiBinToString(ushort[] binArray, int startIndex, int charCount)
        {
            var ret = "";

            for (int i = 0, j = startIndex; i < charCount; j++)
            {
                char ch = System.Convert.ToChar(binArray[j] & 0x7F);
                ret += ch.ToString();

                if (i + 1 < charCount)
                {
                    ch = System.Convert.ToChar((binArray[j] >> 8) & 0x7F);
                    ret += ch.ToString();
                }

                i += 2;
            }
            return ret;
        }

        /// <summary>
        /// Writes one UTF-16 code unit per word, up to length words. If the string has more
        /// characters than there are words left after startIndex, nothing is written at all. No
        /// terminator is added, so shorter text leaves the old words after it in place.
        /// </summary>
        public static void StringToBin(string str, ushort[] binArray, int startIndex, int length)
        {
            if (str.Length <= (binArray.Length - startIndex))
            {
                var bytes = Encoding.Unicode.GetBytes(str);

                for (int i = 0; (((i * 2) + 1) < bytes.Length) && i < length; i++)
                {
                    binArray[startIndex + i] = (ushort)(bytes[i * 2] | (bytes[(i * 2) + 1] << 8));
                }
            }
        }

        /// <summary>
        /// Reads up to count words and stops at the first zero word, then decodes the collected
        /// bytes as UTF-16 little-endian. A zero word at startIndex gives an empty string.
        /// </summary>
        public static string BinToString(ushort[] binArray, int startIndex, int count)
        {
            List<byte> list = new List<byte>();

            for (int i = 0, j = startIndex; ((i < count) && (binArray[j] != 0)); i++, j++)
            {
                list.Add((byte)(binArray[j] & 0xFF));
                list.Add((byte)((binArray[j] >> 8) & 0xFF));
            }
            return Encoding.Unicode.GetString(list.ToArray(), 0, list.Count);
        }

        /// <summary>
        /// Pairs the Base64 bytes into little-endian words, so bytes 0x01 and 0x02 become 0x0201.
        /// An odd trailing byte becomes a word of its own.
        /// </summary>
        public static ushort[] GetData(string base64EncodedData)
        {
            var ret = new System.Collections.Generic.List<ushort>();
            var rawData = Convert.FromBase64String(base64EncodedData);
            for (int i = 0; i < rawData.Length; i += 2)
            {
                if (i + 1 < rawData.Length)
                {
                    ushort ch = (ushort)(rawData[i + 1] << 8 | rawData[i + 0]);
                    ret.Add(ch);
                }
                else
                {
                    ret.Add(rawData[i]);
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Encodes length words from startIndex, low byte first, which is the same word order
        /// GetData expects.
        /// </summary>
        public static string GetBase64EncodedData(ushort[] data, int startIndex, int length)
        {
            var rawData = new System.Collections.Generic.List<byte>();
            for (int i = 0; i < length; i++)
            {
                rawData.Add((byte)(data[startIndex + i] & 0xFF));
                rawData.Add((byte)((data[startIndex + i] >> 8) & 0xFF));
            }

            return System.Convert.ToBase64String(rawData.ToArray());
        }

        /// <summary>
        /// Uses the same byte order as the public overload, applied to the whole list.
        /// </summary>
        private static string GetBase64EncodedData(System.Collections.Generic.List<ushort> data)
        {
            var rawData = new System.Collections.Generic.List<byte>();
            foreach (var ch in data)
            {
                rawData.Add((byte)((ch) & 0xFF));
                rawData.Add((byte)((ch >> 8) & 0xFF));
            }

            return System.Convert.ToBase64String(rawData.ToArray());
        }

        /// <summary>
        /// XOR-folds the words from startIndex on into eight slots, where the slot is (position -
        /// startIndex) mod 8. With startIndex 11, the words at 11 and 19 both go into slot 0. Data
        /// no longer than startIndex gives all zeros.
        /// </summary>
        private static ushort[] GetUPDHash(System.Collections.Generic.List<ushort> data, ushort startIndex)
        {
            ushort[] hash = new ushort[8];
            ushort i = startIndex;
            ushort j = 0;
            while (i < data.Count)
            {
                hash[j & 0x07] = (ushort)(hash[j & 0x07] ^ data[i]);
                i++;
                j++;
            }
            return hash;
        }
    }
}
