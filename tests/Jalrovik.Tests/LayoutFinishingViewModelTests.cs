/*
 * Checks that layout and finishing view models keep their settings when the stored print ticket is
 * saved and read again, and that they turn choices on or off according to the model and its
 * installed device options. Session builds one feature view model directly on a ticket read from a
 * MemoryStream, with its own constraint manager, view-model container and helper container. Other
 * tests run the full start-up through StartupTests and read the feature from its container
 * instead. A round trip always goes the same way: open and set a view model, write and save it,
 * commit into the stream, then open it again from a new session on that stream.
 */
using System;
using System.IO;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.FinishingTab;
using Jalrovik.Driver.Core.Features.ViewModel.LayoutTab;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;
using Jalrovik.Driver.Core.UPDLibrary;
using Jalrovik.Driver.DesktopApp.KXXmlDom;
using Xunit;

namespace Jalrovik.Tests
{
    public class LayoutFinishingViewModelTests
    {
        /// <summary>
        /// The colour model cannot initialise a punch view model (see the staple and punch test),
        /// so every punch test uses the mono model.
        /// </summary>
        private const string Colour = "Jalrovik CP-3520ci KX";
        private const string Mono = "Jalrovik MP-4030i KX";

        // One stand-alone session of 004 for a model and its stored ticket, with the helpers the view models take.
        internal sealed class Session
        {
            /// <summary>
            /// A bare ViewModelContainer whose two feature lookups are set to empty dictionaries,
            /// so view models built here have a container without running the start-up sequence.
            /// </summary>
            private sealed class Container : ViewModelContainer
            {
                public Container()
                {
                    featureVMListByFeatureType = new System.Collections.Generic.Dictionary<FeatureType, FeatureViewModel>();
                    featureVMListByString = new System.Collections.Generic.Dictionary<string, FeatureViewModel>();
                }
            }

            /// <summary>
            /// Holds the ticket, queue and driver properties of the session; Commit commits through
            /// its Ticket.
            /// </summary>
            private readonly UPDPrinterExtensionEventArgs args;
            /// <summary>
            /// View models created by one session share these three objects. The poster and N-up
            /// test depends on that sharing to see one feature switch the other off.
            /// </summary>
            private readonly HelperContainer hc = new HelperContainer();
            private readonly ConstraintManager cm = new ConstraintManager();
            private readonly ViewModelContainer vmc = new Container();

            /// <summary>
            /// deviceOptions becomes the queue's DeviceOptions string, for example
            /// "Finisher,Punch23Unit" for the 3-hole punch checks. The empty default leaves
            /// stapling disabled, as the staple test expects.
            /// </summary>
            public Session(string model, MemoryStream stored, string deviceOptions = "")
            {
                var queueBag = new UPDPrinterPropertyBag();
                queueBag.SetString("DeviceOptions", deviceOptions);
                // Rewinds the stream so that a ticket committed by an earlier session on the same
                // stream is read from its start.
                stored.Seek(0, SeekOrigin.Begin);
                args = new UPDPrinterExtensionEventArgs(model, stored, queueBag, false);
                hc.kxPTPCHelper = new KXPTPCHelper(args.Ticket, new KXDomFactory(), null);
                hc.DriverPropertyBag = new PropertyBagHelper(args.DriverProperties);
                hc.QueuePropertyBag = new PropertyBagHelperWithWriteAccess(args.Queue.GetProperties());
                // MsoContainer is built from the two property-bag helpers, so they must be
                // assigned before it.
                hc.MsoContainer = new MSOContainer(hc.DriverPropertyBag, hc.QueuePropertyBag);
                hc.TabChangeMgr = new TabChangeManager();
            }

            /// <summary>
            /// Builds T through reflection with the constructor taking the feature type, constraint
            /// manager, container and helpers, and does not initialise it. That lets a caller check
            /// a failing Initialize status, as the punch check on the colour model does.
            /// </summary>
            public T Create<T>(FeatureType type) where T : FeatureViewModel
            {
                return (T)Activator.CreateInstance(typeof(T), type, cm, vmc, hc);
            }

            /// <summary>
            /// Creates and initialises T, and fails the test at once unless Initialize returns
            /// STATUS_OK.
            /// </summary>
            public T Open<T>(FeatureType type) where T : FeatureViewModel
            {
                var vm = Create<T>(type);
                Assert.Equal(ErrStatus.STATUS_OK, vm.Initialize());
                return vm;
            }

