/*
 * Runs a modal dialog for saving or editing a profile, bound directly to the
 * SaveEditProfileEventArgs it receives. The window type picks the title and the F1 help topic. The
 * window closes when the args object raises SaveEditCloseEvent: the handler sets DialogResult,
 * which ProfileWindow reads from ShowDialog, and then unsubscribes. Closing by other means runs
 * the Cancel button's command if it can execute.
 */
using System;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features.ViewModel.Common.EventArguments;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using Jalrovik.Driver.Core.Helpers;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Jalrovik.Driver.DesktopApp.Features.View.Common
{
    public partial class SaveProfileWindow : Window
    {
        public enum SaveProfileWindowType
        {
            /// <summary>
            /// Save is 0 and Edit is 1.
            /// </summary>
            Save = 0,
            Edit
        };

        protected SaveProfileWindowType windowType;
        /// <summary>
        /// Serves as both the data context and the event source; its SaveEditCloseEvent
        /// subscription is made in the constructor and removed when that event fires.
        /// </summary>
        protected SaveEditProfileEventArgs vm;

        
        public SaveProfileWindow(SaveEditProfileEventArgs dataContext, SaveProfileWindowType type)
        {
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
            Owner = Application.Current.MainWindow;
            DataContext = vm = dataContext;

            windowType = type;
            if (windowType == SaveProfileWindowType.Save)
            {
                Title = Core.Properties.Resources.SaveProfile;
            }
            else
            {
                Title = Core.Properties.Resources.EditProfile;
            }

            // Scrolls the icon list to the profile's current icon so the user can see it when the
            // dialog opens.
            IconList.ScrollIntoView(vm.ProfileArg.Icon);
            AddViewModelSubscriptionEvents();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Runs only when DialogResult is still null, which means the window is closing without
            // the args object having closed it, and only when the Cancel command can execute. The
            // view model then handles the close as a cancel.
            if (DialogResult == null && this.CancelButton?.Command?.CanExecute(this.CancelButton?.CommandParameter) == true)
            {
                //Click cancel on close no button
                this.CancelButton?.Command?.Execute(this.CancelButton?.CommandParameter); //Simulate Cancel Click
            }
        }

        private void vm_SaveEditCloseEvent(object sender, bool e)
        {
            // The value becomes ShowDialog's return value; ProfileWindow's save and edit handlers
            // act only on true.
            this.DialogResult = e;
            // Unsubscribing after the first close stops the args object from setting DialogResult
            // on this window a second time.
            RemoveViewModelSubscriptionEvents();
        }

        protected ErrStatus AddViewModelSubscriptionEvents()
        {
            this.vm.SaveEditCloseEvent += new System.EventHandler<bool>(vm_SaveEditCloseEvent);

            return ErrStatus.Success;
        }

        protected ErrStatus RemoveViewModelSubscriptionEvents()
        {
            this.vm.SaveEditCloseEvent -= new System.EventHandler<bool>(vm_SaveEditCloseEvent);

            return ErrStatus.Success;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            Key key = (e.SystemKey == Key.None) ? e.Key : e.SystemKey;
            if (key == Key.F1)
            {
                if (windowType == SaveProfileWindowType.Edit)
                {
                    HelpProvider.DisplayHTML(HelpHTML.IDH_Profiles_Edit);
                }
                else
                {
                    HelpProvider.DisplayHTML(HelpHTML.IDH_Profiles_Save);
                }            
            }           
        }

        private void saveProfileWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Icon = Helpers.OEMHelper.GetWindowIcon();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // OK does not set DialogResult here; the window closes only when the args object
            // raises SaveEditCloseEvent in response.
            this.vm.CloseSaveEdit(true);
        }
    }
}
