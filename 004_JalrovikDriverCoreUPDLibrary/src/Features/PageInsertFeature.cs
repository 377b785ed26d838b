/*
 * Maps page-insert settings between a 51-word record in UPDData and the private JobPageInsert
 * print ticket feature, plus two string parameters for the insert media and the page list.
 * AddToPrintCapabities declares five options; every option except NoPageInsert references both
 * parameters. The conversion methods rebuild that declaration as the schema for the BaseFeature
 * helpers. Word 0 packs the insert option in its low byte and the media in its high byte, and
 * words 1 to 50 hold page numbers ended by the first zero word. Decoding turns the page words into
 * a comma-separated string, and encoding splits that string back into words.
 */
using System;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
    internal class PageInsertFeature : BaseFeature
    {
        /// <summary>
        /// One word for option and media plus 50 page-number words. A record of any other length is
        /// treated as missing.
        /// </summary>
        private int FeatureDataSize = 51;
        /// <summary>
        /// Values 0..4 are the low-byte codes in word 0.
        /// </summary>
        enum enumPageInsert : ushort { NoPageInsert, BlankPageInsert, PrintFront, PrintBack, PrintBoth }

        private const string Feature = "JobPageInsert";
        private const string NoPageInsert = "NoPageInsert";
        private const string BlankPageInsert = "BlankPageInsert";
        private const string PrintFront = "PrintFront";
        private const string PrintBack = "PrintBack";
        private const string PrintBoth = "PrintBoth";
        private const string PageInsertMedia = "PageInsertMedia";
        private const string SpecificPages = "SpecificPages";
        private const string JobPageInsertMedia = "JobPageInsertMedia";
        private const string JobPageInsertPageDescription = "JobPageInsertPageDescription";

        /// <summary>
        /// Every name this feature uses, including both parameter names, resolves to the private
        /// namespace. Any other name throws NotSupportedException.
        /// </summary>
        private static Jalrovik.Driver.Core.UPDLibrary.PrintTicket.KxPTPCNamespace GetNS(string s)
        {
            switch (s)
            {
                case Feature:
                case SpecificPages:

                case NoPageInsert:
                case BlankPageInsert:
                case PageInsertMedia:
                case PrintFront:
                case PrintBack:
                case PrintBoth:
                case JobPageInsertMedia:
                case JobPageInsertPageDescription:
                    return PrintTicket.KxPTPCNamespace.Private;
                default:
                    throw new NotSupportedException();
            }
        }
        public PageInsertFeature()
        {

        }
        public override void AddToPrintCapabities(PrintTicket.KxPrintCapabilities printCap)
        {
            PrintTicket.KxPCFeature f = new PrintTicket.KxPCFeature(Feature, GetNS);
            printCap.Features.Add(f);

            // NoPageInsert carries no scored properties; the other four options are built in the
            // loop below.
            f.Options.Add(new PrintTicket.KxPCOption(enumPageInsert.NoPageInsert.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS));
            System.Collections.Generic.List<enumPageInsert> FeatureValue = new System.Collections.Generic.List<enumPageInsert>();
            FeatureValue.Add(enumPageInsert.BlankPageInsert);
            FeatureValue.Add(enumPageInsert.PrintFront);
            FeatureValue.Add(enumPageInsert.PrintBack);
            FeatureValue.Add(enumPageInsert.PrintBoth);

            foreach (enumPageInsert valueOption in FeatureValue)
            {
                PrintTicket.KxPCOption option = new PrintTicket.KxPCOption(valueOption.ToString(), PrintTicket.KxPTPCConstraint.None, GetNS);
                f.Options.Add(option);
                // Each inserting option points PageInsertMedia and SpecificPages at the two
                // parameters by reference, so their values are held in the parameter entries and
                // not in the option.
                option.ScoredProperties.Add(new PrintTicket.KxPTPCScoredProperty(PageInsertMedia, GetNS)
                {
                    ScoredPropertyType = PrintTicket.KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(JobPageInsertMedia),
                    ScoredPropertyValue = JobPageInsertMedia
                });
                option.ScoredProperties.Add(new PrintTicket.KxPTPCScoredProperty(SpecificPages, GetNS)
                {
                    ScoredPropertyType = PrintTicket.KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValueNamespace = GetNS(JobPageInsertPageDescription),
                    ScoredPropertyValue = JobPageInsertPageDescription
                });
            }

            //The value of JobPageInsertMedia is the media type of the page insert (format: = 1st Byte)
            //The value of JobPageInsertPageDescription is the comma separated list of all pages to insert page
            printCap.Parameters.Add(new PrintTicket.KxPCParameterDef(JobPageInsertMedia, GetNS)
            {
                ParameterDefValueType = PrintTicket.KxPTPCValueType.String,
                DefValue = "Unspecified",
                MinValue = "0",
                MaxValue = Convert.ToString(32 - 1),
                Unit = "characters"
            });
            // Like the media parameter above, whose range computes to "0".."31", the page list is
            // a string parameter, here limited to 300 characters. The record still holds at most
            // 50 page numbers.
            printCap.Parameters.Add(new PrintTicket.KxPCParameterDef(JobPageInsertPageDescription, GetNS)
            {
                ParameterDefValueType = PrintTicket.KxPTPCValueType.String,
                DefValue = "",
                MinValue = "0",
                MaxValue = "300",
                Unit = "characters"
            });

        }

        public override void ConvertDataToPrintTicket(PrintTicket.KxPrintTicket pt, PrintTicket.KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                PrintTicket.KxPrintCapabilities printCap = new PrintTicket.KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                RemoveExistingPrintTicket(printCap, pt);

                ushort[] infoData = updData.ReadData(UPDData.FeaturesEnum.PageInsert);

                // A null record, or one of any other length, uses the default branch.
                if (infoData != null && infoData.Length == FeatureDataSize)
                {
                    //0[15:8]
                    //PageInsertMedia source (media type and source)
                    //
                    //0[7:0]
                    //PageInsertOption
                    //0 : NoPageInsert
                    //1 : BlankPageInsert
                    //2 : PrintFront
                    //3 : PrintBack
                    //4 : PrintBoth

                    //[1]～[50]  page numbers of the page insert, one per word.
                    //When this word is 0x0000, the list of pages is finished.

                    System.Collections.Generic.Dictionary<string, string> valueDictionay = new System.Collections.Generic.Dictionary<string, string>();
                    // Word 0 = 0x0302 gives PrintFront from the low byte and media value 3 from
                    // the high byte, converted through enumMediaTypeAndSource. A byte that is not
                    // a member of either enum converts to its digits.
                    valueDictionay.Add(Feature, ((enumPageInsert)(infoData[0] & 0x00FF)).ToString());
                    valueDictionay.Add(JobPageInsertMedia, ((enumMediaTypeAndSource)(infoData[0] >> 8)).ToString());

                    string JobPageInsertPageDescriptionString = "";
                    int digit = 1;
                    int MaxDigit = 0;

                    // Collects words from index 1 until the first zero or the end of the record,
                    // so words 3, 7, 0 become "3,7". An all-zero list gives "", and any pages
                    // after a zero word are ignored.
                    while (digit < infoData.Length && (infoData[digit] != (ushort)0))
                    {
                        JobPageInsertPageDescriptionString = JobPageInsertPageDescriptionString + (JobPageInsertPageDescriptionString.Length > 0 ? "," : "") + infoData[digit].ToString();
                        digit++;
                        MaxDigit++;
                    }
                    valueDictionay.Add(JobPageInsertPageDescription, JobPageInsertPageDescriptionString);

                    AddToPrintTicket(printCap, pt, valueDictionay);
                }
                else
                {
                    System.Collections.Generic.Dictionary<string, string> defaultValue = new System.Collections.Generic.Dictionary<string, string>();
                    defaultValue.Add(Feature, enumPageInsert.NoPageInsert.ToString());
                    // Defaults: no insert, AutoSelect media and an empty page list.
                    defaultValue.Add(JobPageInsertMedia, enumMediaTypeAndSource.AutoSelect.ToString());
                    defaultValue.Add(JobPageInsertPageDescription, "");

                    this.AddToPrintTicket(printCap, pt, defaultValue);
                }
            }
        }

        public override void ConvertPrintTicketToData(PrintTicket.KxPrintTicket pt, PrintTicket.KxPrintTicket ptData, UPDData updData)
        {
            if (pt != null && updData != null)
            {
                PrintTicket.KxPrintCapabilities printCap = new PrintTicket.KxPrintCapabilities();
                AddToPrintCapabities(printCap);
                System.Collections.Generic.Dictionary<string, string> dictionary = GetPrintTicketValues(printCap, pt);

                // An empty result leaves the stored record untouched.
                if (dictionary.Count > 0)
                {
                    // New words start at zero, so unused page slots act as the list terminator and
                    // missing settings encode as 0.
                    ushort[] tmpData = new ushort[FeatureDataSize];
                    for (int index = 0; index < tmpData.Length; index++)
                    {
                        tmpData[index] &= 0;
                    }

                    if (dictionary.ContainsKey(Feature))
                    {
                        // The option code goes in the low byte, and the mask keeps it out of the
                        // media byte.
                        tmpData[0] |= (ushort)((ushort)((enumPageInsert)Enum.Parse(typeof(enumPageInsert), dictionary[Feature])) & 0x00FF);
                    }

                    if (dictionary.ContainsKey(JobPageInsertMedia))
                    {
                        // The media code goes in the high byte. The shift gives an int and the
                        // ushort cast keeps only its low 16 bits, so a media value above 255 loses
                        // its upper bits.
                        tmpData[0] |= (ushort)((ushort)((enumMediaTypeAndSource)Enum.Parse(typeof(enumMediaTypeAndSource), dictionary[JobPageInsertMedia])) << 8);
                    }

                    if (dictionary.ContainsKey(JobPageInsertPageDescription))
                    {
                        // Empty entries are dropped, so "3,,7" and "3,7," both give 3 and 7.
                        // ushort.Parse accepts surrounding spaces by default and throws on a
                        // non-numeric or out-of-range entry.
                        string[] split = dictionary[JobPageInsertPageDescription].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        // Stops after 50 entries so the list stays inside the record, and any
                        // extra entries are dropped. A page given as 0 is stored as 0 and ends the
                        // list when it is read back.
                        for (int digit = 0; digit < split.Length && digit + 1 < tmpData.Length; digit++)
                        {
                            tmpData[digit + 1] = ushort.Parse(split[digit]);
                        }
                    }

                    updData.WriteData(UPDData.FeaturesEnum.PageInsert, tmpData);
                }
            }
        }
    }
}
