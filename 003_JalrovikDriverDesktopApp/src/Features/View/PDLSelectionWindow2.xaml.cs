/*
 * A modal dialog, owned by the main window, where the user picks an output document type, a
 * print/save option and a default folder. OK validates the folder text and rewrites it as a full
 * path ending in a backslash, creating the folder if it is missing. Only after that does it push
 * the text box and type combo bindings to their sources and close with a true result. Choosing a
 * document type the model does not support forces the Save option and locks that combo. Browse
 * writes the chosen folder straight to the save view model, and Loaded relabels the Save entry.
 */
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using Microsoft.ApplicationInsights.DataContracts;
using System;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using static Jalrovik.Driver.Core.Features.ViewModel.SaveAndPrintViewModel;

namespace Jalrovik.Driver.DesktopApp.Features.View
{
    /// <summary>
    /// Interaction logic for PDLSelectionWindow2.xaml
    /// </summary>
    public partial class PDLSelectionWindow2 : Window
    {
        public PDLSelectionWindow2()
        {
            var cultureName = GlobalSettings.CurrentUICultureParentName;
            // Only the Arabic and Hebrew parent cultures get right-to-left layout; every other
            // culture gets left-to-right.
            if (cultureName == "ar" || cultureName == "he")
                this.FlowDirection = FlowDirection.RightToLeft;
            else
                this.FlowDirection = FlowDirection.LeftToRight;

            InitializeComponent();
            this.ShowInTaskbar = false;
            // With the main window as owner, the dialog stays above it and has no taskbar entry of
            // its own.
            this.Owner = Application.Current.MainWindow;

            this.Title = Jalrovik.Driver.Core.Properties.Resources.XPSSettingsTitle;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Validate default folder
            string errorStr = null;
            // The folder is checked only while its text box is enabled. Otherwise OK commits with
            // no folder checks.
            if (DefaultFolderTextBox.IsEnabled)
            {
                if (string.IsNullOrWhiteSpace(DefaultFolderTextBox.Text))
                {
                    errorStr = Jalrovik.Driver.Core.Properties.Resources.XPSSettingsErrorNoDefaultDirectory;
                }
                else if (DefaultFolderTextBox.Text.IndexOfAny(Path.GetInvalidPathChars()) > -1)
                {
                    errorStr = Jalrovik.Driver.Core.Properties.Resources.XPSSettingsErrorInvalidPath;
                }
                else
                {
                    try
                    {
                        // check full path is valid
                        var dir = new DirectoryInfo(DefaultFolderTextBox.Text);
                        // DirectoryInfo resolves relative text against the current directory, so
                        // "out" becomes the full path plus "\". Text that is already a full path,
                        // such as "C:\Out", matches FullName and gets its trailing "\" from the
                        // next check.
                        if (DefaultFolderTextBox.Text != dir.FullName)
                        {
                            DefaultFolderTextBox.Text = dir.FullName + @"\";
                        }
                        if (!DefaultFolderTextBox.Text.EndsWith(@"\"))
                        {
                            DefaultFolderTextBox.Text += @"\";
                        }
                        // The folder is created now, so a folder that does not exist yet is
                        // accepted rather than rejected.
                        if (!dir.Exists)
                        {
                            dir.Create();
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while resolving or creating the folder, such as a bad
                        // format, a path that is too long or denied access, is reported with this
                        // one message.
                        errorStr = Jalrovik.Driver.Core.Properties.Resources.XPSSettingsErrorPathNotFound;
                    }
                }
            }

            if (!string.IsNullOrEmpty(errorStr))
            {
                // On an error the dialog stays open and nothing is pushed to the view models.
                MessageBox.Show(errorStr, Title);
            }
            else
            {
                // Commit user's changes
                DefaultFolderTextBox.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
                // The document-type selection is committed together with the folder, and only once
                // the folder passed validation.
                PDLComboBox.GetBindingExpression(System.Windows.Controls.Primitives.Selector.SelectedItemProperty).UpdateSource();
                // Setting DialogResult closes the dialog and makes ShowDialog return true.
                this.DialogResult = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes with a false result without committing either binding.
            this.DialogResult = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Icon = Helpers.OEMHelper.GetWindowIcon();
            var vm = (ViewModelContainer)this.DataContext;
            // The container must hold a SaveAndPrint feature before it is fetched, and a null
            // DataContext skips the relabel.
            if (vm != null && vm.featureVMListByFeatureType.ContainsKey(FeatureType.SaveAndPrint))
            {
                var svm = vm.GetFeatureViewModel(FeatureType.SaveAndPrint) as SaveAndPrintViewModel;
                if (svm != null)
                {
                    if (svm.SaveAndPrintList != null)
                    {
                        // Renames the items of the view model's list themselves, not a copy, so
                        // anything bound to those items shows the SaveToFile label.
                        svm.SaveAndPrintList.ForEach(x => { if (x.enumType == SaveAndPrintValue.Save) { x.displayName = Jalrovik.Driver.Core.Properties.Resources.SaveToFile; } });
                    }
                }
            }
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            BrowseDialog dlg = new BrowseDialog(BrowseDialog.DialogType.BrowseFolder);
            dlg.Description = Jalrovik.Driver.Core.Properties.Resources.BrowseDefaultXPSFolderDescription;
            var browseResult = dlg.ShowDialog();
            var svm = ((ViewModelContainer)this.DataContext).GetFeatureViewModel(FeatureType.SaveAndPrint) as SaveAndPrintViewModel;

            // The nullable dialog result must be true, and SavePath is left alone when no save
            // view model exists.
            if (browseResult.HasValue && browseResult.HasValue && browseResult.Value && svm != null)
            {
                string folder = dlg.SelectedFilePath;
                // The path gets the same single trailing backslash that OK applies to typed text.
                if (folder.EndsWith("\\"))
                    svm.SavePath = folder;
                else
                    svm.SavePath = folder + "\\";
            }
        }

        private void PDLComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var pdlComboBox = sender as System.Windows.Controls.ComboBox;
            if (pdlComboBox != null)
            {
                var outputDocVM = ((ViewModelContainer)this.DataContext).GetFeatureViewModel(FeatureType.OutputDocumentType) as OutputDocumentTypeViewModel;
                var selectedOutputValue = pdlComboBox.SelectedItem as FListElement<OutputDocumentTypeViewModel.OutputDocumentTypeValue>;
                if (outputDocVM != null && selectedOutputValue != null && outputDocVM.ModelSupportedOutputDocumentTypeList != null)
                {
                    // A document type the model supports leaves the user free to choose print or
                    // save.
                    if (outputDocVM.ModelSupportedOutputDocumentTypeList.Contains(selectedOutputValue))
                    {
                        PrintAndSaveComboBox.IsEnabled = true;
                    }
                    else
                    {
                        // For an unsupported type the Save entry is selected and the combo
                        // disabled, so output can only go to a file. If the list has no Save
                        // entry, Find returns null and the selection is cleared.
                        var saveOptions = PrintAndSaveComboBox.ItemsSource as System.Collections.Generic.List<FListElement<SaveAndPrintValue>>;
                        if (saveOptions != null)
                        {
                            PrintAndSaveComboBox.SelectedItem = saveOptions.Find(x => x.enumType == SaveAndPrintValue.Save);
                        }
                        PrintAndSaveComboBox.IsEnabled = false;
                    }
                }
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.SystemKey == Key.None ? e.Key : e.SystemKey) == Key.F1)
            {
                // Same F1 and Alt+F1 handling as elsewhere, opening this dialog's help topic.
                HelpProvider.DisplayHTML(HelpHTML.IDH_XPS_Settings_Select);
            }
        }
    }
}
