/*
 * Checks the Basic-tab view models end to end: each test starts a session through the statically
 * imported start-up helpers, fetches view models by feature type, and asserts how they read,
 * change, persist and constrain one another. The round-trip tests pass one MemoryStream to two
 * starts. They set values and call Ok in the first session, then read the values back in the
 * second, so the stream links the two sessions. Other tests cover rules between features: media
 * type disabling duplex, a queue lock on duplex, and page sizes when model data lists no media
 * sizes. The last wraps the driver bag before the start-up algorithm runs.
 */
using System.IO;
using System.Linq;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Modules.AppInitializer;
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary;
using Xunit;
using static Jalrovik.Tests.StartupTests;

namespace Jalrovik.Tests
{
    // The Basic-tab view models as the start-up joins them over a stand-alone session of 004.
    public class BasicTabViewModelTests
    {
        /// <summary>
        /// Model name passed to every start in this class, including the nested initializer's base
        /// constructor.
        /// </summary>
        const string Colour = "Jalrovik CP-3520ci KX";

        [Fact]
        public void BasicSettingsAreReadChangedAndWrittenBack()
        {
            // Starts empty, so the first session is expected to show defaults; the same instance
            // is handed to the second start below.
            MemoryStream stored = new MemoryStream();
            Initializer init = Start(Colour, stored);
            Assert.Equal(1, Get<CopiesViewModel>(init, FeatureType.Copies).Copies);
            Assert.Equal(CollateViewModel.CollateReverseEnum.CollateOn, Get<CollateViewModel>(init, FeatureType.Collate).CollateReverse);
            Assert.Equal(OrientationViewModel.OrientationValue.Portrait, Get<OrientationViewModel>(init, FeatureType.Orientation).OrientationProp);
            Assert.Equal(DuplexViewModel.DuplexValue.OneSided, Get<DuplexViewModel>(init, FeatureType.Duplex).DuplexProp);
            Assert.Equal(SourceViewModel.SourceValue.AutoSelect, Get<SourceViewModel>(init, FeatureType.Source).Source.enumType);
            Assert.Equal(DestinationViewModel.DestinationValue.DestPrinterDefault, Get<DestinationViewModel>(init, FeatureType.Destination).Destination.enumType);
            // The colour feature is fetched as AutoColorViewModel, but its ColorProp takes
            // ColorViewModel.ColorValue values.
            Assert.Equal(ColorViewModel.ColorValue.Color, Get<AutoColorViewModel>(init, FeatureType.Color).ColorProp);

            Get<CopiesViewModel>(init, FeatureType.Copies).Copies = 2;
            Get<CollateViewModel>(init, FeatureType.Collate).CollateReverse = CollateViewModel.CollateReverseEnum.CollateOffReversed;
            Get<OrientationViewModel>(init, FeatureType.Orientation).OrientationProp = OrientationViewModel.OrientationValue.Landscape;
            Get<DuplexViewModel>(init, FeatureType.Duplex).DuplexProp = DuplexViewModel.DuplexValue.TwoSidedShortEdge;
            // Source, media type, destination and eco print are set by choosing an entry of their
            // own list by its enumType, not by assigning an enum value directly.
            SourceViewModel source = Get<SourceViewModel>(init, FeatureType.Source);
            source.Source = source.SourceList.Find(x => x.enumType == SourceViewModel.SourceValue.Manual);
            MediaTypeViewModel media = Get<MediaTypeViewModel>(init, FeatureType.MediaType);
            media.MediaType = media.MediaTypeList.Find(x => x.enumType == MediaTypeViewModel.MediaTypeValue.Label);
            DestinationViewModel destination = Get<DestinationViewModel>(init, FeatureType.Destination);
            destination.Destination = destination.DestinationList.Find(x => x.enumType == DestinationViewModel.DestinationValue.DestFinisher);
            EcoPrintViewModel eco = Get<EcoPrintViewModel>(init, FeatureType.EcoPrint);
            eco.EcoPrint = eco.EcoPrintList.Find(x => x.enumType == EcoPrintViewModel.EcoPrintValue.On);
            Get<AutoColorViewModel>(init, FeatureType.Color).ColorProp = ColorViewModel.ColorValue.AutoColor;
            // The second start below expects the changes made above to be in the stream by this
            // point.
            Ok(init);

            // Second session over the same stream: each assert expects the value set above,
            // including media type and eco print, whose defaults were never checked.
            Initializer read = Start(Colour, stored);
            Assert.Equal(2, Get<CopiesViewModel>(read, FeatureType.Copies).Copies);
            Assert.Equal(CollateViewModel.CollateReverseEnum.CollateOffReversed, Get<CollateViewModel>(read, FeatureType.Collate).CollateReverse);
            Assert.Equal(OrientationViewModel.OrientationValue.Landscape, Get<OrientationViewModel>(read, FeatureType.Orientation).OrientationProp);
            Assert.Equal(DuplexViewModel.DuplexValue.TwoSidedShortEdge, Get<DuplexViewModel>(read, FeatureType.Duplex).DuplexProp);
            Assert.Equal(SourceViewModel.SourceValue.Manual, Get<SourceViewModel>(read, FeatureType.Source).Source.enumType);
            Assert.Equal(MediaTypeViewModel.MediaTypeValue.Label, Get<MediaTypeViewModel>(read, FeatureType.MediaType).MediaType.enumType);
            Assert.Equal(DestinationViewModel.DestinationValue.DestFinisher, Get<DestinationViewModel>(read, FeatureType.Destination).Destination.enumType);
            Assert.Equal(EcoPrintViewModel.EcoPrintValue.On, Get<EcoPrintViewModel>(read, FeatureType.EcoPrint).EcoPrint.enumType);
            Assert.Equal(ColorViewModel.ColorValue.AutoColor, Get<AutoColorViewModel>(read, FeatureType.Color).ColorProp);
        }

