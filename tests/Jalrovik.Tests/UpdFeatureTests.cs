/*
 * Exercises UPD print-ticket sessions at feature level. Each session is built from a model name, a
 * PDL flag, a device-options string and a data stream, and the tests then read the generated
 * capabilities or ticket XML. Helpers look up features and option constraints in the capabilities.
 * Commit writes an edited full ticket back through a session, so a later session over the same
 * stream reads the stored settings. The installed options in the queue bag decide which options
 * are constrained and which stored settings survive.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Jalrovik.Driver.Core.UPDLibrary;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using Xunit;

namespace Jalrovik.Tests
{
    public class UpdFeatureTests
    {
        const string Colour = "Jalrovik CP-3520ci KX", Mono = "Jalrovik MP-4030i KX";
        static readonly XNamespace Psf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";

        /// <summary>
        /// The queue bag carries Region and DeviceOptions. The tests vary DeviceOptions to switch
        /// installed hardware such as HardDisk or Cassette2 on and off.
        /// </summary>
        static UPDPrinterExtensionEventArgs Session(string model, bool pcl, string deviceOptions, Stream data)
        {
            var qpb = new UPDPrinterPropertyBag();
            qpb.SetString("Region", "US");
            qpb.SetString("DeviceOptions", deviceOptions);
            return new UPDPrinterExtensionEventArgs(model, data, qpb, pcl);
        }

        static string Read(Stream s) => new StreamReader(s).ReadToEnd();

        static XDocument Caps(string model, bool pcl, string deviceOptions = "") =>
            XDocument.Parse(Read(Session(model, pcl, deviceOptions, new MemoryStream()).Ticket.GetCapabilities().GetReadStream()));

        /// <summary>
        /// Returns the constrained attribute of one option. First throws if the feature or option
        /// is absent, so a missing feature fails the test instead of yielding null.
        /// </summary>
        static string Constraint(XDocument pc, string feature, string option) =>
            (string)pc.Descendants(Psf + "Feature").First(x => (string)x.Attribute("name") == feature)
                .Elements(Psf + "Option").First(x => (string)x.Attribute("name") == option).Attribute("constrained");

        static bool Has(XDocument pc, string feature) => pc.Descendants(Psf + "Feature").Any(x => (string)x.Attribute("name") == feature);

        // Sets an option in the full ticket of a session, adds a parameter and commits it into the session's data.
        static void Commit(UPDPrinterExtensionEventArgs session, string feature, string option, string parameter, string value)
        {
            string pt = Read(session.Ticket.GetReadStream());
            string from = "<psf:Feature name=\"" + feature + "\"><psf:Option name=\"psk:Off\" />";
            // The feature must start at psk:Off in exactly this form; otherwise Replace would
            // leave the ticket unchanged without any error.
            Assert.Contains(from, pt);
            // The ParameterInit is placed just before the closing PrintTicket tag, so it becomes a
            // top-level parameter of the ticket.
            pt = pt.Replace(from, "<psf:Feature name=\"" + feature + "\"><psf:Option name=\"" + option + "\" />").Replace("</psf:PrintTicket>",
                "<psf:ParameterInit name=\"" + parameter + "\"><psf:Value xsi:type=\"xsd:string\">" + value + "</psf:Value></psf:ParameterInit></psf:PrintTicket>");
            var ws = session.Ticket.GetWriteStream();
            var bytes = Encoding.UTF8.GetBytes(pt);
            ws.Write(bytes, 0, bytes.Length);
            ws.Flush();
            // Starting the commit stores the edited ticket into the session's data stream, which
            // later sessions over the same stream read back.
            session.Ticket.CommitAsync(session.Ticket).Start();
        }

        [Fact]
        public void CapabilitiesFollowTheModelPdlAndInstalledOptions()
        {
            XDocument colourXps = Caps(Colour, false), colourPcl = Caps(Colour, true), mono = Caps(Mono, false);

            // Trapping is reported only for the colour model and user login only for the mono
            // model. Two-colour appears only for the colour model in PCL, and output optimization
            // only for XPS.
            Assert.True(Has(colourXps, "ns0000:PageJobColorTrapping") && !Has(mono, "ns0000:PageJobColorTrapping"));
            Assert.True(Has(mono, "ns0000:JobUserLogin") && !Has(colourXps, "ns0000:JobUserLogin"));
            Assert.True(Has(colourPcl, "ns0000:JobTwoColor") && !Has(colourXps, "ns0000:JobTwoColor") && !Has(mono, "ns0000:JobTwoColor"));
            Assert.True(Has(colourXps, "psk:JobOutputOptimization") && !Has(colourPcl, "psk:JobOutputOptimization"));

            // job storage needs a storage device; an input bin not installed is constrained (KxPTPCConstraint.Locked)
            Assert.Equal("psk:DeviceSettings", Constraint(mono, "ns0000:JobStorage", "ns0000:PrivatePrint"));
            // Listing HardDisk in DeviceOptions moves the constraint from psk:DeviceSettings to
            // psk:None.
            Assert.Equal("psk:None", Constraint(Caps(Mono, false, "HardDisk"), "ns0000:JobStorage", "ns0000:PrivatePrint"));
            Assert.Equal("psk:DeviceSettings", Constraint(colourXps, "psk:PageInputBin", "ns0000:Cassette2"));
            Assert.Equal("psk:None", Constraint(Caps(Colour, false, "Cassette2"), "psk:PageInputBin", "ns0000:Cassette2"));
        }

        [Fact]
        public void StoredJobStorageModeFallsBackToOffWithoutStorage()
        {
            var data = new MemoryStream();
            // The job storage mode is committed while the hard disk is installed, so the access
            // code parameter is stored along with it.
            Commit(Session(Mono, false, "HardDisk", data), "ns0000:JobStorage", "ns0000:PrivatePrint", "ns0000:JobStorageAccessCode", "4711");

            string withDisk = Read(Session(Mono, false, "HardDisk", data).Ticket.GetReadStream());
            Assert.Contains("<psf:Option name=\"ns0000:PrivatePrint\">", withDisk);
            Assert.Contains(">4711</psf:Value>", withDisk);
            // The same stored data read without any device option gives JobStorage psk:Off, since
            // the stored mode needs a storage device.
            Assert.Contains("<psf:Feature name=\"ns0000:JobStorage\"><psf:Option name=\"psk:Off\" />", Read(Session(Mono, false, "", data).Ticket.GetReadStream()));
        }

        [Fact]
        public void StringParametersRoundTripAndABrokenTableGivesDefaults()
        {
            var data = new MemoryStream();
            // The server value is treated as an opaque string; the assertions only require it to
            // come back unchanged.
            Commit(Session(Colour, false, "", data), "ns0000:JobNetManager", "psk:On", "ns0000:JobNetManagerServer", "aABvAHMAdAA=");
            string pt = Read(Session(Colour, false, "", data).Ticket.GetReadStream());
            Assert.Contains("<psf:Feature name=\"ns0000:JobNetManager\"><psf:Option name=\"psk:On\">", pt);
            Assert.Contains("name=\"ns0000:JobNetManagerServer\"><psf:Value xsi:type=\"xsd:string\">aABvAHMAdAA=<", pt);

            // offset of the server string points past the data
            var upd = new UPDData(null);
            upd.WriteData(UPDData.FeaturesEnum.NetManager, new ushort[] { 1, 6, 0, 0, 0, 0, 5, 0x41 });
            var compact = new KxPrintTicket();
            compact.Parameters.Add(new KxPTParameterInit("PageUPDPrintSettings", KxPTPCNamespace.Private) { ParameterInitValue = upd.EncodedDataString });
            var broken = new MemoryStream();
            compact.WriteToPT(broken);
            // Reading the broken table does not fail, and JobNetManager comes out at its default
            // psk:Off.
            Assert.Contains("<psf:Feature name=\"ns0000:JobNetManager\"><psf:Option name=\"psk:Off\" />", Read(Session(Colour, false, "", broken).Ticket.GetReadStream()));
        }

        [Fact]
        public void LoadFromPCReadsOwnAndHostCapabilities()
        {
            var pc = new KxPrintCapabilities();
            // The session's own capabilities are parsed back into the object model, with prefixed
            // names mapped to bare names such as PageInputBin.
            pc.LoadFromPC(Session(Colour, false, "", new MemoryStream()).Ticket.GetCapabilities().GetReadStream());
            Assert.Equal(KxPTPCConstraint.DeviceSettings, pc.Features.First(x => x.FeatureName == "PageInputBin").Options.First(x => x.OptionName == "Cassette2").Constraint);
            Assert.Equal("4", pc.Parameters.First(x => x.ParameterDefName == "PageJobColorTrappingLevel").MaxValue);

            // a host document: properties inside features, another private prefix, a property without value
            string host = "<psf:PrintCapabilities xmlns:psf=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework\" "
                + "xmlns:psk=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" "
                + "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:ns0001=\"urn:x\" version=\"1\">"
                + "<psf:Feature name=\"ns0001:Foo\"><psf:Property name=\"psk:DisplayName\"><psf:Value xsi:type=\"xsd:string\">Foo</psf:Value></psf:Property>"
                + "<psf:Option name=\"psk:On\" constrained=\"psk:PrintTicketSettings\" /></psf:Feature>"
                + "<psf:Property name=\"psk:PageImageableSize\"><psf:Property name=\"psk:ImageableSizeWidth\" /></psf:Property>"
                + "<psf:Property name=\"ns0001:JobDriverVersion\"><psf:Value xsi:type=\"xsd:string\">1.2.3.4</psf:Value></psf:Property></psf:PrintCapabilities>";
            // Loading a second document into the same object replaces its features. Single below
            // holds only because the colour model's features are gone.
            pc.LoadFromPC(new MemoryStream(Encoding.UTF8.GetBytes(host)));
            Assert.Equal("1.2.3.4", pc.Properties.First(x => x.PropertyName == "JobDriverVersion").PropertyValue);
            // The ns0001 prefix is mapped to the private namespace, and psk:PrintTicketSettings is
            // mapped to KxPTPCConstraint.PrintSettings.
            Assert.Equal(KxPTPCNamespace.Private, pc.Features.Single().Namespace);
            Assert.Equal(KxPTPCConstraint.PrintSettings, pc.Features.Single().Options.Single().Constraint);
        }
    }
}
