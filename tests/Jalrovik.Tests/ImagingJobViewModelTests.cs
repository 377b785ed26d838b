/*
 * Checks that feature view model settings survive a round trip. A test opens the view model
 * through a Session built over a model name and a MemoryStream, changes it, and commits it. Reopen
 * then reads it back through a fresh Session over the same stream. Some tests check rules instead
 * of storage: a refused page range, job storage that depends on an installed device, and a user
 * name checked before the tab can change. The watermark list test uses the StartupTests helpers
 * instead, so that the container's SaveState and RestoreState take part.
 */
using System.IO;
using System.Linq;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.AdminTab;
using Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab;
using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;
using Jalrovik.Driver.Core.Features.ViewModel.JobTab;
using Jalrovik.Driver.Core.Features.ViewModel.PublishingTab;
using Xunit;
using static Jalrovik.Tests.LayoutFinishingViewModelTests;

namespace Jalrovik.Tests
{
    // Imaging, publishing, job, admin and watermark view models over a stand-alone session of 004.
    public class ImagingJobViewModelTests
    {
        /// <summary>
        /// The colour model serves the quality, black text, page insert, transparency, private
        /// print and watermark tests. The mono model serves chapter insert, user login, job
        /// accounting and the storage-device check.
        /// </summary>
        private const string Colour = "Jalrovik CP-3520ci KX";
        private const string Mono = "Jalrovik MP-4030i KX";

        private static T Reopen<T>(string model, MemoryStream stored, FeatureType type) where T : FeatureViewModel
        {
            // A new Session means the asserted values can only come from what the earlier Commit
            // wrote to the stream, not from the edited view model instance.
            return new Session(model, stored).Open<T>(type);
        }

        [Fact]
        public void PrintQualityAndResolutionAreStored()
        {
            var stored = new MemoryStream();
            var session = new Session(Colour, stored);
            var vm = session.Open<PrintQualityViewModel>(FeatureType.PrintQuality);
            // draft prints at the model's draft resolution (600 dpi); custom at the one chosen
            vm.PrintQuality = vm.PrintQualityList.Find(x => x.enumType == PrintQualityViewModel.PrintQualityValue.Draft);
            // Only the quality was chosen, so the test expects Draft alone to set the resolution.
            Assert.Equal(PrintQualityViewModel.PageResolutionValue.Resolution600, vm.PageResolution.enumType);
            vm.PrintQuality = vm.PrintQualityList.Find(x => x.enumType == PrintQualityViewModel.PrintQualityValue.Custom);
            // The resolution is set after Custom is chosen, because the Draft step shows that
            // choosing a quality can itself change the resolution.
            vm.PageResolution = vm.PageResolutionList.Find(x => x.enumType == PrintQualityViewModel.PageResolutionValue.Resolution1200Fast);
            session.Commit(vm);

            var read = Reopen<PrintQualityViewModel>(Colour, stored, FeatureType.PrintQuality);
            Assert.Equal(PrintQualityViewModel.PrintQualityValue.Custom, read.PrintQuality.enumType);
            Assert.Equal(PrintQualityViewModel.PageResolutionValue.Resolution1200Fast, read.PageResolution.enumType);
        }

        [Fact]
        public void PrintTextAsBlackIsStored()
        {
            var stored = new MemoryStream();
            var session = new Session(Colour, stored);
            var vm = session.Open<PrintTextAsBlackViewModel>(FeatureType.JobBlackText);
            // Checking the default first means the true value read back can only come from the
            // commit.
            Assert.False(vm.PrintTextAsBlackBool);
            vm.PrintTextAsBlackBool = true;
            session.Commit(vm);

            Assert.True(Reopen<PrintTextAsBlackViewModel>(Colour, stored, FeatureType.JobBlackText).PrintTextAsBlackBool);
        }

