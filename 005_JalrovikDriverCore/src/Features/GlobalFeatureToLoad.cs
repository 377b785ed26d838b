/*
 * Holds two static tables that set which features are loaded and where they appear. featuresToLoad
 * lists the feature types, and FeaturesToLoadWithTabInfo pairs each of them with the tabs used in
 * the GUI and on reset. Both tables hold the same features but in a different order (Cover,
 * PageInsert and BindAllDocuments sit elsewhere), so code joining them has to match on Feature,
 * not on position. The arrays are readonly only as references; their elements can still be
 * changed.
 */
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.Model;
using Jalrovik.Driver.Core.Modules;
using System.Xml.Serialization;

namespace Jalrovik.Driver.Core.Features
{
    /// <summary>
    /// Entries built with one array share that array as both GuiTabMember and ResetTabMember, and
    /// that holds for every entry except Staple and BindAllDocuments. Staple is shown on Finishing
    /// and QuickPrint but is reset also on Layout. BindAllDocuments has an empty GUI list yet is
    /// reset on Layout and Finishing. QuickPrint appears in the lists of Collate, Staple,
    /// Orientation, Duplex, Punch, NUp, EcoPrint, Color, TwoColor and JobPrintGraysWithBlackToner.
    /// </summary>
    public class GlobalFeatureToLoad
    {
        // このListは、WPDriver  MainWindow_ViewModel.cs の
        // InitializeGUI() で、 バージョン毎ファクトリーが、本クラスを利用して、
        // GUI 用のViewModel を 作成します。
        // 現状、スーパー１モデル(HyT20/30)および、ＳＯＦＴＷＡＲＥ 設計が同じものは、同じＶｅｒｓｉｏｎ Factory　を利用しています。
        public static readonly FeatureType[] featuresToLoad = new FeatureType[] {
                                                                FeatureType.FeaturesTab,
                                                                FeatureType.Collate,
                                                                FeatureType.Poster,
                                                                FeatureType.Staple,
                                                                FeatureType.JobPrintGraysWithBlackToner,
                                                                FeatureType.Color,
                                                                FeatureType.PageSize,
                                                                FeatureType.PrintSize,
                                                                FeatureType.Source,
                                                                FeatureType.MediaType,
                                                                FeatureType.Destination,
                                                                FeatureType.Copies,
                                                                FeatureType.Orientation,
                                                                FeatureType.Duplex,
                                                                FeatureType.EcoPrint,
                                                                FeatureType.BindAllDocuments,
                                                                FeatureType.Punch,
                                                                FeatureType.GlossMode,
                                                                FeatureType.NUp,
                                                                FeatureType.Scaling,
                                                                FeatureType.PrintQuality,
                                                                FeatureType.KIR ,
                                                                FeatureType.ColorReproduction ,
                                                                FeatureType.JobAccounting ,
                                                                FeatureType.JobBlackText ,
                                                                FeatureType.JobBlackGraphics ,
                                                                FeatureType.ContinuousTone ,
                                                                FeatureType.NegativeImage ,
                                                                FeatureType.MirrorImage ,
                                                                FeatureType.JobOutputOptimization ,
                                                                FeatureType.PatternScaling ,
                                                                FeatureType.HalftoneScreen ,
                                                                FeatureType.Fold ,
                                                                FeatureType.Cover,
                                                                FeatureType.PageInsert ,
                                                                FeatureType.TransparencyInterleaving ,
                                                                FeatureType.JobStorage ,
                                                                FeatureType.Separation ,
                                                                FeatureType.ColorCorrection ,
                                                                FeatureType.CarbonCopy ,
                                                                FeatureType.Trapping ,
                                                                FeatureType.ColorAdjustment ,
                                                                FeatureType.OutputDocumentType ,
                                                                FeatureType.SaveAndPrint ,
                                                                FeatureType.Watermark ,
                                                                FeatureType.JobName ,

                                                                FeatureType.KMNetManager ,
                                                                FeatureType.UserLogin ,
                                                                FeatureType.JobSendTelemetry ,
                                                                FeatureType.SummaryTree,
                                                                FeatureType.TwoColor,
                                                                FeatureType.Profile,
                                                                // メール通知
                                                                FeatureType.EmailNotification,
                                                                FeatureType.ChapterPageInsert
        };


