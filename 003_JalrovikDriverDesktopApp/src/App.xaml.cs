using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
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
        private const string Usage = "obnera.exe <driver model> [<print ticket file>] [/pcl]";
        private const string TelemetrySettingsFile = "Telemetry.xml";
        private const string QueuePropertiesFile = "QueueProperties.xml";
        private const string UserPropertiesFolder = "Jalrovik";

        private string _TicketFile;
        private string _UserPropertiesFile;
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
                MessageBox.Show(Usage);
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

            // the queue properties the host would give: one per appSettings entry, true/false as a flag, else text
            UPDPrinterPropertyBag queueProperties = new UPDPrinterPropertyBag();
            foreach (XmlElement setting in ReadSettings(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, QueuePropertiesFile)))
            {
                bool flag;
                if (bool.TryParse(setting.GetAttribute("value"), out flag))
                {
                    queueProperties.SetBool(setting.GetAttribute("key"), flag);
                }
                else
                {
                    queueProperties.SetString(setting.GetAttribute("key"), setting.GetAttribute("value"));
                }
            }
            try
            {
                _EventArgs = new UPDPrinterExtensionEventArgs(args[0], _TicketStream, queueProperties, isPCL);
            }
            catch (ArgumentException ex)
            {
                // an unknown model, or a model without PCL XL as the PCL driver
                MessageBox.Show(ex.Message + Environment.NewLine + Usage);
                Shutdown(1);
                return;
            }

            // the user properties of this model, kept between runs as the host keeps them per user
            _UserPropertiesFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), UserPropertiesFolder, args[0] + ".xml");
            foreach (XmlElement setting in ReadSettings(_UserPropertiesFile))
            {
                _EventArgs.UserProperties.SetString(setting.GetAttribute("key"), setting.GetAttribute("value"));
            }

            GAT = new GATracker(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, TelemetrySettingsFile));

            MainWindow mainWindow = new MainWindow();
            MainWindow = mainWindow;
            mainWindow.Title = args[0];

            _DriverApp = new DriverAppInitializer(_EventArgs, mainWindow.MainTabControl);
            new DriverAppInitializeAlgo(_DriverApp).Run();
            mainWindow.DataContext = _DriverApp.ViewModelContainer;

            // only the pages of the tabs the start-up sequence enabled
            foreach (TabItem tab in mainWindow.MainTabControl.Items)
            {
                if (!_DriverApp.ViewModelContainer.TabVM.TabList.Any(x => x.TabName == tab.Tag.ToString()))
                {
                    tab.Visibility = Visibility.Collapsed;
                }
            }

            DataCollectionViewModel dataCollection = _DriverApp.ViewModelContainer.GetFeatureViewModel(FeatureType.JobSendTelemetry) as DataCollectionViewModel;
            GAT.SendTelemetry = dataCollection != null && dataCollection.DataCollectionBool;
            if (dataCollection != null)
            {
                dataCollection.PropertyChanged += (source, change) => GAT.SendTelemetry = dataCollection.DataCollectionBool;
            }

            if (mainWindow.ShowDialog() == true)
            {
                WriteSettings();
            }
            WriteUserProperties();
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

        /// <summary>
        /// OK or Cancel: the user properties into the user's file, in the appSettings form of ReadSettings
        /// </summary>
        private void WriteUserProperties()
        {
            UPDPrinterPropertyBag userProperties = (UPDPrinterPropertyBag)_EventArgs.UserProperties;
            XmlDocument doc = new XmlDocument();
            XmlNode settings = doc.AppendChild(doc.CreateElement("configuration")).AppendChild(doc.CreateElement("appSettings"));
            foreach (string name in userProperties.PropertyNames)
            {
                XmlElement setting = doc.CreateElement("add");
                setting.SetAttribute("key", name);
                setting.SetAttribute("value", userProperties.GetString(name));
                settings.AppendChild(setting);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_UserPropertiesFile));
            doc.Save(_UserPropertiesFile);
        }

        /// <summary>
        /// The entries (add key value) of the appSettings of a settings file in the form of Telemetry.xml; none without the file
        /// </summary>
        private static XmlNodeList ReadSettings(string settingsFile)
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(settingsFile))
            {
                doc.Load(settingsFile);
            }
            return doc.SelectNodes("//appSettings//add");
        }

        #endregion Methods
    }
}
