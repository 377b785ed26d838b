/*
 * Defines a shared base that moves settings between a capabilities object, a print ticket and
 * stored driver data. Derived classes implement the three abstract members and use the helpers.
 * GetPrintTicketValues flattens the ticket entries named by the capabilities into a name-to-value
 * dictionary. RemoveExistingPrintTicket deletes those entries. AddToPrintTicket rebuilds them from
 * such a dictionary, choosing one option per feature and adding the parameters the chosen options
 * reference. ReadStringParameters and WriteStringParameters pack named strings into a ushort array
 * behind an offset table and read them back.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    /// <summary>
    /// Base class for all KX features.
    /// </summary>
    abstract class BaseFeature : IFeature
    {
        /// <summary>
        /// Add feature to <paramref name="printCap"/>.
        /// </summary>
        /// <param name="printCap">The print capabilities</param>
        public abstract void AddToPrintCapabities(KxPrintCapabilities printCap);

        /// <summary>
        /// Converts driver settings to print ticket and print ticket to data.
        /// </summary>
        /// <param name="pt">The print ticket.</param>
        /// <param name="ptData">The print ticket data.</param>
        /// <param name="updData">The driver settings.</param>
        /// <exception cref="System.ArgumentException">If the conversion fails.</exception>
        public abstract void ConvertDataToPrintTicket(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData);

        /// <summary>
        /// Converts printticket to print ticket data and driver settings.
        /// </summary>
        /// <param name="pt">The print ticket.</param>
        /// <param name="ptData">The print ticket data.</param>
        /// <param name="updData">The driver settings.</param>
        /// <exception cref="System.ArgumentException">If the conversion fails.</exception>
        public abstract void ConvertPrintTicketToData(KxPrintTicket pt, KxPrintTicket ptData, UPDData updData);

        #region Internal Constants

        /// <summary>
        /// ushort codes for the off/on choice: Off is 0 and On is 1.
        /// </summary>
        protected enum enumOffOn : ushort
        {
            Off = 0,
            On = 1
        }

        /// <summary>
        /// ushort codes for media sizes, numbered without gaps from 0 (AutoSelect) to 44.
        /// </summary>
        protected enum enumMediaSize : ushort
        {
            AutoSelect = 0,
            NorthAmericaLetter = 1,
            NorthAmericaTabloid = 2,
            NorthAmericaLegal = 3,
            NorthAmericaStatement = 4,
            NorthAmericaExecutive = 5,
            ISOA3 = 6,
            ISOA4 = 7,
            ISOA5 = 8,
            JISB4 = 9,
            JISB5 = 10,
            OtherMetricFolio = 11,
            NorthAmericaNumber9Envelope = 12,
            NorthAmericaNumber10Envelope = 13,
            ISODLEnvelope = 14,
            ISOC5Envelope = 15,
            ISOC4Envelope = 16,
            NorthAmericaMonarchEnvelope = 17,
            ISOA6 = 18,
            JISB6 = 19,
            ISOB5Envelope = 20,
            NorthAmericaPersonalEnvelope = 21,
            Stockform = 22,
            JapanHagakiPostcard = 23,
            JapanDoubleHagakiPostcardRotated = 24,
            JapanYou2Envelope = 25,
            JapanYou4Envelope = 26,
            Oficio2 = 27,
            LedgerFull = 28,
            PRC8K = 29,
            PRC16K = 30,
            Oficio = 31,
            Foolscap = 32,
            CustomMediaSize = 33,
            ISOA0 = 34,
            ISOA1 = 35,
            ISOA2 = 36,
            JISB1 = 37,
            JISB2 = 38,
            JISB3 = 39,
            ISOSRA3 = 40,
            KAKUGATA2 = 41,
            NAGAGATA3 = 42,
            NAGAGATA4 = 43,
            YOUNAGA3 = 44
        }

        /// <summary>
        /// ushort codes for media sources, numbered without gaps from 0 (AutoSelect) to 24.
        /// </summary>
        protected enum enumMediaSource : ushort
        {
            AutoSelect = 0,
            Manual = 1,
            Cassette = 2,
            Cassette2 = 3,
            Cassette3 = 4,
            Cassette4 = 5,
            Cassette5 = 6,
            Cassette6 = 7,
            Envelope = 8,
            LargeCapacityTray = 9,
            LargeCapacityFeeder = 10,
            BulkFeeder = 11,
            SideDeck = 12,
            LargeCapacity1 = 13,
            LargeCapacity2 = 14,
            LargeCapacity3 = 15,
            UniversalFeeder2 = 16,
            UniversalFeeder3 = 17,
            UniversalFeeder4 = 18,
            UniversalFeeder5 = 19,
            Cassette7 = 20,
            LargeCapacity3_PF740 = 21,
            LargeCapacity4 = 22,
            LargeCapacity6 = 23,
            LargeCapacity7 = 24
        }

        /// <summary>
        /// ushort codes for media types, from 0 (Unspecified) to 25; enumMediaTypeAndSource repeats
        /// these values unchanged.
        /// </summary>
        protected enum enumMediaType : ushort
        {
            Unspecified = 0,
            AutoSelect = 1,
            Plain = 2,
            Transparency = 3,
            PrePrinted = 4,
            Label = 5,
            Bond = 6,
            Recycled = 7,
            Vellum = 8,
            Rough = 9,
            Letterhead = 10,
            Color = 11,
            PrePunched = 12,
            EnvelopePlain = 13,
            CardStock = 14,
            Coated = 15,
            Thick = 16,
            FinePaper = 17,
            Custom1 = 18,
            Custom2 = 19,
            Custom3 = 20,
            Custom4 = 21,
            Custom5 = 22,
            Custom6 = 23,
            Custom7 = 24,
            Custom8 = 25
        }

        /// <summary>
        /// One code range for both type and source. Codes 0 to 25 are the enumMediaType values.
        /// Each enumMediaSource code from 1 to 24 sits 26 higher here, so Manual 1 becomes 27 and
        /// LargeCapacity7 24 becomes 50. Code 26 is unassigned, and Inserter1 (51) and Inserter2
        /// (52) exist only in this enum.
        /// </summary>
        protected enum enumMediaTypeAndSource : ushort
        {
            Unspecified = 0,
            AutoSelect = 1,
            Plain = 2,
            Transparency = 3,
            PrePrinted = 4,
            Label = 5,
            Bond = 6,
            Recycled = 7,
            Vellum = 8,
            Rough = 9,
            Letterhead = 10,
            Color = 11,
            PrePunched = 12,
            EnvelopePlain = 13,
            CardStock = 14,
            Coated = 15,
            Thick = 16,
            FinePaper = 17,
            Custom1 = 18,
            Custom2 = 19,
            Custom3 = 20,
            Custom4 = 21,
            Custom5 = 22,
            Custom6 = 23,
            Custom7 = 24,
            Custom8 = 25,
            Manual = 27,
            Cassette = 28,
            Cassette2 = 29,
            Cassette3 = 30,
            Cassette4 = 31,
            Cassette5 = 32,
            Cassette6 = 33,
            Envelope = 34,
            LargeCapacityTray = 35,
            LargeCapacityFeeder = 36,
            BulkFeeder = 37,
            SideDeck = 38,
            LargeCapacity1 = 39,
            LargeCapacity2 = 40,
            LargeCapacity3 = 41,
            UniversalFeeder2 = 42,
            UniversalFeeder3 = 43,
            UniversalFeeder4 = 44,
            UniversalFeeder5 = 45,
            Cassette7 = 46,
            LargeCapacity3_PF740 = 47,
            LargeCapacity4 = 48,
            LargeCapacity6 = 49,
            LargeCapacity7 = 50,
            Inserter1 = 51,
            Inserter2 = 52
        }

        #endregion

        #region Internal Helper Methods

        /// <summary>
        /// Deletes from printTicket the feature, property and parameter entries whose names match
        /// those declared in printCapabilities. This way a following AddToPrintTicket, which only
        /// appends, does not leave two entries with one name. Nothing happens if either argument is
        /// null, and only the first match per capability name is removed.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected void RemoveExistingPrintTicket(KxPrintCapabilities printCapabilities, KxPrintTicket printTicket)
        {
            if (printCapabilities != null && printTicket != null)
            {
                foreach (var pcFeature in printCapabilities.Features)
                {
                    var ptFeature = printTicket.Features.FirstOrDefault(x => x.FeatureName == pcFeature.FeatureName);
                    printTicket.Features.Remove(ptFeature);
                }

                foreach (var pcProperty in printCapabilities.Properties)
                {
                    var ptProperty = printTicket.Properties.FirstOrDefault(x => x.PropertyName == pcProperty.PropertyName);
                    printTicket.Properties.Remove(ptProperty);
                }

                foreach (var pcParameter in printCapabilities.Parameters)
                {
                    // Ticket parameters are matched by init name against the capability's
                    // definition name, the same pairing GetPrintTicketValues and AddToPrintTicket
                    // use.
                    var ptParameter = printTicket.Parameters.FirstOrDefault(x => x.ParameterInitName == pcParameter.ParameterDefName);
                    printTicket.Parameters.Remove(ptParameter);
                }
            }
        }

        /// <summary>
        /// Rebuilds the ticket entries described by printCapabilities from ptValues, which has the
        /// key shape GetPrintTicketValues produces. Features accept missing keys by falling back to
        /// a default option; properties and required parameters do not. Nothing is added if any
        /// argument is null.
        /// </summary>
        protected void AddToPrintTicket(KxPrintCapabilities printCapabilities, KxPrintTicket printTicket, Dictionary<string, string> ptValues)
        {
            if (printCapabilities != null && printTicket != null && ptValues != null)
            {
                // Gathers parameter names from two places: the ParameterRef scored properties of
                // every chosen option and the capabilities' mandatory list. The set keeps one
                // entry when both name the same parameter.
                var requiredParameters = new HashSet<string>();

                foreach (KxPCFeature pcFeature in printCapabilities.Features)
                {
                    // Chooses the option for this feature and its sub-features, adding their
                    // referenced parameter names to requiredParameters.
                    KxPTFeature ptFeature = CreatePrintTicketFeature(pcFeature, ptValues, requiredParameters);
                    printTicket.Features.Add(ptFeature);
                }

                foreach (var pcProperty in printCapabilities.Properties)
                {
                    var ptProperty = new KxPTPCProperty(pcProperty);
                    // The Dictionary indexer throws KeyNotFoundException if ptValues has no key
                    // for this property name.
                    ptProperty.PropertyValue = ptValues[ptProperty.PropertyName];
                    printTicket.Properties.Add(ptProperty);
                }

                // A parameter marked "Optional" is written here just like an "Unconditional" one,
                // whether or not a chosen option references it. Parameters with any other
                // Mandatory value are written only when an option references them.
                var mandatoryParameters = printCapabilities.Parameters.Where(x => x.Mandatory == "Optional" || x.Mandatory == "Unconditional");
                foreach (var mandatoryParameter in mandatoryParameters)
                {
                    requiredParameters.Add(mandatoryParameter.ParameterDefName);
                }

                foreach (var param in requiredParameters)
                {
                    var paramInit = new KxPTParameterInit(printCapabilities.Parameters.FirstOrDefault(x => x.ParameterDefName == param));
                    // Each required parameter needs a ptValues key under the new entry's
                    // ParameterInitName, or the indexer throws.
                    paramInit.ParameterInitValue = ptValues[paramInit.ParameterInitName];
                    printTicket.Parameters.Add(paramInit);
                }
            }
        }

        /// <summary>
        /// Builds the ticket feature for pcFeature. It picks the option in four steps and stops at
        /// the first hit: the option named by a non-blank ptValues[FeatureName] whose Constraint is
        /// not DeviceSettings; else the first option whose Value scored properties agree with
        /// ptValues; then the first option whose Constraint is not DeviceSettings; then the first
        /// option of any kind. It then recurses into sub-features and adds the chosen option's
        /// ParameterRef values to requiredParameters. Returns null if any argument is null.
        /// </summary>
        private KxPTFeature CreatePrintTicketFeature(KxPCFeature pcFeature, Dictionary<string, string> ptValues, HashSet<string> requiredParameters)
        {
            if (pcFeature != null && ptValues != null && requiredParameters != null)
            {
                var ptFeature = new KxPTFeature(pcFeature.FeatureName, pcFeature.Namespace);

                KxPCOption pcOption = null;

                if (ptValues.ContainsKey(pcFeature.FeatureName) && !string.IsNullOrWhiteSpace(ptValues[pcFeature.FeatureName]))
                {
                    // A named option whose Constraint is DeviceSettings is not taken, so the
                    // result is null and the fallbacks below choose.
                    pcOption = pcFeature.Options.FirstOrDefault(x => x.OptionName == ptValues[pcFeature.FeatureName] && x.Constraint != KxPTPCConstraint.DeviceSettings);
                }
                else
                {
                    // Matches on values rather than a name. Every Value scored property whose name
                    // is a key in ptValues must equal that value, and at least one must be
                    // present. Example: an option with A = "1" and B = "2" matches {A: "1", B:
                    // "2"} and {A: "1"}. It is rejected by {A: "1", B: "3"} and when neither key
                    // exists.
                    pcOption = pcFeature.Options.FirstOrDefault(x =>
                    {
                        var foundValues = false;
                        var scoredProps = x.ScoredProperties.Where(y => y.ScoredPropertyType == KxPTScoredPropertyType.Value);
                        foreach (KxPTPCScoredProperty scoredProp in scoredProps)
                        {
                            if (ptValues.ContainsKey(scoredProp.ScoredPropertyName))
                            {
                                if (ptValues[scoredProp.ScoredPropertyName] == scoredProp.ScoredPropertyValue)
                                {
                                    foundValues = true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }

                        // True only if at least one scored property was found in ptValues and none
                        // disagreed.
                        return foundValues;
                    });
                }

                if (pcOption == null)
                {
                    pcOption = pcFeature.Options.FirstOrDefault(x => x.Constraint != KxPTPCConstraint.DeviceSettings);
                }

                if (pcOption == null)
                {
                    // Reached when every option's Constraint is DeviceSettings or no option
                    // matched earlier.
                    pcOption = pcFeature.Options.FirstOrDefault();
                }

                ptFeature.Option = new KxPTOption(pcOption);

                // Sub-features read the same ptValues and add to the same requiredParameters set.
                foreach (KxPCFeature pcSubFeature in pcFeature.SubFeatures)
                {
                    KxPTFeature ptSubFeature = CreatePrintTicketFeature(pcSubFeature, ptValues, requiredParameters);
                    ptFeature.SubFeatures.Add(ptSubFeature);
                }

                // References are read from ptFeature.Option, the ticket option built from
                // pcOption, after the sub-features have added theirs.
                var parameterRefs = ptFeature.Option.ScoredProperties.Where(x => x.ScoredPropertyType == KxPTScoredPropertyType.ParameterRef);
                foreach (KxPTPCScoredProperty parameterRef in parameterRefs)
                {
                    // The scored property value holds a parameter name, which AddToPrintTicket
                    // later matches against ParameterDefName.
                    requiredParameters.Add(parameterRef.ScoredPropertyValue);
                }

                return ptFeature;
            }

            return null;
        }

        /// <summary>
        /// Flattens the ticket entries named by printCapabilities into one dictionary. Features go
        /// through AddFeatureOptionValues, and a feature missing from the ticket adds no key. Every
        /// capability property is added, and only the parameters the ticket contains. Returns null
        /// if either argument is null. All keys share one dictionary, so Dictionary.Add throws
        /// ArgumentException if any name repeats across features, scored properties, properties and
        /// parameters.
        /// </summary>
        protected Dictionary<string, string> GetPrintTicketValues(KxPrintCapabilities printCapabilities, KxPrintTicket printTicket)
        {
            Dictionary<string, string> ptValues = null;

            if (printCapabilities != null && printTicket != null)
            {
                ptValues = new Dictionary<string, string>();

                foreach (var pcFeature in printCapabilities.Features)
                {
                    var ptFeature = printTicket.Features.FirstOrDefault(x => x.FeatureName == pcFeature.FeatureName);
                    AddFeatureOptionValues(ptFeature, ptValues);
                }

                foreach (var pcProperty in printCapabilities.Properties)
                {
                    var ptProperty = printTicket.Properties.FirstOrDefault(x => x.PropertyName == pcProperty.PropertyName);
                    // The key is added even when the ticket lacks the property, with a null value,
                    // so AddToPrintTicket's indexer lookup for that name finds it.
                    ptValues.Add(pcProperty.PropertyName, ptProperty?.PropertyValue);
                }

                foreach (var pcParameter in printCapabilities.Parameters)
                {
                    var ptParameter = printTicket.Parameters.FirstOrDefault(x => x.ParameterInitName == pcParameter.ParameterDefName);
                    // Parameters missing from the ticket add no key.
                    if (ptParameter != null)
                    {
                        ptValues.Add(ptParameter.ParameterInitName, ptParameter?.ParameterInitValue);
                    }
                }
            }

            return ptValues;
        }

        /// <summary>
        /// Records one feature's choice in ptValues. When its option has a name, the entry uses the
        /// feature name as key. Otherwise there is one entry per Value scored property under that
        /// property's name, the form the value-matching step in CreatePrintTicketFeature reads
        /// back. It then recurses into sub-features with the same dictionary.
        /// </summary>
        private void AddFeatureOptionValues(KxPTFeature ptFeature, Dictionary<string, string> ptValues)
        {
            if (ptFeature != null)
            {
                if (!string.IsNullOrWhiteSpace(ptFeature.Option.OptionName))
                {
                    ptValues.Add(ptFeature.FeatureName, ptFeature.Option.OptionName);
                }
                else
                {
                    var scoredProps = ptFeature.Option.ScoredProperties.Where(x => x.ScoredPropertyType == KxPTScoredPropertyType.Value);
                    foreach (KxPTPCScoredProperty scoredProp in scoredProps)
                    {
                        ptValues.Add(scoredProp.ScoredPropertyName, scoredProp.ScoredPropertyValue);
                    }
                }

                foreach (KxPTFeature ptSubFeature in ptFeature.SubFeatures)
                {
                    AddFeatureOptionValues(ptSubFeature, ptValues);
                }
            }
        }

        /// <summary>
        /// Reads string parameters stored behind an offset table at data[tableIndex] (one offset per parameter, 0 = not stored);
        /// each string is its length followed by the words of its base64 data.
        /// </summary>
        /// <returns>false if the data does not match the table.</returns>
        protected static bool ReadStringParameters(ushort[] data, int tableIndex, string[] parameters, Dictionary<string, string> values)
        {
            // size counts the words the layout accounts for: everything up to the end of the
            // table, plus a length word and the data words for each stored string.
            int size = tableIndex + parameters.Length;
            for (int i = 0; i < parameters.Length; i++)
            {
                // Precondition: data must hold at least tableIndex + parameters.Length words, or
                // this indexing throws.
                int offset = data[tableIndex + i];
                if (offset == 0)
                {
                    values.Add(parameters[i], "");
                }
                else if (offset < data.Length && offset + 1 + data[offset] <= data.Length)
                {
                    // Example: tableIndex 4, two parameters and 10 words. data[4] = 6 and data[6]
                    // = 3 give words 7 to 9 for the first value. data[5] = 0 gives "" for the
                    // second. size = 6 + 4 = 10 equals the length, so the result is true.
                    values.Add(parameters[i], UPDData.GetBase64EncodedData(data, offset + 1, data[offset]));
                    size += data[offset] + 1;
                }
                else
                {
                    // Entries added for earlier parameters remain in values when this returns
                    // false.
                    return false;
                }
            }

            // True only when the table and the strings it counts add up to exactly data.Length
            // words.
            return size == data.Length;
        }

        /// <summary>
        /// Appends an offset table for <paramref name="parameters"/> and the strings found in <paramref name="values"/> to <paramref name="head"/>.
        /// </summary>
        protected static ushort[] WriteStringParameters(ushort[] head, string[] parameters, Dictionary<string, string> values)
        {
            // The offset table starts right after head, so the matching read uses tableIndex =
            // head.Length. Its slots start as 0, which the reader treats as not stored and turns
            // into "".
            List<ushort> data = new List<ushort>(head);
            data.AddRange(new ushort[parameters.Length]);
            for (int i = 0; i < parameters.Length; i++)
            {
                if (values.ContainsKey(parameters[i]))
                {
                    ushort[] str = UPDData.GetData(values[parameters[i]]);
                    // Each offset is the array position of the string's length word. Offsets and
                    // lengths are cast to ushort, so they read back correctly only while the array
                    // stays within 65535 words. Example: a 4-word head and parameters ["a", "b"],
                    // with only "b" present as 3 words, gives slots 4 and 5 holding 0 and 6. A
                    // length word 3 follows at position 6, then words 7 to 9.
                    data[head.Length + i] = (ushort)data.Count;
                    data.Add((ushort)str.Length);
                    data.AddRange(str);
                }
            }

            return data.ToArray();
        }

        /// <summary>
        /// Option name constants whose string values equal their identifiers, so Off is "Off".
        /// </summary>
        protected static class Common
        {
            // Off and On dropdownlists
            internal const string Off = nameof(Off);
            internal const string On = nameof(On);
            internal const string None = nameof(None);
        }

        #endregion
    }
}