        // 当該機能をどのＴａｂで表示するかの、定義です。
        // 例）  KxDrivers にしかない物は、 
        //        KxDriersの Tab を定義し、適切なタブにお互いの機能を定義します。
        // WPDriver/K2K3Driver のTab 定義は、 MainWindow_ViewModel.cs の、
        // InitializeTabProperty() の中に定義してあります。
        public static readonly FeatureTypeWithTab[] FeaturesToLoadWithTabInfo = new FeatureTypeWithTab[]{
                                                                                    new FeatureTypeWithTab(FeatureType.FeaturesTab, new TabEnum[] {TabEnum.Basic}),
                                                                                    new FeatureTypeWithTab(FeatureType.Collate, new TabEnum[] {TabEnum.Basic, TabEnum.QuickPrint}),
                                                                                    new FeatureTypeWithTab(FeatureType.Poster, new TabEnum[] {TabEnum.Layout}),
                                                                                    new FeatureTypeWithTab(FeatureType.Staple, new TabEnum[] {TabEnum.Finishing, TabEnum.QuickPrint}, new TabEnum[] {TabEnum.Finishing, TabEnum.Layout, TabEnum.QuickPrint}),
                                                                                    new FeatureTypeWithTab(FeatureType.JobPrintGraysWithBlackToner, new TabEnum[] {TabEnum.Basic, TabEnum.Imaging, TabEnum.QuickPrint}),
                                                                                    new FeatureTypeWithTab(FeatureType.Color, new TabEnum[] {TabEnum.Basic, TabEnum.Imaging, TabEnum.QuickPrint}),
                                                                                    new FeatureTypeWithTab(FeatureType.PageSize, new TabEnum[] {TabEnum.Basic}),
                                                                                    new FeatureTypeWithTab(FeatureType.PrintSize, new TabEnum[] {TabEnum.Basic}),
                                                                                    new FeatureTypeWithTab(FeatureType.Source, new TabEnum[] {TabEnum.Basic}),
                                                                                    new FeatureTypeWithTab(FeatureType.MediaType, new TabEnum[] {TabEnum.Basic}),
                                                                                    new FeatureTypeWithTab(FeatureType.Destination, new TabEnum[] {TabEnum.Basic}),
                                                                                    new FeatureTypeWithTab(FeatureType.Copies, new TabEnum[] {TabEnum.Basic}),
                                                                                    new FeatureTypeWithTab(FeatureType.Orientation, new TabEnum[] {TabEnum.Basic, TabEnum.QuickPrint}),
                                                                                    new FeatureTypeWithTab(FeatureType.Duplex, new TabEnum[] {TabEnum.Basic, TabEnum.QuickPrint}),
                                                                                    new FeatureTypeWithTab(FeatureType.EcoPrint, new TabEnum[] {TabEnum.Basic, TabEnum.Imaging, TabEnum.QuickPrint}),
                                                                                    new FeatureTypeWithTab(FeatureType.Punch, new TabEnum[] {TabEnum.Finishing, TabEnum.QuickPrint}),
                                                                                    new FeatureTypeWithTab(FeatureType.GlossMode, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.NUp, new TabEnum[] {TabEnum.Layout, TabEnum.QuickPrint}),
                                                                                    new FeatureTypeWithTab(FeatureType.Scaling, new TabEnum[] {TabEnum.Layout}),
                                                                                    new FeatureTypeWithTab(FeatureType.PrintQuality, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.KIR, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.ColorReproduction, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.JobAccounting, new TabEnum[] {TabEnum.Admin}),
                                                                                    new FeatureTypeWithTab(FeatureType.JobBlackText, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.JobBlackGraphics, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.ContinuousTone, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.NegativeImage, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.MirrorImage, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.JobOutputOptimization, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.PatternScaling, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.HalftoneScreen, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.Fold, new TabEnum[] {TabEnum.Finishing}),
                                                                                    new FeatureTypeWithTab(FeatureType.PageInsert, new TabEnum[] {TabEnum.Publishing}),
                                                                                    new FeatureTypeWithTab(FeatureType.TransparencyInterleaving, new TabEnum[] {TabEnum.Publishing}),
                                                                                    new FeatureTypeWithTab(FeatureType.Cover, new TabEnum[] {TabEnum.Publishing}),
                                                                                    new FeatureTypeWithTab(FeatureType.JobStorage, new TabEnum[] {TabEnum.Job}),
                                                                                    new FeatureTypeWithTab(FeatureType.Separation, new TabEnum[] {TabEnum.Finishing}),
                                                                                    new FeatureTypeWithTab(FeatureType.ColorCorrection, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.CarbonCopy, new TabEnum[] {TabEnum.Basic}),
                                                                                    new FeatureTypeWithTab(FeatureType.Trapping, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.BindAllDocuments, new TabEnum[] {}, new TabEnum[] {TabEnum.Layout, TabEnum.Finishing}),
                                                                                    new FeatureTypeWithTab(FeatureType.ColorAdjustment, new TabEnum[] {TabEnum.Imaging}),
                                                                                    new FeatureTypeWithTab(FeatureType.OutputDocumentType, new TabEnum[] {TabEnum.Common}),
                                                                                    new FeatureTypeWithTab(FeatureType.SaveAndPrint, new TabEnum[] {TabEnum.Common}),
                                                                                    new FeatureTypeWithTab(FeatureType.Watermark, new TabEnum[] {TabEnum.Advanced}),
                                                                                    new FeatureTypeWithTab(FeatureType.JobName, new TabEnum[] {TabEnum.Job}),
                                                                                    new FeatureTypeWithTab(FeatureType.KMNetManager, new TabEnum[] {TabEnum.Admin}),
                                                                                    new FeatureTypeWithTab(FeatureType.UserLogin, new TabEnum[] {TabEnum.Admin}),
                                                                                    new FeatureTypeWithTab(FeatureType.JobSendTelemetry, new TabEnum[] {TabEnum.Common}),
                                                                                    new FeatureTypeWithTab(FeatureType.SummaryTree, new TabEnum[] {TabEnum.Common}),
                                                                                    new FeatureTypeWithTab(FeatureType.TwoColor, new TabEnum[] {TabEnum.Basic, TabEnum.Imaging, TabEnum.QuickPrint}),
                                                                                    new FeatureTypeWithTab(FeatureType.Profile, new TabEnum[] {TabEnum.Common}),
                                                                                    // メール通知
                                                                                    new FeatureTypeWithTab(FeatureType.EmailNotification, new TabEnum[] {TabEnum.Admin}),
                                                                                    // 中間紙配置設定
                                                                                    new FeatureTypeWithTab(FeatureType.ChapterPageInsert, new TabEnum[] {TabEnum.Publishing}),
                                                                                };
    }
}
