using Jalrovik.Driver.Core.Modules;

namespace Jalrovik.Driver.Core.Features
{
    /// <summary>
    /// 機能 Ｔａｂ役割クラス
    /// </summary>
    public class FeatureTypeWithTab
    {
        /// <summary>
        /// Both properties receive the same array instance, so changing an element through
        /// GuiTabMember also changes ResetTabMember.
        /// </summary>
        public FeatureTypeWithTab(FeatureType feature, TabEnum[] tabMember) {
            this.Feature = feature;
            this.GuiTabMember = tabMember;
            this.ResetTabMember = tabMember;
        }

        /// <summary>
        /// For features whose reset tabs differ from their GUI tabs. An empty GUI array gives the
        /// feature no GUI tab but still lists it for reset.
        /// </summary>
        public FeatureTypeWithTab(FeatureType feature, TabEnum[] guiTabMember, TabEnum[] resetTabMember)
        {
            this.Feature = feature;
            this.GuiTabMember = guiTabMember;
            this.ResetTabMember = resetTabMember;
        }

        /// <summary>
        /// 機能
        /// </summary>
        public FeatureType Feature { get; private set; }

        // 各種機能のタブ表示順序 ※ここから
        /// <summary>
        /// GUI で表示する Ｔａｂ
        /// </summary>
        public TabEnum[] GuiTabMember { get; private set; }

        /// <summary>
        /// RESET ＃に表示 する Ｔａｂ
        /// </summary>
        public TabEnum[] ResetTabMember { get; private set; }
        // 各種機能のタブ表示順序 ※ここまで
    }
}
