/*
 * Runs the ConfigUpdater command-line program in-process against throwaway config files, then
 * reads the results back with XPath. Each test writes a fresh copy of a small config through Write
 * and calls the program's non-public static Main by reflection through Run. It then checks
 * appSettings values through Value, or reads the TelemetryInfo driver ids itself. Every
 * expectation rests on the shared AppConfig: one driver id, an empty key k1 and a set key keep.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using Xunit;

namespace Jalrovik.Tests
{
    public class ConfigUpdaterTests
    {
        /// <summary>
        /// The empty k1 and the non-empty keep give the SET tests one key that must be filled and
        /// one that must be left alone. DRIVER-A is the id the remove test expects to drop.
        /// </summary>
        const string AppConfig = "<configuration><configSections>"
            + "<section name=\"TelemetryInfo\" type=\"kyv4pe.TelemetryInfoSection, ConfigUpdater\" /></configSections>"
            + "<TelemetryInfo><DriverIds><add id=\"DRIVER-A\" /></DriverIds></TelemetryInfo>"
            + "<appSettings><add key=\"k1\" value=\"\" /><add key=\"keep\" value=\"old\" /></appSettings></configuration>";

        static string Write(string name, string text)
        {
            // A new random folder per call keeps the fixed file names from colliding, both between
            // tests and between the two files of one test.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        static void Run(params string[] args)
        {
            // The lookup needs both Static and NonPublic to find Main. The args array is wrapped
            // in an object[] so that Invoke passes it as Main's single string[] parameter instead
            // of spreading its items as separate arguments.
            typeof(ConfigUpdater.Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
        }

        static string Value(string file, string key)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            var node = doc.SelectSingleNode("//appSettings/add[@key='" + key + "']");
            // A missing key gives null, which the restore test relies on to show that a key was
            // not added.
            return node == null ? null : node.Attributes["value"].Value;
        }

        [Fact]
        public void SetAppSettingsFillsEmptyAddsMissingKeepsSet()
        {
            string file = Write("app.config", AppConfig);
            // The -v pairs are key:value, separated by semicolons. The test expects the empty k1
            // to be filled, the missing k2 to be added, and keep to stay "old" even though a new
            // value is given.
            Run("SET", "-file", file, "-node", "appSettings", "-add", "-v", "k1:v1;k2:v2;keep:new");
            Assert.Equal("v1", Value(file, "k1"));
            Assert.Equal("v2", Value(file, "k2"));
            Assert.Equal("old", Value(file, "keep"));
        }

        [Fact]
        public void SetRestoreTakesValuesFromDefaultFile()
        {
            string file = Write("app.config", AppConfig);
            string file2 = Write("app_default.config",
                "<configuration><appSettings><add key=\"k1\" value=\"d1\" /><add key=\"r1\" value=\"d2\" /></appSettings></configuration>");
            // With -restore, values come from the -file2 default file: k1 and r1 take d1 and d2
            // rather than x and y. The key none is absent from the default file, so it is expected
            // not to be added, even with -add.
            Run("SET", "-file", file, "-file2", file2, "-node", "appSettings", "-restore", "-add", "-v", "k1:x;r1:y;none:z");
            Assert.Equal("d1", Value(file, "k1"));
            Assert.Equal("d2", Value(file, "r1"));
            Assert.Null(Value(file, "none"));
        }

        [Fact]
        public void TelemetryInfoAddsAndRemovesDriverId()
        {
            string file = Write("app.config", AppConfig);
            // Two separate runs, first an add and then a remove, are expected to leave only
            // DRIVER-B, with no duplicate.
            Run("SET", "-file", file, "-node", "TelemetryInfo", "-add", "-v", "DRIVER-B");
            Run("SET", "-file", file, "-node", "TelemetryInfo", "-remove", "-v", "DRIVER-A");
            var doc = new XmlDocument();
            doc.Load(file);
            var ids = doc.SelectNodes("//TelemetryInfo/DriverIds/add");
            Assert.Single(ids);
            Assert.Equal("DRIVER-B", ids[0].Attributes["id"].Value);
        }

        [Fact]
        public void SetXmlSetsOrAddsKey()
        {
            string file = Write("Telemetry.xml", "<configuration><appSettings><add key=\"TrackingId\" value=\"\" /></appSettings></configuration>");
            // SET_XML takes the key and the value as positional arguments before -file. The first
            // run overwrites an existing empty key, and the second adds a key the file lacks.
            Run("SET_XML", "TrackingId", "UA-1", "-file", file);
            Run("SET_XML", "Url", "http://127.0.0.1:1/c", "-file", file);
            Assert.Equal("UA-1", Value(file, "TrackingId"));
            Assert.Equal("http://127.0.0.1:1/c", Value(file, "Url"));
        }
    }
}
