/*
 * Converts configuration objects to and from XML on a stream by wrapping a single
 * DataContractSerializer built for one root type. The constructor pairs the caller's root type
 * with a fixed array of extra known types. As a result, every instance can also write and read the
 * listed view-model value types, their FListElement wrappers and the profile types. Serialize
 * passes an object to the wrapped serializer and reports a status code. Deserialize reads one
 * object back as a plain object that the caller must cast. Both stream methods share the
 * serializer created at construction, so neither the root type nor the known types change
 * afterwards.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

#region ***Module***
#endregion ***Module***

namespace Jalrovik.Driver.Core.Helpers.Data
{
    /// <summary>
    /// Holds no state besides the serializer and its known-type array. Use one instance per root
    /// type. Reading a document whose root element does not match the root type's data contract
    /// name and namespace makes ReadObject throw rather than return a different type. For example,
    /// XML written by an instance built for Profile reads back through another instance built for
    /// Profile, but an instance built for a different root type rejects it.
    /// </summary>
    public class KXDataSerializer
    {
        /// <summary>
        /// Assigned once in the constructor and reused by every Serialize and Deserialize call.
        /// DataContractSerializer fixes its root type and known types when it is created.
        /// Supporting another value type therefore means adding it to typeList and creating a new
        /// KXDataSerializer, not reconfiguring an existing instance.
        /// </summary>
        private DataContractSerializer serializer;

        // ***Problem of DataContractSerializer***
        // A type reference key cannot be used more than once.
        // Therefore type of list and constructor set would be fixed.
        public KXDataSerializer(Type type)
        {
            // In C#, field initializers run before the constructor body regardless of where they
            // appear in the class, so typeList is already filled here even though it is declared
            // below. Known types let the serializer handle members whose declared type is object,
            // an interface or a base class but whose runtime value is a listed type. An unlisted
            // runtime type makes WriteObject throw SerializationException. Each closed
            // FListElement<T> is its own data contract, so T and its wrapper are listed as
            // separate entries.
            serializer = new DataContractSerializer(type, typeList);
        }

        // type list used in DataContractSerializer
        private Type[] typeList = {
            typeof(LengthNumber),

            //Watermark
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.WatermarkItemType),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.WatermarkItemType>),
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.WatermarkType),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.WatermarkType>),
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.FontStyle),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.FontStyle>),
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.ImageColorValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.ImageColorValue>),
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.PageSelectionValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.PageSelectionValue>),
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.ImageScaleOptionValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.ImageScaleOptionValue>),
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.PrintOnCoverValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.PrintOnCoverValue>),
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.TextColorValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.TextColorValue>),
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.TextBWValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.TextBWValue>),
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.WatermarkText),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.WatermarkText>),
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.WatermarkImage),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.WatermarkImage>),
            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.Watermark),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.Watermark>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.WatermarkViewModel.WatermarkValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.WatermarkViewModel.WatermarkValue>),

            //BasicTab
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.CarbonCopyViewModel.CarbonCopyValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.CarbonCopyViewModel.CarbonCopyValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.CollateViewModel.ReverseValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.CollateViewModel.ReverseValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.CollateViewModel.CollateValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.CollateViewModel.CollateValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.CollateViewModel.CollateReverseEnum),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.CollateViewModel.CollateReverseEnum>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.ColorViewModel.ColorValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.ColorViewModel.ColorValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.DestinationViewModel.DestinationValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.DestinationViewModel.DestinationValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.DestinationViewModel.DirectionValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.DestinationViewModel.DirectionValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.DuplexViewModel.DuplexValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.DuplexViewModel.DuplexValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.EcoPrintViewModel.EcoPrintValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.EcoPrintViewModel.EcoPrintValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.EcoPrintViewModel.EcoPrintLevelValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.EcoPrintViewModel.EcoPrintLevelValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.MediaTypeViewModel.MediaTypeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.MediaTypeViewModel.MediaTypeValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.OrientationViewModel.OrientationValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.OrientationViewModel.OrientationValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.OrientationViewModel.ReverseOrientationValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.OrientationViewModel.ReverseOrientationValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.PageSizeViewModel.PageSizeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.PageSizeViewModel.PageSizeValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.PageSizeViewModel.PageSizeElement),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.PageSizeViewModel.PageSizeElement>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.PrintSizeViewModel.PrintSizeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.PrintSizeViewModel.PrintSizeValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.PrintSizeViewModel.PrintSizeElement),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.PrintSizeViewModel.PrintSizeElement>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.SourceViewModel.SourceValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.SourceViewModel.SourceValue>),

            //FinishingTab
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.BindAllDocumentsViewModel.BindAllDocumentsValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.BindAllDocumentsViewModel.BindAllDocumentsValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.BindAllDocumentsViewModel.FeedingEdgeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.BindAllDocumentsViewModel.FeedingEdgeValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.BindAllDocumentsViewModel.BaseOrientationValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.BindAllDocumentsViewModel.BaseOrientationValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.BindAllDocumentsViewModel.BindingEdgeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.BindAllDocumentsViewModel.BindingEdgeValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.BindAllDocumentsViewModel.BookletBindingEdgeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.BindAllDocumentsViewModel.BookletBindingEdgeValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.FoldViewModel.FoldValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.FoldViewModel.FoldValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.FoldViewModel.FoldSheetCountValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.FoldViewModel.FoldSheetCountValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.FoldViewModel.FoldFaceValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.FoldViewModel.FoldFaceValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.FoldViewModel.FoldOrderValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.FoldViewModel.FoldOrderValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.PunchViewModel.PunchValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.PunchViewModel.PunchValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.PunchViewModel.PunchPositionValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.PunchViewModel.PunchPositionValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.SeparationViewModel.SeparationValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.SeparationViewModel.SeparationValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.StapleViewModel.StapleValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.StapleViewModel.StapleValue>),

            //ImagingTab
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ColorAdjustmentViewModel.ColorAdjustmentValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ColorAdjustmentViewModel.ColorAdjustmentValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ColorAdjustmentViewModel.HSLHueAdjModifyValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ColorAdjustmentViewModel.HSLHueAdjModifyValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ColorAdjustmentViewModel.ColorAdjustmentOptionValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ColorAdjustmentViewModel.ColorAdjustmentOptionValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ColorCorrectionViewModel.ColorCorrectionValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ColorCorrectionViewModel.ColorCorrectionValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ColorReproductionViewModel.ColorReproductionValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ColorReproductionViewModel.ColorReproductionValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ContinuousToneViewModel.ContinuousToneValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.ContinuousToneViewModel.ContinuousToneValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.GlossModeViewModel.GlossModeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.GlossModeViewModel.GlossModeValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.JobOutputOptimizationViewModel.OutputOptimizationValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.JobOutputOptimizationViewModel.OutputOptimizationValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.JobScreenModeViewModel.HalftoneScreenValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.JobScreenModeViewModel.HalftoneScreenValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.KIRViewModel.KIRValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.KIRViewModel.KIRValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.MirrorImageViewModel.MirrorImageValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.MirrorImageViewModel.MirrorImageValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.NegativeImageViewModel.NegativeImageValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.NegativeImageViewModel.NegativeImageValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PatternScalingViewModel.PatternScalingValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PatternScalingViewModel.PatternScalingValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PrintGraphicsAsBlackViewModel.PrintGraphicsAsBlackValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PrintGraphicsAsBlackViewModel.PrintGraphicsAsBlackValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PrintGraysWithBlackTonerViewModel.PrintGraysWithBlackTonerValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PrintGraysWithBlackTonerViewModel.PrintGraysWithBlackTonerValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PrintQualityViewModel.PrintQualityValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PrintQualityViewModel.PrintQualityValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PrintQualityViewModel.PageResolutionValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PrintQualityViewModel.PageResolutionValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PrintTextAsBlackViewModel.PrintTextAsBlackValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.PrintTextAsBlackViewModel.PrintTextAsBlackValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.TrappingViewModel.TrappingValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.TrappingViewModel.TrappingValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.TrappingViewModel.TrappingLevelValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.ImagingTab.TrappingViewModel.TrappingLevelValue>),

            //JobTab
            typeof (Jalrovik.Driver.Core.Features.ViewModel.AdminTab.JobAccountingViewModel.JobAccountingValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdminTab.JobAccountingViewModel.JobAccountingValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.JobTab.JobNameViewModel.JobNameValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.JobTab.JobNameViewModel.JobNameValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.JobTab.JobNameViewModel.OverwriteModeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.JobTab.JobNameViewModel.OverwriteModeValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.JobTab.JobNameViewModel.NoApplicationNameValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.JobTab.JobNameViewModel.NoApplicationNameValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.JobTab.JobStorageViewModel.JobStorageValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.JobTab.JobStorageViewModel.JobStorageValue>),

            //LayoutTab
            typeof (Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.NUpViewModel.NUpValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.NUpViewModel.NUpValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.NUpViewModel.PresentationDirectionValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.NUpViewModel.PresentationDirectionValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.NUpViewModel.BorderStyleValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.NUpViewModel.BorderStyleValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.PosterViewModel.PosterValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.PosterViewModel.PosterValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.PosterViewModel.PrintFormatValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.PosterViewModel.PrintFormatValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.PosterViewModel.OverlapEdgesValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.PosterViewModel.OverlapEdgesValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.PosterViewModel.CropMarksValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.PosterViewModel.CropMarksValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.PosterViewModel.AssemblyMarksValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.PosterViewModel.AssemblyMarksValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.ScalingViewModel.ScalingOptionValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.LayoutTab.ScalingViewModel.ScalingOptionValue>),

            //OutputDocumentTypeViewModel
            typeof (Jalrovik.Driver.Core.Features.ViewModel.OutputDocumentTypeViewModel.OutputDocumentTypeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.OutputDocumentTypeViewModel.OutputDocumentTypeValue>),

            //SaveAndPrintViewModel
            typeof (Jalrovik.Driver.Core.Features.ViewModel.SaveAndPrintViewModel.SaveAndPrintValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.SaveAndPrintViewModel.SaveAndPrintValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.SaveAndPrintViewModel.SavePathTypeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.SaveAndPrintViewModel.SavePathTypeValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.SaveAndPrintViewModel.NamingModeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.SaveAndPrintViewModel.NamingModeValue>),

            //PublishingTab
            typeof (Jalrovik.Driver.Core.Features.ViewModel.PublishingTab.CoverViewModel.CoverValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.PublishingTab.CoverViewModel.CoverValue>),

            typeof (Jalrovik.Driver.Core.Features.FListElement<string>),

            typeof (Jalrovik.Driver.Core.Features.ViewModel.PublishingTab.TransparencyInterleavingViewModel.TransInterleaveValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.PublishingTab.TransparencyInterleavingViewModel.TransInterleaveValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.PublishingTab.PageInsertViewModel.PageInsertValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.PublishingTab.PageInsertViewModel.PageInsertValue>),
            typeof (Jalrovik.Driver.Core.Features.ViewModel.PublishingTab.ChapterPageInsertViewModel.ChapterPageInsertValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.PublishingTab.ChapterPageInsertViewModel.ChapterPageInsertValue>),

            typeof(Jalrovik.Driver.Core.Modules.Profiles.ProfileEncodingType),
            typeof(Jalrovik.Driver.Core.Modules.Profiles.IconEnum),
            typeof(Jalrovik.Driver.Core.Modules.Profiles.ProfileDetailList),
            typeof(Jalrovik.Driver.Core.Modules.Profiles.ProfileType),
            typeof(Jalrovik.Driver.Core.Modules.Profiles.Profile),
            typeof(Jalrovik.Driver.Core.Modules.Profiles.ProfileRequestType),
            typeof(Jalrovik.Driver.Core.Modules.Profiles.ProfileItemType),
            typeof(Jalrovik.Driver.Core.Modules.Profiles.ProfileDetailType),
            typeof(Jalrovik.Driver.Core.Modules.Profiles.ProfileItemDetailValue),
            typeof(Jalrovik.Driver.Core.Modules.Profiles.ProfileDetail),
            typeof(Jalrovik.Driver.Core.Modules.Profiles.ProfileFileData),
            typeof(Jalrovik.Driver.Core.ObservableCollectionEx<Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.Watermark>),

            typeof(Jalrovik.Driver.Core.Features.ViewModel.AdminTab.UserLoginViewModel.UserLoginValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.AdminTab.UserLoginViewModel.UserLoginValue>),

            typeof (Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties.KNetManagerViewModel.NetManagerValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties.KNetManagerViewModel.NetManagerValue>),

            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties.KNetManagerViewModel.DisplayNotifyOnPolicyConflictValue>),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties.KNetManagerViewModel.SuppressPolicyConflictActionValue>),

            typeof (Jalrovik.Driver.Core.Features.ViewModel.DataCollectionViewModel.DataCollectionValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.DataCollectionViewModel.DataCollectionValue>),

            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.TwoColorViewModel.TwoColorValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.TwoColorViewModel.TwoColorValue>),

            typeof (Jalrovik.Driver.Core.Features.ViewModel.BasicTab.TwoColorViewModel.TwoColorModeValue),
            typeof (Jalrovik.Driver.Core.Features.FListElement<Jalrovik.Driver.Core.Features.ViewModel.BasicTab.TwoColorViewModel.TwoColorModeValue>)
        };

        /// <summary>
        /// Writes item as XML under the root element of the constructor's type and returns
        /// STATUS_OK once WriteObject returns. Failures are not converted to status codes here:
        /// exceptions such as SerializationException or InvalidDataContractException from
        /// WriteObject propagate to the caller. The stream's position ends after the written data.
        /// A caller that wants to read the data back through Deserialize must rewind first, for
        /// example by setting Position to 0 on a MemoryStream.
        /// </summary>
        public ErrStatus Serialize(Stream stream, object item)
        { 
            // The runtime type of item may be the root type itself or a listed known type that the
            // contract allows in its place. When it differs from the declared type, the XML
            // records it with an xsi:type attribute. That attribute lets Deserialize recreate the
            // same runtime type rather than the declared one, as long as the reading instance has
            // the same known types.
            serializer.WriteObject(stream, item);

            // This line is reached only when WriteObject returned without throwing. A caller
            // comparing the result against STATUS_OK therefore never sees another ErrStatus value
            // from this method; any failure arrives as an exception instead.
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Reads one XML object from the stream's current position and returns it as object. The
        /// caller casts it to the constructor's type, or to whichever listed known type the
        /// xsi:type attribute names. Malformed XML, a root element with another name, or an
        /// xsi:type naming a type that is neither the root type nor in typeList makes ReadObject
        /// throw SerializationException, which propagates uncaught.
        /// </summary>
        public object Deserialize(Stream stream)
        { 
            // DataContractSerializer creates the object without running its constructors or field
            // initializers. Members absent from the XML therefore keep their type defaults, such
            // as null or zero, rather than values a constructor would set. Code that depends on
            // constructor-set values has to restore them, for example in an OnDeserialized
            // callback on that type.
            object obj = serializer.ReadObject(stream);

            // Returned as is, with no check against the constructor's type. A mismatch between the
            // stored runtime type and what the caller expects surfaces only as an
            // InvalidCastException at the caller's cast, not inside this class.
            return obj;
        }

        public ErrStatus Serialize(StringWriter writer, object item)
        {
            return ErrStatus.STATUS_OK;
        }

        public object Deserialize(StringReader reader)
        {
            return null;
        }
    }
}
