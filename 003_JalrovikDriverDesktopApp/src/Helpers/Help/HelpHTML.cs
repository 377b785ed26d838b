/*
 * Lists the help page identifiers. HelpProvider builds each page's file name from the member name
 * plus .htm, so renaming a member changes which file is looked up, and a page whose file is
 * missing opens nothing.
 */
namespace Jalrovik.Driver.DesktopApp.Helpers.Help
{
    /// <summary>
    /// Help pages; HelpProvider opens the page named after the id (IDH_Basic.htm ...)
    /// </summary>
    public enum HelpHTML
    {
        IDH_Basic,
        IDH_Carbon_Copies,
        IDH_Collate,
        IDH_ColorCombination,
        IDH_Color_Basic,
        IDH_Color_Imaging,
        IDH_Color_Reproduction,
        IDH_Copies,
        IDH_Destination,
        IDH_EcoPrint_Imaging,
        /// <summary>
        /// Passed by EditQuickPrintWindow when F1 is pressed in that dialog.
        /// </summary>
        IDH_EditQuickPrint,
        IDH_Gloss_Mode,
        IDH_Imaging,
        IDH_LockPasswordPE,
        IDH_OverviewImages,
        IDH_Page_Sizes,
        IDH_Profiles,
        IDH_Profiles_Delete,
        IDH_Profiles_Edit,
        IDH_Profiles_Export,
        IDH_Profiles_Import,
        IDH_Profiles_Save,
        IDH_Profiles_Select,
        IDH_QuickPrint,
        IDH_QuickPrint_Collate,
        IDH_QuickPrint_Color,
        IDH_QuickPrint_Duplex,
        IDH_QuickPrint_EcoPrint,
        IDH_QuickPrint_NUp,
        IDH_QuickPrint_Orientation,
        IDH_QuickPrint_Punch,
        IDH_QuickPrint_Staple,
        IDH_Text_Graphics_Effects,
        IDH_Trapping,
        IDH_Watermark,
        IDH_XPS_Settings_Select
    }
}
