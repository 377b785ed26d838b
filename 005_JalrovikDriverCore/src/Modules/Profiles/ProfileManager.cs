/*
 * Manages up to 26 printer-setting profiles held in two lists: AllProfileList, the observable list
 * for views, and CustomProfileList, which is persisted through one KXDataStorage slot per profile.
 * Construction restores saved profiles, makes sure a factory default exists and clears the cached
 * detail lists of the other profiles. A profile's settings are a serialized VMCPropertyStorage in
 * Profile.Data, captured from the view model container when a profile is added and replayed by
 * ApplyProfile. Detail lists are rebuilt by asking each available IProfileFeature for its
 * difference from the defaults. Adding and removing keep both lists in step, and
 * SaveProfilesToStorage writes AllProfileList back to storage.
 */
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Helpers.Data;
using Jalrovik.Driver.Core.Helpers.Storage;
using Jalrovik.Driver.Core.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jalrovik.Driver.Core.Modules.Profiles
{
    public class ProfileManager
    {
        /// <summary>
        /// Equals the 26 entries of storageIDList. AddToProfileList and IsProfileListFull use it as
        /// the cap, and the factory default counts toward it.
        /// </summary>
        public static readonly int TotalProfileCount = 26;
        /// <summary>
        /// Static, so it is shared by every instance. The constructor and ModifyProfile overwrite
        /// it, and IsValidProfileNameSave rejects any name equal to it.
        /// </summary>
        protected static string defaultProfileName = Resources.FactoryDefault;
        protected KXDataStorage dataStorage;
        protected Helpers.HelperContainer helperContainer = null;
        protected ViewModelContainer vmc = null;
        protected CustomList<Profile> CustomProfileList = null;
        /// <summary>
        /// Holds one storage slot per profile position, so its length must stay equal to
        /// TotalProfileCount.
        /// </summary>
        protected KXDataStorageID[] storageIDList = new KXDataStorageID[] {
            KXDataStorageID.CustomProfileData0,
            KXDataStorageID.CustomProfileData1,
            KXDataStorageID.CustomProfileData2,
            KXDataStorageID.CustomProfileData3,
            KXDataStorageID.CustomProfileData4,
            KXDataStorageID.CustomProfileData5,
            KXDataStorageID.CustomProfileData6,
            KXDataStorageID.CustomProfileData7,
            KXDataStorageID.CustomProfileData8,
            KXDataStorageID.CustomProfileData9,
            KXDataStorageID.CustomProfileData10,
            KXDataStorageID.CustomProfileData11,
            KXDataStorageID.CustomProfileData12,
            KXDataStorageID.CustomProfileData13,
            KXDataStorageID.CustomProfileData14,
            KXDataStorageID.CustomProfileData15,
            KXDataStorageID.CustomProfileData16,
            KXDataStorageID.CustomProfileData17,
            KXDataStorageID.CustomProfileData18,
            KXDataStorageID.CustomProfileData19,
            KXDataStorageID.CustomProfileData20,
            KXDataStorageID.CustomProfileData21,
            KXDataStorageID.CustomProfileData22,
            KXDataStorageID.CustomProfileData23,
            KXDataStorageID.CustomProfileData24,
            KXDataStorageID.CustomProfileData25
        };

        /// <summary>
        /// ObservableCollectionEx raises a Reset whenever a contained profile raises
        /// PropertyChanged, so views bound to this list refresh on edits to a profile.
        /// </summary>
        public ObservableCollectionEx<Profile> AllProfileList { get; set; }


        public string DriverUniqueID
        {
            get;
            private set;
        }

        public ProfileManager(Helpers.HelperContainer helperContainer, KXDataStorage dataStorage, ViewModelContainer vmc)
        {
            this.vmc = vmc;
            this.helperContainer = helperContainer;
            this.dataStorage = dataStorage;
            this.CustomProfileList = new CustomList<Profile>(dataStorage, this.storageIDList);
            // Saved profiles must be loaded before the factory default check below, or a stored
            // factory default would be duplicated.
            this.CustomProfileList.Restore();
            this.AllProfileList = new ObservableCollectionEx<Profile>();
            IEnumerable<Profile> ownerList = this.CustomProfileList.Where(x => x.ID == Profile.FactoryDefaultID);
            // If no restored profile carries FactoryDefaultID, one is built from the current
            // feature defaults and added. This makes sure GetFactoryDefault, called at the end of
            // the constructor, finds a profile.
            if (this.CustomProfileList.Count(x => x.ID == Profile.FactoryDefaultID) == 0)
            {
                Profile profile;
                this.CreateDefaultProfileInstance(out profile);
                this.CustomProfileList.Add(profile);
            }
            foreach (Profile profile in this.CustomProfileList)
            {
                // The factory default keeps its details. Other profiles get emptied detail lists,
                // which CreateDetailsOfDiffFromDefault can rebuild from their Data.
                if (profile.ID != Profile.FactoryDefaultID)
                {
                    this.ResetDetailLists(profile);
                }
                this.AllProfileList.Add(profile);
            }

            string deviceID;
            // The "ModelSignature" value becomes the ID stamped on temporary profiles, and
            // CheckImportProfile requires imported profiles to carry the same ID.
            this.helperContainer.DriverPropertyBag.GetString("ModelSignature", out deviceID);
            this.DriverUniqueID = deviceID;
            // The factory default was guaranteed a place in CustomProfileList above, so its name
            // (possibly a renamed one restored from storage) replaces the resource default.
            defaultProfileName = this.GetFactoryDefault().Name;
        }

        public ErrStatus SaveProfilesToStorage()
        {
            // The persisted list is emptied and refilled so that it matches AllProfileList in both
            // order and content, including deletions.
            this.CustomProfileList.RemoveAll();
            foreach (Profile profile in this.AllProfileList)
            {
                this.CustomProfileList.Add(profile);
            }
            return this.CustomProfileList.Save();
        }

        public virtual ErrStatus InitializeDefaults()
        {
            IList<FeatureViewModel> fvmList;
            this.vmc.GetFVMListLoaded(out fvmList);
            foreach (FeatureViewModel fvm in fvmList)
            {
                // Only features that are available and implement IProfileFeature reset themselves;
                // the others are skipped.
                if (fvm.IsAvailable)
                {
                    IProfileFeature profileFeature = fvm as IProfileFeature;
                    if (profileFeature != null)
                    {
                        profileFeature.InitializeDefaults();
                    }
                }
            }

            return ErrStatus.STATUS_OK;
        }

        //  Nulling and re-instantiating is less resource intensive than deletion.
        protected virtual ErrStatus ResetDetailLists(Profile profile)
        {
            // The view caches are set to null, and ProfileDetails is replaced by a fresh list, so
            // that GetDiffFromDefault fills it from scratch instead of appending to old entries.
            profile.DetailsWithDescriptionForView = null;
            profile.DetailsForView = null;
            profile.ProfileDetails = new ProfileDetailList();
            return ErrStatus.STATUS_OK;
        }

        public virtual ErrStatus GetProfilesFromFile(System.IO.Stream inputStream, out IEnumerable<Profile> profileList)
        {
            // Callers must check both outputs. A deserialization failure returns STATUS_NG, while
            // a null result from the serializer returns STATUS_OK with profileList still null.
            profileList = null;
            ProfileFileData profileFileData = null;
            
            try
            {
                KXDataSerializer s = new KXDataSerializer(typeof(ProfileFileData));
                profileFileData = (ProfileFileData)s.Deserialize(inputStream);
            }
            catch(Exception)
            {
                return ErrStatus.STATUS_NG;
            }

            if (profileFileData != null)
            {
                //  Receive a list of profiles and test that they're valid for this printer.
                List<Profile> invalidProfilesList = new List<Profile>();
                if (profileFileData.ProfileData == null)
                {
                    return ErrStatus.STATUS_NG;
                }
                // Invalid profiles are first collected and then removed in a second loop, because
                // removing from ProfileData while enumerating it would break the enumerator. For
                // example, with 3 profiles of which the 2nd is invalid, 2 are returned.
                foreach (Profile profile in profileFileData.ProfileData)
                {
                    if (!Profile.IsValid(profile))
                    {
                        invalidProfilesList.Add(profile);
                    }
                }

                foreach (Profile invalidP in invalidProfilesList)
                {
                    profileFileData.ProfileData.Remove(invalidP);
                }

                profileList = profileFileData.ProfileData;
                if (profileList == null)
                {
                    return ErrStatus.STATUS_NG;
                }
            }
            return ErrStatus.STATUS_OK;
        }

        public virtual ErrStatus ExportProfile(IEnumerable<Profile> profileList, Stream stream)
        {
            ProfileFileData profileFileData = new ProfileFileData();

            List<Profile> exportList = new List<Profile>();

            foreach(Profile profile in profileList)
            {
                // Base profiles, such as the factory default, are never written to an export file.
                if(profile.Type != ProfileType.Base)
                {
                    exportList.Add(profile);
                }
            }

            foreach (Profile profile in exportList)
            {
                // The exported objects are the live profiles, so their detail lists are emptied in
                // memory too. Their Data is kept, so CreateDetailsOfDiffFromDefault can rebuild
                // the details.
                this.ResetDetailLists(profile);
            }

            profileFileData.ProfileData = exportList;
            KXDataSerializer s = new KXDataSerializer(typeof(ProfileFileData));
            s.Serialize(stream, profileFileData);

            return ErrStatus.STATUS_OK;
        }

        public virtual Profile CreateTempProfile()
        {
            // The profile carries this driver's ID and the details of the current settings, but
            // its Data is left unset. It therefore describes the current state without being able
            // to restore it.
            Profile profile = new Profile();
            profile.ID = this.DriverUniqueID;

            IList<FeatureViewModel> fvmList;
            this.vmc.GetFVMListLoaded(out fvmList);

            VMCPropertyStorage vmcProp;
            // The current container state is the comparison source. Each available profile feature
            // appends what differs from its default into profile.ProfileDetails.
            this.vmc.ProfileSaveState(out vmcProp);
            foreach (FeatureViewModel fvm in fvmList)
            {
                IProfileFeature profileFeature = fvm as IProfileFeature;
                if (profileFeature != null && fvm.IsAvailable)
                {
                    profileFeature.GetDiffFromDefault(vmcProp, profile.ProfileDetails);
                }
            }

            profile.UpdateDetailsForView();
            return profile;
        }

        public virtual ErrStatus CreateDetailsOfDiffFromDefault(Profile profile)
        {
            IList<FeatureViewModel> fvmList;
            this.vmc.GetFVMListLoaded(out fvmList);

            VMCPropertyStorage vmcProp;
            // Reads the settings stored in profile.Data. Corrupt data returns STATUS_NG before any
            // detail is touched.
            using (MemoryStream ms = new MemoryStream(profile.Data))
            {
                try
                {
                    vmcProp = new VMCPropertyStorage(ms);
                }
                catch (Exception)
                {
                    return ErrStatus.STATUS_NG;
                }
            }

            // Details are appended to the existing ProfileDetails, so callers run ResetDetailLists
            // first, as UpdateDetails and AddImportedProfile do, to avoid duplicate entries.
            foreach (FeatureViewModel fvm in fvmList)
            {
                IProfileFeature profileFeature = fvm as IProfileFeature;
                if (profileFeature != null && fvm.IsAvailable)
                {
                    profileFeature.GetDiffFromDefault(vmcProp, profile.ProfileDetails);
                }
            }

            profile.UpdateDetailsForView();

            return ErrStatus.STATUS_OK;
        }

        protected virtual ErrStatus UpdateDetails(Profile profile)
        {
            VMCPropertyStorage vmcProp;
            // Captures the current settings into Data. This must come before
            // CreateDetailsOfDiffFromDefault, which parses Data to build the details.
            this.vmc.ProfileSaveState(out vmcProp);
            using (MemoryStream ms = new MemoryStream())
            {
                vmcProp.SaveDataToStream(ms);
                profile.Data = ms.ToArray();
            }
            this.ResetDetailLists(profile);
            this.CreateDetailsOfDiffFromDefault(profile);

            return ErrStatus.STATUS_OK;
        }

        protected ErrStatus AddProfile(Profile newProfile, Boolean forceOverwrite = false)
        {
            ErrStatus res = ErrStatus.STATUS_NG;
            if (newProfile != null)
            {
                // Looking up the duplicate also trims newProfile.Name in place. Results: with no
                // duplicate the profile is appended; a Base duplicate gives STATUS_INVALID; a
                // duplicate without forceOverwrite gives STATUS_NG.
                Profile duplicatedProfile = IsProfileAlreadyInList(newProfile);
                //No duplication?
                if (duplicatedProfile == null)
                {
                    AddToProfileList(newProfile);
                    res = ErrStatus.STATUS_OK;
                }
                //Existing profile is hidden profile.
                else if(duplicatedProfile.Type == ProfileType.Base)
                {
                    return ErrStatus.STATUS_INVALID;
                }
                else if (forceOverwrite)
                {
                    // When the name belongs to the factory default, nothing changes in either
                    // list, but STATUS_OK is still returned.
                    if (duplicatedProfile.ID != Profile.FactoryDefaultID)
                    {
                        // Removing first lowers the count, so AddToProfileList's cap does not
                        // reject the replacement when the list holds 26 profiles.
                        this.RemoveFromProfileList(duplicatedProfile);
                        this.AddToProfileList(newProfile);
                    }
                    else
                    {
                        //Factory default profile cannot be overwritten.
                    }
                    res = ErrStatus.STATUS_OK;
                }
            }
            return res;
        }

        public virtual ErrStatus AddNewProfile(Profile newProfile, Boolean forceOverwrite = false)
        {
            ErrStatus res = ErrStatus.STATUS_NG;
            if (this.AddProfile(newProfile, forceOverwrite) == ErrStatus.STATUS_OK)
            {
                SeltezoDebug.WriteLine("--");
                // The new profile's Data and details are taken from the container's current state,
                // so it stores whatever settings are active at this moment.
                this.UpdateDetails(newProfile);
                res = ErrStatus.STATUS_OK;
            }
            return res;
        }

        public virtual ErrStatus AddImportedProfile(Profile newProfile, Boolean forceOverwrite = false)
        {
            ErrStatus res = ErrStatus.STATUS_NG;
            res = this.AddProfile(newProfile, forceOverwrite);
            if(res == ErrStatus.STATUS_OK)
            {
                SeltezoDebug.WriteLine("--");
                // Unlike AddNewProfile, the imported Data is kept as it is, and only the details
                // are rebuilt from it.
                this.ResetDetailLists(newProfile);
                this.CreateDetailsOfDiffFromDefault(newProfile);
                res = ErrStatus.STATUS_OK;
            }
            return res;
        }

        public virtual ErrStatus ModifyProfile(Profile oldProfile, Profile newProfile, Boolean forceOverwrite = false)
        {
            ErrStatus res = ErrStatus.STATUS_NG;
            // Also trims newProfile.Name, so the name comparison below sees the trimmed name.
            Profile dupProfile = IsProfileAlreadyInList(newProfile);

            //if (difference) || (no profile already exist with the name)
            if (forceOverwrite || oldProfile.Name == newProfile.Name || dupProfile == null)
            {
            //Can select and edit factory default.
                if(oldProfile.Type == ProfileType.Custom)
                {
                    res = ErrStatus.STATUS_INVALID;
                }
                else
                {
                    newProfile.UpdateDetailsForView();
                    if (dupProfile != null)
                    {
                        // When the name match is the old profile itself, it stays; only a
                        // different profile holding the new name is dropped.
                        if(dupProfile != oldProfile)
                        {
                            this.RemoveFromProfileList(dupProfile);
                        }
                        // Copies the name, icon, description and details into oldProfile in place,
                        // and stamps it as Base with FactoryDefaultID. Data is not copied. For
                        // example, renaming to "Office" makes "Office" the name that
                        // IsValidProfileNameSave rejects.
                        CopyProfileData(oldProfile, newProfile);
                    }
                    else
                    {
                        CopyProfileData(oldProfile, newProfile);
                    }
                    defaultProfileName = newProfile.Name;

                    res = ErrStatus.STATUS_OK;
                }
            }
            return res;
        }

        public virtual ErrStatus DeleteProfiles(IEnumerable<Profile> profileList)
        {
            // Removes each given profile from both lists. Storage changes only when
            // SaveProfilesToStorage runs.
            foreach(Profile profile in profileList)
            {
                this.RemoveFromProfileList(profile);
            }
            return ErrStatus.STATUS_OK;
        }

        public virtual Profile IsProfileAlreadyInList(Profile newProfile)
        {
            //  Trim the name.
            newProfile.Name = ProfileManager.ReturnValidProfileName(newProfile.Name);
            //  Check it's in the list.
            return AllProfileList.FirstOrDefault(x => x.Name == newProfile.Name);
        }

        public virtual ErrStatus ApplyProfile(Profile profile)
        {
            // The factory default is applied by asking each available feature to restore its own
            // default, not by reading Data.
            if (profile.ID == Profile.FactoryDefaultID)
            {
                IList<FeatureViewModel> fvmList;
                this.vmc.GetFVMListLoaded(out fvmList);
                foreach (FeatureViewModel fvm in fvmList)
                {
                    if (fvm.IsAvailable)
                    {
                        IProfileFeature profileFeature = fvm as IProfileFeature;
                        if (profileFeature != null)
                        {
                            profileFeature.RestoreDefault();
                        }
                    }
                }
            }
            else
            {
                using (MemoryStream ms = new MemoryStream(profile.Data))
                {
                    try
                    {
                        // Malformed Data returns STATUS_NG before ResolveStateConflicts runs,
                        // leaving the container state as the failed restore left it.
                        VMCPropertyStorage vmcProp = new VMCPropertyStorage(ms);
                        this.vmc.ProfileRestoreState(vmcProp);
                    }
                    catch (Exception)
                    {
                        return ErrStatus.STATUS_NG;
                    }
                }
            }
            // Runs after either path so that settings restored separately do not leave mutually
            // conflicting states.
            this.vmc.ResolveStateConflicts();
            return ErrStatus.STATUS_OK;
        }

        public virtual ErrStatus CheckImportProfile(Profile profile)
        {
            // A profile is rejected unless its ID equals this driver's model signature and its
            // Data parses.
            if (profile.ID != this.DriverUniqueID)
            {
                return ErrStatus.STATUS_NG;
            }

            VMCPropertyStorage vmcProp;
            using (MemoryStream ms = new MemoryStream(profile.Data))
            {
                try
                {
                    vmcProp = new VMCPropertyStorage(ms);
                }
                catch (Exception)
                {
                    return ErrStatus.STATUS_NG;
                }
            }

            IList<FeatureViewModel> fvmList;
            this.vmc.GetFVMListLoaded(out fvmList);
            // Every IProfileFeature is asked, including unavailable ones. Only STATUS_NG rejects
            // the profile; other non-OK results are accepted.
            foreach (FeatureViewModel fvm in fvmList)
            {
                IProfileFeature profileFeature = fvm as IProfileFeature;
                if (profileFeature != null)
                {
                    ErrStatus req = profileFeature.ProfileRequest(ProfileRequestType.CheckProfileData, vmcProp);
                    if(req == ErrStatus.STATUS_NG)
                    {
                        return ErrStatus.STATUS_NG;
                    }
                }
            }
            return ErrStatus.STATUS_OK;
        }

        //  Trim whitespace from the ends when adding or renaming.
        public static string ReturnValidProfileName(string name)
        {
            // A null name passes through unchanged, so callers may still receive null.
            if(name != null)
            {
                name = name.Trim();
            }
            return name;
        }

        //  Return the Factory Default, or null if it is not in the list.
        public Profile GetFactoryDefault()
        {
            // Searches CustomProfileList rather than AllProfileList; the constructor relies on
            // this before AllProfileList is filled.
            foreach(Profile profile in this.CustomProfileList)
            {
                if(profile.ID == Profile.FactoryDefaultID)
                {
                    return profile;
                }
            }
            return null;
        }

        public static Boolean IsValidProfileNameSave(String name)
        {
            // name must not be null, since Trim is called on it. Blank names and names equal to
            // the current default name are rejected: with the default name "Office", "  Office "
            // returns false.
            if (name.Trim() == "" || name.Trim().Equals(defaultProfileName))
                return false;
            return true;
        }

        public static Boolean IsValidProfileNameEdit(String name)
        {
            // Only blank names are rejected, so editing may keep the default profile's own name.
            if (name.Trim() == "")
                return false;
            return true;
        }

        public virtual Boolean IsProfileListFull()
        {
            if (this.AllProfileList.Count >= ProfileManager.TotalProfileCount)
                return true;
            return false;
        }

        public static ErrStatus CopyProfileData(Profile destination, Profile source)
        {
            if (destination != null && source != null)
            {
                // The detail lists are assigned by reference, so both profiles share them
                // afterwards. Nulls are skipped, and STATUS_OK is returned either way.
                destination.Name = source.Name;
                destination.Icon = source.Icon;
                destination.Description = source.Description;
                destination.DetailsWithDescriptionForView = source.DetailsWithDescriptionForView;
                destination.DetailsForView = source.DetailsForView;
                destination.ProfileDetails = source.ProfileDetails;
                destination.Type = ProfileType.Base;
                destination.ID = Profile.FactoryDefaultID;
            }
            return ErrStatus.STATUS_OK;
        }

        protected virtual ErrStatus AddToProfileList(Profile itemToAdd)
        {
            // The cap is checked against AllProfileList only. When it is reached, nothing is added
            // to either list.
            if (this.AllProfileList.Count >= ProfileManager.TotalProfileCount)
                return ErrStatus.STATUS_LIST_FULL;

            this.AllProfileList.Add(itemToAdd);
            this.CustomProfileList.Add(itemToAdd);
            return ErrStatus.STATUS_OK;
        }

        protected virtual ErrStatus RemoveFromProfileList(Profile itemToRemove)
        {
            // Removing from both lists keeps them in step for the next SaveProfilesToStorage.
            this.AllProfileList.Remove(itemToRemove);
            this.CustomProfileList.Remove(itemToRemove);
            return ErrStatus.STATUS_OK;
        }

        protected virtual ErrStatus CreateDefaultProfileInstance(out Profile profile)
        {
            // Data is left unset. ApplyProfile handles the factory default by calling
            // RestoreDefault, so the profile never needs Data.
            profile = new Profile();

            // Set the name and description of Factory Default correctly
            profile.Name = Resources.FactoryDefault;
            profile.Description = Resources.FactoryDefaultDescription;
            profile.Type = ProfileType.Base;
            
            profile.ID = Profile.FactoryDefaultID;

            IList<FeatureViewModel> fvmList;
            this.vmc.GetFVMListLoaded(out fvmList);

            foreach (FeatureViewModel fvm in fvmList)
            {
                IProfileFeature profileFeature = fvm as IProfileFeature;
                if (profileFeature != null && fvm.IsAvailable)
                {
                    // Each available profile feature adds its default setting entries to the
                    // details list.
                    profileFeature.GetDefaultSettingsInfo(profile.ProfileDetails);
                }
            }

            profile.UpdateDetailsForView();
            return ErrStatus.STATUS_OK;
        }
    }
}
