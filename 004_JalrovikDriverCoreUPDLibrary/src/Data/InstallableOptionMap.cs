/*
 * Decides whether an optional printer unit is present, given a property name and the list of unit
 * names reported as installed. IsInstalled returns false for the storage properties and handles
 * LargeCapacityFeeder separately. For other names it looks the property up in PropertiesMap, where
 * each key points at one of the private model lists, and succeeds if any listed name appears in
 * installedUnits. If that gives no match, names shaped like CassetteN or MultipurposeFeederN are
 * checked by position, treating element N of installedUnits as the unit in slot N. Each list
 * property builds a new List on every read, and the map keeps the instances built when the type is
 * initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Jalrovik.Driver.Core.UPDLibrary.Data
{
    internal class InstallableOptionMap
    {
        /// <summary>
        /// Keys are the property names passed to IsInstalled, compared with the default
        /// case-sensitive string comparer, so "cassette2" finds no entry. The values come from
        /// property getters, not from other static fields, so the map does not depend on the order
        /// in which fields are declared. Several keys share one model set: Cassette2 to Cassette5
        /// each get their own copy of the same list, and InternalFinisher and InnerFinisher both
        /// use the inner finisher models.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMap = new Dictionary<string, List<string>> {
            { "BulkFeeder", _BulkFeeder },
            { "EnvelopeFeeder", _EnvelopeFeeder },
            { "Cassette2", _500Cassette },
            { "Cassette3", _500Cassette },
            { "Cassette4", _500Cassette },
            { "Cassette5", _500Cassette },
            { "1000SheetFinisher", _1000Finisher },
            { "3000SheetFinisher", _3000Finisher },
            { "500SheetFinisher", _500Finisher },
            { "Mailbox", _Mailbox },
            { "InternalFinisher", _InnerFinisher },
            { "JobSeparator", _JobSeparator },
            { "FoldingUnit", _BookletFolder },
            { "InnerFinisher", _InnerFinisher },
            { "RightJobSeparator", _RightJobSeparator },
            { "InnerJobSeparator", _InnerJobSeparator },
            { "InnerShiftTray", _InnerShiftTray },
            { "Inserter", _Inserter },
            { "ZFoldUnit", _ZFoldUnit },
            { "4000SheetFinisher", _4000Finisher },
            { "4000SheetFinisherDF7130", _4000Finisher100Staple },
            { "4000SheetFinisherDF7150", _4000Finisher100Staple },
            { "SideFeeder5", _SideFeeder },
            { "Punch23Unit", _Punch23Unit },
            { "Punch2Unit", _Punch2Unit },
            { "Punch24Unit", _Punch24Unit },
            { "SideFeeder567", _IndexedThreeCassetteSideFeeder },
            { "Cassette34", _Dual500Cassette },
            { "LargeCapacityFeeder34", _Dual1500Cassette },
            { "LargeCapacitySideFeeder567", _IndexedThreeCassetteLargeCapacitySideFeeder }
        };


        /// <summary>
        /// Models for Cassette2 through Cassette5. If any one of them is installed, for example
        /// PF-4100, all four of those keys report installed through the map lookup, and the
        /// positional check is never reached.
        /// </summary>
        private static List<string> _500Cassette
        {
            get
            {
                List<string> units = new List<string>()
                {
                    "PF-470",
                    "PF-780",
                    "PF-320",
                    "PF-480",
                    "PF-500",
                    "PF-520",
                    "PF-4100",
                    "PF-4200",
                    "PF-5100",
                    "PF-5120",
                    "PF-7130",
                    "PF-3110"
                };
                return units;
            }
        }

        /// <summary>
        /// Models behind the Cassette34 key. PF-730 is also the only model for SideFeeder567, so
        /// one installed PF-730 makes both Cassette34 and SideFeeder567 true.
        /// </summary>
        private static List<string> _Dual500Cassette
        {
            get
            {
                List<string> units = new List<string>
                {
                    "PF-710",
                    "PF-70",
                    "PF-700",
                    "PF-670",
                    "PF-720",
                    "PF-720(B)",
                    "PF-680",
                    "PF-471",
                    "PF-730",
                    "PF-791",
                    "PF-5130",
                    "PF-7100",
                    "PF-7140"
                };
                return units;
            }
        }

        /// <summary>
        /// Models behind LargeCapacityFeeder34. PF-740 is also the only model for
        /// LargeCapacitySideFeeder567, so one installed PF-740 makes both keys true.
        /// </summary>
        private static List<string> _Dual1500Cassette
        {
            get
            {
                List<string> units = new List<string>
                {
                    "PF-740",
                    "PF-810",
                    "PF-7110",
                    "PF-7150"
                };
                return units;
            }
        }

        private static List<string> _250Cassette
        {
            get
            {
                List<string> units = new List<string>
                {
                    "PF-1100",
                    "PF-5110"
                };
                return units;
            }
        }

        private static List<string> _2000Cassette
        {
            get
            {
                List<string> units = new List<string>
                {
                    "PF-5140"
                };
                return units;
            }
        }

        private static List<string> _MultiPurposeCassette
        {
            get
            {
                List<string> units = new List<string>
                {
                    "PF-510",
                    "PF-530"
                };
                return units;
            }
        }

        /// <summary>
        /// Not reached through PropertiesMap. IsInstalled reads this list directly for the
        /// LargeCapacityFeeder property, and any one of these names anywhere in installedUnits is
        /// enough.
        /// </summary>
        private static List<string> _LargeCapacityCassette
        {
            get
            {
                List<string> models = new List<string>
                {
                    "PF-750",
                    "PF-75",
                    "PF-760",
                    "PF-760(B)"
                };
                return models;
            }
        }

        /// <summary>
        /// Models for the SideFeeder5 key.
        /// </summary>
        private static List<string> _SideFeeder
        {
            get
            {
                List<string> models = new List<string>
                {
                    "PF-650",
                    "PF-770",
                    "PF-7120"
                };
                return models;
            }
        }

        /// <summary>
        /// Only the exact name IS-7100 satisfies the Inserter key.
        /// </summary>
        private static List<string> _Inserter
        {
            get
            {
                List<string> units = new List<string>
                {
                    "IS-7100"
                };
                return units;
            }
        }

        private static List<string> _LargePaperSideFeeder
        {
            get
            {
                List<string> models = new List<string>
                {
                    "PF-660"
                };
                return models;
            }
        }

        private static List<string> _MPTray
        {
            get
            {
                List<string> units = new List<string>
                {
                    "Envelope Feeder",
                    "Bulk Feeder"
                };
                return units;
            }
        }

        /// <summary>
        /// Satisfied only by the exact text "Envelope Feeder" in installedUnits, including its
        /// space and casing.
        /// </summary>
        private static List<string> _EnvelopeFeeder
        {
            get
            {
                List<string> units = new List<string>
                {
                    "Envelope Feeder"
                };
                return units;
            }
        }

        /// <summary>
        /// Entries are matched as exact strings, so both the descriptive name "Bulk Feeder" and the
        /// model PF-3100 satisfy BulkFeeder. Differences in spacing or casing do not match.
        /// </summary>
        private static List<string> _BulkFeeder
        {
            get
            {
                List<string> units = new List<string>
                {
                    "Bulk Feeder",
                    "PF-3100"
                };
                return units;
            }
        }

        private static List<string> _CassetteTwo
        {
            get
            {
                List<string> units = new List<string>
                {
                    "Cassette 2"
                };
                return units;
            }
        }

        private static List<string> _CassetteThree
        {
            get
            {
                List<string> units = new List<string>
                {
                    "Cassette 3"
                };
                return units;
            }
        }

        private static List<string> _CassetteFour
        {
            get
            {
                List<string> units = new List<string>
                {
                    "Cassette 4"
                };
                return units;
            }
        }

        private static List<string> _CassetteFive
        {
            get
            {
                List<string> units = new List<string>
                {
                    "Cassette 5"
                };
                return units;
            }
        }

        private static List<string> _CassetteSix
        {
            get
            {
                List<string> units = new List<string>
                {
                    "Cassette 6"
                };
                return units;
            }
        }

        private static List<string> _CassetteSeven
        {
            get
            {
                List<string> units = new List<string>
                {
                    "Cassette 7"
                };
                return units;
            }
        }

        /// <summary>
        /// Used by the positional checks. For CassetteN, element N of installedUnits is tested
        /// against this list, and for LargeCapacityFeeder, element 2 is tested. A model here
        /// therefore counts only when it sits at the expected index, unlike the map lookup, which
        /// accepts a match anywhere in the list.
        /// </summary>
        private static List<string> _IndexedPaperFeeder
        {
            get
            {
                List<string> models = new List<string>
                {
                    "PF-17",
                    "PF-60",
                    "PF-5",
                    "PF-9",
                    "PF-16",
                    "PF-20",
                    "PF-20M",
                    "PF-21",
                    "PF-21M",
                    "PF-25",
                    "PF-26",
                    "PF-640",
                    "PF-80",
                    "PF-81",
                    "PF-400",
                    "PF-410",
                    "PF-420",
                    "PF-640",
                    "PF-120",
                    "PF-100",
                    "PF-500",
                    "PF-520",
                    "PF-470",
                    "PF-471",
                    "PF-330",
                    "PF-310",
                    "PF-430",
                    "PF-320",
                    "PF-4100",
                    "PF-5100",
                    "PF-5120",
                    "PF-5140"
                };
                return models;
            }
        }

        /// <summary>
        /// Positional list for MultipurposeFeederN: element N of installedUnits must be PF-510 or
        /// PF-530 for the result to be true.
        /// </summary>
        private static List<string> _IndexedMultiPurposePaperFeeder
        {
            get
            {
                List<string> models = new List<string>
                {
                    "PF-510",
                    "PF-530"
                };
                return models;
            }
        }

        private static List<string> _IndexedTwoCassettePaperFeeder
        {
            get
            {
                List<string> models = new List<string>
                {
                    "PF-30A",
                    "PF-730",
                    "PF-790",
                    "PF-791",
                    "PF-5130"
                };
                return models;
            }
        }

        private static List<string> _IndexedTwoLargeCapacityCassettePaperFeeder
        {
            get
            {
                List<string> models = new List<string>
                {
                    "PF-740",
                    "PF-810"
                };
                return models;
            }
        }

        /// <summary>
        /// Only model for the SideFeeder567 key.
        /// </summary>
        private static List<string> _IndexedThreeCassetteSideFeeder
        {
            get
            {
                List<string> models = new List<string>
                {
                    "PF-730"
                };
                return models;
            }
        }

        /// <summary>
        /// Only model for the LargeCapacitySideFeeder567 key.
        /// </summary>
        private static List<string> _IndexedThreeCassetteLargeCapacitySideFeeder
        {
            get
            {
                List<string> models = new List<string>
                {
                    "PF-740"
                };
                return models;
            }
        }

        /// <summary>
        /// Models for the 4000SheetFinisher key. The descriptive finisher name is matched as an
        /// exact string, just like the DF numbers.
        /// </summary>
        private static List<string> _4000Finisher
        {
            get
            {
                List<string> models = new List<string>
                {
                    "DF-790",
                    "DF-790(B)",
                    "DF-7110",
                    "DF-790(C)",
                    "DF-7140",
                    "Document Finisher with Punch Unit"
                };
                return models;
            }
        }

        private static List<string> _4000FinisherDF7130
        {
            get
            {
                List<string> models = new List<string>
                {
                    "DF-7130",
                    "Document Finisher(Extended Staple) with Punch Unit"
                };
                return models;
            }
        }

        /// <summary>
        /// Shared by the 4000SheetFinisherDF7130 and 4000SheetFinisherDF7150 keys. An installed
        /// DF-7150 therefore makes the DF7130 key true as well, and an installed DF-7130 does the
        /// same for the DF7150 key.
        /// </summary>
        private static List<string> _4000Finisher100Staple
        {
            get
            {
                List<string> models = new List<string>
                {
                    "DF-7130",
                    "DF-7150",
                    "Document Finisher(Extended Staple) with Punch Unit"
                };
                return models;
            }
        }

        private static List<string> _4000FinisherDF7110
        {
            get
            {
                List<string> models = new List<string>
                {
                    "DF-7110",
                    "DF-7140",
                    "Document Finisher with Punch Unit"
                };
                return models;
            }
        }

        /// <summary>
        /// Models for the 3000SheetFinisher key.
        /// </summary>
        private static List<string> _3000Finisher
        {
            get
            {
                List<string> models = new List<string>
                {
                    "DF-71U",
                    "DF-71E",
                    "DF-71J",
                    "DF-710",
                    "DF-35",
                    "DF-760",
                    "DF-760(B)",
                    "DF-791",
                    "DF-5120"
                };
                return models;
            }
        }

        /// <summary>
        /// Models for the 1000SheetFinisher key.
        /// </summary>
        private static List<string> _1000Finisher
        {
            get
            {
                List<string> models = new List<string>
                {
                    "DF-73",
                    "DF-730",
                    "DF-780",
                    "DF-780(B)",
                    "DF-770",
                    "DF-770(B)",
                    "DF-770(C)",
                    "DF-5110",
                    "DF-770(D)",
                    "DF-7120"
                };
                return models;
            }
        }

        /// <summary>
        /// Only DF-470 satisfies the 500SheetFinisher key.
        /// </summary>
        private static List<string> _500Finisher
        {
            get
            {
                List<string> models = new List<string>
                {
                    "DF-470"
                };
                return models;
            }
        }

        private static List<string> _BookletStitcher
        {
            get
            {
                List<string> models = new List<string>
                {
                    "DF-75"
                };
                return models;
            }
        }

        /// <summary>
        /// Serves both the InternalFinisher and InnerFinisher keys, so the two always give the same
        /// answer for the same installedUnits.
        /// </summary>
        private static List<string> _InnerFinisher
        {
            get
            {
                List<string> models = new List<string>
                {
                    "DF-720",
                    "DF-78",
                    "DF-410",
                    "DF-670",
                    "DF-420",
                    "DF-720(B)",
                    "DF-670(B)",
                    "DF-5100",
                    "DF-7100"
                };
                return models;
            }
        }

        private static List<string> _MuliTrayFinisher
        {
            get
            {
                List<string> models = new List<string>
                {
                    "DF-650"
                };
                return models;
            }
        }

        private static List<string> _PunchingUnit
        {
            get
            {
                List<string> units = new List<string>
                {
                    "US",
                    "EU",
                    "FR",
                    "JP",
                    "SE"
                };
                return units;
            }
        }

        private static List<string> _PunchUnitMain
        {
            get
            {
                List<string> units = new List<string>
                {
                    "main"
                };
                return units;
            }
        }

        private static List<string> _PunchUnitSub
        {
            get
            {
                List<string> units = new List<string>
                {
                    "sub"
                };
                return units;
            }
        }

        /// <summary>
        /// The punch keys match region codes, not model numbers. Punch23Unit is true when
        /// installedUnits contains the exact string "US".
        /// </summary>
        private static List<string> _Punch23Unit
        {
            get
            {
                List<string> units = new List<string>
                {
                    "US"
                };
                return units;
            }
        }

        /// <summary>
        /// Punch2Unit is true only when installedUnits contains "JP".
        /// </summary>
        private static List<string> _Punch2Unit
        {
            get
            {
                List<string> units = new List<string>
                {
                    "JP"
                };
                return units;
            }
        }

        /// <summary>
        /// Punch24Unit accepts either "EU" or "FR"; one of them is enough.
        /// </summary>
        private static List<string> _Punch24Unit
        {
            get
            {
                List<string> units = new List<string>
                {
                    "EU",
                    "FR"
                };
                return units;
            }
        }

        private static List<string> _Punch4Unit
        {
            get
            {
                List<string> units = new List<string>
                {
                    "SE"
                };
                return units;
            }
        }

        /// <summary>
        /// Models for the Mailbox key, including both MT-730 and MT-730(B).
        /// </summary>
        private static List<string> _Mailbox
        {
            get
            {
                List<string> models = new List<string>
                {
                    "M-2107",
                    "MT-710",
                    "MT-1",
                    "MB-720",
                    "MT-720",
                    "MT-720(B)",
                    "MT-730",
                    "MT-730(B)"
                };
                return models;
            }
        }

        private static List<string> _MainUnitMailbox {
            get
            {
                List<string> models = new List<string>
                {
                    "MT-730(B)",
                    "MT-5100"
                };
                return models;
            }
        }

        private static List<string> _FinisherMailbox
        {
            get
            {
                List<string> models = new List<string>
                {
                    "M-2107",
                    "MT-710",
                    "MT-1",
                    "MB-720",
                    "MT-720",
                    "MT-720(B)",
                    "MT-730"
                };
                return models;
            }
        }

        /// <summary>
        /// Models for the JobSeparator key.
        /// </summary>
        private static List<string> _JobSeparator
        {
            get
            {
                List<string> models = new List<string>
                {
                    "JS-710",
                    "JS-700",
                    "J-1402",
                    "JS-410",
                    "JS-670",
                    "JS-720",
                    "JS-420",
                    "JS-700(B)",
                    "JS-710(B)",
                    "JS-670(B)",
                    "JS-720(B)",
                    "JS-5100",
                    "JS-7100"
                };
                return models;
            }
        }

        /// <summary>
        /// Models for the InnerJobSeparator key.
        /// </summary>
        private static List<string> _InnerJobSeparator
        {
            get
            {
                List<string> models = new List<string>
                {
                    "JS-730",
                    "JS-732"
                };
                return models;
            }
        }

        /// <summary>
        /// Only JS-731 satisfies the RightJobSeparator key.
        /// </summary>
        private static List<string> _RightJobSeparator
        {
            get
            {
                List<string> models = new List<string>
                {
                    "JS-731"
                };
                return models;
            }
        }

        /// <summary>
        /// Only JS-7110 satisfies the InnerShiftTray key.
        /// </summary>
        private static List<string> _InnerShiftTray
        {
            get
            {
                List<string> models = new List<string>
                {
                    "JS-7110"
                };
                return models;
            }
        }

        /// <summary>
        /// Models for the FoldingUnit key.
        /// </summary>
        private static List<string> _BookletFolder
        {
            get
            {
                List<string> models = new List<string>
                {
                    "BF-710",
                    "BF-1",
                    "BF-720",
                    "BF-720(B)",
                    "BF-730",
                    "BF-9100"
                };
                return models;
            }
        }

        /// <summary>
        /// Only ZF-7100 satisfies the ZFoldUnit key.
        /// </summary>
        private static List<string> _ZFoldUnit
        {
            get
            {
                List<string> models = new List<string>
                {
                    "ZF-7100"
                };
                return models;
            }
        }

        /// <summary>
        /// Returns true when the named option is present. installedUnits must not be null, because
        /// Contains and Count are called on it. The order of its entries matters only for the
        /// positional checks. A null property falls through to PropertiesMap.ContainsKey, which
        /// throws ArgumentNullException.
        /// </summary>
        public static bool IsInstalled(string property, List<string> installedUnits)
        {
            // Stays false for storage properties, for names that are neither map keys nor pattern
            // matches, and for positional indices past the end of installedUnits.
            bool ret = false;
            // HardDisk, RAMDisk, PrinterSSD and PrinterSDCard skip every check, so they always
            // return false whatever installedUnits holds.
            if (!(property == "HardDisk") && !(property == "RAMDisk") && !(property == "PrinterSSD") && !(property == "PrinterSDCard"))
            {
                // LargeCapacityFeeder has no map entry. It is tested against the large capacity
                // models first, and then by position.
                if (property == "LargeCapacityFeeder")
                {
                    // The lists contain no null strings, so FirstOrDefault returns null only when
                    // no element matches. The comparison therefore works as an existence test.
                    ret = _LargeCapacityCassette.FirstOrDefault(x => installedUnits.Contains(x)) != null;
                    // Example: installedUnits = {"X","Y","PF-500"} with no large capacity model
                    // gives Count 3, and element 2 is PF-500, which is in _IndexedPaperFeeder, so
                    // the result is true. The Count check stops a list of two or fewer entries
                    // from being indexed out of range.
                    ret = ret || (installedUnits.Count > 2 ? _IndexedPaperFeeder.Contains(installedUnits[2]) : false);
                }
                else
                {
                    // Names that are not keys skip the lookup and go straight to the pattern
                    // checks.
                    if (PropertiesMap.ContainsKey(property))
                    {
                        ret = PropertiesMap[property].FirstOrDefault(x => installedUnits.Contains(x)) != null; // 安装的只要有一个满足即可
                    }

                    // The pattern checks run only when the map gave no match, so Cassette3 is
                    // tried twice: first any _500Cassette model anywhere in the list, then the
                    // model at index 3.
                    if (!ret)
                    {
                        // Each pattern accepts exactly one trailing digit, so names like
                        // Cassette12 or a bare Cassette match neither and leave the result false.
                        // Because the group is a single digit, int.Parse always succeeds.
                        Regex regCassette = new Regex("^Cassette(?<num>[0-9])$");
                        Regex regMPTray = new Regex("^MultipurposeFeeder(?<num>[0-9])$");
                        Match matchResult;
                        // Example: Cassette6 is not a map key, so index becomes 6. With seven or
                        // more entries and installedUnits[6] equal to PF-5140, the result is true;
                        // with six or fewer entries it stays false.
                        if ((matchResult = regCassette.Match(property)).Success)
                        {
                            int index = int.Parse(matchResult.Groups["num"].Value);
                            // Bounds guard: an index past the end of the list leaves ret false
                            // instead of throwing.
                            if (installedUnits.Count > index)
                            {
                                ret = _IndexedPaperFeeder.Contains(installedUnits[index]);
                            }
                        }
                        else if ((matchResult = regMPTray.Match(property)).Success)
                        {
                            // MultipurposeFeeder0 through MultipurposeFeeder9 follow the same
                            // positional rule, checked against the multipurpose models.
                            int index = int.Parse(matchResult.Groups["num"].Value);
                            if (installedUnits.Count > index)
                            {
                                ret = _IndexedMultiPurposePaperFeeder.Contains(installedUnits[index]);
                            }
                        }
                    }

                }
            }
            return ret;
        }
    }
}