            // Writes the view model into the ticket and commits it to the stored ticket, as OK does.
            public void Commit(FeatureViewModel vm)
            {
                Assert.Equal(ErrStatus.STATUS_OK, vm.WriteToPrintTicket());
                hc.kxPTPCHelper.Save();
                // status starts at -1 and only the Completed handler changes it, so the assertion
                // below passes only if the commit has completed with HRESULT 0 by the time Start
                // returns.
                int status = -1;
                var commit = args.Ticket.CommitAsync(args.Ticket);
                commit.Completed += (s, e) => status = e.StatusHResult;
                commit.Start();
                Assert.Equal(0, status);
            }
        }

        // Sets a view model of a new session, commits it and opens it again from the stored ticket.
        private static T StoreAndReadBack<T>(string model, string deviceOptions, FeatureType type, Action<T> set) where T : FeatureViewModel
        {
            // Both sessions share this stream. The first commits into it and the second, built
            // with the same model and device options, reads it back.
            var stored = new MemoryStream();
            var session = new Session(model, stored, deviceOptions);
            var vm = session.Open<T>(type);
            set(vm);
            session.Commit(vm);
            // A new Session rather than a second Open in the first one, so nothing held by the
            // first session's helpers can satisfy the assertions.
            return new Session(model, stored, deviceOptions).Open<T>(type);
        }

        [Fact]
        public void NUpIsStoredAndReadBack()
        {
            // Sets the NUp count and direction from their lists and turns borders on, then checks
            // all three on the view model read back.
            var read = StoreAndReadBack<NUpViewModel>(Colour, "", FeatureType.NUp, nup =>
            {
                nup.NUp = nup.NUpList.Find(x => x.enumType == NUpViewModel.NUpValue.Four);
                nup.NUpDirection = nup.NUpDirectionList.Find(x => x.enumType == NUpViewModel.PresentationDirectionValue.RightBottom);
                nup.NUpBorderStyleBool = true;
            });
            Assert.Equal(NUpViewModel.NUpValue.Four, read.NUp.enumType);
            Assert.Equal(NUpViewModel.PresentationDirectionValue.RightBottom, read.NUpDirection.enumType);
            Assert.True(read.NUpBorderStyleBool);
        }

        [Fact]
        public void PosterIsStoredAndReadBack()
        {
            var read = StoreAndReadBack<PosterViewModel>(Colour, "", FeatureType.Poster, poster =>
            {
                poster.Poster = poster.PosterList.Find(x => x.enumType == PosterViewModel.PosterValue.Poster3x3);
                // PrintFormat, CropMarks and OverlapEdges are set as new FListElement values
                // rather than taken from a list, unlike Poster. AssemblyMarks is never set and is
                // expected to read back as Off.
                poster.PrintFormat = new FListElement<PosterViewModel.PrintFormatValue>(PosterViewModel.PrintFormatValue.ProofSheet);
                poster.CropMarks = new FListElement<PosterViewModel.CropMarksValue>(PosterViewModel.CropMarksValue.On);
                poster.OverlapEdges = new FListElement<PosterViewModel.OverlapEdgesValue>(PosterViewModel.OverlapEdgesValue.On);
            });
            Assert.Equal(PosterViewModel.PosterValue.Poster3x3, read.Poster.enumType);
            Assert.Equal(PosterViewModel.PrintFormatValue.ProofSheet, read.PrintFormat.enumType);
            Assert.Equal(PosterViewModel.CropMarksValue.On, read.CropMarks.enumType);
            Assert.Equal(PosterViewModel.AssemblyMarksValue.Off, read.AssemblyMarks.enumType);
            Assert.Equal(PosterViewModel.OverlapEdgesValue.On, read.OverlapEdges.enumType);
        }

        [Fact]
        public void ScalingIsStoredAndReadBack()
        {
            var read = StoreAndReadBack<ScalingViewModel>(Mono, "", FeatureType.Scaling, scaling =>
            {
                // Custom is selected before Scale is set to 150, and both are checked after the
                // round trip.
                scaling.ScalingOption = scaling.ScalingOptionList.Find(x => x.enumType == ScalingViewModel.ScalingOptionValue.Custom);
                scaling.Scale = 150;
            });
            Assert.Equal(ScalingViewModel.ScalingOptionValue.Custom, read.ScalingOption.enumType);
            Assert.Equal(150, read.Scale);
        }

