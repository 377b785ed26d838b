using System.IO;
using System.Linq;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.UPDLibrary;
using Jalrovik.Driver.DesktopApp.KXXmlDom;
using Xunit;

namespace Jalrovik.Tests
{
    public class PrintSchemaTests
    {
        const string Model = "Jalrovik CP-3520ci KX";

        //  A stand-alone session of the model on the compact ticket in ptData, read through KXPTPCHelper.
        static KXPTPCHelper Open(MemoryStream ptData, out UPDPrinterExtensionEventArgs args)
        {
            ptData.Seek(0, SeekOrigin.Begin);
            args = new UPDPrinterExtensionEventArgs(Model, ptData, new UPDPrinterPropertyBag(), false);
            return new KXPTPCHelper(args.Ticket, new KXDomFactory());
        }

        //  Writes the ticket back and commits it into ptData, as the OK button does.
        static void SaveAndCommit(KXPTPCHelper helper, UPDPrinterExtensionEventArgs args)
        {
            Assert.Equal(ErrStatus.STATUS_OK, helper.Save());
            args.Ticket.CommitAsync(args.Ticket).Start();
        }

        [Fact]
        public void FeatureOptionIsReadChangedAndWrittenBack()
        {
            MemoryStream ptData = new MemoryStream();
            KXPTPCHelper helper = Open(ptData, out UPDPrinterExtensionEventArgs args);

            PSFeature fromCap = helper.GetFeatureFromPrintCapabilities("PageNegativeImage", UriString.psk);
            PSFeature fromTicket = helper.GetFeatureFromPrintTicket("PageNegativeImage", UriString.psk);
            Assert.Equal(new[] { "None", "Negative" }, fromCap.GetOptionList().Select(x => x.LocalName));
            Assert.Equal("None", fromTicket.GetSelectedOption().LocalName);
            Assert.Equal(new[] { "psk:None", "psk:DeviceSettings" },
                helper.GetFeatureFromPrintCapabilities("JobOutputBin", UriString.psk).GetOptionList().Select(x => x.Constrained));

            Assert.Equal(ErrStatus.STATUS_OK, fromTicket.SetSelectedOption(fromCap.GetOption("Negative", UriString.psk)));
            Assert.Equal("Negative", fromTicket.GetSelectedOption().LocalName);
            SaveAndCommit(helper, args);

            helper = Open(ptData, out args);
            Assert.Equal("Negative", helper.GetFeatureFromPrintTicket("PageNegativeImage", UriString.psk).GetSelectedOption().LocalName);
        }

        //  A ParameterInit of the ticket changed in place, and one replaced by a new one.
        [Fact]
        public void ParameterIsReadAndWrittenBack()
        {
            MemoryStream ptData = new MemoryStream();
            KXPTPCHelper helper = Open(ptData, out UPDPrinterExtensionEventArgs args);

            PSParameterDef def = helper.GetParameterDefFromPrintCapabilities("JobCopiesAllDocuments", UriString.psk);
            Assert.Equal("999", def.GetProperty("MaxValue", UriString.psf).Value);
            Assert.Null(def.GetProperty("MaxLength", UriString.psf));
            PSParameterInit copies = helper.GetParameterInitFromPrintTicket("JobCopiesAllDocuments", UriString.psk);
            Assert.Equal("1", copies.Value);
            copies.Value = "3";

            PSParameterInit trapping = helper.CreateNewParameterInit("PageJobColorTrappingLevel", UriString.kxPrivate, ValueString.integerVal);
            trapping.Value = "4";
            Assert.Equal(ErrStatus.STATUS_OK, helper.AddNewParameterInitToPrintTicket(trapping));
            SaveAndCommit(helper, args);

            helper = Open(ptData, out args);
            Assert.Equal("3", helper.GetParameterInitFromPrintTicket("JobCopiesAllDocuments", UriString.psk).Value);
            Assert.Equal("4", helper.GetParameterInitFromPrintTicket("PageJobColorTrappingLevel", UriString.kxPrivate).Value);
        }
    }
}
