/*
 * Code-behind for the quick settings panel: it opens the edit and unlock dialogs, reports button
 * toggles to the analytics client, and routes F1 to a help topic chosen from the keyboard focus.
 * The edit dialog gets its view model by reflection from a property named QuickPrintViewModel on
 * the DataContext, while the unlock dialog shares the DataContext as it is. Help selection tries
 * the focused element's name first, then the text of its DataContext, and falls back to the
 * general quick print topic when neither matches.
 */
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.DesktopApp.Features.View.Common;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Jalrovik.Driver.DesktopApp.Features.View.QuickPrintTab
{
    /// <summary>
    /// Interaction logic for QuickSettingsUserControl.xaml
    /// </summary>
    public partial class QuickSettingsUserControl : UserControl
    {
        public QuickSettingsUserControl()
        {
            InitializeComponent();
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            EditQuickPrintWindow editQuickPrintWindow = new EditQuickPrintWindow();

            if (this.DataContext != null)
            {
                // The property is looked up by name through reflection, so any DataContext type
                // with a public QuickPrintViewModel property works. If the property is absent or
                // returns null, the button does nothing.
                PropertyInfo info = this.DataContext.GetType().GetProperty("QuickPrintViewModel");

                if (info != null)
                {
                    editQuickPrintWindow.DataContext = info.GetValue(this.DataContext);
                    if (editQuickPrintWindow.DataContext != null)
                    {
                        // The call is modal and returns only after the edit window closes.
                        editQuickPrintWindow.ShowDialog();
                    }
                }
            }
            return;
        }

        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // With Alt held, or for F10, WPF reports Key.System and puts the real key in
            // SystemKey, so this picks whichever one is the actual key.
            Key key = (e.SystemKey == Key.None ? e.Key : e.SystemKey);
            if (key == Key.F1)
            {
               IInputElement focusedControl = Keyboard.FocusedElement;
               if (focusedControl != null)
               {
                    FrameworkElement element = focusedControl as FrameworkElement;

                    if (element != null)
                    {
                        // The two buttons have fixed topics. Any other named element is matched by
                        // its DataContext, and unnamed elements go straight to the general topic.
                        switch (element.Name)
                        {
                            case "EditButton":
                                Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_EditQuickPrint);
                                break;
                            case "UnlockButton":
                                Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_LockPasswordPE);
                                break;
                            default:
                                if (!string.IsNullOrWhiteSpace(element.Name))
                                {
                                    // This is a substring test on ToString, run in this order, and
                                    // the first hit wins. A view model that keeps the default
                                    // ToString yields its full type name, so an
                                    // OrientationViewModel, whose name lacks "Color", gets the
                                    // orientation topic.
                                    if ((element.DataContext.ToString()).Contains("Color"))
                                    {
                                        Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_QuickPrint_Color);
                                        // This break leaves the whole switch, so the general topic
                                        // below is skipped.
                                        break;
                                    }
                                    if ((element.DataContext.ToString()).Contains("Orientation"))
                                    {
                                        Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_QuickPrint_Orientation);
                                        break;
                                    }
                                    if ((element.DataContext.ToString()).Contains("Collate"))
                                    {
                                        Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_QuickPrint_Collate);
                                        break;
                                    }
                                    if ((element.DataContext.ToString()).Contains("Duplex"))
                                    {
                                        Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_QuickPrint_Duplex);
                                        break;
                                    }
                                    if ((element.DataContext.ToString()).Contains("NUp"))
                                    {
                                        Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_QuickPrint_NUp);
                                        break;
                                    }
                                    if ((element.DataContext.ToString()).Contains("EcoPrint"))
                                    {
                                        Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_QuickPrint_EcoPrint);
                                        break;
                                    }
                                    if ((element.DataContext.ToString()).Contains("Staple"))
                                    {
                                        Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_QuickPrint_Staple);
                                        break;
                                    }
                                    if ((element.DataContext.ToString()).Contains("Punch"))
                                    {
                                        Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_QuickPrint_Punch);
                                        break;
                                    }
                                }
                                // Reached by unnamed elements and by named ones whose DataContext
                                // text matched none of the eight feature words.
                                Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_QuickPrint);
                                break;
                        }
                    }
                    else
                    {
                        // Focus is on an element that is not a FrameworkElement, so there is no
                        // name to match.
                        Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_QuickPrint);
                    }
               }
               else
               {
                    Jalrovik.Driver.DesktopApp.Helpers.Help.HelpProvider.DisplayHTML(Jalrovik.Driver.DesktopApp.Helpers.Help.HelpHTML.IDH_QuickPrint);
               }
            }
        }
        private void MultiToggleImageButton_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement s = sender as FrameworkElement;
            if (s != null)
            {
                // The event label is "Toggle " followed by the control's Name, so an unnamed
                // button reports just "Toggle ".
                App.GAT?.SendEvent("UI", "Quick Print", "Toggle " + s.Name);
            }
        }

        private void UnlockButton_Click(object sender, RoutedEventArgs e)
        {
            // The window is created before the DataContext check, and the Close call below runs on
            // both paths, including when the window was never shown.
            UnlockPasswordWindow unlockWindow = new UnlockPasswordWindow();
            if (this.DataContext != null)
            {
                unlockWindow.DataContext = (this.DataContext);
                bool? isUnlocked = unlockWindow.ShowDialog();
                // ShowDialog returns true only when the window sets DialogResult to true; false or
                // null both mean no unlock.
                if (isUnlocked == true)
                {
                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    // After a successful unlock, keyboard focus moves on to the next element in
                    // tab order.
                    this.MoveFocus(tRequest);
                }
            }
            unlockWindow.Close();
        }
    }
}