        [Fact]
        public void BookletIsStoredAndReadBack()
        {
            var read = StoreAndReadBack<BindAllDocumentsViewModel>(Colour, "", FeatureType.BindAllDocuments, bind =>
            {
                // Only the booklet edge and gutter are set, yet BindAllDocuments is expected to
                // read back as Booklet. Choosing a booklet edge therefore selects booklet mode,
                // the reverse of what the last test checks.
                bind.BindingEdgeBooklet = BindAllDocumentsViewModel.BookletBindingEdgeValue.BindRight;
                // The gutter is given in microns, and 10000 is compared as the same integer after
                // reading back.
                bind.GutterX = new LengthNumber() { Microns = 10000 };
            });
            Assert.Equal(BindAllDocumentsViewModel.BindAllDocumentsValue.Booklet, read.BindAllDocuments.enumType);
            Assert.Equal(BindAllDocumentsViewModel.BookletBindingEdgeValue.BindRight, read.BindingEdgeBooklet);
            Assert.Equal(10000, read.GutterX.Microns);
        }

        [Fact]
        public void FinishingIsStoredAndReadBack()
        {
            // Punch needs the mono model with both Finisher and Punch23Unit; separation is read
            // back on the colour model with only Finisher.
            var punch = StoreAndReadBack<PunchViewModel>(Mono, "Finisher,Punch23Unit", FeatureType.Punch,
                vm => vm.Punch = vm.PunchList.Find(x => x.enumType == PunchViewModel.PunchValue.ThreeHole));
            Assert.Equal(PunchViewModel.PunchValue.ThreeHole, punch.Punch.enumType);

            var separation = StoreAndReadBack<SeparationViewModel>(Colour, "Finisher", FeatureType.Separation,
                vm => vm.Separation = vm.SeparationList.Find(x => x.enumType == SeparationViewModel.SeparationValue.Offset));
            Assert.Equal(SeparationViewModel.SeparationValue.Offset, separation.Separation.enumType);
        }

        [Fact]
        public void StapleWithItsCountIsStoredAndReadBack()
        {
            var stored = new MemoryStream();
            var queueBag = new UPDPrinterPropertyBag();
            queueBag.SetString("DeviceOptions", "Finisher");
            // Uses the full start-up sequence rather than Session, and the StapleInboxViewModel
            // that the container returns for FeatureType.Staple; the position is taken from
            // StapleFilteredList.
            var init = StartupTests.Start(Colour, stored, queueBag);
            var staple = StartupTests.Get<StapleInboxViewModel>(init, FeatureType.Staple);
            staple.Staple = staple.StapleFilteredList.Find(x => x.enumType == StapleViewModel.StapleValue.StapleTopRight);
            staple.StapleCount = 5;
            // Ok writes every view model, saves and commits. The second Start on the same stream
            // and queue bag then reads both the position and the count of 5.
            StartupTests.Ok(init);

            var read = StartupTests.Get<StapleInboxViewModel>(StartupTests.Start(Colour, stored, queueBag), FeatureType.Staple);
            Assert.Equal(StapleViewModel.StapleValue.StapleTopRight, read.Staple.enumType);
            Assert.Equal(5, read.StapleCount);
        }

        [Fact]
        public void PunchIsOfferedWithThePunchUnitAndReadBack()
        {
            var stored = new MemoryStream();
            var queueBag = new UPDPrinterPropertyBag();
            queueBag.SetString("DeviceOptions", "Finisher,Punch2Unit");
            var init = StartupTests.Start(Mono, stored, queueBag);
            var punch = StartupTests.Get<PunchInboxViewModel>(init, FeatureType.Punch);
            // With Punch2Unit installed the feature is available and its 2-hole choice is enabled
            // before TwoHole is picked.
            Assert.True(punch.IsAvailable);
            Assert.True(punch.FVMIs2HolePunchEnabled);
            punch.Punch = punch.PunchList.Find(x => x.enumType == PunchViewModel.PunchValue.TwoHole);
            StartupTests.Ok(init);

            var read = StartupTests.Get<PunchInboxViewModel>(StartupTests.Start(Mono, stored, queueBag), FeatureType.Punch);
            Assert.Equal(PunchViewModel.PunchValue.TwoHole, read.Punch.enumType);
        }