        [Fact]
        public void PageInsertWithItsPagesIsStored()
        {
            var stored = new MemoryStream();
            var session = new Session(Colour, stored);
            var vm = session.Open<PageInsertViewModel>(FeatureType.PageInsert);
            vm.PageInsert = vm.PageInsertList.Find(x => x.enumType == PageInsertViewModel.PageInsertValue.PrintFront);
            // Only the choice and the pages are set; PageInsertBool is never set directly.
            vm.PageInsertPages = "7,1-3";
            session.Commit(vm);

            var read = Reopen<PageInsertViewModel>(Colour, stored, FeatureType.PageInsert);
            // Choosing PrintFront is expected to turn page insert on by itself.
            Assert.True(read.PageInsertBool);
            Assert.Equal(PageInsertViewModel.PageInsertValue.PrintFront, read.PageInsert.enumType);
            // The stored pages come back expanded and sorted: "7,1-3" becomes 1, 2, 3 and 7,
            // written as "1,2,3,7".
            Assert.Equal("1,2,3,7", read.PageInsertPages);
        }

        [Fact]
        public void ChapterPageInsertIsStored()
        {
            var stored = new MemoryStream();
            var session = new Session(Mono, stored);
            var vm = session.Open<ChapterPageInsertViewModel>(FeatureType.ChapterPageInsert);
            vm.ChapterPageInsertBool = true;
            vm.ChapterPageInsertPages = "4,9";
            session.Commit(vm);

            var read = Reopen<ChapterPageInsertViewModel>(Mono, stored, FeatureType.ChapterPageInsert);
            Assert.True(read.ChapterPageInsertBool);
            // Already sorted single pages, such as "4,9", come back unchanged.
            Assert.Equal("4,9", read.ChapterPageInsertPages);
        }

        [Fact]
        public void TransparencyInterleavingIsStored()
        {
            var stored = new MemoryStream();
            var session = new Session(Colour, stored);
            var vm = session.Open<TransparencyInterleavingViewModel>(FeatureType.TransparencyInterleaving);
            vm.TransInterleave = vm.TransInterleaveList.Find(x => x.enumType == TransparencyInterleavingViewModel.TransInterleaveValue.PrintedInterleave);
            // The interleave media is a plain string, stored and read back as it is.
            vm.TransInterleaveMedia = "Cassette2";
            session.Commit(vm);

            var read = Reopen<TransparencyInterleavingViewModel>(Colour, stored, FeatureType.TransparencyInterleaving);
            Assert.Equal(TransparencyInterleavingViewModel.TransInterleaveValue.PrintedInterleave, read.TransInterleave.enumType);
            Assert.Equal("Cassette2", read.TransInterleaveMedia);
        }

        // A range outside the rules (CoreHelpersTests) is not taken.
        [Fact]
        public void PageRangeOutsideTheRulesIsNotTaken()
        {
            var vm = new Session(Colour, new MemoryStream()).Open<PageInsertViewModel>(FeatureType.PageInsert);
            vm.PageInsertPages = "5";
            // The setter refuses the "0,2" range and keeps the previous value "5" rather than
            // clearing it.
            vm.PageInsertPages = "0,2";
            Assert.Equal("5", vm.PageInsertPages);
        }

        [Fact]
        public void PrivatePrintWithItsAccessCodeIsStored()
        {
            var stored = new MemoryStream();
            var session = new Session(Colour, stored);
            var vm = session.Open<JobStorageViewModel>(FeatureType.JobStorage);
            vm.JobStorage = vm.JobStorageList.Find(x => x.enumType == JobStorageViewModel.JobStorageValue.PrivatePrint);
            vm.AccessCode = "4711";
            session.Commit(vm);

            var read = Reopen<JobStorageViewModel>(Colour, stored, FeatureType.JobStorage);
            Assert.Equal(JobStorageViewModel.JobStorageValue.PrivatePrint, read.JobStorage.enumType);
            // The access code is stored in the committed stream and comes back exactly as entered.
            Assert.Equal("4711", read.AccessCode);
        }

        // The mono model keeps jobs only on its optional hard disk.
        [Fact]
        public void JobStorageNeedsAStorageDevice()
        {
            // Without an installed device the view model is disabled. It becomes enabled only
            // through the extra "HardDisk" argument given to the Session.
            Assert.False(new Session(Mono, new MemoryStream()).Open<JobStorageViewModel>(FeatureType.JobStorage).FVMIsEnabled);
            Assert.True(new Session(Mono, new MemoryStream(), "HardDisk").Open<JobStorageViewModel>(FeatureType.JobStorage).FVMIsEnabled);
        }

