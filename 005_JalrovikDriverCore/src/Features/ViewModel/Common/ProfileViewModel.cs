/*
 * Presents the profiles for the profile window and carries out the user's actions on them through
 * a ProfileManager, which FinalInitialization creates once. A selection list that the window fills
 * through the Selection methods drives the commands: Apply, View and Edit act on its first
 * element, Delete and Export act on all of it. Each command is built on first read, and every
 * selection change calls RaiseCanExecuteChanged so the buttons re-check their predicates. Opening
 * the window snapshots the container's settings, and closing either commits them and writes the
 * profiles to storage or brings the snapshot back. The other actions raise an event whose
 * arguments the window's handler fills before it returns, and the command then reads those
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Jalrovik.Driver.Core.Features.ViewModel.Common.EventArguments;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.Profiles;

namespace Jalrovik.Driver.Core.Features.ViewModel.Common
{
    /// <summary>
    /// The profiles as the user sees them: the list, the selection, and the commands that save, edit, delete,
    /// import, export and apply them through the ProfileManager. The windows answer the events.
    /// </summary>
    public class ProfileViewModel : FeatureViewModelWithPTPCFeature
    {
        /// <summary>
        /// Name handed to the base constructor to identify this view model.
        /// </summary>
        protected const string viewModelName = "ProfileViewModel";

        /// <summary>
        /// All five subscription arrays are null and are passed to the base constructor as they
        /// stand.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;             // high priority update
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;             // medium priority update
        protected static FeatureType[] featureTypeSubscriptionPriority3 = null;             // normal update
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;             // not used
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;             // not used

        /// <summary>
        /// ProfileManagerInstance stays null until FinalInitialization, so ProfileList returns null
        /// and the Save and Import predicates cannot be evaluated before that call.
        /// </summary>
        public ProfileViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }

        #region Events
        /// <summary>
        /// The view model itself is the argument, so the handler gets the object it can bind the
        /// window to.
        /// </summary>
        public event EventHandler<ProfileViewModel> OpenProfileEvent;
        /// <summary>
        /// Carries the same ok flag that CloseProfileCommand used to choose between commit and
        /// restore.
        /// </summary>
        public event EventHandler<bool> CloseProfileEvent;
        public event EventHandler<SaveEditProfileEventArgs> ViewProfileDetailsEvent;
        public event EventHandler<SaveEditProfileEventArgs> SaveProfileEvent;
        public event EventHandler<SaveEditProfileEventArgs> EditProfileEvent;
        public event EventHandler<DeleteProfileEventArgs> DeleteProfileEvent;
        public event EventHandler<ImportProfileEventArgs> ImportProfileEvent;
        /// <summary>
        /// Raised after every import attempt, including a cancelled one with no stream and one
        /// where no profile passed the check.
        /// </summary>
        public event EventHandler<EventCompletResultEventArgs> ImportProfileCompleteEvent;
        public event EventHandler<ExportProfileEventArgs> ExportProfileEvent;
        public event EventHandler<EventCompletResultEventArgs> ExportProfileCompleteEvent;
        #endregion

        #region Properties
        /// <summary>
        /// Assigned only in FinalInitialization; the commands dereference it without a null check.
        /// </summary>
        public ProfileManager ProfileManagerInstance { get; protected set; }

        /// <summary>
        /// Returns null while the manager is missing; FinalInitialization raises PropertyChanged
        /// for this name once the manager exists.
        /// </summary>
        public ObservableCollectionEx<Profile> ProfileList
        {
            get { return ProfileManagerInstance?.AllProfileList; }
        }

        /// <summary>
        /// The order matters because Apply, View and Edit use element 0; the Add path keeps out
        /// nulls and duplicates.
        /// </summary>
        protected List<Profile> _SelectedItems = new List<Profile>();
        public List<Profile> SelectedItems
        {
            get { return _SelectedItems; }
        }

        //  the profile last applied; the profile window selects it when it opens
        protected Profile appliedProfile;
        #endregion

        #region Selection
        /// <summary>
        /// A null or already-selected profile changes nothing, but the commands are still
        /// refreshed; adding the same profile twice leaves Count at 1.
        /// </summary>
        public void AddToSelectedItemList(Profile profile)
        {
            if (profile != null && !_SelectedItems.Contains(profile))
            {
                _SelectedItems.Add(profile);
            }
            RaiseCanExecuteChanged();
        }

        public void RemoveFromSelectedItemList(Profile profile)
        {
            // Removing a profile that is not selected leaves the list as it was.
            _SelectedItems.Remove(profile);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Replaces the whole selection with one profile; passing null leaves the selection empty.
        /// </summary>
        public void SetSelectedItemList(Profile profile)
        {
            _SelectedItems.Clear();
            AddToSelectedItemList(profile);
        }

        public void ResetSelectedItemList()
        {
            _SelectedItems.Clear();
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Reselects the last profile applied with success, but only while the list still holds it;
        /// if it was deleted, the selection ends up empty.
        /// </summary>
        public void ReInitializeSelectedItem()
        {
            _SelectedItems.Clear();
            if (appliedProfile != null && ProfileList != null && ProfileList.Contains(appliedProfile))
            {
                _SelectedItems.Add(appliedProfile);
            }
            RaiseCanExecuteChanged();
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command field is filled on the first read of its property and reused afterwards; a
        /// field that was never read stays null and is skipped by RaiseCanExecuteChanged.
        /// </summary>
        protected Command _OpenProfileCommand;
        /// <summary>
        /// Opens the profile window; the settings are kept so that Close can bring them back.
        /// </summary>
        public ICommand OpenProfileCommand
        {
            get
            {
                if (_OpenProfileCommand == null)
                {
                    _OpenProfileCommand = new Command(x =>
                    {
                        // The snapshot is taken before the window opens, so that
                        // CloseProfileCommand with false can return to the settings as they were
                        // before any profile was applied.
                        viewModelContainer.SaveState();
                        OpenProfileEvent?.Invoke(this, this);
                    }, null);
                }
                return _OpenProfileCommand;
            }
        }

        protected Command _CloseProfileCommand;
        /// <summary>
        /// Closes the profile window: true keeps the settings applied and the profiles changed, false brings the settings back.
        /// </summary>
        public ICommand CloseProfileCommand
        {
            get
            {
                if (_CloseProfileCommand == null)
                {
                    _CloseProfileCommand = new Command(x =>
                    {
                        // Only a boxed bool true counts as OK; null, false or the string "True"
                        // all take the restore path.
                        bool ok = x is bool && (bool)x;
                        if (ok)
                        {
                            // The settings are committed first, then the profile list is written
                            // to storage; on cancel nothing is written here.
                            viewModelContainer.CommitState();
                            ProfileManagerInstance.SaveProfilesToStorage();
                        }
                        else
                        {
                            viewModelContainer.RestoreState();
                        }
                        CloseProfileEvent?.Invoke(this, ok);
                    }, null);
                }
                return _CloseProfileCommand;
            }
        }

        protected Command _ApplyProfileCommand;
        /// <summary>
        /// Applies the selected profile to the settings.
        /// </summary>
        public ICommand ApplyProfileCommand
        {
            get
            {
                if (_ApplyProfileCommand == null)
                {
                    _ApplyProfileCommand = new Command(x =>
                    {
                        // The predicate allows only a single selection; appliedProfile is updated
                        // only on STATUS_OK, so a failed apply keeps the previous one for
                        // ReInitializeSelectedItem.
                        if (ProfileManagerInstance.ApplyProfile(_SelectedItems[0]) == ErrStatus.STATUS_OK)
                        {
                            appliedProfile = _SelectedItems[0];
                        }
                    }, x => _SelectedItems.Count == 1);
                }
                return _ApplyProfileCommand;
            }
        }

        protected Command _ViewProfileDetailsCommand;
        public ICommand ViewProfileDetailsCommand
        {
            get
            {
                if (_ViewProfileDetailsCommand == null)
                {
                    _ViewProfileDetailsCommand = new Command(x =>
                    {
                        Profile profile = _SelectedItems[0];
                        // The difference from the default is built only once per profile, because
                        // DetailsForView is checked for null, and never for the factory default
                        // profile.
                        if (profile.ID != Profile.FactoryDefaultID && profile.DetailsForView == null)
                        {
                            ProfileManagerInstance.CreateDetailsOfDiffFromDefault(profile);
                        }
                        ViewProfileDetailsEvent?.Invoke(this, new SaveEditProfileEventArgs(profile));
                    }, x => _SelectedItems.Count == 1);
                }
                return _ViewProfileDetailsCommand;
            }
        }

        protected Command _SaveProfileCommand;
        /// <summary>
        /// Saves the current settings as a new profile, named in the save window.
        /// </summary>
        public ICommand SaveProfileCommand
        {
            get
            {
                if (_SaveProfileCommand == null)
                {
                    _SaveProfileCommand = new Command(x =>
                    {
                        // The window edits a temporary profile; it joins the list only if the
                        // window calls CloseSaveEdit(true), and on false or no call it is dropped.
                        SaveEditProfileEventArgs args = new SaveEditProfileEventArgs(ProfileManagerInstance.CreateTempProfile());
                        args.SaveEditCloseEvent += (sender, ok) =>
                        {
                            if (ok)
                            {
                                ProfileManagerInstance.AddNewProfile(args.ProfileArg, true);
                            }
                        };
                        SaveProfileEvent?.Invoke(this, args);
                    }, x => !ProfileManagerInstance.IsProfileListFull());
                }
                return _SaveProfileCommand;
            }
        }

        protected Command _EditProfileCommand;
        /// <summary>
        /// Edits the name, icon and description of the selected profile in the edit window.
        /// </summary>
        public ICommand EditProfileCommand
        {
            get
            {
                if (_EditProfileCommand == null)
                {
                    _EditProfileCommand = new Command(x =>
                    {
                        Profile oldProfile = _SelectedItems[0];
                        // The window works on a new Profile holding the old name, icon,
                        // description and details, so a cancel leaves the listed profile's values
                        // unchanged.
                        Profile newProfile = new Profile();
                        newProfile.Name = oldProfile.Name;
                        newProfile.Icon = oldProfile.Icon;
                        newProfile.Description = oldProfile.Description;
                        newProfile.ProfileDetails = oldProfile.ProfileDetails;
                        SaveEditProfileEventArgs args = new SaveEditProfileEventArgs(newProfile);
                        args.SaveEditCloseEvent += (sender, ok) =>
                        {
                            if (ok)
                            {
                                // ModifyProfile takes both profiles; afterwards ProfileArg points
                                // back at the listed instance, so whoever reads the arguments
                                // after close sees the profile held in the list.
                                ProfileManagerInstance.ModifyProfile(oldProfile, args.ProfileArg, true);
                                args.ProfileArg = oldProfile;
                            }
                        };
                        EditProfileEvent?.Invoke(this, args);
                    }, x => _SelectedItems.Count == 1);
                }
                return _EditProfileCommand;
            }
        }

        protected Command _DeleteProfileCommand;
        public ICommand DeleteProfileCommand
        {
            get
            {
                if (_DeleteProfileCommand == null)
                {
                    _DeleteProfileCommand = new Command(x =>
                    {
                        // Response starts at None, the default and only enum value, so deletion
                        // goes ahead unless a handler sets something else, and also when no
                        // handler is attached.
                        DeleteProfileEventArgs args = new DeleteProfileEventArgs();
                        DeleteProfileEvent?.Invoke(this, args);
                        if (args.Response == EventResponseEnum.None)
                        {
                            // The factory default is filtered out and the rest is copied into a
                            // list before the call; for example a selection of {default, A}
                            // deletes only A, and then the selection is cleared.
                            ProfileManagerInstance.DeleteProfiles(_SelectedItems.Where(p => p.ID != Profile.FactoryDefaultID).ToList());
                            ResetSelectedItemList();
                        }
                    }, x => _SelectedItems.Exists(p => p.ID != Profile.FactoryDefaultID));
                }
                return _DeleteProfileCommand;
            }
        }

        protected Command _ImportProfileCommand;
        /// <summary>
        /// Adds the profiles of a file made for this printer.
        /// </summary>
        public ICommand ImportProfileCommand
        {
            get
            {
                if (_ImportProfileCommand == null)
                {
                    _ImportProfileCommand = new Command(x =>
                    {
                        ImportProfileEventArgs args = new ImportProfileEventArgs();
                        // A handler that leaves stream null means no file was chosen, and nothing
                        // is read.
                        ImportProfileEvent?.Invoke(this, args);
                        IEnumerable<Profile> profileList;
                        if (args.stream != null && ProfileManagerInstance.GetProfilesFromFile(args.stream, out profileList) == ErrStatus.STATUS_OK)
                        {
                            foreach (Profile profile in profileList)
                            {
                                // Each profile in the file is checked on its own; one that fails
                                // is skipped without stopping the others or giving any report.
                                if (ProfileManagerInstance.CheckImportProfile(profile) == ErrStatus.STATUS_OK)
                                {
                                    ProfileManagerInstance.AddImportedProfile(profile, true);
                                }
                            }
                        }
                        ImportProfileCompleteEvent?.Invoke(this, new EventCompletResultEventArgs());
                    }, x => !ProfileManagerInstance.IsProfileListFull());
                }
                return _ImportProfileCommand;
            }
        }

        protected Command _ExportProfileCommand;
        public ICommand ExportProfileCommand
        {
            get
            {
                if (_ExportProfileCommand == null)
                {
                    _ExportProfileCommand = new Command(x =>
                    {
                        // ToList copies the selection, so the profiles exported are the ones
                        // selected when the command ran.
                        ExportProfileEventArgs args = new ExportProfileEventArgs(_SelectedItems.ToList());
                        ExportProfileEvent?.Invoke(this, args);
                        if (args.ExportStream != null)
                        {
                            ProfileManagerInstance.ExportProfile(args.ProfileList, args.ExportStream);
                        }
                        ExportProfileCompleteEvent?.Invoke(this, new EventCompletResultEventArgs());
                    }, x => _SelectedItems.Count != 0);
                }
                return _ExportProfileCommand;
            }
        }

        /// <summary>
        /// Refreshes the seven commands that have predicates; Open and Close are built with a null
        /// predicate and are not in the list.
        /// </summary>
        protected void RaiseCanExecuteChanged()
        {
            foreach (Command command in new Command[] { _ApplyProfileCommand, _ViewProfileDetailsCommand, _EditProfileCommand, _DeleteProfileCommand, _ExportProfileCommand, _SaveProfileCommand, _ImportProfileCommand })
            {
                if (command != null)
                {
                    command.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region FeatureViewModel
        /// <summary>
        /// Profiles have no data in the print ticket, so there is nothing to read here.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// The profiles are read once the features have their values.
        /// </summary>
        public override ErrStatus FinalInitialization()
        {
            // The null check creates the manager only once, even if FinalInitialization runs
            // again; ProfileList is then notified because its getter stops returning null.
            if (ProfileManagerInstance == null)
            {
                ProfileManagerInstance = new ProfileManager(helperContainer, helperContainer.KxDataStorage, viewModelContainer);
                NotifyPropertyChange(nameof(ProfileList));
            }
            return base.FinalInitialization();
        }

        /// <summary>
        /// Profiles add nothing to the ticket and keep no per-window state of their own, so
        /// writing, saving and restoring all just return OK.
        /// </summary>
        public override ErrStatus WriteToPrintTicket()
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
