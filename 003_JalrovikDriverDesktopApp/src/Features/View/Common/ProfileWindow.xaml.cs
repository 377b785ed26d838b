/*
 * Runs the modal profile-management dialog, with most of the work driven by the profile view model
 * raising events that this window answers. The constructor finds the view model for
 * FeatureType.Profile in the ViewModelContainer passed as data context and binds the main panel to
 * it. Window_Loaded restores the list selection, subscribes to the view model's events and
 * attaches a drag-and-drop manager; Window_Unloaded unsubscribes and resets the selection state.
 * Export and import each run in two steps: the request handler opens a FileStream, keeps it in a
 * field and hands it to the view model through the event args, and the matching Complete handler
 * later closes it. List box selection changes are copied into the view model's selected-items
 * list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Linq;

using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.Core.Features.ViewModel.Common.EventArguments;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.Core.Helpers;

using System.Collections.Generic;
using System;

namespace Jalrovik.Driver.DesktopApp.Features.View.Common
{
    public partial class ProfileWindow : Window
    {
        /// <summary>
        /// Assigned only when the container holds a Profile entry; the handlers below use it
        /// without a null check, so the container passed in must have that entry.
        /// </summary>
        protected ProfileViewModel profileVM;

        /// <summary>
        /// Opened by the export request handler and closed by the export-complete handler, which is
        /// why it lives in a field instead of a local.
        /// </summary>
        private FileStream exportStream;
        /// <summary>
        /// Opened by the import request handler and closed by the import-complete handler.
        /// </summary>
        private FileStream importStream;

        public ProfileWindow(object dataContextObject)
        {
            // Arabic and Hebrew parent cultures get a right-to-left layout; every other culture,
            // including an empty name, gets left-to-right.
            String UIParentName = GlobalSettings.CurrentUICultureParentName;
            if (UIParentName == "ar" || UIParentName == "he")
            {
                FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = System.Windows.FlowDirection.LeftToRight;
            }

            InitializeComponent();

            ShowInTaskbar = false;
            // Owning the main window keeps this dialog above it and ties it to the main window's
            // lifetime.
            Owner = Application.Current.MainWindow;
            DataContext = dataContextObject;

            FeatureViewModel fvm;
            // The cast throws InvalidCastException if the data context is not a
            // ViewModelContainer; if the Profile key is missing, MainPanel keeps the data context
            // it inherits from the window.
            if (((ViewModelContainer)dataContextObject).featureVMListByFeatureType.TryGetValue(FeatureType.Profile, out fvm))
            {
                this.profileVM = (ProfileViewModel)fvm;
                MainPanel.DataContext = this.profileVM;
            }
        }
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies only the change in selection into the view model: each deselected profile is
            // removed and each newly selected one is added, so the view model's list follows
            // multi-selection without being rebuilt. Items that are not Profile objects make the
            // cast throw.
            foreach (Core.Modules.Profiles.Profile item in e.RemovedItems)
            {
                profileVM.RemoveFromSelectedItemList(item);
            }

            foreach (Core.Modules.Profiles.Profile item in e.AddedItems)
            {
                profileVM.AddToSelectedItemList(item);
            }

            // SelectionChanged is a routed event, so marking it handled stops enclosing selectors
            // from reacting to it.
            e.Handled = true;
        }

        private void SetFocusToSelectedItem()
        {
            // Queued on the dispatcher so it runs after the load work in progress, when the list
            // box is more likely to have generated its item containers.
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new Action(
                    delegate ()
                    {
                        if (this.profileVM.SelectedItems.Count != 0)
                        {
                            ListBoxItem item = SelectProfileListBox.ItemContainerGenerator.ContainerFromItem(SelectProfileListBox.SelectedItem) as ListBoxItem;
                            if (item == null)
                            {
                                // A virtualized item may have no container yet; UpdateLayout
                                // forces the containers to be generated before a second lookup. If
                                // the lookup still fails, focus is left unchanged.
                                SelectProfileListBox.UpdateLayout();
                                item = SelectProfileListBox.ItemContainerGenerator.ContainerFromItem(SelectProfileListBox.SelectedItem) as ListBoxItem;
                            }

                            if (item != null)
                            {
                                item.Focus();
                            }
                        }
                    }));
        }
        private void ListBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Setting SelectedIndex to -1 clears the selection, which raises SelectionChanged with
            // the old selection in RemovedItems.
            this.SelectProfileListBox.SelectedIndex = -1;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System in Key and the real key in SystemKey, so
            // F1 is detected with or without Alt.
            Key key = (e.SystemKey == Key.None) ? e.Key : e.SystemKey;
            if (key == Key.F1)
            {
                // The help topic is chosen by the Name of the focused element: the five named
                // buttons each get their own topic, an unnamed ListViewItem gets the selection
                // topic, and anything else gets the general profiles topic.
                IInputElement focusedControl = Keyboard.FocusedElement;
                if (focusedControl != null)
                {
                    var item = focusedControl as System.Windows.FrameworkElement;
                    switch (item.Name)
                    {
                        case "Save":
                            HelpProvider.DisplayHTML(HelpHTML.IDH_Profiles_Save);
                            break;
                        case "Edit":
                            HelpProvider.DisplayHTML(HelpHTML.IDH_Profiles_Edit);
                            break;
                        case "Delete":
                            HelpProvider.DisplayHTML(HelpHTML.IDH_Profiles_Delete);
                            break;
                        case "Import":
                            HelpProvider.DisplayHTML(HelpHTML.IDH_Profiles_Import);
                            break;
                        case "Export":
                            HelpProvider.DisplayHTML(HelpHTML.IDH_Profiles_Export);
                            break;
                        default:
                            // Matches on the exact runtime type name, so a subclass with a
                            // different name falls through to the general topic.
                            if (item.Name == "" && item.GetType().Name == "ListViewItem")
                            {
                                HelpProvider.DisplayHTML(HelpHTML.IDH_Profiles_Select);
                            }
                            else
                            {
                                HelpProvider.DisplayHTML(HelpHTML.IDH_Profiles);
                            }
                            break;
                    }
                }
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // -1 means no selection. Only a single selected item is restored by index: with two
            // profiles selected, the index stays -1 and nothing is selected in the list, but the
            // first one is still scrolled into view below.
            int itemIndex = -1;
            this.Icon = Helpers.OEMHelper.GetWindowIcon();

            this.profileVM.ReInitializeSelectedItem();

            if (this.profileVM.SelectedItems.Count == 1)
            {
                itemIndex = this.profileVM.ProfileList.IndexOf(this.profileVM.SelectedItems[0]);
            }

            SelectProfileListBox.SelectedIndex = itemIndex;

            if (this.profileVM.SelectedItems.Count != 0)
            {
                SelectProfileListBox.ScrollIntoView(this.profileVM.SelectedItems[0]);
            }

            // Paired with the removal in Window_Unloaded so the view model's events reach this
            // window only while it is loaded.
            AddViewModelSubscriptionEvents();

            var dragMgr = new WPF.JoshSmith.ServiceProviders.UI.ListViewDragDropManager<Core.Modules.Profiles.Profile>(SelectProfileListBox);

            SetFocusToSelectedItem();
        }

        private void profileVM_ProfileDetailsEvent(object sender, SaveEditProfileEventArgs e)
        {
            // The details window is modal and owned by this window, and its result is not used.
            new ProfileDetailsWindow(e)
            {
                Owner = this
            }.ShowDialog();
        }

        private void profileVM_SaveProfileEvent(object sender, SaveEditProfileEventArgs e)
        {
            var result = new SaveProfileWindow(e, SaveProfileWindow.SaveProfileWindowType.Save)
            {
                Owner = this
            }.ShowDialog();

            // ShowDialog returns true, false or null; only true selects the saved profile and
            // scrolls to it, so a cancelled save leaves the selection as it was.
            if (result.HasValue)
            {
                if (result.GetValueOrDefault() == true)
                {
                    this.SelectProfileListBox.SelectedItem = e.ProfileArg;
                    this.SelectProfileListBox.ScrollIntoView(e.ProfileArg);
                }
            }

        }

        private void profileVM_EditProfileEvent(object sender, SaveEditProfileEventArgs e)
        {
            var result = new SaveProfileWindow(e, SaveProfileWindow.SaveProfileWindowType.Edit)
            {
                Owner = this
            }.ShowDialog();

            if (result.HasValue)
            {
                if (result.GetValueOrDefault() == true)
                {
                    // Selects by position in the view model's ProfileList; if the edited profile
                    // is not in that list, IndexOf returns -1 and the selection is cleared.
                    this.SelectProfileListBox.ScrollIntoView(e.ProfileArg);
                    this.SelectProfileListBox.SelectedIndex = this.profileVM.ProfileList.IndexOf(e.ProfileArg);
                }
            }
        }

        private void profileVM_DeleteProfileEvent(object sender, DeleteProfileEventArgs e)
        {
            // Every delete request is answered with EventResponseEnum.None; the view model decides
            // what that response means.
            e.Response = EventResponseEnum.None;
        }

        private void profileVM_ExportProfileEvent(object sender, ExportProfileEventArgs e)
        {
            // If the dialog is cancelled, or the user answers No to the warning, ExportStream is
            // left unset and no file is created.
            var diagBox = new BrowseDialog(BrowseDialog.DialogType.SaveFile);
            diagBox.Title = Jalrovik.Driver.Core.Properties.Resources.exportProfile;
            diagBox.Filter = "Profiles (*.kxv4p) | *.kxv4p";

            var result = diagBox.ShowDialog();
            if (result != null)
            {
                if (result == true)
                {
                    String fileName = diagBox.SelectedFilePath;
                    // Holds the lazily filtered Base-type profiles rather than a number; Count()
                    // below runs the filter. For example, three profiles with one of type Base
                    // give 1, and the warning is shown.
                    IEnumerable<Driver.Core.Modules.Profiles.Profile> defaultProfilesCount = e.ProfileList.Where(item => item.Type == Driver.Core.Modules.Profiles.ProfileType.Base);

                    // Defaults to Yes so the export goes ahead without a prompt when no Base
                    // profiles are in the list.
                    MessageBoxResult alertBox = MessageBoxResult.Yes;

                    // Alert the user that writing to a default profile wont work when re-imported
                    if (defaultProfilesCount.Count() != 0)
                    {
                        alertBox = MessageBox.Show(Jalrovik.Driver.Core.Properties.Resources.exportProfileMsgDefaultError, Core.Properties.Resources.exportProfile, MessageBoxButton.YesNo);
                    }

                    if (alertBox == MessageBoxResult.Yes)
                    {
                        // FileMode.Create truncates an existing file at the chosen path or creates
                        // a new one.
                        exportStream = new FileStream(fileName, FileMode.Create);
                        e.ExportStream = exportStream;
                    }
                }
            }
        }

        private void profileVM_ExportProfileCompleteEvent(object sender, EventCompletResultEventArgs e)
        {
            if (exportStream != null)
            {
                // Flush writes any buffered bytes to disk before Close releases the file handle.
                exportStream.Flush();
                exportStream.Close();
            }
        }

        private void profileVM_ImportProfileEvent(object sender, ImportProfileEventArgs e)
        {
            var diagBox = new BrowseDialog(BrowseDialog.DialogType.OpenFile);
            diagBox.Title = Jalrovik.Driver.Core.Properties.Resources.ImportProfile;
            diagBox.Filter = "Profiles (*.kxv4p) | *.kxv4p";

            var result = diagBox.ShowDialog();
            if (result != null)
            {
                if (result == true)
                {
                    var fileName = diagBox.SelectedFilePath;
                    // FileMode.Open throws if the file no longer exists, for example if it was
                    // deleted after it was picked.
                    importStream = new FileStream(fileName, FileMode.Open);
                    e.stream = importStream;
                }
            }
        }

        /// <summary>
        /// Declared with EventArgs but subscribed as
        /// EventHandler&lt;EventCompletResultEventArgs&gt;; the method group conversion accepts the
        /// broader parameter type.
        /// </summary>
        private void profileVM_ImportProfileCompleteEvent(object sender, EventArgs e)
        {
            if (importStream != null)
            {
                importStream.Close();
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first so the view model stops calling this window, then clears the view
            // model's selection state.
            RemoveViewModelSubscriptionEvents();
            this.profileVM.ReInitializeSelectedItem();
            this.profileVM.ResetSelectedItemList();
        }

        /// <summary>
        /// Each subscription has a matching removal in RemoveViewModelSubscriptionEvents, so any
        /// new handler must be added to both. The method always returns Success.
        /// </summary>
        protected ErrStatus AddViewModelSubscriptionEvents()
        {
            this.profileVM.ViewProfileDetailsEvent += new EventHandler<SaveEditProfileEventArgs>(profileVM_ProfileDetailsEvent);
            this.profileVM.SaveProfileEvent += new EventHandler<SaveEditProfileEventArgs>(profileVM_SaveProfileEvent);
            this.profileVM.EditProfileEvent += new EventHandler<SaveEditProfileEventArgs>(profileVM_EditProfileEvent);
            this.profileVM.DeleteProfileEvent += new EventHandler<DeleteProfileEventArgs>(profileVM_DeleteProfileEvent);
            this.profileVM.ImportProfileEvent += new EventHandler<ImportProfileEventArgs>(profileVM_ImportProfileEvent);
            this.profileVM.ImportProfileCompleteEvent += new EventHandler<EventCompletResultEventArgs>(profileVM_ImportProfileCompleteEvent);
            this.profileVM.ExportProfileEvent += new EventHandler<ExportProfileEventArgs>(profileVM_ExportProfileEvent);
            this.profileVM.ExportProfileCompleteEvent += new EventHandler<EventCompletResultEventArgs>(profileVM_ExportProfileCompleteEvent);
            this.profileVM.CloseProfileEvent += new EventHandler<bool>(profileVM_CloseProfileEvent);

            return ErrStatus.Success;
        }

        protected ErrStatus RemoveViewModelSubscriptionEvents()
        {
            // Removing with a new delegate works because delegates compare equal when they have
            // the same target and method.
            this.profileVM.ViewProfileDetailsEvent -= new EventHandler<SaveEditProfileEventArgs>(profileVM_ProfileDetailsEvent);
            this.profileVM.SaveProfileEvent -= new EventHandler<SaveEditProfileEventArgs>(profileVM_SaveProfileEvent);
            this.profileVM.EditProfileEvent -= new EventHandler<SaveEditProfileEventArgs>(profileVM_EditProfileEvent);
            this.profileVM.DeleteProfileEvent -= new EventHandler<DeleteProfileEventArgs>(profileVM_DeleteProfileEvent);
            this.profileVM.ImportProfileEvent -= new EventHandler<ImportProfileEventArgs>(profileVM_ImportProfileEvent);
            this.profileVM.ImportProfileCompleteEvent -= new EventHandler<EventCompletResultEventArgs>(profileVM_ImportProfileCompleteEvent);
            this.profileVM.ExportProfileEvent -= new EventHandler<ExportProfileEventArgs>(profileVM_ExportProfileEvent);
            this.profileVM.ExportProfileCompleteEvent -= new EventHandler<EventCompletResultEventArgs>(profileVM_ExportProfileCompleteEvent);
            this.profileVM.CloseProfileEvent -= new EventHandler<bool>(profileVM_CloseProfileEvent);

            return ErrStatus.Success;
        }

        private void profileVM_CloseProfileEvent(object sender, bool e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and becomes
            // ShowDialog's return value.
            this.DialogResult = e;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The null-conditional call skips sending when App.GAT is null; the button does not
            // close the window here.
            App.GAT?.SendEvent("UI", "Profile", "OK");
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            App.GAT?.SendEvent("UI", "Profile", "Apply");
        }
    }
}
