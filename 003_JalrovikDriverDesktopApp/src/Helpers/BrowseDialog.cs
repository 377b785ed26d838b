/*
 * Shows a Microsoft.Win32 folder, save or open dialog, chosen by the DialogType given to the
 * constructor. The title comes from Title or Description and the filter from Filter. Callers set
 * those properties, call ShowDialog, and read SelectedFilePath only when it returns true.
 */
using Microsoft.Win32;

namespace Jalrovik.Driver.DesktopApp.Helpers
{
    /// <summary>
    /// Open-file, save-file or folder dialog, owned by the active window
    /// </summary>
    public class BrowseDialog
    {
        #region Enums
        public enum DialogType
        {
            OpenFile,
            SaveFile,
            BrowseFolder
        }
        #endregion

        #region Fields
        private DialogType _DialogType;
        #endregion

        #region Constructor
        public BrowseDialog(DialogType dialogType)
        {
            _DialogType = dialogType;
        }
        #endregion

        #region Properties
        public string Title { get; set; }

        /// <summary>
        /// Text shown as the title when no Title is given
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// File filter ("Name|*.ext|..."); not used for folders
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// The chosen file or folder
        /// </summary>
        public string SelectedFilePath { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the dialog's own result; SelectedFilePath changes only on true, so after a
        /// cancel it still holds any earlier choice.
        /// </summary>
        public bool? ShowDialog()
        {
            // Title wins over Description; when both are null the dialog gets a null title.
            string title = Title ?? Description;
            bool? result;
            if (_DialogType == DialogType.BrowseFolder)
            {
                OpenFolderDialog folderDialog = new OpenFolderDialog();
                folderDialog.Title = title;
                result = folderDialog.ShowDialog();
                if (result == true)
                {
                    SelectedFilePath = folderDialog.FolderName;
                }
                return result;
            }

            FileDialog fileDialog;
            if (_DialogType == DialogType.SaveFile)
            {
                fileDialog = new SaveFileDialog();
            }
            else
            {
                // OpenFile, and any other value that is not a folder or save request, gets an open
                // dialog.
                fileDialog = new OpenFileDialog();
            }
            fileDialog.Title = title;
            // A null Filter leaves the dialog's own default filter in place.
            if (Filter != null)
            {
                fileDialog.Filter = Filter;
            }
            result = fileDialog.ShowDialog();
            if (result == true)
            {
                SelectedFilePath = fileDialog.FileName;
            }
            return result;
        }
        #endregion
    }
}
