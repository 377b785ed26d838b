/*
 * Tests stand-alone helpers: page-range parsing, colour correction of raw pixel buffers,
 * model-specific options built from a printer session, length arithmetic and login-string checks.
 * Each region builds its own input and calls the helper directly. The exception is the options
 * region, which first sets up a minimal print ticket and a queue bag. The login tests write the
 * static GlobalSettings flags before each check, so those flags are state shared across that
 * region.
 */
using System.IO;
using System.Linq;
using System.Text;
using Jalrovik.Driver.Core.Data;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules.ColorCorrection;
using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;
using Jalrovik.Driver.Core.UPDLibrary;
using Xunit;

namespace Jalrovik.Tests
{
    public class CoreHelpersTests
    {
        #region Page range

        [Fact]
        public void PageRangeGivesEachPageOnce()
        {
            // Overlapping and descending parts: 1-3 gives 1, 2, 3 and 9-7 gives 7, 8, 9, while the
            // extra 2 adds nothing. That makes seven pages, within the count limit of 10 and the
            // page limits 1 and 100.
            var parser = new PageRangeParser("1-3,5,9-7,2", 1, 100, 10);

            Assert.True(parser.IsFormatValid);
            Assert.True(parser.IsWithinMinMaxPageNumber);
            Assert.True(parser.IsWithinMaxPageCount);
            // PageList is sorted before the comparison, so only which pages are present is
            // checked, not the order they were parsed in.
            Assert.Equal(new[] { 1, 2, 3, 5, 7, 8, 9 }, parser.PageList.OrderBy(x => x));
        }

        /// <summary>
        /// Each row expects format, page limits and page count in that order. Spaces or an open
        /// range fail all three, and 0 or 101 outside 1..100 fail the last two. Five pages against
        /// a maximum of 4 fail only the count, while 1-3,3,2 gives three distinct pages and passes
        /// a maximum of 3.
        /// </summary>
        [Theory]
        [InlineData("1-,2", 1UL, 100UL, 10, false, false, false)]
        [InlineData("1 - 3", 1UL, 100UL, 10, false, false, false)]
        [InlineData("0-2", 1UL, 100UL, 10, true, false, false)]
        [InlineData("3,101", 1UL, 100UL, 10, true, false, false)]
        [InlineData("1-5", 1UL, 100UL, 4, true, true, false)]
        [InlineData("1-3,3,2", 1UL, 100UL, 3, true, true, true)]
        public void PageRangeRules(string range, ulong min, ulong max, int maxCount, bool format, bool minMax, bool count)
        {
            var parser = new PageRangeParser(range, min, max, maxCount);

            Assert.Equal(format, parser.IsFormatValid);
            Assert.Equal(minMax, parser.IsWithinMinMaxPageNumber);
            Assert.Equal(count, parser.IsWithinMaxPageCount);
            // A page list exists exactly when the page-limit check passes, so a range that only
            // exceeds the count still yields its list.
            Assert.Equal(minMax, parser.PageList != null);
        }

        #endregion

        #region Colour correction

        // Two pixels in B, G, R order: an orange one and a mid grey one.
        private static byte[] Image()
        {
            return new byte[] { 40, 120, 200, 128, 128, 128 };
        }

        private static HSLSettings Hsl()
        {
            // Neutral HSL settings: every adjustment ranges from -10 to 10 and is left at its
            // default, with the master hue at 180 in 0 to 360. The first call below is expected to
            // leave the pixels as they were.
            return new HSLSettings
            {
                LightnessMin = -10, LightnessMax = 10, ContrastMin = -10, ContrastMax = 10, SaturationMin = -10, SaturationMax = 10,
                HueMaster = 180, HueMasterMin = 0, HueMasterMax = 360,
                RedLevelMin = -10, RedLevelMax = 10, GreenLevelMin = -10, GreenLevelMax = 10, BlueLevelMin = -10, BlueLevelMax = 10,
                CyanLevelMin = -10, CyanLevelMax = 10, YellowLevelMin = -10, YellowLevelMax = 10, MagentaLevelMin = -10, MagentaLevelMax = 10
            };
        }

