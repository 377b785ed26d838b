/*
 * Code-behind for the quick profile list: it finds the profile view model inside a
 * ViewModelContainer DataContext, subscribes to that model's open and close events, and pushes the
 * list box selection into it. Each handler here that clears the selection sets SelectedIndex to
 * -1. When something was selected, that fires SelectionChanged with nothing added, which also
 * empties the view model's selected list.
 */
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Jalrovik.Driver.DesktopApp.Features.View.QuickPrintTab
{
    /// <summary>
    /// Interaction logic for QuickProfilesUserControl.xaml
    /// </summary>
    public partial class QuickProfilesUserControl : UserControl
    {
        /// <summary>
        /// The view model whose events are currently subscribed, kept so the handlers can be
        /// detached when the DataContext changes.
        /// </summary>
        private ProfileViewModel _ProfileVM;
        public QuickProfilesUserControl()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detach from the previous view model first, so it stops raising into this control and
            // re-attaching to the same instance does not double the handlers.
            if (_ProfileVM != null)
            {
                _ProfileVM.OpenProfileEvent -= _ProfileVM_OpenProfileEvent;
                _ProfileVM.CloseProfileEvent -= _ProfileVM_CloseProfileEvent;
            }

            _ProfileVM = null;

            // A DataContext that is not a container, or a container without a Profile entry,
            // leaves _ProfileVM null and nothing subscribed.
            if (e.NewValue != null && e.NewValue is ViewModelContainer && ((ViewModelContainer)e.NewValue).featureVMListByFeatureType.TryGetValue(Driver.Core.Features.FeatureType.Profile, out var viewModel))
            {
                _ProfileVM = (ProfileViewModel)viewModel;
            }

            if (_ProfileVM !=null)
            {
                _ProfileVM.OpenProfileEvent += _ProfileVM_OpenProfileEvent;
                _ProfileVM.CloseProfileEvent += _ProfileVM_CloseProfileEvent;
            }
            
        }

        private void _ProfileVM_OpenProfileEvent(object sender, Driver.Core.Features.ViewModel.Common.ProfileViewModel e)
        {
            SelectProfileListBox.SelectedIndex = -1;
            // The window is modal, shares this control's DataContext, and blocks until it is
            // closed.
            new Common.ProfileWindow(DataContext).ShowDialog();
        }

        private void _ProfileVM_CloseProfileEvent(object sender, bool e)
        {
            SelectProfileListBox.SelectedIndex = -1;
        }

        private void SelectProfileListBox_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SelectProfileListBox.SelectedIndex = -1;
        }

        private void SelectProfileListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list is rebuilt from scratch: clear it, then add each newly selected profile, so
            // deselected items drop out through the reset.
            _ProfileVM.ResetSelectedItemList();
            foreach (Driver.Core.Modules.Profiles.Profile profile in e.AddedItems)
            {
                _ProfileVM.SetSelectedItemList(profile);
            }

            // Marks the routed event handled so that parent selector handlers do not process it.
            e.Handled = true;
        }
        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Key key = (e.SystemKey == Key.None ? e.Key : e.SystemKey);
            if (key == Key.F1)
            {
                Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_Profiles_Select);
            }
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            App.GAT?.SendEvent("UI", "Quick Print", "Apply Profile");
        }
    }
}