        [Fact]
        public void UserLoginWithNameAndPasswordIsStored()
        {
            var stored = new MemoryStream();
            var session = new Session(Mono, stored);
            var vm = session.Open<UserLoginViewModel>(FeatureType.UserLogin);
            vm.UserLoginBool = true;
            vm.UserName = "alice";
            vm.Password = "s3cret";
            session.Commit(vm);

            var read = Reopen<UserLoginViewModel>(Mono, stored, FeatureType.UserLogin);
            Assert.True(read.UserLoginBool);
            Assert.Equal("alice", read.UserName);
            // The name and the password both come back exactly as entered after the reopen.
            Assert.Equal("s3cret", read.Password);
        }

        [Fact]
        public void UserLoginNameIsCheckedBeforeLeavingTheTab()
        {
            var vm = new Session(Mono, new MemoryStream()).Open<UserLoginViewModel>(FeatureType.UserLogin);
            vm.UserLoginBool = true;
            vm.UserName = "al@@ex.com";
            // A name with two @ signs fails the check and gives the message key
            // "UserLoginInvalidUPN". The title is not checked.
            Assert.False(vm.IsTabChangeOK(out string message, out string title));
            Assert.Equal("UserLoginInvalidUPN", message);
            vm.UserName = "al@ex.com";
            // The same user name with a single @ lets the tab change.
            Assert.True(vm.IsTabChangeOK(out message, out title));
        }

        [Fact]
        public void JobAccountingIsStored()
        {
            var stored = new MemoryStream();
            var session = new Session(Mono, stored);
            var vm = session.Open<JobAccountingViewModel>(FeatureType.JobAccounting);
            Assert.False(vm.JobAccountingBool);
            // Only an account is chosen; JobAccountingBool is never set directly.
            vm.JobAccounting = vm.JobAccountingList.Find(x => x.enumType == JobAccountingViewModel.JobAccountingValue.Account_00000001);
            session.Commit(vm);

            var read = Reopen<JobAccountingViewModel>(Mono, stored, FeatureType.JobAccounting);
            // Choosing an account is expected to turn job accounting on by itself, as PrintFront
            // did for page insert.
            Assert.True(read.JobAccountingBool);
            Assert.Equal(JobAccountingViewModel.JobAccountingValue.Account_00000001, read.JobAccounting.enumType);
        }

        [Fact]
        public void TextWatermarkIsWrittenAndReadBack()
        {
            var stored = new MemoryStream();
            var session = new Session(Colour, stored);
            var vm = session.Open<WatermarkViewModel>(FeatureType.Watermark);
            // InitializeUIState runs before any edit, which sets up the lists the text colour is
            // chosen from.
            vm.InitializeUIState();
            vm.Watermark.Name = "Draft stamp";
            vm.Watermark.Text.Text = "DRAFT";
            vm.Watermark.Text.FontName = "Courier New";
            vm.Watermark.Text.FontStyle = FontStyle.BoldItalic;
            vm.Watermark.Text.FontSize = 72;
            // The colour list entry is found by its string value, which is the same string read
            // back later from Text.Color.
            vm.TextColorType = vm.TextColorTypeList.Find(x => x.enumType == "#FFFF0000");
            vm.Watermark.Angle = 30;
            vm.WatermarkBool = true;
            vm.PageSelection = PageSelectionValue.PageList;
            vm.PageRange = "2-3";
            session.Commit(vm);

            var read = Reopen<WatermarkViewModel>(Colour, stored, FeatureType.Watermark);
            Assert.True(read.WatermarkBool);
            // The test never sets the type, so this asserts that Text is the type the view model
            // starts with.
            Assert.Equal(WatermarkType.Text, read.Watermark.Type);
            Assert.Equal("Draft stamp", read.Watermark.Name);
            Assert.Equal("DRAFT", read.Watermark.Text.Text);
            Assert.Equal("Courier New", read.Watermark.Text.FontName);
            Assert.Equal(FontStyle.BoldItalic, read.Watermark.Text.FontStyle);
            Assert.Equal(72, read.Watermark.Text.FontSize);
            Assert.Equal("#FFFF0000", read.Watermark.Text.Color);
            Assert.Equal(30, read.Watermark.Angle);
            Assert.Equal(PageSelectionValue.PageList, read.PageSelection);
            // Unlike the page insert pages, the watermark page range comes back exactly as typed,
            // not expanded.
            Assert.Equal("2-3", read.PageRange);
        }

