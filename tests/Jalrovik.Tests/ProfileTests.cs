/*
 * Tests how driver profiles are stored and moved between sessions. The first test drives
 * CustomList<Profile> directly over two storage slots with a fresh user property bag: it saves,
 * restores and removes profiles, then overfills the list. The second test runs full start-ups to
 * export profiles to a stream, import them in another session and apply one there. It also checks
 * that a truncated file and a profile made on the other model are refused.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Helpers.Storage;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.UPDLibrary;
using Xunit;

namespace Jalrovik.Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// Two slots, so the list holds at most two profiles; with three, Save returns
        /// STATUS_LIST_FULL.
        /// </summary>
        static readonly KXDataStorageID[] Slots = { KXDataStorageID.CustomProfileData0, KXDataStorageID.CustomProfileData1 };

        //  Profiles saved in the user's storage come back in a later session; a slot no longer used is emptied.
        [Fact]
        public void ProfilesAreKeptInUserStorage()
        {
            // The user property bag is replaced with an empty one before the storage object is
            // created, so profiles from an earlier run cannot be restored.
            KXSystem.UserPropertyBag = new PropertyBagHelperWithWriteAccess(new UPDPrinterPropertyBag());
            KXDataStorage storage = new KXDataStorage();
            CustomList<Profile> profiles = new CustomList<Profile>(storage, Slots);
            Profile duplex = new Profile() { ID = "CP3520ci", Name = "Duplex", Data = new byte[] { 1, 2 } };
            // Copies 2 is stored as an integer detail and read back as the string "2".
            duplex.ProfileDetails.AddBasicSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.Copies, ProfileDetailType.Int, 2);
            profiles.Add(duplex);
            profiles.Add(new Profile() { ID = "CP3520ci", Name = "Draft", Data = new byte[] { 3 } });
            Assert.Equal(ErrStatus.STATUS_OK, profiles.Save());

            // A second list on the same storage and slots sees both profiles after Restore, in the
            // order they were added and with their data.
            CustomList<Profile> restored = new CustomList<Profile>(storage, Slots);
            restored.Restore();
            Assert.Equal(new[] { "Duplex", "Draft" }, restored.Select(x => x.Name));
            Assert.Equal(new byte[] { 1, 2 }, restored[0].Data);
            Assert.Equal("2", restored[0].ProfileDetails.BasicSettings.Single().Value);

            // Removing the first profile and saving through restored shrinks the stored list, so
            // profiles, restored again, holds only Draft.
            restored.RemoveAt(0);
            restored.Save();
            profiles.Restore();
            Assert.Equal("Draft", profiles.Single().Name);
            // Adding the same profile twice brings the count to three, one more than the two slots
            // allow.
            profiles.Add(duplex);
            profiles.Add(duplex);
            Assert.Equal(ErrStatus.STATUS_LIST_FULL, profiles.Save());
        }
    
        //  A profile saved in one session is exported, imported into another session and applied there;
        //  a file that does not read, or a profile of another model, is refused.
        [Fact]
        public void ProfileIsExportedImportedAndACorruptedOrForeignOneRefused()
        {
            StartupTests.Initializer init = StartupTests.Start("Jalrovik CP-3520ci KX", new MemoryStream());
            ProfileManager manager = StartupTests.Get<ProfileViewModel>(init, FeatureType.Profile).ProfileManagerInstance;
            // Copies is set to 6 before the temporary profile is made, so the profile carries that
            // value. The export then writes every profile to file.
            StartupTests.Get<CopiesViewModel>(init, FeatureType.Copies).Copies = 6;
            Profile six = manager.CreateTempProfile();
            six.Name = "Six";
            Assert.Equal(ErrStatus.STATUS_OK, manager.AddNewProfile(six));
            MemoryStream file = new MemoryStream();
            Assert.Equal(ErrStatus.STATUS_OK, manager.ExportProfile(manager.AllProfileList, file));

            StartupTests.Initializer other = StartupTests.Start("Jalrovik CP-3520ci KX", new MemoryStream());
            manager = StartupTests.Get<ProfileViewModel>(other, FeatureType.Profile).ProfileManagerInstance;
            // Rewinds the exported stream before the other session reads it.
            file.Seek(0, SeekOrigin.Begin);
            Assert.Equal(ErrStatus.STATUS_OK, manager.GetProfilesFromFile(file, out IEnumerable<Profile> imported));
            Profile profile = imported.Single();
            Assert.Equal("Six", profile.Name);
            // Import goes through GetProfilesFromFile, CheckImportProfile and AddImportedProfile;
            // ApplyProfile then sets Copies to 6 in the other session.
            Assert.Equal(ErrStatus.STATUS_OK, manager.CheckImportProfile(profile));
            Assert.Equal(ErrStatus.STATUS_OK, manager.AddImportedProfile(profile));
            Assert.Equal(ErrStatus.STATUS_OK, manager.ApplyProfile(profile));
            Assert.Equal(6, StartupTests.Get<CopiesViewModel>(other, FeatureType.Copies).Copies);

            // Only the first half of the exported bytes is supplied, and GetProfilesFromFile is
            // expected to reject it with STATUS_NG.
            MemoryStream corrupted = new MemoryStream(file.ToArray(), 0, (int)file.Length / 2);
            Assert.Equal(ErrStatus.STATUS_NG, manager.GetProfilesFromFile(corrupted, out imported));

            // A profile made on the mono model still reads from the file, but CheckImportProfile
            // on the colour session's manager refuses it.
            ProfileManager mono = StartupTests.Get<ProfileViewModel>(StartupTests.Start("Jalrovik MP-4030i KX", new MemoryStream()), FeatureType.Profile).ProfileManagerInstance;
            Profile foreign = mono.CreateTempProfile();
            foreign.Name = "Mono";
            mono.AddNewProfile(foreign);
            file = new MemoryStream();
            mono.ExportProfile(mono.AllProfileList, file);
            file.Seek(0, SeekOrigin.Begin);
            manager.GetProfilesFromFile(file, out imported);
            Assert.Equal(ErrStatus.STATUS_NG, manager.CheckImportProfile(imported.Single()));
        }
    }
}
