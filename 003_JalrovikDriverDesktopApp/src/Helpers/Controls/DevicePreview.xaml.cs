/*
 * Draws a picture of the configured device and shows it in an image control, redrawing whenever
 * the bound DeviceSource or DeviceDestination property changes. Each change callback records in a
 * static flag which of the two changed, then calls UpdateDevicePreview. That method reads
 * installed device options and available media sources from the DataContext's ViewModelContainer
 * and folds them into one bit mask in two passes: options first, then media sources, whose rules
 * test bits the first pass set. It fits the drawing to a 19:20 box and passes the mask to a
 * DevicePreviewDesktopImpl renderer, which fills an unmanaged buffer with encoded image bytes. The
 * highlight value the renderer returns is kept in a static field shared by every instance and sent
 * back as the previous selection on the next draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.FinishingTab;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using static Jalrovik.Driver.Core.Features.ViewModel.BasicTab.SourceViewModel;
using static Jalrovik.Driver.Core.Features.ViewModel.BasicTab.DestinationViewModel;
using static Jalrovik.Driver.Core.Features.ViewModel.FinishingTab.StapleViewModel;

namespace Jalrovik.Driver.DesktopApp.Helpers.Controls
{
    using Jalrovik.Driver.Core.Helpers;
    using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;
    using static Jalrovik.Driver.Core.Modules.ModelSpecificOptions.MediaSource;

    /// <summary>
    /// DevicePreview.xaml の相互作用ロジック
    /// </summary>
    public partial class DevicePreview : System.Windows.Controls.UserControl
    {
        #region Private Member

        /// <summary>
        /// Re-read from DataContext on every update; when the DataContext is not a
        /// ViewModelContainer, no drawing is done.
        /// </summary>
        private ViewModelContainer vmContainer = null;

        /// <summary>
        /// Bit mask sent to the renderer. The two builder methods only OR bits in or mask them out,
        /// and nothing here sets it back to zero, so bits from one update carry into the next.
        /// </summary>
        private UInt32 dwDeviceInstalled = 0;

        /// <summary>
        /// Copied from GlobalSettings at each update; almost every bit rule below tests this
        /// vendor/group pair.
        /// </summary>
        private Int32 iVendor = 0;
        private Int32 iGroup = 0;

        /// <summary>
        /// Lazy filter over PrintSetUp; the list below is a snapshot of it that the option loop
        /// indexes.
        /// </summary>
        private IEnumerable<IDeviceOption> installedOptions;
        private List<IDeviceOption> installedOptionsList;
        /// <summary>
        /// Lazy filter over MediaSources; the list below is the snapshot the media-source loop
        /// walks.
        /// </summary>
        private IEnumerable<Core.Modules.ModelSpecificOptions.IMediaSource> mediaSources;
        private List<Core.Modules.ModelSpecificOptions.IMediaSource> mediaSourcesList;

        /// <summary>
        /// Colour selection passed to the renderer; it takes the container's Select3DColor only
        /// when that value is non-zero.
        /// </summary>
        private UInt16 nSelect3DColor = 0;

        /// <summary>
        /// Static, so shared by all instances: the value returned by the most recent
        /// Generate3DDevicePreview call.
        /// </summary>
        private static UInt32 dwHighlight = 0;
        /// <summary>
        /// Copy of dwHighlight taken just before the renderer overwrites it, so the renderer
        /// receives the previous selection.
        /// </summary>
        private UInt32 dwPrevSelected = 0;
        /// <summary>
        /// Static and shared by all instances; whichever change callback ran last decides whether
        /// the source or the destination value is sent to the renderer.
        /// </summary>
        private static bool bFromSource = true;

        #endregion

        #region Constructor/Destructor

        public DevicePreview()
        {
            // Loads the XAML that defines DeviceBorder and deviceBitmapImage; UpdateDevicePreview
            // reads the first and writes the second.
            InitializeComponent();
        }

        #endregion
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // When Alt is involved WPF reports Key.System and puts the real key in SystemKey, so
            // taking SystemKey when it is set catches F1 with or without Alt.
            Key eKey = e.SystemKey == 0 ? e.Key : e.SystemKey;

            if (eKey == Key.F1)
            {
                HelpProvider.DisplayHTML(HelpHTML.IDH_OverviewImages);
            }
        }

        #region Private Method

        /// <summary>
        /// The sender and event arguments are not used; both change callbacks pass nulls. The whole
        /// body runs inside a try whose catch is empty, so any exception leaves the previously
        /// shown image in place.
        /// </summary>
        private void UpdateDevicePreview(object sender, EventArgs e)
        {
            try
            {
                DevicePreviewDesktopImpl impl = new DevicePreviewDesktopImpl();

                Int32 nWidth = 0;
                Int32 nHeight = 0;

                if (impl != null)
                {
                    // Initialize is paired with the Destroy call at the end of this block; the
                    // renderer calls come between them.
                    impl.Initialize();

                    iVendor = GlobalSettings.VendorId;
                    iGroup = GlobalSettings.ExtGroupIdValue;

                    // Taken again on every call, so a new DataContext is used on the next property
                    // change.
                    vmContainer = DataContext as ViewModelContainer;

                    if (vmContainer != null)
                    {
                        // Only options marked installed take part in the bit mask.
                        this.installedOptions = vmContainer.helpCont.MsoContainer.PrintSetUp.Where<IDeviceOption>(x => x.IsInstalled);
                        this.installedOptionsList = new List<IDeviceOption>(this.installedOptions);

                        // Must run before the media-source pass, because the TrayB and Tray3 rules
                        // there test bit 0x100000, which this pass sets.
                        GetDeviceInstalledByDeviceOption();

                        this.mediaSources = vmContainer.helpCont.MsoContainer.MediaSources.Where<Core.Modules.ModelSpecificOptions.IMediaSource>(x => x.IsAvailable);
                        this.mediaSourcesList = new List<Core.Modules.ModelSpecificOptions.IMediaSource>(this.mediaSources);

                        // Adds tray bits on top of the option bits already in dwDeviceInstalled.
                        GetDeviceInstalledByMediaSource();

                        // 3D Color Device Select ID Search
                        if (GlobalSettings.IsOEM)
                        {
                            // Either OEM branch sets the selection to zero; the container's
                            // Select3DColor below still replaces it whenever that value is
                            // non-zero.
                            if (GlobalSettings.OemResID == 3 || GlobalSettings.OemResID == 7 || GlobalSettings.OemResID == 8)
                            {
                                nSelect3DColor = 0;
                            }
                            else if (vmContainer.helpCont.MsoContainer.IsColorType3D)
                            {
                                nSelect3DColor = 0;
                            }
                        }

                        // A zero Select3DColor keeps whatever nSelect3DColor already held.
                        if (vmContainer.helpCont.MsoContainer.Select3DColor != 0)
                        {
                            nSelect3DColor = (ushort)vmContainer.helpCont.MsoContainer.Select3DColor;
                        }

                        // Create Preview
                        nWidth = (Int32)this.DeviceBorder.Width;
                        // The double sizes are truncated to whole pixels before the fit below.
                        nHeight = (Int32)this.DeviceBorder.Height;

                        // Fits the picture to width:height = 19:20 inside the border, using
                        // integer division. With width 380 and height 500, 500*19/20 = 475 and 380
                        // < 475; then 380*20/19 = 400 <= 500, so height becomes 400. With width
                        // 500 and height 400, 400*19/20 = 380 and 500 > 380, so width becomes 380.
                        // Both give 380x400. When the width already equals height*19/20, neither
                        // branch runs.
                        if (nWidth < (nHeight * 19 / 20))
                        {
                            if (((nWidth * 20 / 19) <= nHeight))
                            {
                                nHeight = (nWidth * 20 / 19);
                            }
                        }
                        else if ((nWidth > (nHeight * 19 / 20)) && (nWidth > (nHeight * 19 / 20)))
                        {
                            nWidth = (nHeight * 19 / 20);
                        }

                        // Saved before dwHighlight is replaced by this call's return value.
                        dwPrevSelected = dwHighlight;

                        bool bKmTypeA = vmContainer.helpCont.MsoContainer.IsKmTypeA;
                        // bStaple is true only when stapling is on and the chosen staple position
                        // is top-left.
                        StapleViewModel stapleViewModel = vmContainer.GetFeatureViewModel(FeatureType.Staple) as StapleViewModel;
                        bool bStaple = stapleViewModel.StapleBool && stapleViewModel.Staple.enumType.Equals(StapleValue.StapleTopLeft);
                        // The source path maps SourceValue to MediaSourceValueId through
                        // MapViewModelValueToValueId; the destination path sends the
                        // DestinationValue's underlying number unchanged.
                        if (bFromSource == true)
                        {
                            MediaSourceValueId eSrcValue = MapViewModelValueToValueId(this.DeviceSource);
                            dwHighlight = impl.Generate3DDevicePreview(nWidth, nHeight, iVendor, iGroup, dwDeviceInstalled, nSelect3DColor, dwPrevSelected, (uint)eSrcValue, bFromSource, bKmTypeA, bStaple, vmContainer.helpCont.MsoContainer.TrayAToMailbox);
                        }
                        else
                        {
                            dwHighlight = impl.Generate3DDevicePreview(nWidth, nHeight, iVendor, iGroup, dwDeviceInstalled, nSelect3DColor, dwPrevSelected, (uint)this.DeviceDestination, bFromSource, bKmTypeA, bStaple, vmContainer.helpCont.MsoContainer.TrayAToMailbox);
                        }

                        // Two-step read: first ask how many bytes the preview needs, then allocate
                        // and fill. A size of zero leaves the shown image unchanged.
                        UInt32 dwMemorySize = 0;
                        impl.Get3DDevicePreviewMemory(nWidth, nHeight, ref dwMemorySize);

                        if (dwMemorySize != 0)
                        {
                            // Allocate Unmanaged Memory
                            Byte[] byMemory = new Byte[dwMemorySize];

                            // The buffer is allocated at the reported size, and the zeroed managed
                            // array is copied in so the native side starts from a zeroed buffer.
                            IntPtr pMemory = Marshal.AllocHGlobal(byMemory.Length);

                            Marshal.Copy(byMemory, 0, pMemory, byMemory.Length);

                            // Get Device PreviewData from C++ Implementation
                            impl.Get3DDevicePreviewData(nWidth, nHeight, pMemory, ref dwMemorySize);

                            // Transmit PointerData to Byte
                            Marshal.Copy(pMemory, byMemory, 0, byMemory.Length);

                            // Free Unamanged Memory
                            Marshal.FreeHGlobal(pMemory);

                            // Show Device Preview
                            if (byMemory != null)
                            {
                                // from byte array to BitmapSource
                                var bitSource = (BitmapSource)new ImageSourceConverter().ConvertFrom(byMemory);
                                // ImageSourceConverter decodes the bytes as an encoded image
                                // stream, so the renderer's output must be a complete image file;
                                // bytes it cannot decode throw, and the outer catch swallows the
                                // error.
                                this.deviceBitmapImage.Source = bitSource;
                            }
                        }
                    }

                    // Runs whether or not a ViewModelContainer was found, closing the Initialize
                    // call above.
                    impl.Destroy();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// installedOptionsを元に、dwDeviceInstalledの値を算出します。
        /// </summary>
        private void GetDeviceInstalledByDeviceOption()
        {
            // These vendor/group rules add fixed bits before any option is examined; option cases
            // further down may clear them again, as Booklet and CenterFoldPunch do with 0x80000.
            if (1 == iVendor && 18 == iGroup || 2 == iVendor && 16 == iGroup)
            {
                dwDeviceInstalled = 0x80000 | dwDeviceInstalled;
            }
            if (2 == iVendor && 39 == iGroup || 2 == iVendor && 44 == iGroup)
            {
                dwDeviceInstalled = 0x80000 | dwDeviceInstalled;
            }
            if (1 == iVendor && 46 == iGroup)
            {
                dwDeviceInstalled = 0x400000 | dwDeviceInstalled;
            }
            if (2 == iVendor && 53 == iGroup || 2 == iVendor && 55 == iGroup)
            {
                dwDeviceInstalled = 0x80000 | dwDeviceInstalled;
            }
            if (2 == iVendor && 92 == iGroup || 2 == iVendor && 93 == iGroup)
            {
                dwDeviceInstalled = 0x80000 | dwDeviceInstalled;
            }
            if (3 == iVendor && 58 == iGroup || 3 == iVendor && 59 == iGroup)
            {
                dwDeviceInstalled = 0x80000 | dwDeviceInstalled;
            }
            if (2 == iVendor && 91 == iGroup)
            {
                dwDeviceInstalled = 0x400000 | dwDeviceInstalled;
            }
            if (2 == iVendor && 59 == iGroup || 2 == iVendor && 60 == iGroup)
            {
                dwDeviceInstalled = 0x400000 | dwDeviceInstalled;
            }

            // Walks the list from last to first. Order matters because some cases clear bits that
            // others set: Booklet clears 0x80000 and 0x400000, MultiTray clears 0x200000, and
            // DocumentFinisher can clear 0x400000. For the list [MultiTray, Punch], Punch runs
            // first and sets 0x200000, then MultiTray clears it. For [Punch, MultiTray], both
            // 0x800000 and 0x200000 remain.
            for (int IndexCount = installedOptionsList.Count - 1; IndexCount >= 0; IndexCount--)
            {
                // An option whose Description matches no case adds nothing. A repeated option only
                // ORs the same bits again.
                switch (installedOptionsList[IndexCount].Description)
                {
                    case DeviceDescriptionValue.JobSeparator:
                        // For these two pairs a JobSeparator sets 0x20000 in place of 0x10000.
                        if (2 == iVendor && 19 == iGroup || 2 == iVendor && 30 == iGroup)
                        {
                            dwDeviceInstalled = 0x20000 | dwDeviceInstalled;
                        }
                        else
                        {
                            dwDeviceInstalled = 0x10000 | dwDeviceInstalled;
                        }
                        break;
                    case DeviceDescriptionValue.PunchRear:
                    case DeviceDescriptionValue.Punch:
                        dwDeviceInstalled = 0x200000 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.Stapler:
                        dwDeviceInstalled = 0x100000 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.ZFold:
                        dwDeviceInstalled = 0x400000 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.PunchBooklet:
                    case DeviceDescriptionValue.Booklet:
                        // For the listed pairs a Booklet sets 0x20000 and 0x100000 and removes
                        // 0x80000 and 0x400000. This also removes bits set by the fixed rules
                        // above: vendor 1 group 46 gets 0x400000 at the top of the method and
                        // loses it here.
                        if (2 == iVendor && 39 == iGroup || 2 == iVendor && 42 == iGroup || 2 == iVendor && 43 == iGroup || 1 == iVendor && 46 == iGroup || 2 == iVendor && 53 == iGroup || 2 == iVendor && 54 == iGroup || 2 == iVendor && 56 == iGroup || 2 == iVendor && 55 == iGroup || 2 == iVendor && 59 == iGroup || 2 == iVendor && 60 == iGroup || 2 == iVendor && 79 == iGroup || 2 == iVendor && 80 == iGroup || 3 == iVendor && 54 == iGroup || 3 == iVendor && 35 == iGroup || 3 == iVendor && 36 == iGroup || 2 == iVendor && 91 == iGroup || 2 == iVendor && 92 == iGroup || 2 == iVendor && 93 == iGroup || 2 == iVendor && 94 == iGroup || 2 == iVendor && 95 == iGroup || 3 == iVendor && 34 == iGroup || 3 == iVendor && 51 == iGroup || 3 == iVendor && 52 == iGroup || 3 == iVendor && 62 == iGroup || 3 == iVendor && 63 == iGroup || 3 == iVendor && 64 == iGroup || 3 == iVendor && 65 == iGroup || 3 == iVendor && 58 == iGroup || 3 == iVendor && 59 == iGroup || 2 == iVendor && 44 == iGroup)
                        {
                            dwDeviceInstalled = 0x20000 | dwDeviceInstalled;
                            dwDeviceInstalled = 0x100000 | dwDeviceInstalled;
                            dwDeviceInstalled = dwDeviceInstalled & (~0x80000u);
                            dwDeviceInstalled = dwDeviceInstalled & (~0x400000u);
                        }
                        else
                        {
                            dwDeviceInstalled = 0x100000 | dwDeviceInstalled;
                        }
                        break;
                    case DeviceDescriptionValue.CenterFold:
                        dwDeviceInstalled = 0x400000 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.StapleSorter:
                        dwDeviceInstalled = 0x100000 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.PunchSorter:
                        dwDeviceInstalled = 0x200000 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.Mailbox:
                        // For these five pairs a Mailbox also adds 0x20000 besides 0x800000.
                        if (2 == iVendor && 79 == iGroup || (2 == iVendor && 80 == iGroup || (3 == iVendor && 54 == iGroup || (3 == iVendor && 35 == iGroup || 3 == iVendor && 36 == iGroup))))
                        {
                            dwDeviceInstalled = 0x20000 | dwDeviceInstalled;
                            dwDeviceInstalled = 0x800000 | dwDeviceInstalled;
                        }
                        else
                        {
                            dwDeviceInstalled = 0x800000 | dwDeviceInstalled;
                        }
                        break;
                    case DeviceDescriptionValue.JobTimer:
                        dwDeviceInstalled = 0x8000 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.CmykPrint:
                        dwDeviceInstalled = 0x200 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.CmykPrintPrinter:
                        dwDeviceInstalled = 0x400 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.CmykPrintScan:
                        dwDeviceInstalled = 0x100 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.PaperDelivery:
                        // For these two pairs PaperDelivery sets 0x100000; every other pair gets
                        // 0x1000000.
                        if (2 == iVendor && 19 == iGroup || 2 == iVendor && 30 == iGroup)
                        {
                            dwDeviceInstalled = 0x100000 | dwDeviceInstalled;
                        }
                        else
                        {
                            dwDeviceInstalled = 0x1000000 | dwDeviceInstalled;
                        }
                        break;
                    case DeviceDescriptionValue.CenterFoldPunch:
                        // 0x300000 is 0x200000 | 0x100000, so both bits are set at once. The pairs
                        // tested next are the same two that received 0x80000 at the top of the
                        // method.
                        dwDeviceInstalled = 0x300000 | dwDeviceInstalled;
                        if ((iVendor == 1 && iGroup == 18) || (iVendor == 2 && iGroup == 16))
                        {
                            dwDeviceInstalled = dwDeviceInstalled & (~0x80000u);
                        }
                        break;
                    case DeviceDescriptionValue.CenterFoldStaple:
                        dwDeviceInstalled = 0x100000 | dwDeviceInstalled;
                        if ((iVendor == 1 && iGroup == 18) || (iVendor == 2 && iGroup == 16))
                        {
                            dwDeviceInstalled = dwDeviceInstalled & (~0x80000u);
                        }
                        break;
                    case DeviceDescriptionValue.MultiTray:
                        // Adds 0x800000 and removes any 0x200000 set so far, including one set by
                        // a punch option processed earlier in the backward walk.
                        dwDeviceInstalled = 0x800000 | dwDeviceInstalled;
                        dwDeviceInstalled = dwDeviceInstalled & (~0x200000u);
                        break;
                    case DeviceDescriptionValue.InnerFinisher:
                        // Listed pairs get 0x200000; all other pairs get 0x400000.
                        if (2 == iVendor && 22 == iGroup || 1 == iVendor && 28 == iGroup || 1 == iVendor && 29 == iGroup || 2 == iVendor && 28 == iGroup || 2 == iVendor && 32 == iGroup || 2 == iVendor && 34 == iGroup || 1 == iVendor && 41 == iGroup || 2 == iVendor && 39 == iGroup || 2 == iVendor && 42 == iGroup || 2 == iVendor && 43 == iGroup || 2 == iVendor && 44 == iGroup || 1 == iVendor && 46 == iGroup || 2 == iVendor && 53 == iGroup || 2 == iVendor && 54 == iGroup || 2 == iVendor && 56 == iGroup || 2 == iVendor && 55 == iGroup || 2 == iVendor && 92 == iGroup || 2 == iVendor && 93 == iGroup || 2 == iVendor && 94 == iGroup || 2 == iVendor && 95 == iGroup || 3 == iVendor && 34 == iGroup || 3 == iVendor && 51 == iGroup || 3 == iVendor && 52 == iGroup || 3 == iVendor && 62 == iGroup || 3 == iVendor && 63 == iGroup || 3 == iVendor && 64 == iGroup || 3 == iVendor && 65 == iGroup || 3 == iVendor && 58 == iGroup || 3 == iVendor && 59 == iGroup || 2 == iVendor && 25 == iGroup)
                        {
                            dwDeviceInstalled = 0x200000 | dwDeviceInstalled;
                        }
                        else
                        {
                            dwDeviceInstalled = 0x400000 | dwDeviceInstalled;
                        }
                        break;
                    case DeviceDescriptionValue.InsertSheet:
                        dwDeviceInstalled = 0x80 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.DocumentFinisher:
                    case DeviceDescriptionValue.DocumentFinisher2:
                    case DeviceDescriptionValue.DocumentFinisher3:
                        // For the first group of pairs, 0x1020000 is 0x1000000 | 0x20000. The
                        // second group gets 0x20000 and 0x8000000 and loses 0x400000. All
                        // remaining pairs get only 0x8000000.
                        if (2 == iVendor && 37 == iGroup || 2 == iVendor && 38 == iGroup || 3 == iVendor && 32 == iGroup || 3 == iVendor && 33 == iGroup || 2 == iVendor && 97 == iGroup || 2 == iVendor && 99 == iGroup || 3 == iVendor && 48 == iGroup || 3 == iVendor && 49 == iGroup || 2 == iVendor && 51 == iGroup)
                        {
                            dwDeviceInstalled = 0x1020000 | dwDeviceInstalled;
                        }
                        else if (2 == iVendor && 39 == iGroup || 2 == iVendor && 42 == iGroup || 2 == iVendor && 43 == iGroup || 1 == iVendor && 46 == iGroup || 2 == iVendor && 53 == iGroup || 2 == iVendor && 54 == iGroup || 2 == iVendor && 56 == iGroup || 2 == iVendor && 55 == iGroup || 2 == iVendor && 59 == iGroup || 2 == iVendor && 60 == iGroup || 2 == iVendor && 79 == iGroup || 3 == iVendor && 54 == iGroup || 3 == iVendor && 35 == iGroup || 3 == iVendor && 36 == iGroup || 2 == iVendor && 80 == iGroup || 2 == iVendor && 91 == iGroup || 2 == iVendor && 92 == iGroup || 2 == iVendor && 93 == iGroup || 2 == iVendor && 94 == iGroup || 2 == iVendor && 95 == iGroup || 3 == iVendor && 34 == iGroup || 3 == iVendor && 51 == iGroup || 3 == iVendor && 52 == iGroup || 3 == iVendor && 62 == iGroup || 3 == iVendor && 63 == iGroup || 3 == iVendor && 64 == iGroup || 3 == iVendor && 65 == iGroup || 3 == iVendor && 58 == iGroup || 3 == iVendor && 59 == iGroup || 2 == iVendor && 44 == iGroup)
                        {
                            dwDeviceInstalled = 0x20000 | dwDeviceInstalled;
                            dwDeviceInstalled = 0x8000000 | dwDeviceInstalled;
                            dwDeviceInstalled = dwDeviceInstalled & (~0x400000u);
                        }
                        else
                        {
                            dwDeviceInstalled = 0x8000000 | dwDeviceInstalled;
                        }
                        break;
                    case DeviceDescriptionValue.JobSeparatorTray:
                        // 0x38 is 0x20 | 0x10 | 0x8, three bits at once.
                        dwDeviceInstalled = 0x38 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.BookletTray:
                        // 0x340 is 0x200 | 0x100 | 0x40, three bits at once.
                        dwDeviceInstalled = 0x340 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.Collator:
                        dwDeviceInstalled = 0x10000 | dwDeviceInstalled;
                        break;
                    case DeviceDescriptionValue.SideTray:
                        dwDeviceInstalled = 0x40 | dwDeviceInstalled;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Adds tray bits for each media source in the list, then applies fixed rules that depend
        /// only on the vendor/group pair and on container flags.
        /// </summary>
        private void GetDeviceInstalledByMediaSource()
        {
            // Walks forward, so the last of the sources that clear or set the same bits decides
            // the result. For [Tray1, Tray2], Tray1 sets 0x4 and Tray2 clears it. For [Tray2,
            // Tray1], 0x4 remains.
            for (int IndexCount = 0; IndexCount < mediaSourcesList.Count; IndexCount++)
            {
                if (mediaSourcesList[IndexCount].IsAvailable)
                {
                    // Any SourceValue with no explicit mapping comes back as DMBIN_MANUAL and
                    // lands in that case. Mapped values with no case here, such as DMBIN_AUTO,
                    // TrayA2, TrayC1 and TrayC4, add nothing.
                    switch (MapViewModelValueToValueId(mediaSourcesList[IndexCount].Value))
                    {
                        case MediaSourceValueId.ManualLong:
                            dwDeviceInstalled = 0x1 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.ManualLongColor:
                            // For these pairs a colour manual source sets 0x100, while a black
                            // manual source below clears 0x100 again. If both are present and
                            // black comes later, 0x100 ends up cleared.
                            if ((2 == iVendor && 37 == iGroup) || (3 == iVendor && 32 == iGroup) || (3 == iVendor && 33 == iGroup) || (2 == iVendor && 96 == iGroup) || (2 == iVendor && 97 == iGroup) || (2 == iVendor && 98 == iGroup) || (2 == iVendor && 99 == iGroup) || (3 == iVendor && 48 == iGroup) || (3 == iVendor && 49 == iGroup) || (2 == iVendor && 38 == iGroup))
                            {
                                dwDeviceInstalled = 0x100 | dwDeviceInstalled;
                            }
                            else
                            {
                                dwDeviceInstalled = 0x2 | dwDeviceInstalled;
                            }
                            break;
                        case MediaSourceValueId.ManualLongBlack:
                            if ((2 == iVendor && 37 == iGroup) || (3 == iVendor && 32 == iGroup) || (3 == iVendor && 33 == iGroup) || (2 == iVendor && 96 == iGroup) || (2 == iVendor && 97 == iGroup) || (2 == iVendor && 98 == iGroup) || (2 == iVendor && 99 == iGroup) || (3 == iVendor && 48 == iGroup) || (3 == iVendor && 49 == iGroup) || (2 == iVendor && 38 == iGroup))
                            {
                                dwDeviceInstalled = dwDeviceInstalled & (~0x100u);
                                dwDeviceInstalled = 0x2 | dwDeviceInstalled;
                                dwDeviceInstalled = 0x4 | dwDeviceInstalled;
                            }
                            else
                            {
                                dwDeviceInstalled = 0x4 | dwDeviceInstalled;
                            }
                            break;
                        case MediaSourceValueId.TrayA:
                            // For these two pairs TrayA removes 0x2 and 0x4. The next list of
                            // pairs deliberately adds nothing, and all other pairs get 0x8.
                            if ((1 == iVendor && 18 == iGroup) || (2 == iVendor && 16 == iGroup))
                            {
                                dwDeviceInstalled = dwDeviceInstalled & (~0x2u);
                                dwDeviceInstalled = dwDeviceInstalled & (~0x4u);
                            }
                            else if (2 == iVendor && 39 == iGroup || 2 == iVendor && 42 == iGroup || 2 == iVendor && 43 == iGroup || 1 == iVendor && 46 == iGroup || 2 == iVendor && 53 == iGroup || 2 == iVendor && 54 == iGroup || 2 == iVendor && 56 == iGroup || 2 == iVendor && 55 == iGroup || 2 == iVendor && 59 == iGroup || 2 == iVendor && 60 == iGroup || 2 == iVendor && 91 == iGroup || 2 == iVendor && 92 == iGroup || 2 == iVendor && 93 == iGroup || 2 == iVendor && 94 == iGroup || 2 == iVendor && 95 == iGroup || 3 == iVendor && 34 == iGroup || 3 == iVendor && 51 == iGroup || 3 == iVendor && 52 == iGroup || 3 == iVendor && 62 == iGroup || 3 == iVendor && 63 == iGroup || 3 == iVendor && 64 == iGroup || 3 == iVendor && 65 == iGroup || 3 == iVendor && 58 == iGroup || 3 == iVendor && 59 == iGroup || 2 == iVendor && 44 == iGroup)
                            {
                                /* 何もしない */
                            }
                            else
                            {
                                dwDeviceInstalled = 0x8 | dwDeviceInstalled;
                            }
                            break;
                        case MediaSourceValueId.TrayB:
                            if (1 == iVendor && 18 == iGroup || (2 == iVendor && 16 == iGroup))
                            {
                                dwDeviceInstalled = 0x2 | dwDeviceInstalled;
                                dwDeviceInstalled = dwDeviceInstalled & (~0x4u);
                                // Bit 0x100000 can only come from the option pass, which is why
                                // that pass must run first.
                                if ((dwDeviceInstalled & 0x100000) == 0x100000)
                                {
                                    dwDeviceInstalled = 0x1000000 | dwDeviceInstalled;
                                }
                            }
                            else
                            {
                                dwDeviceInstalled = 0x10 | dwDeviceInstalled;
                            }
                            break;
                        case MediaSourceValueId.TrayC:
                            dwDeviceInstalled = 0x20 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.DMBIN_MANUAL:
                            // Vendor 1 gets 0x800 and vendor 2 gets 0x1000; any other vendor gets
                            // no bit for this source.
                            if (1 == iVendor)
                            {
                                dwDeviceInstalled = 0x800 | dwDeviceInstalled;
                            }
                            else if (2 == iVendor)
                            {
                                dwDeviceInstalled = 0x1000 | dwDeviceInstalled;
                            }
                            break;
                        case MediaSourceValueId.Tray5:
                            dwDeviceInstalled = 0x1000 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.DMBIN_LARGECAPACITY:
                        case MediaSourceValueId.RemovableTray6:
                        case MediaSourceValueId.RemovableTray7:
                            if (2 == iVendor && 13 == iGroup)
                            {
                                dwDeviceInstalled = 0x200 | dwDeviceInstalled;
                            }
                            else
                            {
                                dwDeviceInstalled = 0x100 | dwDeviceInstalled;
                            }
                            break;
                        case MediaSourceValueId.RemovableTray5:
                            dwDeviceInstalled = 0x200 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.Tray4:
                            dwDeviceInstalled = 0x400 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.Tray1:
                            dwDeviceInstalled = 0x4 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.Tray2:
                            // Clears 0x2 and 0x4 and sets nothing itself.
                            dwDeviceInstalled = dwDeviceInstalled & (~0x2u);
                            dwDeviceInstalled = dwDeviceInstalled & (~0x4u);
                            break;
                        case MediaSourceValueId.Tray3:
                            // Same bit handling as TrayB for the pairs vendor 1 group 18 and
                            // vendor 2 group 16, but here it applies to every pair.
                            dwDeviceInstalled = 0x2 | dwDeviceInstalled;
                            dwDeviceInstalled = dwDeviceInstalled & (~0x4u);
                            if ((dwDeviceInstalled & 0x100000) == 0x100000)
                            {
                                dwDeviceInstalled = 0x1000000 | dwDeviceInstalled;
                            }
                            break;
                        case MediaSourceValueId.RemovableTray1:
                            dwDeviceInstalled = 0x2 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.RemovableTray2:
                            dwDeviceInstalled = 0x4 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.RemovableTray3:
                            dwDeviceInstalled = 0x8 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.RemovableTray4:
                            dwDeviceInstalled = 0x10 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.TrayA1:
                            if (2 == iVendor && 79 == iGroup || (2 == iVendor && 80 == iGroup || (3 == iVendor && 54 == iGroup || (3 == iVendor && 35 == iGroup || 3 == iVendor && 36 == iGroup))))
                            {
                                dwDeviceInstalled = 0x100 | dwDeviceInstalled;
                            }
                            else
                            {
                                dwDeviceInstalled = 0x8 | dwDeviceInstalled;
                            }
                            break;
                        case MediaSourceValueId.TrayC3:
                            dwDeviceInstalled = 0x40 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.Tray6:
                            dwDeviceInstalled = 0x40 | dwDeviceInstalled;
                            break;
                        case MediaSourceValueId.Tray7:
                            dwDeviceInstalled = 0x40 | dwDeviceInstalled;
                            break;
                    }
                }
            }

            // From here on the bits depend only on container flags and the vendor/group pair, not
            // on the list contents.
            if (this.vmContainer.helpCont.MsoContainer.DuplexIsCass1)
            {
                dwDeviceInstalled = 0x1 | dwDeviceInstalled;
            }

            if (2 == iVendor && 16 == iGroup)
            {
                dwDeviceInstalled = 0x800 | dwDeviceInstalled;
            }

            // Pairs that receive bit 0x4000000 whatever the media sources are.
            bool isCassette4LID4 = ((2 == iVendor && 17 == iGroup) || (2 == iVendor && 18 == iGroup) || (2 == iVendor && 21 == iGroup) || (2 == iVendor && 22 == iGroup) || (2 == iVendor && 25 == iGroup) || (2 == iVendor && 26 == iGroup) || (2 == iVendor && 27 == iGroup) || (2 == iVendor && 34 == iGroup) || (2 == iVendor && 35 == iGroup) || (2 == iVendor && 36 == iGroup) || (2 == iVendor && 28 == iGroup) || (2 == iVendor && 30 == iGroup));

            if (isCassette4LID4)
            {
                dwDeviceInstalled = 0x4000000 | dwDeviceInstalled;
            }

            if (2 == iVendor && 23 == iGroup)
            {
                dwDeviceInstalled = 0x2000000 | dwDeviceInstalled;
            }

            if (this.vmContainer.helpCont.MsoContainer.IsSupportDP)
            {
                // The <= tests cover every group from 32 upward for vendor 3 and from 37 upward
                // for vendor 2, not just listed values. For vendor 2 group 40, DP support gives
                // 0x4000000; without it the else branch gives 0x2000000.
                if ((2 == iVendor && 29 == iGroup) || (3 == iVendor && 32 <= iGroup) || (2 == iVendor && 37 <= iGroup))
                {
                    dwDeviceInstalled = 0x4000000 | dwDeviceInstalled;
                }
            }
            else if ((2 == iVendor && 29 == iGroup) || (2 == iVendor && 37 <= iGroup))
            {
                dwDeviceInstalled = 0x2000000 | dwDeviceInstalled;
            }

            // These pairs always get 0x400000, added after all list-driven bits.
            if ((2 == iVendor && 37 == iGroup) || (2 == iVendor && 38 == iGroup) || (3 == iVendor && 32 == iGroup) || (3 == iVendor && 33 == iGroup) || (2 == iVendor && 96 == iGroup) || (2 == iVendor && 97 == iGroup) || (2 == iVendor && 98 == iGroup) || (2 == iVendor && 99 == iGroup) || (3 == iVendor && 48 == iGroup) || (3 == iVendor && 49 == iGroup) || (2 == iVendor && 51 == iGroup))
            {
                dwDeviceInstalled = 0x400000 | dwDeviceInstalled;
            }
        }

        /// <summary>
        /// Converts a view-model source value to the media-source id the bit rules and the renderer
        /// use. It is called both by the media-source pass and by the source branch of
        /// UpdateDevicePreview. Any value not listed falls through to DMBIN_MANUAL.
        /// </summary>
        private MediaSourceValueId MapViewModelValueToValueId(SourceValue sourceValue)
        {
            return sourceValue switch
            {
                SourceValue.Auto => MediaSourceValueId.DMBIN_AUTO,
                SourceValue.ManualLong => MediaSourceValueId.ManualLong,
                SourceValue.ManualLongClr => MediaSourceValueId.ManualLongColor,
                SourceValue.ManualLongBlk => MediaSourceValueId.ManualLongBlack,
                SourceValue.TrayA => MediaSourceValueId.TrayA,
                SourceValue.TrayA1 => MediaSourceValueId.TrayA1,
                SourceValue.TrayA2 => MediaSourceValueId.TrayA2,
                SourceValue.RemovableTray5 => MediaSourceValueId.RemovableTray5,
                SourceValue.TrayB => MediaSourceValueId.TrayB,
                SourceValue.TrayC => MediaSourceValueId.TrayC,
                SourceValue.TrayC1 => MediaSourceValueId.TrayC1,
                SourceValue.TrayC3 => MediaSourceValueId.TrayC3,
                SourceValue.TrayC4 => MediaSourceValueId.TrayC4,
                SourceValue.RemovableTray1 => MediaSourceValueId.RemovableTray1,
                SourceValue.RemovableTray2 => MediaSourceValueId.RemovableTray2,
                SourceValue.RemovableTray3 => MediaSourceValueId.RemovableTray3,
                SourceValue.RemovableTray4 => MediaSourceValueId.RemovableTray4,
                SourceValue.RemovableTray6 => MediaSourceValueId.RemovableTray6,
                SourceValue.RemovableTray7 => MediaSourceValueId.RemovableTray7,
                SourceValue.Tray5 => MediaSourceValueId.Tray5,
                SourceValue.Tray6 => MediaSourceValueId.Tray6,
                SourceValue.Tray7 => MediaSourceValueId.Tray7,
                _ => MediaSourceValueId.DMBIN_MANUAL,
            };
        }
        #endregion

        #region DependencyProperty 登録

        /// <summary>
        /// Default is Auto, which maps to DMBIN_AUTO. WPF runs the change callback only when the
        /// effective value really changes, so setting the same value again does not redraw.
        /// </summary>
        public static readonly DependencyProperty
          DeviceSourceProperty = DependencyProperty.Register(
              "DeviceSource", typeof(SourceValue), typeof(DevicePreview),
              new FrameworkPropertyMetadata(SourceValue.Auto, FrameworkPropertyMetadataOptions.None,
              new PropertyChangedCallback(OnDeviceSourceChanged),
              new CoerceValueCallback(CoerceDeviceSource)), new ValidateValueCallback(IsValidDeviceSource));

        public SourceValue DeviceSource
        {
            get
            {
                return (SourceValue)GetValue(DeviceSourceProperty);
            }
            set
            {
                SetValue(DeviceSourceProperty, value);
            }
        }

        /// <summary>
        /// Default is None. As with DeviceSource, only a real value change triggers a redraw.
        /// </summary>
        public static readonly DependencyProperty
         DeviceDestinationProperty = DependencyProperty.Register(
             "DeviceDestination", typeof(DestinationValue), typeof(DevicePreview),
             new FrameworkPropertyMetadata(DestinationValue.None, FrameworkPropertyMetadataOptions.None,
             new PropertyChangedCallback(OnDeviceDestinationChanged),
             new CoerceValueCallback(CoerceDeviceDestination)), new ValidateValueCallback(IsValidDeviceDestination));


        /// <summary>
        /// デバイスプレビューCallback
        /// </summary>
        private static void OnDeviceSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The flag is set before the redraw so UpdateDevicePreview takes the source branch.
            // Because the flag is static, it also decides which value any other instance sends on
            // its next redraw.
            if (d is DevicePreview devicePreview)
            {
                bFromSource = true;
                devicePreview.UpdateDevicePreview(null, null);
            }
        }

        /// <summary>
        /// Returns the value unchanged, so no coercion is applied.
        /// </summary>
        private static object CoerceDeviceSource(DependencyObject d, object value)
        {
            return value;
        }

        /// <summary>
        /// Accepts every value, including numbers outside the enum.
        /// </summary>
        private static bool IsValidDeviceSource(object value)
        {
            return true;
        }

        public DestinationValue DeviceDestination
        {
            get
            {
                return (DestinationValue)GetValue(DeviceDestinationProperty);
            }
            set
            {
                SetValue(DeviceDestinationProperty, value);
            }
        }


        /// <summary>
        /// デバイスプレビューCallback
        /// </summary>
        private static void OnDeviceDestinationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clears the shared flag so the next redraw, in this or any other instance, sends the
            // destination value.
            if (d is DevicePreview devicePreview)
            {
                bFromSource = false;
                devicePreview.UpdateDevicePreview(null, null);
            }
        }

        /// <summary>
        /// Pass-through like CoerceDeviceSource; the destination value is stored exactly as set.
        /// </summary>
        private static object CoerceDeviceDestination(DependencyObject d, object value)
        {
            return value;
        }

        /// <summary>
        /// Accepts every value, so any DestinationValue number reaches the renderer as is.
        /// </summary>
        private static bool IsValidDeviceDestination(object value)
        {
            return true;
        }
        #endregion
    }
}
