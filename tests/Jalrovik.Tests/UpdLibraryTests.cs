/*
 * Tests how a UPD session translates between the compact stored ticket and the full print ticket
 * and capabilities generated for each model. The compact ticket holds a single
 * PageUPDPrintSettings string parameter. CompactTicket builds such a ticket from an encoded blob,
 * Session opens a session over it, and Option and Options read selected or listed option names
 * from the XML without their prefix. The tests cover model defaults, stored settings, hash-checked
 * fallback, committing an edit, queue configuration values, and refusal of unknown or mismatched
 * models.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary;
using Xunit;

namespace Jalrovik.Tests
{
    public class UpdLibraryTests
    {
        private const string Colour = "Jalrovik CP-3520ci KX";
        private const string Mono = "Jalrovik MP-4030i KX";

        // UPDData words 4D44 0001 0012 | hash | Negative=[1] | NUp=[4,1] | footer
        private const string NegativeNUpBlob = "RE0BABIAAQABAAcACQAGAAoAAQD//wYAAwABAAIABAAEAAEA//8HAAIABgALAAIADgA=";

        private static readonly XNamespace Psf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";

        /// <summary>
        /// Only the compact parameter is present, so every other feature of the full ticket has to
        /// come from the model's defaults.
        /// </summary>
        private static Stream CompactTicket(string blob)
        {
            var xml = "<psf:PrintTicket xmlns:psf=\"" + Psf.NamespaceName + "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\""
                + " xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:ns0000=\"http://schemas.jalrovik.com/printers/KxDriver/v_1_0\" version=\"1\">"
                + "<psf:ParameterInit name=\"ns0000:PageUPDPrintSettings\"><psf:Value xsi:type=\"xsd:string\">" + blob + "</psf:Value></psf:ParameterInit>"
                + "</psf:PrintTicket>";
            return new MemoryStream(Encoding.UTF8.GetBytes(xml));
        }

        private static UPDPrinterExtensionEventArgs Session(string model, Stream ticket, UPDPrinterPropertyBag queueBag = null)
        {
            return new UPDPrinterExtensionEventArgs(model, ticket, queueBag ?? new UPDPrinterPropertyBag(), false);
        }

        /// <summary>
        /// Disposes the stream after loading, so a stream passed here cannot be read again.
        /// </summary>
        private static XDocument Read(Stream stream)
        {
            using (stream)
            {
                return XDocument.Load(stream);
            }
        }

        // Selected option of a feature (prefix dropped), or null when the feature is not there.
        private static string Option(XDocument doc, string feature)
        {
            // Matching on the name suffix ignores which prefix the XML uses. FirstOrDefault and
            // the null-conditional chain turn a missing feature into null.
            var f = doc.Root.Elements(Psf + "Feature").FirstOrDefault(x => ((string)x.Attribute("name")).EndsWith(":" + feature));
            return ((string)f?.Element(Psf + "Option")?.Attribute("name"))?.Split(':')[1];
        }

        private static string[] Options(XDocument pc, string feature)
        {
            return pc.Root.Elements(Psf + "Feature").Where(x => ((string)x.Attribute("name")).EndsWith(":" + feature))
                .Elements(Psf + "Option").Select(x => ((string)x.Attribute("name")).Split(':')[1]).ToArray();
        }

        [Fact]
        public void FullTicketFromEmptyTicketHoldsTheModelsDefaults()
        {
            var colour = Read(Session(Colour, new MemoryStream()).Ticket.GetReadStream());
            var mono = Read(Session(Mono, new MemoryStream()).Ticket.GetReadStream());

            Assert.Equal("NorthAmericaLetter", Option(colour, "PageMediaSize"));
            Assert.Equal("None", Option(colour, "PageNegativeImage"));
            Assert.Equal("Color", Option(colour, "PageOutputColor"));
            Assert.Equal("Monochrome", Option(mono, "PageOutputColor"));
            Assert.NotNull(Option(colour, "PageJobColorTrapping"));
            // The colour trapping feature is generated only for the colour model.
            Assert.Null(Option(mono, "PageJobColorTrapping"));
        }

        [Fact]
        public void FullTicketFromCompactTicketTakesTheStoredSettings()
        {
            var session = Session(Mono, CompactTicket(NegativeNUpBlob));

            var ticket = Read(session.Ticket.GetReadStream());

            Assert.Equal("Negative", Option(ticket, "PageNegativeImage"));
            // The stored option shows up both in the serialized ticket and through GetFeature on
            // the session's object model.
            Assert.Equal("Negative", session.Ticket.GetFeature("PageNegativeImage").SelectedOption.Name);
        }

        [Fact]
        public void CorruptedCompactDataFallsBackToDefaults()
        {
            var words = Convert.FromBase64String(NegativeNUpBlob);
            // With two bytes per word, byte 2 * 14 is the first byte of word 14.
            words[2 * 14] = 0; // Negative=[1] -> [0] without a new hash
            var ticket = Read(Session(Mono, CompactTicket(Convert.ToBase64String(words))).Ticket.GetReadStream());

            // The changed word no longer matches the stored hash, so the stored Negative setting
            // is not taken and the default None applies.
            Assert.Equal("None", Option(ticket, "PageNegativeImage"));
        }

        [Fact]
        public void PrintCapabilitiesFollowTheModel()
        {
            var colour = Read(Session(Colour, new MemoryStream()).Ticket.GetCapabilities().GetReadStream());
            var mono = Read(Session(Mono, new MemoryStream()).Ticket.GetCapabilities().GetReadStream());

            // Assert.Equal on arrays also checks the order in which the options are generated.
            Assert.Equal(new[] { "NorthAmericaLetter", "NorthAmericaLegal", "ISOA3", "ISOA4", "CustomMediaSize" }, Options(colour, "PageMediaSize"));
            Assert.Equal(new[] { "Color", "Monochrome" }, Options(colour, "PageOutputColor"));
            Assert.Equal(new[] { "Monochrome" }, Options(mono, "PageOutputColor"));
            // The mono model's media list differs and includes ISOA5.
            Assert.Contains("ISOA5", Options(mono, "PageMediaSize"));
        }

        [Fact]
        public void CommittedEditIsReadBackByANewSession()
        {
            var stored = new MemoryStream();
            var session = Session(Colour, stored);
            // The session is opened on the stream before the full ticket is copied in, so the
            // commit has to overwrite a document longer than the compact ticket it writes.
            Session(Colour, new MemoryStream()).Ticket.GetReadStream().CopyTo(stored); // a full ticket: longer than the compact one

            var edited = Read(session.Ticket.GetReadStream());
            edited.Root.Elements(Psf + "Feature").First(x => ((string)x.Attribute("name")).EndsWith(":PageNegativeImage"))
                .Element(Psf + "Option").SetAttributeValue("name", "psk:Negative");
            using (var w = session.Ticket.GetWriteStream())
            {
                edited.Save(w);
            }
            var commit = session.Ticket.CommitAsync(session.Ticket);
            // Starts at -1 so the assertion fails if Completed never fires. Checking it right
            // after Start relies on the commit finishing within Start.
            int status = -1;
            commit.Completed += (s, e) => status = e.StatusHResult;
            commit.Start();

            Assert.Equal(0, status);
            stored.Seek(0, SeekOrigin.Begin);
            var compact = XDocument.Load(stored); // no stale bytes of the longer ticket behind it
            // The stored form is compact, so PageNegativeImage is not a feature of its own there;
            // only a new session expands it back to Negative.
            Assert.Null(Option(compact, "PageNegativeImage"));
            Assert.Equal("Negative", Option(Read(Session(Colour, stored).Ticket.GetReadStream()), "PageNegativeImage"));
        }

        [Fact]
        public void ConvertUpdPTStreamExpandsACompactTicket()
        {
            // ConvertUpdPTStream expands a compact ticket passed separately from the session's own
            // stream. Settings outside the blob take the model's defaults, such as
            // NorthAmericaLetter.
            var full = Read(Session(Colour, new MemoryStream()).ConvertUpdPTStream(CompactTicket(NegativeNUpBlob)));

            Assert.Equal("Negative", Option(full, "PageNegativeImage"));
            Assert.Equal("NorthAmericaLetter", Option(full, "PageMediaSize"));
        }

        [Fact]
        public void QueueBagServesConfigValuesFromGpdData()
        {
            var queueBag = new UPDPrinterPropertyBag();
            queueBag.SetString("DeviceOptions", "Finisher");
            queueBag.SetString("Region", "EU");
            var bag = Session(Colour, new MemoryStream(), queueBag).Queue.GetProperties();

            // Config values are reported as the strings True or False. RAMDisk is True without
            // being listed in DeviceOptions, so that value comes from the model's data rather than
            // from the bag.
            Assert.Equal("True", bag.GetString("Config:Finisher"));
            Assert.Equal("False", bag.GetString("Config:Cassette2"));
            Assert.Equal("True", bag.GetString("Config:RAMDisk"));
            // Region passes through from the queue bag unchanged.
            Assert.Equal("EU", bag.GetString("Region"));
        }

        [Fact]
        public void UnknownModelIsRefused()
        {
            // The constructor throws for a model name it does not know.
            Assert.Throws<ArgumentException>(() => Session("Jalrovik XX-1 KX", new MemoryStream()));

            var queueBag = new UPDPrinterPropertyBag();
            queueBag.SetString("ModelName", "Jalrovik XX-1");
            int err;
            // ConvertEventArgs checks the queue's ModelName: an unknown name yields null with err
            // 1. The mono model's name without the KX suffix is accepted with err 0.
            Assert.Null(UPDPrinterExtensionEventArgs.ConvertEventArgs(Session(Mono, new MemoryStream(), queueBag), out err));
            Assert.Equal(1, err);

            queueBag.SetString("ModelName", "Jalrovik MP-4030i");
            Assert.NotNull(UPDPrinterExtensionEventArgs.ConvertEventArgs(Session(Mono, new MemoryStream(), queueBag), out err));
            Assert.Equal(0, err);
        }

        [Fact]
        public void MonoModelIsRefusedAsThePclDriver()
        {
            // The last argument selects PCL, and the mono model refuses it with ArgumentException.
            Assert.Throws<ArgumentException>(() => new UPDPrinterExtensionEventArgs(Mono, new MemoryStream(), new UPDPrinterPropertyBag(), true));
        }
    }
}
