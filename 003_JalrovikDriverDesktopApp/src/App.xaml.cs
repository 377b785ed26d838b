using System;
using System.IO;
using System.Linq;
using System.Windows;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel;
using Jalrovik.Driver.Core.Modules.AppInitializer;
using Jalrovik.Driver.Core.UPDLibrary;
using Jalrovik.Telemetry;

namespace Jalrovik.Driver.DesktopApp
{
    /// <summary>
    /// The printing preferences of one printer model, stand-alone:
    /// obnera.exe &lt;driver model&gt; [&lt;print ticket file&gt;] [/pcl]
    /// </summary>
    public partial class App : Application
    {
        #region Fields

        private const string PCLOption = "/pcl";
        private const string TelemetrySettingsFile = "Telemetry.xml";

        private string _TicketFile;
        private MemoryStream _TicketStream;
        private UPDPrinterExtensionEventArgs _EventArgs;
        private DriverAppInitializer _DriverApp;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Usage tracker; sends only when the user has opted in (JobSendTelemetry)
        /// </summary>
        public static GATracker GAT { get; private set; }

        #endregion Properties

        #region Methods

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string[] args = e.Args.Where(x => !x.Equals(PCLOption, StringComparison.OrdinalIgnoreCase)).ToArray();
            bool isPCL = args.Length < e.Args.Length;
            if (args.Length == 0)
            {
                MessageBox.Show("obnera.exe <driver model> [<print ticket file>] [/pcl]");
                Shutdown(1);
                return;
            }
            _TicketFile = args.Length > 1 ? args[1] : null;

            // the stored (compact) print ticket; the file itself is written only on OK
            _TicketStream = new MemoryStream();
            if (File.Exists(_TicketFile))
            {
                using (FileStream file = File.OpenRead(_TicketFile))
                {
                    file.CopyTo(_TicketStream);
                }
                _TicketStream.Seek(0, SeekOrigin.Begin);
            }
            _EventArgs = new UPDPrinterExtensionEventArgs(args[0], _TicketStream, new UPDPrinterPropertyBag(), isPCL);

            GAT = new GATracker(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, TelemetrySettingsFile));

            MainWindow mainWindow = new MainWindow();
            MainWindow = mainWindow;
            mainWindow.Title = args[0];

            _DriverApp = new DriverAppInitializer(_EventArgs, mainWindow.MainTabControl);
            new DriverAppInitializeAlgo(_DriverApp).Run();
            mainWindow.DataContext = _DriverApp.ViewModelContainer;

            DataCollectionViewModel dataCollection = _DriverApp.ViewModelContainer.GetFeatureViewModel(FeatureType.JobSendTelemetry) as DataCollectionViewModel;
            GAT.SendTelemetry = dataCollection != null && dataCollection.DataCollectionBool;

            if (mainWindow.ShowDialog() == true)
            {
                WriteSettings();
            }
            Shutdown();
        }

        /// <summary>
        /// OK: the settings into the print ticket, the ticket committed to the stored ticket and the file
        /// </summary>
        private void WriteSettings()
        {
            _DriverApp.ViewModelContainer.WriteToPrintTicket();
            _DriverApp.KXPTPCHelper.Save();
            _EventArgs.Ticket.CommitAsync(_EventArgs.Ticket).Start();

            if (_TicketFile != null)
            {
                File.WriteAllBytes(_TicketFile, _TicketStream.ToArray());
            }
        }

        #endregion Methods
    }
}