        [Fact]
        public void WatermarksOfTheSessionAreMadeDeletedAndTheChosenOneIsStored()
        {
            var stored = new MemoryStream();
            var init = StartupTests.Start(Colour, stored);
            var vm = StartupTests.Get<WatermarkViewModel>(init, FeatureType.Watermark);
            // A fresh start has exactly one item, the New entry.
            Assert.Equal(WatermarkItemType.New, Assert.Single(vm.WatermarkList).ItemType);

            // Each NewWatermarkCommand adds an item and selects it, so draft still holds the first
            // new watermark after the second command.
            vm.NewWatermarkCommand.Execute(null);
            var draft = vm.Watermark;
            draft.Name = "Draft";
            draft.Text.Text = "DRAFT";
            vm.NewWatermarkCommand.Execute(null);
            vm.WatermarkTypeProp = WatermarkType.Image;
            vm.Watermark.Name = "Logo";
            vm.Watermark.Image.FilePath = "/home/user/logo.png";
            // the window left with Cancel: the list and the choice as they were
            init.ViewModelContainer.SaveState();
            // This delete happens between SaveState and RestoreState, so it must be undone: three
            // items again, with Logo still chosen.
            vm.DeleteWatermarkCommand.Execute(null);
            init.ViewModelContainer.RestoreState();
            Assert.Equal(3, vm.WatermarkList.Count);
            Assert.Equal("Logo", vm.Watermark.Name);

            // This delete is kept: the chosen Logo is removed, which leaves New and Draft.
            vm.DeleteWatermarkCommand.Execute(null);
            Assert.Equal(new[] { "New", "Draft" }, vm.WatermarkList.Select(x => x.Name));
            vm.Watermark = vm.WatermarkList[1];
            vm.WatermarkBool = true;
            // Ok commits the session, so the next Start reads the list and the choice from the
            // stream.
            StartupTests.Ok(init);

            var read = StartupTests.Get<WatermarkViewModel>(StartupTests.Start(Colour, stored), FeatureType.Watermark);
            // Assert.Same expects the restored choice to be the list's own second item, not a
            // separate copy.
            Assert.Same(read.WatermarkList[1], read.Watermark);
            Assert.Equal(WatermarkType.Text, read.WatermarkTypeProp);
            Assert.Equal("Draft", read.Watermark.Name);
            Assert.Equal("DRAFT", read.Watermark.Text.Text);
        }

        [Fact]
        public void ImageWatermarkIsWrittenAndReadBack()
        {
            var stored = new MemoryStream();
            var session = new Session(Colour, stored);
            var vm = session.Open<WatermarkViewModel>(FeatureType.Watermark);
            // The type is set on the watermark itself here, while the list test sets it through
            // WatermarkTypeProp.
            vm.Watermark.Type = WatermarkType.Image;
            vm.Watermark.Image.FilePath = "/home/user/logo.png";
            vm.Watermark.Image.Color = ImageColorValue.Black;
            vm.Watermark.Image.ScaleOption = ImageScaleOptionValue.AutoFit;
            vm.Watermark.Image.Scale = 150;
            vm.Watermark.Transparency = 40;
            vm.WatermarkBool = true;
            vm.PrintOnCover = PrintOnCoverValue.On;
            session.Commit(vm);

            var read = Reopen<WatermarkViewModel>(Colour, stored, FeatureType.Watermark);
            Assert.Equal(WatermarkType.Image, read.Watermark.Type);
            Assert.Equal("/home/user/logo.png", read.Watermark.Image.FilePath);
            Assert.Equal(ImageColorValue.Black, read.Watermark.Image.Color);
            Assert.Equal(ImageScaleOptionValue.AutoFit, read.Watermark.Image.ScaleOption);
            Assert.Equal(150, read.Watermark.Image.Scale);
            Assert.Equal(40, read.Watermark.Transparency);
            // Scale, transparency and the cover setting all come back exactly as set.
            Assert.Equal(PrintOnCoverValue.On, read.PrintOnCover);
        }
    }
}
