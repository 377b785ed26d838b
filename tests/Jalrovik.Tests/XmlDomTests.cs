/*
 * Tests the KX DOM wrapper by loading a small PrintTicket XML through KXDomFactory, querying it
 * with psf- and psk-prefixed XPath, editing nodes and checking the saved output. Each test starts
 * with Load, which hands back the document together with the namespace manager and root node that
 * every later select needs. Saved turns the written stream back into an XElement, so results are
 * checked with LINQ to XML, outside the wrapper.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.DesktopApp.KXXmlDom;
using Xunit;

namespace Jalrovik.Tests
{
    public class XmlDomTests
    {
        const string Psf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";
        const string Psk = "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords";

        /// <summary>
        /// The ticket has two Feature elements and one ParameterInit, so Feature counts start at 2.
        /// JobCopiesAllDocuments names both a Feature and the ParameterInit, so selects must name
        /// the element as well as the attribute.
        /// </summary>
        const string Ticket =
            "<psf:PrintTicket xmlns:psf=\"" + Psf + "\" xmlns:psk=\"" + Psk + "\" version=\"1\">" +
            "<psf:Feature name=\"psk:PageOrientation\"><psf:Option name=\"psk:Portrait\" /></psf:Feature>" +
            "<psf:Feature name=\"psk:JobCopiesAllDocuments\"><psf:Option name=\"psk:One\" /></psf:Feature>" +
            "<psf:ParameterInit name=\"psk:JobCopiesAllDocuments\"><psf:Value>1</psf:Value></psf:ParameterInit>" +
            "</psf:PrintTicket>";

        /// <summary>
        /// The order matters: the manager is built from the loaded document, and psf must be
        /// registered before "/psf:PrintTicket" is selected, or the prefix cannot be resolved.
        /// </summary>
        static IKXXmlDocument Load(IKXDomFactory factory, out IKXXmlNamespaceManager nsm, out IKXXmlNode root)
        {
            IKXXmlDocument doc = factory.CreateIKXXmlDocument();
            doc.Load(new MemoryStream(Encoding.UTF8.GetBytes(Ticket)));
            nsm = factory.CreateIKXXmlNamespaceManager(doc);
            nsm.AddNamespace("psf", Psf);
            nsm.AddNamespace("psk", Psk);
            root = doc.SelectSingleNode("/psf:PrintTicket", nsm);
            return doc;
        }

        /// <summary>
        /// Encoding.UTF8.GetString keeps a leading byte-order mark as U+FEFF, so it is trimmed for
        /// XElement.Parse to see the root element first.
        /// </summary>
        static XElement Saved(IKXXmlDocument doc)
        {
            MemoryStream stream = new MemoryStream();
            doc.Save(stream);
            return XElement.Parse(Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF'));
        }

        [Fact]
        public void PrintTicketIsReadChangedAndSaved()
        {
            IKXXmlDocument doc = Load(new KXDomFactory(), out IKXXmlNamespaceManager nsm, out IKXXmlNode root);
            Assert.Equal("psf", nsm.LookupPrefix(Psf));
            // The path is relative to root and follows only child Feature elements, so
            // ParameterInit is not counted.
            Assert.Equal(2, root.SelectNodes("psf:Feature", nsm).Count());

            IKXXmlNode orientation = root.SelectSingleNode("psf:Feature[@name='psk:PageOrientation']", nsm);
            // The first child is the Option, and setting its name attribute's text turns Portrait
            // into Landscape.
            orientation.GetFirstChild().GetAttribute("name").SetInnerText("psk:Landscape");
            IKXXmlNode copies = root.SelectSingleNode("psf:ParameterInit[@name='psk:JobCopiesAllDocuments']", nsm);
            copies.SelectSingleNode("psf:Value", nsm).SetInnerText("3");

            // The namespace URI comes from the manager, so the new element lands in the psf
            // namespace, where saved.Elements(psf + "Feature") finds it.
            IKXXmlElement duplex = doc.CreateElement("psf:Feature", nsm.LookupNamespace("psf"));
            duplex.SetAttributeNode("name", "").SetValue("psk:JobDuplexAllDocumentsContiguously");
            root.AppendChild(duplex);
            // Only the copies Feature goes; the ParameterInit of the same name stays, and the test
            // still expects "3" in it.
            root.RemoveChild(root.SelectSingleNode("psf:Feature[@name='psk:JobCopiesAllDocuments']", nsm));

            XNamespace psf = Psf;
            XElement saved = Saved(doc);
            // AppendChild puts the duplex Feature after PageOrientation, which gives this order.
            Assert.Equal(new[] { "psk:PageOrientation", "psk:JobDuplexAllDocumentsContiguously" },
                saved.Elements(psf + "Feature").Select(e => (string)e.Attribute("name")));
            Assert.Equal("psk:Landscape", (string)saved.Element(psf + "Feature").Element(psf + "Option").Attribute("name"));
            Assert.Equal("3", saved.Element(psf + "ParameterInit").Value);
        }

        [Fact]
        public void ElementCreatedByNameWorksAsANode()
        {
            // PSFeature(featureName, ...) holds a created element; AddSubFeature/GetFeature/RemoveSubFeature use it as a node
            IKXXmlDocument doc = Load(new KXDomFactory(), out IKXXmlNamespaceManager nsm, out IKXXmlNode root);
            // The two elements share a name; only the child's name attribute tells them apart in
            // the select.
            IKXXmlElement parent = doc.CreateElement("psf:Feature", Psf);
            IKXXmlElement child = doc.CreateElement("psf:Feature", Psf);
            child.SetAttributeNode("name", "").SetValue("psk:Sub");
            root.AppendChild(parent);
            parent.AppendChild(child);
            Assert.Equal("psk:Sub", parent.SelectSingleNode("psf:Feature[@name='psk:Sub']", nsm).GetAttribute("name").GetInnerText());
            Assert.Single(parent.SelectNodes("psf:Feature", nsm));
            parent.RemoveChild(child);
            root.RemoveChild(parent);
            // Once both created elements are removed, root is back to its original two Features.
            Assert.Equal(2, root.SelectNodes("psf:Feature", nsm).Count());
        }

        [Fact]
        public void EmptyFeatureHasNoFirstChildAndTicketSavesAsync()
        {
            IKXXmlDocument doc = Load(new KXDomFactory(), out IKXXmlNamespaceManager nsm, out IKXXmlNode root);
            // a Feature left without its Option: PSFeature.GetSelectedOption must give null
            IKXXmlNode feature = root.SelectSingleNode("psf:Feature", nsm);
            // The first Feature in document order is PageOrientation, and its Option is its only
            // child.
            feature.RemoveChild(feature.GetFirstChild());
            Assert.Null(feature.GetFirstChild());

            MemoryStream stream = new MemoryStream();
            // Result blocks until SaveAsync finishes; the untouched copies Feature must still be
            // in the written text.
            Assert.True(doc.SaveAsync(stream).Result);
            Assert.Contains("psk:JobCopiesAllDocuments", Encoding.UTF8.GetString(stream.ToArray()));
        }
    }
}