        private static RGBSettings Rgb()
        {
            // Neutral RGB settings with each channel ranging from -10 to 10 and its level left at
            // its default.
            return new RGBSettings { RedLevelMin = -10, RedLevelMax = 10, GreenLevelMin = -10, GreenLevelMax = 10, BlueLevelMin = -10, BlueLevelMax = 10 };
        }

        [Fact]
        public void HslSettingsAdjustTheImage()
        {
            var pixels = Image();
            // The same numeric arguments follow the buffer in every call of this test; only the
            // settings change.
            ColorCorrectionEntry.ApplyHSLSetting(pixels, 2, 3, 2, 30, Hsl(), (int)CCS_HUE_COLOR_ID.CCS_HUE_COLOR_ALL);
            Assert.Equal(Image(), pixels);

            var lighter = Hsl();
            lighter.Lightness = 5;
            pixels = Image();
            ColorCorrectionEntry.ApplyHSLSetting(pixels, 2, 3, 2, 30, lighter, (int)CCS_HUE_COLOR_ID.CCS_HUE_COLOR_ALL);
            // Raising lightness must raise every byte of both pixels, and the grey pixel's blue
            // and red must stay equal.
            Assert.All(pixels.Zip(Image()), p => Assert.True(p.First > p.Second));
            Assert.Equal(pixels[3], pixels[5]);

            var grey = Hsl();
            grey.Saturation = -10;
            pixels = Image();
            ColorCorrectionEntry.ApplyHSLSetting(pixels, 2, 3, 2, 30, grey, (int)CCS_HUE_COLOR_ID.CCS_HUE_COLOR_ALL);
            // Full desaturation brings the orange pixel's red and blue within 10 of each other;
            // grey has no saturation to lose and stays 128, 128, 128.
            Assert.True(pixels[2] - pixels[0] < 10);
            Assert.Equal(new byte[] { 128, 128, 128 }, pixels.Skip(3));

            var turned = Hsl();
            turned.HueMaster = 300;
            pixels = Image();
            ColorCorrectionEntry.ApplyHSLSetting(pixels, 2, 3, 2, 30, turned, (int)CCS_HUE_COLOR_ID.CCS_HUE_COLOR_ALL);
            // Turning the master hue changes the coloured pixel but leaves the grey one, which has
            // no hue, untouched.
            Assert.NotEqual(Image().Take(3), pixels.Take(3));
            Assert.Equal(new byte[] { 128, 128, 128 }, pixels.Skip(3));
        }

        [Fact]
        public void RgbSettingsChangeOnlyTheirChannel()
        {
            var red = Rgb();
            red.RedLevel = 5;
            var pixels = Image();
            ColorCorrectionEntry.ApplyRGBLSetting(pixels, 2, 3, 2, 30, red);
            // Blue sits at indices 0 and 3 and green at 1 and 4, so these must keep their original
            // bytes while red at 2 and 5 rises.
            Assert.Equal(new byte[] { 40, 120, 128, 128 }, new[] { pixels[0], pixels[1], pixels[3], pixels[4] });
            Assert.True(pixels[2] > 200 && pixels[5] > 128);

            var blue = Rgb();
            blue.BlueLevel = -5;
            pixels = Image();
            ColorCorrectionEntry.ApplyRGBLSetting(pixels, 2, 3, 2, 30, blue);
            Assert.Equal(new byte[] { 120, 200, 128, 128 }, new[] { pixels[1], pixels[2], pixels[4], pixels[5] });
            // Lowering blue lowers only indices 0 and 3; green and red of both pixels keep their
            // original bytes.
            Assert.True(pixels[0] < 40 && pixels[3] < 128);

            pixels = Image();
            // The older entry point takes fewer arguments but is expected to make the same
            // red-only change.
            ColorCorrectionEntry.ApplyRGBLSetting_Old(pixels, 2, 3, red);
            Assert.Equal(new byte[] { 40, 120, 128, 128 }, new[] { pixels[0], pixels[1], pixels[3], pixels[4] });
            Assert.True(pixels[2] > 200 && pixels[5] > 128);
        }

