using System.Linq;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Helpers.Storage;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.UPDLibrary;
using Xunit;

namespace Jalrovik.Tests
{
    public class ProfileTests
    {
        static readonly KXDataStorageID[] Slots = { KXDataStorageID.CustomProfileData0, KXDataStorageID.CustomProfileData1 };

        //  Profiles saved in the user's storage come back in a later session; a slot no longer used is emptied.
        [Fact]
        public void ProfilesAreKeptInUserStorage()
        {
            KXSystem.UserPropertyBag = new PropertyBagHelperWithWriteAccess(new UPDPrinterPropertyBag());
            KXDataStorage storage = new KXDataStorage();
            CustomList<Profile> profiles = new CustomList<Profile>(storage, Slots);
            Profile duplex = new Profile() { ID = "CP3520ci", Name = "Duplex", Data = new byte[] { 1, 2 } };
            duplex.ProfileDetails.AddBasicSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.Copies, ProfileDetailType.Int, 2);
            profiles.Add(duplex);
            profiles.Add(new Profile() { ID = "CP3520ci", Name = "Draft", Data = new byte[] { 3 } });
            Assert.Equal(ErrStatus.STATUS_OK, profiles.Save());

            CustomList<Profile> restored = new CustomList<Profile>(storage, Slots);
            restored.Restore();
            Assert.Equal(new[] { "Duplex", "Draft" }, restored.Select(x => x.Name));
            Assert.Equal(new byte[] { 1, 2 }, restored[0].Data);
            Assert.Equal("2", restored[0].ProfileDetails.BasicSettings.Single().Value);

            restored.RemoveAt(0);
            restored.Save();
            profiles.Restore();
            Assert.Equal("Draft", profiles.Single().Name);
            profiles.Add(duplex);
            profiles.Add(duplex);
            Assert.Equal(ErrStatus.STATUS_LIST_FULL, profiles.Save());
        }
    }
}
