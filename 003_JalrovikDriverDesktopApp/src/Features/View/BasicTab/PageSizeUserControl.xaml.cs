/*
 * Hosts the page size control. Its button opens a PageSizeWindow modally, wrapped in a save, then
 * commit or restore, cycle on the ViewModelContainer in DataContext. The dialog is bound to the
 * PageSize feature view model, which the PageSizeVM property finds in the container's
 * featureVMListByFeatureType and caches, rather than to the container itself. Key presses go to
 * HelpProvider with the page sizes topic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core;

using Jalrovik.Driver.DesktopApp.Features.View.Common;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Features;



namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
    /// <summary>
    /// PageSizeUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class PageSizeUserControl : UserControl
    {
        /// <summary>PageSizeViewModel</summary>
        protected PageSizeViewModel _PageSizeVM = null;

        /// <summary>
        /// PageSizeUserControl Class Constructor
        /// </summary>
        public PageSizeUserControl()
        {
            InitializeComponent();
        }

        #region User Action functions
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            HelpProvider.DisplayHelpIfHelpKeyIsPressed(sender, e, HelpHTML.IDH_Page_Sizes);
        }
        #endregion

        #region Properties
        /// <summary>PageSizeViewModelへのアクセサ</summary>
        protected PageSizeViewModel PageSizeVM
        {
            get
            {
                // The lookup runs only while the cache is null. Once a view model is found, that
                // same instance is returned even if DataContext changes later.
                if (_PageSizeVM == null)
                {
                    ViewModelContainer container = DataContext as ViewModelContainer;
                    // The ContainsKey check avoids KeyNotFoundException, and as returns null for
                    // an entry that is not a PageSizeViewModel. The property can therefore return
                    // null, and a later call tries the lookup again.
                    if (container != null && container.featureVMListByFeatureType.ContainsKey(FeatureType.PageSize))
                    {
                        _PageSizeVM = container.featureVMListByFeatureType[FeatureType.PageSize] as PageSizeViewModel;
                    }
                }
                return _PageSizeVM;
            }
        }
        #endregion

        #region PageSizedWindow
        /// <summary>
        /// Launch the page sizes window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageSizeButton_Click(object sender, RoutedEventArgs e)
        {
            
            // Because of as, a DataContext that is not a ViewModelContainer makes the click do
            // nothing.
            ViewModelContainer viewModel = DataContext as ViewModelContainer;
            if (viewModel != null)
            {
                viewModel.SaveState();

                PageSizeWindow pageSizeWindow = new PageSizeWindow();

                pageSizeWindow.DataContext = PageSizeVM;
                bool? result = pageSizeWindow.ShowDialog();
                // The dialog's DataContext is cleared after it closes and before commit or
                // restore, which detaches its bindings.
                pageSizeWindow.DataContext = null;

                // Only a true result commits. A false or null result restores the state saved
                // before the dialog opened.
                if (result == true)
                {
                    viewModel.CommitState();
                }
                else
                {
                    viewModel.RestoreState();
                }
            }
        }
        #endregion
    }
}