        [Fact]
        public void TwoColorIsStoredAndTurnedOffByMonochrome()
        {
            MemoryStream stored = new MemoryStream();
            // Both starts pass pcl: true, and under it the colour feature is fetched as
            // AutoTwoColorViewModel rather than AutoColorViewModel.
            Initializer init = Start(Colour, stored, pcl: true);
            Get<AutoTwoColorViewModel>(init, FeatureType.Color).ColorProp = ColorViewModel.ColorValue.TwoColor;
            TwoColorViewModel twoColor = Get<TwoColorViewModel>(init, FeatureType.TwoColor);
            twoColor.TwoColorMode = twoColor.TwoColorModeList.Find(x => x.enumType == TwoColorViewModel.TwoColorModeValue.Blue);
            Ok(init);

            Initializer read = Start(Colour, stored, pcl: true);
            AutoTwoColorViewModel color = Get<AutoTwoColorViewModel>(read, FeatureType.Color);
            twoColor = Get<TwoColorViewModel>(read, FeatureType.TwoColor);
            Assert.Equal(ColorViewModel.ColorValue.TwoColor, color.ColorProp);
            Assert.Equal(TwoColorViewModel.TwoColorModeValue.Blue, twoColor.TwoColorMode.enumType);

            // Choosing Monochrome from the Color list, in the same session and without Ok, is
            // expected to switch the two-colour feature off and disable it at once.
            color.Color = color.ColorList.Find(x => x.enumType == ColorViewModel.ColorValue.Monochrome);
            Assert.False(twoColor.TwoColorBool);
            Assert.False(twoColor.FVMIsEnabled);
        }