        [Fact]
        public void FoldIsStoredAndReadBack()
        {
            var stored = new MemoryStream();
            var queueBag = new UPDPrinterPropertyBag();
            queueBag.SetString("DeviceOptions", "FoldingUnit");
            var init = StartupTests.Start(Mono, stored, queueBag);
            var fold = StartupTests.Get<FoldViewModel>(init, FeatureType.Fold);
            Assert.True(fold.FVMIsEnabled);                                       // the folding unit is installed
            fold.Fold = fold.FoldList.Find(x => x.enumType == FoldViewModel.FoldValue.TriFold);
            // FoldFace, FoldOrder and FoldSheetCount are set as new FListElement values, and all
            // four fold settings are compared after reading back.
            fold.FoldFace = new FListElement<FoldViewModel.FoldFaceValue>(FoldViewModel.FoldFaceValue.FaceOutside);
            fold.FoldOrder = new FListElement<FoldViewModel.FoldOrderValue>(FoldViewModel.FoldOrderValue.LeftUp);
            fold.FoldSheetCount = new FListElement<FoldViewModel.FoldSheetCountValue>(FoldViewModel.FoldSheetCountValue.Three);
            StartupTests.Ok(init);

            var read = StartupTests.Get<FoldViewModel>(StartupTests.Start(Mono, stored, queueBag), FeatureType.Fold);
            Assert.Equal(FoldViewModel.FoldValue.TriFold, read.Fold.enumType);
            Assert.Equal(FoldViewModel.FoldFaceValue.FaceOutside, read.FoldFace.enumType);
            Assert.Equal(FoldViewModel.FoldOrderValue.LeftUp, read.FoldOrder.enumType);
            Assert.Equal(FoldViewModel.FoldSheetCountValue.Three, read.FoldSheetCount.enumType);
        }

        [Fact]
        public void StapleAndPunchOnlyWhereTheModelAndItsInstalledOptionsAllow()
        {
            var colour = new Session(Colour, new MemoryStream());
            // A colour session with no device options: setting StapleBool to true is expected to
            // be undone because stapling is disabled.
            var staple = colour.Open<StapleViewModel>(FeatureType.Staple);
            staple.StapleBool = true;
            Assert.False(staple.FVMIsStapleEnabled);                              // finisher not installed
            Assert.False(staple.StapleBool);
            // Uses Create rather than Open, because Open would fail the test on the non-OK status
            // this line expects.
            Assert.NotEqual(ErrStatus.STATUS_OK, colour.Create<PunchViewModel>(FeatureType.Punch).Initialize()); // the model has no punch

            // Punch23Unit enables the 3-hole punch but not the 4-hole one; with only Finisher
            // installed, the punch as a whole is disabled.
            var punch = new Session(Mono, new MemoryStream(), "Finisher,Punch23Unit").Open<PunchViewModel>(FeatureType.Punch);
            Assert.True(punch.FVMIs3HolePunchEnabled);
            Assert.False(punch.FVMIs4HolePunchEnabled);                           // 4-hole unit not installed
            Assert.False(new Session(Mono, new MemoryStream(), "Finisher").Open<PunchViewModel>(FeatureType.Punch).FVMIsPunchEnabled);
        }

        [Fact]
        public void PosterAndNUpExcludeEachOther()
        {
            var session = new Session(Colour, new MemoryStream());
            // Both view models come from the same session and so share its constraint manager and
            // container. NUp's Initialize status is not checked.
            var nup = session.Create<NUpViewModel>(FeatureType.NUp);
            var poster = session.Open<PosterViewModel>(FeatureType.Poster);
            nup.Initialize();

            // Turning NUp on while Poster is on switches Poster off, and turning Poster on again
            // switches NUp off, so the exclusion works both ways.
            poster.PosterBool = true;
            nup.NUpBool = true;
            Assert.False(poster.PosterBool);

            poster.PosterBool = true;
            Assert.False(nup.NUpBool);
        }

        [Fact]
        public void BookletBindingEdgeFollowsTheBindingMode()
        {
            var bind = new Session(Mono, new MemoryStream()).Open<BindAllDocumentsViewModel>(FeatureType.BindAllDocuments);
            // With no booklet binding the edge starts Off. Choosing Booklet sets the edge to
            // BindLeft, and setting the edge back to Off turns the binding mode to None.
            Assert.Equal(BindAllDocumentsViewModel.BookletBindingEdgeValue.Off, bind.BindingEdgeBooklet);

            bind.BindAllDocuments = bind.BindAllDocumentsList.Find(x => x.enumType == BindAllDocumentsViewModel.BindAllDocumentsValue.Booklet);
            Assert.Equal(BindAllDocumentsViewModel.BookletBindingEdgeValue.BindLeft, bind.BindingEdgeBooklet);

            bind.BindingEdgeBooklet = BindAllDocumentsViewModel.BookletBindingEdgeValue.Off;
            Assert.Equal(BindAllDocumentsViewModel.BindAllDocumentsValue.None, bind.BindAllDocuments.enumType);
        }
    }
}
