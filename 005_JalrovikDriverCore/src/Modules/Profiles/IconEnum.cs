using System.Linq;

namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// This class contains enumerations of all icons.
    /// </summary>
    public enum IconEnum
    {
        /// <summary>
        /// Default icon for PDL.
        /// </summary>
        ProfileFactoryDefault = 0,

        /// <summary>
        /// Icon for duplex flipped on the long edge. Values run without gaps from 0 to 44, so a new
        /// icon would take 45.
        /// </summary>
        ProfileDuplexFlipOnLongEdge = 1,

        /// <summary>
        /// Letter for Cover/Inserts.
        /// </summary>
        ProfileLetter = 2,

        /// <summary>
        /// A4 for Cover/Inserts.
        /// </summary>
        ProfileA4 = 3,

        /// <summary>
        /// 2 Pages per Sheet
        /// </summary>
        Profile2PagesPerSheet = 4,

        /// <summary>
        /// 4 Pages per Sheet
        /// </summary>
        Profile4PagesPerSheet = 5,

        /// <summary>
        /// 6 Pages per Sheet
        /// </summary>
        Profile6PagesPerSheet = 6,

        /// <summary>
        /// watermark
        /// </summary>
        ProfileWaterMark = 7,

        /// <summary>
        /// collate with reverse
        /// </summary>
        ProfileCollateRev = 8,

        /// <summary>
        /// collate no reverse
        /// </summary>
        ProfileCollateNoRev = 9,

        /// <summary>
        /// covers and inserts B
        /// </summary>
        ProfilePrintOnCoversAndInsertsB = 10,

        /// <summary>
        /// Three staples on the left; its right-hand counterpart is 12.
        /// </summary>
        Profile3StaplesLeft = 11,

        /// <summary>
        /// 2/3 Stamples right on long edge
        /// </summary>
        Profile3StaplesRight = 12,

        /// <summary>
        /// Single staple in the upper-left corner.
        /// </summary>
        ProfileStapleUpperLeft = 13,

        /// <summary>
        /// Single staple in the upper-right corner.
        /// </summary>
        ProfileStapleUpperRight = 14,

        /// <summary>
        /// 2/3 holepunch left on long edge
        /// </summary>
        Profile3HoleLeft = 15,

        /// <summary>
        /// Holepunch on the right; its left-hand counterpart is 15.
        /// </summary>
        Profile3HoleRight = 16,

        /// <summary>
        /// A3
        /// </summary>
        ProfileA3 = 17,

        /// <summary>
        /// A5
        /// </summary>
        ProfileA5 = 18,

        /// <summary>
        /// A6
        /// </summary>
        ProfileA6 = 19,

        /// <summary>
        /// B4
        /// </summary>
        ProfileB4 = 20,

        /// <summary>
        /// B5
        /// </summary>
        ProfileB5 = 21,

        /// <summary>
        /// B6
        /// </summary>
        ProfileB6 = 22,

        /// <summary>
        /// C5
        /// </summary>
        ProfileC5 = 23,

        /// <summary>
        /// EX (executive)
        /// </summary>
        ProfileEX = 24,

        /// <summary>
        /// LD (Ledger)
        /// </summary>
        ProfileLD = 25,

        /// <summary>
        /// LG (Legal)
        /// </summary>
        ProfileLG = 26,

        /// <summary>
        /// OF.
        /// </summary>
        ProfileOF = 27,

        /// <summary>
        /// Three-hole spiral binding.
        /// </summary>
        Profile3HoleSpiral = 28,

        /// <summary>
        /// Four-hole spiral binding.
        /// </summary>
        Profile4HoleSpiral = 29,

        /// <summary>
        /// Pages from different paper sizes with additional handling
        /// </summary>
        ProfileInserts = 30,

        /// <summary>
        /// Front and back covers, where 32 marks the front cover alone.
        /// </summary>
        ProfileFrontBackCover = 31,

        /// <summary>
        /// Front cover only.
        /// </summary>
        ProfileFrontCover = 32,

        /// <summary>
        /// Printing on both front and back covers.
        /// </summary>
        ProfilePrintOnFrontBackCover = 33,

        /// <summary>
        /// Inserts switched on. This is a separate value from 30, which marks pages from different
        /// paper sizes.
        /// </summary>
        ProfileInsertsEnabled = 34,

        /// <summary>
        /// Print on Covers and/or Inserts enabled with additional handling
        /// </summary>
        ProfilePrintOnCoversAndInserts = 35,

        /// <summary>
        /// Locked file.
        /// </summary>
        ProfileLockedFile = 36,

        /// <summary>
        /// Advertising Booklet (no color)
        /// </summary>
        ProfileAdvertisingBooklet = 37,

        /// <summary>
        /// present on transparancy
        /// </summary>
        ProfilePresentOnTranspa = 38,

        /// <summary>
        /// Present single sided
        /// </summary>
        ProfileSingleSided = 39,

        /// <summary>
        /// As draft for 4-up
        /// </summary>
        Profile4UpDraft = 40,

        /// <summary>
        /// As duplex for 4-up
        /// </summary>
        Profile4UpDuplex = 41,

        /// <summary>
        /// As draft for 2-up
        /// </summary>
        Profile2UpDraft = 42,

        /// <summary>
        /// As letterhead on cover
        /// </summary>
        ProfileLetterHeadOnCover = 43,

        /// <summary>
        /// 2 Pages per Sheet With Duplex
        /// </summary>
        Profile2UpWithDuplex = 44,
    }
}
