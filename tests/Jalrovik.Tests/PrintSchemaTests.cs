/*
 * Tests reading, changing and writing back print-ticket features and parameters through
 * KXPTPCHelper, then the page-size, e-mail notification and colour adjustment view models. The
 * first two tests open a bare session on the colour model with Open, change the ticket, call
 * SaveAndCommit and reopen on the same MemoryStream to see the change. The later tests make the
 * same round trip through StartupTests.Start and Ok with the full start-up sequence. The colour
 * adjustment test carries its preset from one session to the next through the user property bag,
 * not the stored ticket.
 */
using System.IO;
using System.Linq;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.AdminTab;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;
using Jalrovik.Driver.Core.Modules.AppInitializer;
using Jalrovik.Driver.Core.Helpers;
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
            // Rewinds so that a reopen reads the stream from its start after an earlier commit.
            ptData.Seek(0, SeekOrigin.Begin);
            // Each call passes a new, empty queue property bag, unlike StartupTests.Start, whose
            // callers can supply one.
            args = new UPDPrinterExtensionEventArgs(Model, ptData, new UPDPrinterPropertyBag(), false);
            return new KXPTPCHelper(args.Ticket, new KXDomFactory());
        }

        //  Writes the ticket back and commits it into ptData, as the OK button does.
        static void SaveAndCommit(KXPTPCHelper helper, UPDPrinterExtensionEventArgs args)
        {
            Assert.Equal(ErrStatus.STATUS_OK, helper.Save());
            // Unlike Session.Commit in the layout tests, the commit status is not checked here. A
            // failed commit would only show up as a wrong value after reopening.
            args.Ticket.CommitAsync(args.Ticket).Start();
        }

        [Fact]
        public void FeatureOptionIsReadChangedAndWrittenBack()
        {
            MemoryStream ptData = new MemoryStream();
            KXPTPCHelper helper = Open(ptData, out UPDPrinterExtensionEventArgs args);

            // The capabilities list every option of the feature, while the ticket holds the
            // selected one. Here the capabilities offer None and Negative, and the default ticket
            // selects None.
            PSFeature fromCap = helper.GetFeatureFromPrintCapabilities("PageNegativeImage", UriString.psk);
            PSFeature fromTicket = helper.GetFeatureFromPrintTicket("PageNegativeImage", UriString.psk);
            Assert.Equal(new[] { "None", "Negative" }, fromCap.GetOptionList().Select(x => x.LocalName));
            Assert.Equal("None", fromTicket.GetSelectedOption().LocalName);
            // Constrained gives each JobOutputBin option's constraint as a prefixed name, compared
            // as the two strings shown.
            Assert.Equal(new[] { "psk:None", "psk:DeviceSettings" },
                helper.GetFeatureFromPrintCapabilities("JobOutputBin", UriString.psk).GetOptionList().Select(x => x.Constrained));

            // The option is taken from the capabilities feature and set on the ticket feature; the
            // change can be read at once, before saving.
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
            // Definition properties are strings, so the copy limit is compared as "999". A
            // property the definition lacks comes back as null rather than throwing.
            Assert.Equal("999", def.GetProperty("MaxValue", UriString.psf).Value);
            Assert.Null(def.GetProperty("MaxLength", UriString.psf));
            PSParameterInit copies = helper.GetParameterInitFromPrintTicket("JobCopiesAllDocuments", UriString.psk);
            Assert.Equal("1", copies.Value);
            // The ticket's existing ParameterInit is changed in place without any add call, and
            // the new value still reaches the stored ticket.
            copies.Value = "3";

            // The trapping level is not in the ticket. It is created in the private namespace as
            // an integer parameter and must be added explicitly before saving.
            PSParameterInit trapping = helper.CreateNewParameterInit("PageJobColorTrappingLevel", UriString.kxPrivate, ValueString.integerVal);
            trapping.Value = "4";
            Assert.Equal(ErrStatus.STATUS_OK, helper.AddNewParameterInitToPrintTicket(trapping));
            SaveAndCommit(helper, args);

            helper = Open(ptData, out args);
            Assert.Equal("3", helper.GetParameterInitFromPrintTicket("JobCopiesAllDocuments", UriString.psk).Value);
            Assert.Equal("4", helper.GetParameterInitFromPrintTicket("PageJobColorTrappingLevel", UriString.kxPrivate).Value);
        }
    
        //  A custom page size: a blank or a taken name is refused; once saved it is written to the ticket and comes back selected.
        [Fact]
        public void CustomPageSizeIsValidatedSavedAndReadBack()
        {
            MemoryStream stored = new MemoryStream();
            StartupTests.Initializer init = StartupTests.Start(Model, stored);
            PageSizeViewModel pageSize = StartupTests.Get<PageSizeViewModel>(init, FeatureType.PageSize);
            // NewPageSizeCommand makes PageSize a new custom entry, so custom below is that new
            // size.
            pageSize.NewPageSizeCommand.Execute(null);
            SinglePageSizeViewModel custom = pageSize.PageSize;
            Assert.True(custom.bIsCustom && custom.IsNewPaperSize);
            custom.displayName = " ";
            // CustomPageSizeValidate returns a message for a bad entry and null for a valid one. A
            // single space fails, and so does the name of an existing non-custom size.
            Assert.NotNull(pageSize.CustomPageSizeValidate());
            custom.displayName = pageSize.PageSizeList.First(x => !x.bIsCustom).displayName;
            Assert.NotNull(pageSize.CustomPageSizeValidate());
            custom.displayName = "Label";
            custom.Width = new LengthNumber() { Microns = 100000 };
            // With a new name and a width of 100000 microns validation passes, and saving clears
            // IsPendingCommit.
            Assert.Null(pageSize.CustomPageSizeValidate());
            pageSize.SavePageSizeCommand.Execute(null);
            Assert.False(custom.IsPendingCommit);
            StartupTests.Ok(init);

            // After Ok and a new start on the same stream, the custom size is the selected one and
            // its width reads back as the same integer.
            pageSize = StartupTests.Get<PageSizeViewModel>(StartupTests.Start(Model, stored), FeatureType.PageSize);
            Assert.Equal("Label", pageSize.PageSize.displayName);
            Assert.Equal(100000, pageSize.PageSize.width);
        }
    
        //  The e-mail address for the notification: a space is refused as it is typed, an empty, non-ASCII or
        //  malformed address keeps the tab open with its message; a good one goes into the ticket.
        [Fact]
        public void EmailAddressIsCheckedAndWritten()
        {
            MemoryStream stored = new MemoryStream();
            UPDPrinterPropertyBag queueBag = new UPDPrinterPropertyBag();
            // NotifyPrintCompleted in the queue bag is set so that the e-mail feature is
            // available, as the next assertion requires.
            queueBag.SetBool("NotifyPrintCompleted", true);
            StartupTests.Initializer init = StartupTests.Start(Model, stored, queueBag);
            EmailNotificationViewModel email = StartupTests.Get<EmailNotificationViewModel>(init, FeatureType.EmailNotification);
            Assert.True(email.IsAvailable);
            // Each pair is a bad address and the message key that IsTabChangeOK is expected to
            // return for it: empty, non-ASCII, and a doubled at sign.
            foreach (string[] wrong in new[] { new[] { "", "EnterEmailAdMsg" }, new[] { "\u00e9@example.com", "EmailAddressASCII" }, new[] { "a@@example.com", "EnterValidFormatMsg" } })
            {
                email.EmailNotificationAddress = wrong[0];
                Assert.False(email.IsTabChangeOK(out string message, out string title));
                Assert.Equal(wrong[1], message);
            }
            email.EmailNotificationAddress = "user@example.com";
            email.EmailNotificationAddress = "user @example.com";
            // After the value with a space is assigned, the property still reads the address
            // without the space.
            Assert.Equal("user@example.com", email.EmailNotificationAddress);
            Assert.True(email.IsTabChangeOK(out string none, out string noTitle));
            StartupTests.Ok(init);

            email = StartupTests.Get<EmailNotificationViewModel>(StartupTests.Start(Model, stored, queueBag), FeatureType.EmailNotification);
            Assert.Equal("user@example.com", email.EmailNotificationAddress);
        }
    
        //  A colour adjustment preset saved by the user is kept in the user's storage and offered again in a later session.
        [Fact]
        public void ColourAdjustmentPresetIsKeptForTheUser()
        {
            StartupTests.Initializer init = StartupTests.Start(Model, new MemoryStream());
            ColorAdjustmentViewModel adjustment = StartupTests.Get<ColorAdjustmentViewModel>(init, FeatureType.ColorAdjustment);
            // Selects the second custom preset, changes saturation and saves the preset; the test
            // then reads it from init's UserProperties under ColorAdjustCustom2.
            adjustment.ColorAdjustmentColorOption = adjustment.ColorAdjustmentOptionList.Single(x => x.enumType == ColorAdjustmentViewModel.ColorAdjustmentOptionValue.ColorAdjOptionColorCustom2);
            adjustment.HSLSaturation = 10;
            adjustment.SaveColorAdjustmentColorOptionsCommand.Execute(null);

            // The later session is built by hand instead of through Start, so the saved preset
            // string can be copied into its fresh user properties before the start-up sequence
            // runs.
            StartupTests.Initializer later = new StartupTests.Initializer(Model, new MemoryStream(), new UPDPrinterPropertyBag(), null, false);
            later.Args.UserProperties.SetString("ColorAdjustCustom2", init.Args.UserProperties.GetString("ColorAdjustCustom2"));
            new DriverAppInitializeAlgo(later).Run();
            adjustment = StartupTests.Get<ColorAdjustmentViewModel>(later, FeatureType.ColorAdjustment);
            // Saturation reads 0 at start-up and 10 only once the Custom2 preset is selected, so
            // the preset is applied on selection.
            Assert.Equal(0, adjustment.HSLSaturation);
            adjustment.ColorAdjustmentColorOption = adjustment.ColorAdjustmentOptionList.Single(x => x.enumType == ColorAdjustmentViewModel.ColorAdjustmentOptionValue.ColorAdjOptionColorCustom2);
            Assert.Equal(10, adjustment.HSLSaturation);
        }
    }
}
