/*
 * Turns a FeatureType value into a newly built view model for that print setting or tab, passing
 * the constraint manager, view model container and helper container on to the chosen constructor.
 * One static method switches on the type. Most cases always build one fixed class. Color,
 * TwoColor, Staple and Punch pick between classes using flags on helperContainer, its
 * MsoContainer, or the global GlobalSettings.DriverInfo. A type with no case, and TwoColor when
 * its flags are not met, gives null, so callers must handle a null result.
 */
using Jalrovik.Driver.Core.Features.ViewModel;
using Jalrovik.Driver.Core.Features.ViewModel.AdminTab;
using Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.Core.Features.ViewModel.FinishingTab;
using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;
using Jalrovik.Driver.Core.Features.ViewModel.JobTab;
using Jalrovik.Driver.Core.Features.ViewModel.LayoutTab;
using Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties;
using Jalrovik.Driver.Core.Features.ViewModel.PublishingTab;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;

namespace Jalrovik.Driver.Core.Features
{
    /// <summary>
    /// Holds no fields and has only a static member, so it keeps no state between calls, and each
    /// request that matches a case builds a new instance rather than reusing one.
    /// </summary>
    public class FeatureViewModelFactory
    {
        /// <summary>
        /// The three dependencies are handed to the constructor unchanged. For Color and TwoColor,
        /// this method also reads helperContainer and helperContainer.MsoContainer itself, so on
        /// those paths both must be non-null or the call throws before any view model is built.
        /// </summary>
        public static FeatureViewModel GetFeatureViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
        {
            // Starting at null is what makes unmatched types, and a TwoColor request without
            // support, fall through to the final return as null instead of failing.
            FeatureViewModel result = null;

            // There is no default branch. A FeatureType value added later without a matching case
            // here gives null with no error, so each new feature needs its own case.
            switch (featureType)
            {
                // Tab-level types such as FeaturesTab, TabViewModel and SummaryTree are built
                // through the same path and constructor shape as the single settings below.
                case FeatureType.FeaturesTab:
                    result = new FeaturesTabViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;

                case FeatureType.PrintSize:
                    result = new PrintSizeViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.MediaType:
                    result = new MediaTypeViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Source:
                    result = new SourceViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Destination:
                    result = new DestinationViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Copies:
                    result = new CopiesViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Collate:
                    result = new CollateViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Orientation:
                    result = new OrientationViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Duplex:
                    result = new DuplexViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Color:
                    // The Color case chooses from three classes. With neither the auto-color nor
                    // the two-color flag set, it builds the plain ColorViewModel. With either flag
                    // set, it goes on to the PCL XL test below. For example, auto-color true,
                    // two-color false and IsPCLXL true still gives AutoColorViewModel, because the
                    // inner test needs two-color support as well.
                    if (helperContainer.MsoContainer.IsSupportAutoColor || helperContainer.MsoContainer.IsSupportTwoColor)
                    {
                        // This is the same test the TwoColor case uses. So AutoTwoColorViewModel
                        // is built for Color in just the situations where TwoColor also gets a
                        // view model, and the two stay in step. Changing one condition without the
                        // other would split them.
                        if (helperContainer.IsPCLXL && helperContainer.MsoContainer.IsSupportTwoColor)
                        {
                            result = new AutoTwoColorViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                        }
                        else
                        {
                            // This branch is reached when auto-color or two-color is supported but
                            // the PCL XL plus two-color test fails. For example, two-color true
                            // with IsPCLXL false lands here.
                            result = new AutoColorViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                        }
                    }
                    else
                    {
                        result = new ColorViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    }
                    break;
                case FeatureType.TwoColor:
                    // When IsPCLXL is false or two-color is not supported, nothing is assigned, so
                    // TwoColor returns null. Callers asking for it must be ready for no view
                    // model.
                    if (helperContainer.IsPCLXL && helperContainer.MsoContainer.IsSupportTwoColor)
                    {
                        result = new TwoColorViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    }
                    break;
                case FeatureType.EcoPrint:
                    result = new EcoPrintViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Staple:
                    // The choice here depends on process-wide state in GlobalSettings.DriverInfo
                    // rather than on the parameters. Identical arguments can therefore give
                    // different classes, and DriverInfo must be set before this case runs, or
                    // reading IsInboxDriver fails.
                    if (GlobalSettings.DriverInfo.IsInboxDriver)
                    {
                        result = new StapleInboxViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    }
                    else
                    {
                        result = new StapleViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    }
                    break;
                case FeatureType.Punch:
                    // Punch uses the same inbox test as Staple, so both finishing options always
                    // follow the same inbox or non-inbox choice.
                    if (GlobalSettings.DriverInfo.IsInboxDriver)
                    {
                        result = new PunchInboxViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    }
                    else
                    {
                        result = new PunchViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    }
                    break;
                case FeatureType.GlossMode:
                    result = new GlossModeViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.NUp:
                    result = new NUpViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Poster:
                    // The literal FeatureType.Poster is passed here, not the featureType
                    // parameter. Inside this case the two are equal, so the constructor receives
                    // the same value as in every other case.
                    result = new PosterViewModel(FeatureType.Poster, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Scaling:
                    result = new ScalingViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.JobStorage:
                    result = new JobStorageViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.PrintQuality:
                    result = new PrintQualityViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.KIR:
                    result = new KIRViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.ColorReproduction:
                    result = new ColorReproductionViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.JobAccounting:
                    result = new JobAccountingViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.JobPrintGraysWithBlackToner:
                    // From here on, several view model class names differ from their FeatureType
                    // names, such as JobPrintGraysWithBlackToner to
                    // PrintGraysWithBlackTonerViewModel. When tracing a feature, search by the
                    // class named in its case rather than by the type name.
                    result = new PrintGraysWithBlackTonerViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.JobBlackText:
                    // JobBlackText maps to PrintTextAsBlackViewModel, and the next case maps
                    // JobBlackGraphics to PrintGraphicsAsBlackViewModel, so neither class can be
                    // found by searching for the FeatureType name.
                    result = new PrintTextAsBlackViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.JobBlackGraphics:
                    result = new PrintGraphicsAsBlackViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.ContinuousTone:
                    result = new ContinuousToneViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.NegativeImage:
                    result = new NegativeImageViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.MirrorImage:
                    result = new MirrorImageViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.JobOutputOptimization:
                    result = new JobOutputOptimizationViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.PatternScaling:
                    result = new PatternScalingViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.HalftoneScreen:
                    // HalftoneScreen is served by JobScreenModeViewModel. A change to halftone
                    // behavior belongs in that class, even though nothing in its name points back
                    // to this FeatureType.
                    result = new JobScreenModeViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Fold:
                    result = new FoldViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                // The cover, insert and separation features in the next few cases each get their
                // own separate class. Each gets the same three dependencies, so any rules linking
                // them have to come through the shared constraint manager or containers rather
                // than through this factory.
                case FeatureType.Cover:
                    result = new CoverViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.TransparencyInterleaving:
                    result = new TransparencyInterleavingViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.PageInsert:
                    result = new PageInsertViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.ChapterPageInsert:
                    result = new ChapterPageInsertViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Separation:
                    result = new SeparationViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.ColorCorrection:
                    result = new ColorCorrectionViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.CarbonCopy:
                    result = new CarbonCopyViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Trapping:
                    result = new TrappingViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.BindAllDocuments:
                    result = new BindAllDocumentsViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.ColorAdjustment:
                    result = new ColorAdjustmentViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                // PageSize has its own case and class, apart from the PrintSize case near the top.
                // Each of the two types builds a separate view model, so they are not aliases of
                // one another here.
                case FeatureType.PageSize:
                    result = new PageSizeViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.OutputDocumentType:
                    result = new OutputDocumentTypeViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.SaveAndPrint:
                    result = new SaveAndPrintViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Watermark:
                    result = new WatermarkViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.Profile:
                    result = new ProfileViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.JobName:
                    result = new JobNameViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.KMNetManager:
                    // KMNetManager is built as KNetManagerViewModel. The class name drops a letter
                    // of the type name, which matters when searching for it.
                    result = new KNetManagerViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.UserLogin:
                    result = new UserLoginViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.JobSendTelemetry:
                    // JobSendTelemetry maps to DataCollectionViewModel. A change to what this
                    // setting collects or sends belongs in that class.
                    result = new DataCollectionViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                // TabViewModel is both a FeatureType value and the class it builds, so a tab-level
                // view model comes from this same factory as the individual settings.
                case FeatureType.TabViewModel:
                    result = new TabViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.SummaryTree:
                    result = new SummaryTreeViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
                case FeatureType.EmailNotification:
                    result = new EmailNotificationViewModel(featureType, constraintManager, viewModelContainer, helperContainer);
                    break;
            }

            // Only the matched case, if any, has assigned result before this point, so the value
            // is either one newly built view model or null. Nothing here checks the result, so a
            // null return is left for the caller to handle.
            return result;
        }
    }
}