        [Fact]
        public void MediaThatTakesNoDuplexMakesTheJobOneSided()
        {
            Initializer init = Start(Colour, new MemoryStream());
            DuplexViewModel duplex = Get<DuplexViewModel>(init, FeatureType.Duplex);
            MediaTypeViewModel media = Get<MediaTypeViewModel>(init, FeatureType.MediaType);
            // Long-edge duplex is set first, so the switch to transparency has a two-sided value
            // to undo.
            duplex.DuplexProp = DuplexViewModel.DuplexValue.TwoSidedLongEdge;

            media.MediaType = media.MediaTypeList.Find(x => x.enumType == MediaTypeViewModel.MediaTypeValue.Transparency);
            Assert.Equal(DuplexViewModel.DuplexValue.OneSided, duplex.DuplexProp);
            Assert.False(duplex.FVMIsEnabled);
            // Going back to plain media re-enables duplex; only the enabled state is checked, not
            // whether the two-sided value returns.
            media.MediaType = media.MediaTypeList.Find(x => x.enumType == MediaTypeViewModel.MediaTypeValue.Plain);
            Assert.True(duplex.FVMIsEnabled);
        }

        [Fact]
        public void LockedDuplexKeepsTheLockValue()
        {
            // This bag is Start's third argument; a LockDuplex of true in it is expected to lock
            // duplex, disable it and hold it one-sided.
            UPDPrinterPropertyBag queueBag = new UPDPrinterPropertyBag();
            queueBag.SetBool("LockDuplex", true);
            DuplexViewModel duplex = Get<DuplexViewModel>(Start(Colour, new MemoryStream(), queueBag), FeatureType.Duplex);
            Assert.True(duplex.IsLockDuplex);
            Assert.False(duplex.FVMIsEnabled);
            Assert.Equal(DuplexViewModel.DuplexValue.OneSided, duplex.DuplexProp);
        }

        //  A driver property bag whose model data lists no media sizes.
        class WithoutMediaSizes : UPDPrinterPropertyBag
        {
            /// <summary>
            /// Inner bag that receives every read except a MediaSize string.
            /// </summary>
            readonly IPrinterPropertyBag bag;
            public WithoutMediaSizes(IPrinterPropertyBag bag) { this.bag = bag; }
            public override bool GetBool(string propertyName) => bag.GetBool(propertyName);
            public override int GetInt(string propertyName) => bag.GetInt(propertyName);
            public override byte[] GetBytes(string propertyName) => bag.GetBytes(propertyName);
            /// <summary>
            /// MediaSize is read from this instance's own base storage, where nothing was set,
            /// instead of from the wrapped bag; every other name is forwarded.
            /// </summary>
            public override string GetString(string propertyName) => propertyName == "MediaSize" ? base.GetString(propertyName) : bag.GetString(propertyName);
        }

        /// <summary>
        /// Restating IDriverAppInitializer makes the new SetupPropertyBags below, not the base one,
        /// the method reached by calls made through that interface.
        /// </summary>
        class InitializerWithoutMediaSizes : Initializer, IDriverAppInitializer
        {
            public InitializerWithoutMediaSizes() : base(Colour, new MemoryStream(), new UPDPrinterPropertyBag(), null, false) { }
            /// <summary>
            /// The base setup has to run first so DriverPropertyBag exists before it is wrapped.
            /// </summary>
            public new void SetupPropertyBags() { base.SetupPropertyBags(); DriverPropertyBag = new WithoutMediaSizes(DriverPropertyBag); }
        }

        [Fact]
        public void PageSizesWithoutModelDataTakeTheCapabilitiesSize()
        {
            InitializerWithoutMediaSizes init = new InitializerWithoutMediaSizes();
            // Runs the start-up algorithm directly on this initializer instead of through Start,
            // so the replaced bag setup takes part.
            new DriverAppInitializeAlgo(init).Run();
            SinglePageSizeViewModel a4 = Get<PageSizeViewModel>(init, FeatureType.PageSize).PageSizeList.First(x => x.enumType == "ISOA4");
            // 210000 by 297000 is A4's 210 by 297 mm in thousandths of a millimetre, expected here
            // from the capabilities since model data gives no sizes.
            Assert.Equal(new[] { 210000, 297000 }, new[] { a4.width, a4.height });
        }
    }
}