        #endregion

        #region Model-specific options

        // The options of the colour model's stand-alone session; deviceOptions names the installed options of the queue.
        private static MSOContainer Options(string deviceOptions)
        {
            var queueBag = new UPDPrinterPropertyBag();
            // With null, the queue bag gets no DeviceOptions and the model's base set-up applies;
            // a name such as Cassette2 marks that option installed.
            if (deviceOptions != null)
            {
                queueBag.SetString("DeviceOptions", deviceOptions);
            }
            // Smallest print ticket: an empty PrintTicket root in the Print Schema framework
            // namespace.
            var ticket = new MemoryStream(Encoding.UTF8.GetBytes("<psf:PrintTicket xmlns:psf=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework\" version=\"1\"/>"));
            var session = new UPDPrinterExtensionEventArgs("Jalrovik CP-3520ci KX", ticket, queueBag, false);
            // The container reads from two helpers, one over the driver properties and one over
            // the queue properties that carry DeviceOptions.
            return new MSOContainer(new PropertyBagHelper(session.DriverProperties), new PropertyBagHelper(session.Queue.GetProperties()));
        }

        [Fact]
        public void ModelSpecificOptionsFollowTheInstalledDevices()
        {
            var options = Options(null);

            // Without DeviceOptions the RAM disk is still reported installed but the second
            // cassette is not, and its source stays unavailable until the queue names it.
            Assert.True(options.PrintSetUp.Single(x => x.DeviceName == "RAMDisk").IsInstalled);
            Assert.False(options.PrintSetUp.Single(x => x.DeviceName == "Cassette2").IsInstalled);
            Assert.False(options.MediaSources.Single(x => x.Value == SourceViewModel.SourceValue.Cassette2).IsAvailable);
            Assert.True(Options("Cassette2").MediaSources.Single(x => x.Value == SourceViewModel.SourceValue.Cassette2).IsAvailable);

            var manual = options.MediaSources.Single(x => x.Value == SourceViewModel.SourceValue.Manual);
            // The manual source accepts only plain and transparency media, in that order.
            Assert.Equal(new[] { MediaTypeViewModel.MediaTypeValue.Plain, MediaTypeViewModel.MediaTypeValue.Transparency }, manual.MediaTypes.Select(x => x.Value));
            Assert.True(options.IsSupportCustomPaperSize);
            Assert.Equal(70m, options.MinimumPaperSize.Width.MM);
            Assert.Equal(210m, options.MediaSizes.Single(x => x.Value == PageSizeViewModel.PageSizeValue.ISOA4).PaperSize.Width.MM);
            // OutputBins is indexed by position; the second bin is expected to support stapling
            // with a StapleCountMaxA of 50.
            Assert.True(options.OutputBins[1].IsSupportStaple);
            Assert.Equal(50, options.OutputBins[1].StapleCountMaxA);
            // Exactly these two page description languages, in this order.
            Assert.Equal(new[] { PdlId.PD_PDL_ID_XPS, PdlId.PD_PDL_ID_XL }, options.SupportedPdls);
        }

        #endregion

        #region Lengths

        //  One length divided by another is one value in both units, so it compares with other lengths.
        [Fact]
        public void LengthDividedByLengthComparesWithLengths()
        {
            // 210 mm over 10 mm gives 21 in both units, so Microns is 21 and the result sits below
            // 0.1 mm, which is 100 microns.
            LengthNumber ratio = new LengthNumber { MM = 210 } / new LengthNumber { MM = 10 };
            Assert.Equal(21, ratio.Microns);
            Assert.True(ratio < new LengthNumber { MM = 0.1m });
        }

