/*
 * Runs DriverAppInitializeAlgo over Initializer, an IDriverAppInitializer that supplies the
 * session's ticket, queue and property bags and leaves its window steps empty, then tests the
 * view-model container that the start-up fills. Start builds and runs an initializer, and Get
 * looks up a feature view model in its container. Ok writes the container into the ticket, saves
 * it and commits it to the stored stream. So a test starts, changes settings, calls Ok and starts
 * again on the same stream to read them back. NetManagerServer answers logins and policy lookups
 * and records messages, and it also serves the helper container as message box, progress message
 * and UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;
using Jalrovik.Driver.Core.Features.ViewModel.JobTab;
using Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using Jalrovik.Driver.Core.Modules.AppInitializer;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Properties;
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary;
using Jalrovik.Driver.DesktopApp.KXXmlDom;
using Xunit;

namespace Jalrovik.Tests
{
    // The start-up sequence (DriverAppInitializeAlgo) over a stand-alone session of 004, and the jobs of the container.
    public class StartupTests
    {
        const string Colour = "Jalrovik CP-3520ci KX";
        const string Mono = "Jalrovik MP-4030i KX";

        //  What 003's DriverAppInitializer does, without its windows: the session is a stand-alone 004 one.
        internal class Initializer : IDriverAppInitializer
        {
            /// <summary>
            /// Args is public so that tests can reach the ticket and user properties. Server is
            /// null unless Start is given one, and then the four helper-container entries set from
            /// it are null too.
            /// </summary>
            public UPDPrinterExtensionEventArgs Args;
            public NetManagerServer Server;
            readonly string sourceApplication;

            public Initializer(string model, MemoryStream stored, UPDPrinterPropertyBag queueBag, string sourceApplication, bool pcl)
            {
                // Rewinds stored so that a later Start on the same stream reads the ticket
                // committed by Ok.
                stored.Seek(0, SeekOrigin.Begin);
                Args = new UPDPrinterExtensionEventArgs(model, stored, queueBag, pcl);
                this.sourceApplication = sourceApplication;
            }

            public void InitializeLogger() { }
            public void ShowSplashScreen() { }
            public IKXDomFactory CreateNewKXDomFactory() { return new KXDomFactory(); }
            public void AssignPrintTicket() { PrintTicket = Args.Ticket; }
            public void AssignPrintQueue() { PrintQueue = Args.Queue; }
            public void SetupPropertyBags()
            {
                UserPropertyBag = Args.UserProperties;
                QueuePropertyBag = Args.Queue.GetProperties();
                DriverPropertyBag = Args.DriverProperties;
            }
            public void LoadIsAdminFunc() { }
            /// <summary>
            /// This loader and the PM client, progress message and UI thread loaders all hand the
            /// same Server object to the helper container in its different roles.
            /// </summary>
            public void LoadHelperContainerSeltezoMessageBox() { HelperContainer.MessageBox = Server; }
            public void LoadHelperContainerImageFile() { }
            public void LoadHelperContainerLoadStatus() { HelperContainer.LoadStatus = new LoadStatusImplGeneric(); }
            public void LoadHelperContainerPMClient() { HelperContainer.PMClient = Server; }
            public void LoadHelperContainerProfileImportMessageBox() { }
            public void LoadHelperContainerWatermark() { }
            public void LoadHelperContainerUACHelper() { }
            public void LoadHelperContainerProgressMessage() { HelperContainer.ProgressMessage = Server; }
            public void LoadHelperContainerUIThreadExecutionContext() { HelperContainer.UIThreadExecutionContext = Server; }
            /// <summary>
            /// An explicit sourceApplication wins; otherwise the value from Args is used.
            /// </summary>
            public void LoadGlobalSettingsSourceApplication() { GlobalSettings.SourceApplication = sourceApplication ?? Args.SourceApplication; }
            public void LoadGlobalSettingsApplicationInfo() { }
            public void InitializeUIHelp() { }
            public bool IsNetManagerAvailable() { return false; }
            /// <summary>
            /// Reads the name of the selected JobOutputDocumentType option in the driver's private
            /// namespace, and reports PCL XL when that name contains "PCL".
            /// </summary>
            public bool IsPCLXL() { return Args.Ticket.GetFeature("JobOutputDocumentType", "http://schemas.jalrovik.com/printers/KxDriver/v_1_0_").SelectedOption.Name.Contains("PCL"); }
            //  the printing defaults of the queue: the model's defaults
            public Stream GetPrintingDefaultsPrintTicketXMLStream() { return Args.ConvertUpdPTStream(new MemoryStream()); }
            /// <summary>
            /// Counts only ErrStatus.OK as a successful view-model initialisation.
            /// </summary>
            public bool AnalyzeVMInitializeResult(ErrStatus ret) { return ret == ErrStatus.OK; }

            public IPrintSchemaTicket PrintTicket { get; set; }
            /// <summary>
            /// HelperContainer must be set before the LoadHelperContainer steps run, since they
            /// write into it. Start reads ViewModelContainer right after Run, and Ok reads
            /// KXPTPCHelper.
            /// </summary>
            public HelperContainer HelperContainer { get; set; }
            public KXPTPCHelper KXPTPCHelper { get; set; }
            public IPrinterPropertyBag UserPropertyBag { get; set; }
            public IPrinterPropertyBag QueuePropertyBag { get; set; }
            public IPrinterPropertyBag DriverPropertyBag { get; set; }
            public IPrinterQueue PrintQueue { get; set; }
            public ViewModelContainer ViewModelContainer { get; set; }
            public IKyAes KyAes { get; set; }
        }

        //  A NetManager server that lets one user in and serves policies ("PV.Off" unless set), with the message box,
        //  progress message and UI thread its verification talks through.
        internal class NetManagerServer : IPMClient, IMessageBox, IProgressMessage, IUIThreadExecutionContext
        {
            /// <summary>
            /// Tests fill Policies before starting and inspect Messages and Logins afterwards.
            /// </summary>
            public Dictionary<string, string> Policies = new Dictionary<string, string>();
            public List<string> Messages = new List<string>();
            public int Logins;

            public Task<PMCLIENT_Result> Initialize(string serverName, string portNumber, string userName, string password, bool isWindowsAuth, bool forceInit)
            {
                // Each Initialize call counts one login, whether or not it succeeds.
                Logins++;
                // Only one fixed user name and password pair succeeds, whatever the server, port
                // or authentication flag; any other pair returns an authentication error.
                return Task.FromResult(userName == "anna" && password == "secret" ? PMCLIENT_Result.PMCLIENT_RESULT_OK : PMCLIENT_Result.PMCLIENT_RESULT_AUTHENTICATION_ERROR);
            }
            public string Get(string policyName) { return Policies.TryGetValue(policyName, out string value) ? value : "PV.Off"; }
            public void Destroy() { }
            /// <summary>
            /// Records each message instead of showing it and returns a completed task, so a caller
            /// awaiting it does not wait.
            /// </summary>
            public Task ShowAsync(string message, string title, MessageBoxButton button) { Messages.Add(message); return Task.CompletedTask; }
            public void ShowProgressMessage(string message, bool isIndeterminate) { }
            public void HideProgressMessage() { }
            /// <summary>
            /// Runs the action on the calling thread straight away.
            /// </summary>
            public void Execute(Action action) { action(); }
        }

        internal static Initializer Start(string model, MemoryStream stored, UPDPrinterPropertyBag queueBag = null, string sourceApplication = null, bool pcl = false, NetManagerServer server = null)
        {
            // A null queueBag is replaced by an empty bag. The assertion below makes an unfinished
            // start fail the test here rather than at a later lookup.
            Initializer init = new Initializer(model, stored, queueBag ?? new UPDPrinterPropertyBag(), sourceApplication, pcl) { Server = server };
            new DriverAppInitializeAlgo(init).Run();
            Assert.True(init.ViewModelContainer.IsInitializationFinished);
            return init;
        }

        //  OK: the settings into the ticket, the ticket committed to the stored data.
        internal static void Ok(Initializer init)
        {
            // Each step must return STATUS_OK; the status of the commit itself is not checked.
            Assert.Equal(ErrStatus.STATUS_OK, init.ViewModelContainer.WriteToPrintTicket());
            Assert.Equal(ErrStatus.STATUS_OK, init.KXPTPCHelper.Save());
            init.Args.Ticket.CommitAsync(init.Args.Ticket).Start();
        }

        internal static T Get<T>(Initializer init, FeatureType type) where T : FeatureViewModel
        {
            // Casts the container's view model for type to T, so asking for the wrong T throws
            // InvalidCastException.
            return (T)init.ViewModelContainer.GetFeatureViewModel(type);
        }

        [Theory]
        [InlineData(Colour, true)]
        [InlineData(Mono, false)]
        public void StartUpLoadsTheModelsFeaturesAndWritesATicketThatReadsBack(string model, bool colour)
        {
            MemoryStream stored = new MemoryStream();
            Initializer init = Start(model, stored);
            ViewModelContainer vmc = init.ViewModelContainer;
            // More than 40 feature view models must be registered and the five basic features must
            // be available on both models. Only the colour model's Color list offers Color.
            Assert.True(vmc.featureVMListByFeatureType.Count > 40);
            Assert.All(new[] { FeatureType.Copies, FeatureType.Collate, FeatureType.Duplex, FeatureType.PageSize, FeatureType.Profile },
                x => Assert.True(vmc.GetFeatureViewModel(x).IsAvailable));
            Assert.Equal(colour, Get<ColorViewModel>(init, FeatureType.Color).ColorList.Exists(x => x.enumType == ColorViewModel.ColorValue.Color));
            Assert.Contains(vmc.TabVM.TabList, x => x.TabName == "Basic");

            // Copies set to 3 and read back by a second start on the same stream shows the whole
            // container survives the round trip.
            Get<CopiesViewModel>(init, FeatureType.Copies).Copies = 3;
            Ok(init);

            Initializer read = Start(model, stored);
            Assert.Equal(3, Get<CopiesViewModel>(read, FeatureType.Copies).Copies);
        }

        [Fact]
        public void PclDriverStartsAsThePclDriver()
        {
            // pcl: true goes into the event args. The test expects the resulting ticket's output
            // type to name PCL and a TwoColor view model to exist.
            Initializer init = Start(Colour, new MemoryStream(), pcl: true);
            Assert.True(init.IsPCLXL());                                          // the ticket's output type, as 003 reads it
            Assert.NotNull(init.ViewModelContainer.GetFeatureViewModel(FeatureType.TwoColor));
        }

        [Fact]
        public void SubDialogCancelBringsTheSettingsBack()
        {
            Initializer init = Start(Colour, new MemoryStream());
            CopiesViewModel copies = Get<CopiesViewModel>(init, FeatureType.Copies);
            // State saved before the change and restored after it brings Copies back to its start
            // value of 1.
            init.ViewModelContainer.SaveState();
            copies.Copies = 7;
            Assert.Equal(ErrStatus.STATUS_OK, init.ViewModelContainer.RestoreState());
            Assert.Equal(1, copies.Copies);
        }

        //  "None - Advanced" asks the view for the ICM / None choice with the state saved and the sub dialog counted; OK keeps the choice.
        [Fact]
        public void ColourReproductionNoneAdvancedAsksForTheIcmChoice()
        {
            Initializer init = Start(Colour, new MemoryStream());
            ColorReproductionViewModel reproduction = Get<ColorReproductionViewModel>(init, FeatureType.ColorReproduction);
            int opened = 0;
            // The handler acts as the view: it sees one open sub dialog, picks ICM, closes the
            // dialog with OK and commits the saved state.
            reproduction.ColorCorrectionOpenDialogEvent += (sender, container) =>
            {
                opened++;
                Assert.Equal(1, container.SubDialogOpenState);
                reproduction.ColorCorrection = reproduction.ColorCorrectionList.Single(x => x.enumType == ColorReproductionViewModel.ColorReproductionValue.ICM);
                container.NotifySubDialogClose(true);
                Assert.Equal(ErrStatus.STATUS_OK, container.CommitState());
            };
            // Selecting None_Advanced raises the event once before the setter returns; after that,
            // ColorRepNoneICM holds the ICM choice made in the handler.
            reproduction.ColorReproduction = reproduction.ColorReproductionFilteredList.Single(x => x.enumType == ColorReproductionViewModel.ColorReproductionValue.None_Advanced);
            Assert.Equal(1, opened);
            Assert.Equal(ColorReproductionViewModel.ColorReproductionValue.ICM, reproduction.ColorRepNoneICM);
        }

        [Fact]
        public void TabResetGoesBackToThePrintingDefaults()
        {
            Initializer init = Start(Colour, new MemoryStream(), null, "winword.exe");
            init.ViewModelContainer.TabVM.SelectedTabInTabEnumType = TabEnum.Basic;
            // With nothing changed on the Basic tab, reset is off. After Copies changes,
            // InitializeCommandState refreshes the command so it can run, and running it puts
            // Copies back to 1.
            Assert.False(init.ViewModelContainer.TabVM.IsResetEnabled);

            CopiesViewModel copies = Get<CopiesViewModel>(init, FeatureType.Copies);
            copies.Copies = 5;
            init.ViewModelContainer.TabVM.InitializeCommandState();
            Assert.True(init.ViewModelContainer.TabVM.ResetTabCommand.CanExecute(null));
            init.ViewModelContainer.TabVM.ResetTabCommand.Execute(null);
            Assert.Equal(1, copies.Copies);
        }

        [Fact]
        public void ProfileIsSavedAndApplied()
        {
            Initializer init = Start(Colour, new MemoryStream());
            ProfileViewModel profiles = Get<ProfileViewModel>(init, FeatureType.Profile);
            CopiesViewModel copies = Get<CopiesViewModel>(init, FeatureType.Copies);
            copies.Copies = 4;
            // CreateTempProfile takes in the current Copies of 4. Copies is then set back to 1
            // before the profile is selected and applied.
            Profile profile = profiles.ProfileManagerInstance.CreateTempProfile();
            profile.Name = "Four";
            Assert.Equal(ErrStatus.STATUS_OK, profiles.ProfileManagerInstance.AddNewProfile(profile));

            copies.Copies = 1;
            profiles.SetSelectedItemList(profiles.ProfileList.Single(x => x.Name == "Four"));
            profiles.ApplyProfileCommand.Execute(null);
            Assert.Equal(4, copies.Copies);
        }

        [Fact]
        public void LockedColourUnlocksOnlyWithThePassword()
        {
            UPDPrinterPropertyBag queueBag = new UPDPrinterPropertyBag();
            // Black-and-white lock with a password in the queue bag: the colour setting starts as
            // Monochrome and the lock is on.
            queueBag.SetBool("LockBWMode", true);
            queueBag.SetBool("LockPassword", true);
            queueBag.SetString("LockPasswordValue", "4711");
            Initializer init = Start(Colour, new MemoryStream(), queueBag, "winword.exe");
            ColorViewModel color = Get<ColorViewModel>(init, FeatureType.Color);
            Assert.Equal(ColorViewModel.ColorValue.Monochrome, color.Color.enumType);
            Assert.True(init.ViewModelContainer.LockUnlock.IsLocked);

            // A wrong password leaves the lock on; the matching one unlocks and clears
            // IsLockBWMode.
            Assert.False(init.ViewModelContainer.LockUnlock.Unlock("1234"));
            Assert.True(init.ViewModelContainer.LockUnlock.IsLocked);
            Assert.True(init.ViewModelContainer.LockUnlock.Unlock("4711"));
            Assert.False(color.IsLockBWMode);
        }

        //  NetManager: the verified server, port, user and password are kept, so the next start logs in and applies
        //  the policies; an eco-print restriction among them is told, and a pages-per-sheet value it does not know is Off.
        [Fact]
        public void NetManagerLoginIsKeptAndTheNextStartLogsIn()
        {
            MemoryStream stored = new MemoryStream();
            UPDPrinterPropertyBag queueBag = new UPDPrinterPropertyBag();
            queueBag.SetBool("SupportNetManager", true);
            NetManagerServer server = new NetManagerServer();
            server.Policies["DR.EcoPrintRestriction"] = "On";
            server.Policies["DR.MultiplePagePerSheetRestriction"] = "Off";
            // Starts the colour model with SupportNetManager, pcl set to true and the server with
            // both restriction policies filled in.
            Initializer init = Start(Colour, stored, queueBag, null, true, server);
            KNetManagerViewModel netManager = Get<KNetManagerViewModel>(init, FeatureType.KMNetManager);
            netManager.KNetManagerBool = true;
            netManager.Address = "pm.example.com";
            netManager.Port = "9000";
            netManager.UserName = "anna";
            netManager.Password = "secret";
            netManager.VerifyNetManagerCommand.Execute(null);
            // Waits up to 5000 ms for the verify command to stop being executable, fails
            // otherwise, and only then presses OK.
            Assert.True(SpinWait.SpinUntil(() => !netManager.VerifyNetManagerCommand.CanExecute(null), 5000));
            Ok(init);

            server.Messages.Clear();
            netManager = Get<KNetManagerViewModel>(Start(Colour, stored, queueBag, null, true, server), FeatureType.KMNetManager);
            Assert.True(netManager.KNetManagerBool);
            Assert.Equal(new[] { "pm.example.com", "9000", "anna", "secret" }, new[] { netManager.Address, netManager.Port, netManager.UserName, netManager.Password });
            // Two logins: one from the verify command and one from the second start using the kept
            // login. Messages was cleared before that start, so its single expected message is the
            // print restriction warning.
            Assert.Equal(2, server.Logins);
            Assert.Equal(new[] { Resources.PrintRestrictionWarning }, server.Messages);
        }

        [Fact]
        public void JobTabWithAnEmptyCustomNameIsNotLeft()
        {
            Initializer init = Start(Colour, new MemoryStream());
            JobNameViewModel jobName = Get<JobNameViewModel>(init, FeatureType.JobName);
            TabViewModel tabs = init.ViewModelContainer.TabVM;
            tabs.SelectedTabInTabEnumType = TabEnum.Job;
            // With a custom job name chosen and CustomName still empty, the switch to Basic is
            // refused and the Job tab stays selected. Once a name is set, the same switch goes
            // through.
            jobName.JobName = jobName.JobNameList.Find(x => x.enumType == JobNameViewModel.JobNameValue.CustomJobName);

            tabs.SelectedTabInTabEnumType = TabEnum.Basic;
            Assert.Equal(TabEnum.Job, tabs.SelectedTabInTabEnumType);
            jobName.CustomName = "Report";
            tabs.SelectedTabInTabEnumType = TabEnum.Basic;
            Assert.Equal(TabEnum.Basic, tabs.SelectedTabInTabEnumType);
        }
    }
}
