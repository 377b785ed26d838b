using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.DesktopApp.Features.View.Common;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;

namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
    /// <summary>
    /// ColorUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ColorUserControl : UserControl
    {
        /// <summary>
        /// Because the field is static, the placement last detected by any instance decides the
        /// help topic for all instances.
        /// </summary>
        private static bool bIsBasicTab;
        
        /// <summary>
        /// ColorUserControlClass Constructor
        /// </summary>
        public ColorUserControl()
        {
            InitializeComponent();
        }

        #region User Action functions
        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // This is called only for its side effect of setting bIsBasicTab, so it must run
            // before the check below. Its return value is unused.
            FindParentWindow(this);
            // F1キーが押下されたとき、ヘルプを起動する際のオブジェクトIDはカラータブのprintingpreferences（Basic or Imaging）に従う
            // とりあえず、ColorUserControlが配置されているUIがBasicTabかImagingTabかを判断し、配置がBasicTabならBasic用のHelpを、
            // ImagingTabならImaging用のHelpを起動する
            if (bIsBasicTab)
            {
                HelpProvider.DisplayHelpIfHelpKeyIsPressed(sender, e, HelpHTML.IDH_Color_Basic);
            }
            else
            {
                HelpProvider.DisplayHelpIfHelpKeyIsPressed(sender, e, HelpHTML.IDH_Color_Imaging);
            }
        }
                /// <summary>
        /// 指定される FrameworkElement に親に対して指定された型が存在するかどうか探索する
        /// </summary>
        /// <param name="child">指定されたFrameworkElement</param>
        /// <returns>存在チェック結果</returns>
        public static Window FindParentWindow(DependencyObject child)
        {
            // 親を取得します
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            // Reaching the root without a Window returns null, and bIsBasicTab keeps whatever
            // value it last held.
            if (parent == null)
            {
                return null;
            }

            //SWA-92 For Vertical Page(Basic Tab Item) / Horizontal Page (Imaging Tab Item) -> create ViewModel 
            //For BasicTab Only : In vertical page changed to Page(which removed basictab class) 
            //So, used string check functionality since this dependency object is showing contentpresenter type 4 objects
            //BasicTabPanoramaVertical.Resources.BasicTabUserControl, BasicTab.Resources.ColorContent,columnpresenter, PageStackBorder[System.windows.controls.border] 
            string SourceData = parent.ToString();
            // Every ancestor up to the window is tested and later matches overwrite earlier ones,
            // so the outermost ancestor whose text names a tab wins.
            if (SourceData.Contains("BasicTab"))
            {
              bIsBasicTab = true;
            }
            else if (SourceData.Contains("ImagingTab"))
            {
              bIsBasicTab = false;
            }

            // タイプをチェック
            Window window = parent as Window;
            if (window != null)
            {
                return window;
            }

            // 目的の型が見つからなけえば再帰をします
            return FindParentWindow(parent);
        }

        private void ToggleMonochrome_Checked(object sender, RoutedEventArgs e)
        {


        }

        #endregion
    }
}