        #endregion

        #region Login string

        [Fact]
        public void LoginStringIsChecked()
        {
            // These flags are static, so each test sets both before checking instead of relying on
            // what an earlier test left behind.
            GlobalSettings.IsExtendedUserLogin = true;
            GlobalSettings.UserNameAcceptsNonUPNOnly = false;

            // Spaces around a well-formed address are tolerated, and a Valid result maps to an
            // empty message.
            var result = LoginStringCheckUtility.CheckLoginString(" user@example.com ", 64);

            Assert.Equal(LoginStringCheckUtility.LoginStringCheckResult.Valid, result);
            Assert.Equal(string.Empty, LoginStringCheckUtility.GetMessageString(result, 64));
        }

        /// <summary>
        /// With extended login on, an empty string reports the UPN length limit and ten letters
        /// with no @ against a maximum of 8 report the non-UPN limit. With it off, ten letters pass
        /// but seventeen exceed the legacy limit, though they pass once extended is on. An @ with
        /// nothing before or after it, a second @, or a trailing dot is an invalid UPN, and a
        /// well-formed UPN fails when only non-UPN names are accepted.
        /// </summary>
        [Theory]
        [InlineData("", 64, true, false, LoginStringCheckUtility.LoginStringCheckResult.ExceedMaxLengthUPN)]
        [InlineData("abcdefghij", 8, true, false, LoginStringCheckUtility.LoginStringCheckResult.ExceedMaxLengthNonUPN)]
        [InlineData("abcdefghij", 64, false, false, LoginStringCheckUtility.LoginStringCheckResult.Valid)]
        [InlineData("abcdefghijklmnopq", 64, false, false, LoginStringCheckUtility.LoginStringCheckResult.ExceedMaxLengthLegacy)]
        [InlineData("abcdefghijklmnopq", 64, true, false, LoginStringCheckUtility.LoginStringCheckResult.Valid)]
        [InlineData("@example.com", 64, true, false, LoginStringCheckUtility.LoginStringCheckResult.UPNInvalidCharacterExists)]
        [InlineData("user@", 64, true, false, LoginStringCheckUtility.LoginStringCheckResult.UPNInvalidCharacterExists)]
        [InlineData("user@a@example.com", 64, true, false, LoginStringCheckUtility.LoginStringCheckResult.UPNInvalidCharacterExists)]
        [InlineData("user@example.", 64, true, false, LoginStringCheckUtility.LoginStringCheckResult.UPNInvalidCharacterExists)]
        [InlineData("user@example.com", 64, true, true, LoginStringCheckUtility.LoginStringCheckResult.NonUPNInvalidCharacterExists)]
        public void LoginStringRules(string login, int maxLength, bool extended, bool nonUpnOnly, LoginStringCheckUtility.LoginStringCheckResult expected)
        {
            GlobalSettings.IsExtendedUserLogin = extended;
            GlobalSettings.UserNameAcceptsNonUPNOnly = nonUpnOnly;

            Assert.Equal(expected, LoginStringCheckUtility.CheckLoginString(login, maxLength));
        }

        [Fact]
        public void LoginMessagesNameTheLimit()
        {
            // The UPN message shows the maximum passed in, while the non-UPN message is expected
            // to contain 64 even though 32 is given.
            Assert.Contains("32", LoginStringCheckUtility.GetMessageString(LoginStringCheckUtility.LoginStringCheckResult.ExceedMaxLengthUPN, 32));
            Assert.Contains("64", LoginStringCheckUtility.GetMessageString(LoginStringCheckUtility.LoginStringCheckResult.ExceedMaxLengthNonUPN, 32));
            Assert.NotEmpty(LoginStringCheckUtility.GetMessageString(LoginStringCheckUtility.LoginStringCheckResult.UPNInvalidCharacterExists, 32));
        }

        #endregion
    }
}
