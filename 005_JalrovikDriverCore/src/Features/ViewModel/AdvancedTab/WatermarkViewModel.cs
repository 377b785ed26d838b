/*
 * Edits the page watermark of a print job and maps it to the PageWatermark feature of the print
 * ticket, with its parameters and sub-features. InitializeDataFromPrintTicketPrintCapabilities
 * must run first. It builds one Watermark from the ticket, taking capability defaults where the
 * ticket has no value, and a New entry copied from it. It also reads the page selection, page
 * range, cover choice and installed fonts. The window then calls InitializeUIState, edits the
 * chosen watermark through the commands and properties, and gets answers from the view through
 * four events. WriteToPrintTicket writes the chosen watermark back with its free texts
 * base64-encoded, and SaveState and RestoreState keep copies of the list and the choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab.EventArguments;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Helpers.Events;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Features.ViewModel.AdvancedTab
{
    /// <summary>
    /// Watermark (PageWatermark): a text or an image printed on the pages, edited in the watermark window
    /// </summary>
    public class WatermarkViewModel : FeatureViewModelWithPTPCFeature
    {
        #region Enums
        /// <summary>
        /// Identifies this feature to HandleValue and HandleRestoreStateFeatureType.
        /// </summary>
        public enum FVMValue
        {
            Watermark
        }

        /// <summary>
        /// Options of the PageWatermark feature, written to the ticket by their ToString names; at
        /// initialization BitmapGraphic gives an image watermark and any other option gives a text
        /// one.
        /// </summary>
        public enum WatermarkValue
        {
            None,
            Text,
            BitmapGraphic
        }
        #endregion

        #region Constants
        /// <summary>
        /// Passed to the base constructor as this model's name.
        /// </summary>
        protected const string viewModelName = "WatermarkViewModel";
        /// <summary>
        /// Property names for change notifications, also used as keys in the saved state.
        /// </summary>
        protected const string WatermarkOptionProperty = "WatermarkOption";
        protected const string WatermarkBoolProperty = "WatermarkBool";
        protected const string WatermarkProperty = "Watermark";
        protected const string WatermarkListProperty = "WatermarkList";
        protected const string WatermarkIndexProperty = "WatermarkIndex";
        /// <summary>
        /// Holds "WatermarkTypeProp" to match the property of that name, not the enum type
        /// WatermarkType it returns.
        /// </summary>
        protected const string WatermarkTypeProperty = "WatermarkTypeProp";
        protected const string TextColorTypeProperty = "TextColorType";
        protected const string TextColorTypeListProperty = "TextColorTypeList";
        protected const string PageSelectionProperty = "PageSelection";
        protected const string PageRangeProperty = "PageRange";
        protected const string PrintOnCoverProperty = "PrintOnCover";

        // print ticket names of the watermark
        protected const string PrintOnCoverName = "PrintOnCover";
        /// <summary>
        /// The option OnlyOnSpecifiedPages of the page selection sub-feature stands for
        /// PageSelectionValue.PageList; other selections are written under their enum names.
        /// </summary>
        protected const string PageSelectionName = "PageWatermarkPageSelection";
        protected const string PageSelectionPageList = "OnlyOnSpecifiedPages";
        /// <summary>
        /// Local names of the watermark's name property and parameters; each is paired with a
        /// namespace URI, psk or kxPrivate, wherever it is read or written.
        /// </summary>
        protected const string NameName = "PageWatermarkName";
        protected const string TextName = "PageWatermarkTextText";
        protected const string FontNameName = "PageWatermarkTextFontName";
        protected const string FontStyleName = "PageWatermarkTextFontStyle";
        protected const string FontSizeName = "PageWatermarkTextFontSize";
        protected const string TextColorName = "PageWatermarkTextColor";
        protected const string TransparencyName = "PageWatermarkTransparency";
        protected const string AngleName = "PageWatermarkTextAngle";
        protected const string OffsetXName = "PageWatermarkOriginPositionX";
        protected const string OffsetYName = "PageWatermarkOriginPositionY";
        protected const string FilePathName = "PageWatermarkBitmapFilePath";
        protected const string ImageColorName = "PageWatermarkBitmapColor";
        protected const string ScaleOptionName = "PageWatermarkScaleOption";
        protected const string ScaleName = "PageWatermarkBitmapScaleValue";
        protected const string RotateName = "PageWatermarkRotateAroundCenterOption";
        protected const string PageRangeName = "PageWatermarkPageRange";
        #endregion

        #region Private Variables
        /// <summary>
        /// Current PageWatermark option; WatermarkBool is false while it is null or None.
        /// </summary>
        protected FListElement<WatermarkValue> _WatermarkOption = null;
        protected List<FListElement<WatermarkValue>> _WatermarkOptionList = null;
        /// <summary>
        /// The chosen watermark; WriteToPrintTicket writes this one.
        /// </summary>
        protected Watermark _Watermark = null;
        /// <summary>
        /// Copy of the chosen watermark, taken when the window opens or the selection moves on;
        /// Cancel puts it back.
        /// </summary>
        protected Watermark _PrevWatermark = null;
        /// <summary>
        /// Watermarks of this session; the first item is the New entry, whose settings start each
        /// new watermark.
        /// </summary>
        protected ObservableCollectionEx<Watermark> _WatermarkList = null;
        protected List<FListElement<WatermarkType>> _WatermarkTypeList = null;
        /// <summary>
        /// Chosen text colour entry; its enumType holds the colour as "#AARRGGBB" text, the same
        /// string as Watermark.Text.Color.
        /// </summary>
        protected FListElement<string> _TextColorType = null;
        /// <summary>
        /// Built by InitializeUIState and null before it; the Watermark setter allows for the null.
        /// </summary>
        protected List<FListElement<string>> _TextColorTypeList = null;
        /// <summary>
        /// Font names from EnumFontGDI32, filled at initialization.
        /// </summary>
        protected List<string> _FontList = null;
        protected PageSelectionValue _PageSelection = PageSelectionValue.AllPages;
        protected string _PageRange = "";
        protected PrintOnCoverValue _PrintOnCover = PrintOnCoverValue.Off;

        /// <summary>
        /// One row: the feature's local name and its namespace URI.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[,]
        {
            { "PageWatermark", UriString.psk }
        };

        /// <summary>
        /// Static and passed unchanged to the base constructor, so every instance hands over the
        /// same arrays.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1;
        protected static FeatureType[] featureTypeSubscriptionPriority2;
        protected static FeatureType[] featureTypeSubscriptionPriority3;
        protected static FeatureType[] featureTypeSubscriptionPriority4;
        protected static FeatureType[] featureTypeSubscriptionPriority5;
        #endregion

        #region Events
        /// <summary>
        /// The argument is true when the window closes through OK and false through Cancel.
        /// </summary>
        public event EventHandler<bool> CloseDialogEvent;
        /// <summary>
        /// The handler fills ImageFileName; null means no file was chosen.
        /// </summary>
        public event EventHandler<ImageFileEventArgs> BrowseDialogOpenEvent;
        /// <summary>
        /// Raised by OK with the first input the chosen watermark lacks.
        /// </summary>
        public event EventHandler<WatermarkViewFocus> SetWatermarkFocusEvent;
        /// <summary>
        /// Raised by the PageRange setter when the text is rejected; the stored range stays as it
        /// was.
        /// </summary>
        public event EventHandler<InvalidInputEventArgs> InvalidInputEvent;
        #endregion

        #region Constructors
        public WatermarkViewModel(FeatureType featureType,
                                  ConstraintManager constraintManager,
                                  ViewModelContainer viewModelContainer,
                                  HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
                   featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2,
                   featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4,
                   featureTypeSubscriptionPriority5)
        {
            // CanExecute returns true for each command; the checks sit inside OK and
            // DeleteWatermark.
            OKCommand = new Command(x => { OK(); }, y => true);
            CancelCommand = new Command(x => { Cancel(); }, y => true);
            BrowseCommand = new Command(x => { Browse(); }, y => true);
            NewWatermarkCommand = new Command(x => { NewWatermark(); }, y => true);
            DeleteWatermarkCommand = new Command(x => { DeleteWatermark(); }, y => true);
        }
        #endregion

        #region PrintTicket Reads/Writes
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Without the PageWatermark feature the model reports STATUS_NOT_AVAILABLE and builds
            // no list, so _Watermark and _WatermarkList stay null.
            if (GetPTPCFeatureProperties<WatermarkValue>(null, null, vmPTPCFeatureName,
                ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
                ref _WatermarkOption, out _WatermarkOptionList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // the parameters not in the ticket (no watermark) hold the defaults of the capabilities
            Watermark watermark = new Watermark();
            // The ticket's watermark counts as a made one, so GetInvalidInput checks it.
            watermark.ItemType = WatermarkItemType.Custom;
            // Only BitmapGraphic gives an image watermark; None and Text both give a text one, so
            // a type is set even while no watermark prints.
            watermark.Type = (_WatermarkOption.enumType == WatermarkValue.BitmapGraphic) ? WatermarkType.Image : WatermarkType.Text;
            // The name is a property, not a parameter, so it has no capability default: a missing
            // name gives empty text.
            PSProperty name = kxPTPCHelper.GetPropertyFromPrintTicket(NameName, UriString.kxPrivate);
            watermark.Name = DecodeText(name?.Value ?? "");
            // Numbers that are missing or don't parse become 0 through GetParameterInt.
            watermark.Transparency = GetParameterInt(TransparencyName, UriString.psk);
            watermark.Angle = GetParameterInt(AngleName, UriString.psk);
            watermark.OffsetX = GetParameterInt(OffsetXName, UriString.kxPrivate);
            watermark.OffsetY = GetParameterInt(OffsetYName, UriString.kxPrivate);
            // Any value other than "On", including empty text, reads as false.
            watermark.RotateAroundCenter = GetParameter(RotateName, UriString.kxPrivate) == "On";
            watermark.Text.Text = DecodeText(GetParameter(TextName, UriString.psk));
            watermark.Text.FontName = DecodeText(GetParameter(FontNameName, UriString.kxPrivate));
            // Enum settings are parsed from the names WriteToPrintTicket writes with ToString,
            // e.g. "BoldItalic".
            watermark.Text.FontStyle = EnumUtil.ParseEnumDbg<FontStyle>(GetParameter(FontStyleName, UriString.kxPrivate));
            watermark.Text.FontSize = GetParameterInt(FontSizeName, UriString.psk);
            // The colour is kept as the ticket's text without base64 decoding, which matches
            // WriteToPrintTicket writing it plain.
            watermark.Text.Color = GetParameter(TextColorName, UriString.psk);
            watermark.Image.FilePath = DecodeText(GetParameter(FilePathName, UriString.kxPrivate));
            watermark.Image.Color = EnumUtil.ParseEnumDbg<ImageColorValue>(GetParameter(ImageColorName, UriString.kxPrivate));
            watermark.Image.ScaleOption = EnumUtil.ParseEnumDbg<ImageScaleOptionValue>(GetParameter(ScaleOptionName, UriString.kxPrivate));
            watermark.Image.Scale = GetParameterInt(ScaleName, UriString.kxPrivate);

            // the watermarks of this session: the New entry (the settings a new watermark starts from), and the ticket's one when it is printed
            Watermark newWatermark = watermark.Copy();
            // Being a copy, its edits here don't reach the ticket's watermark; only its text and
            // file path are cleared, so new watermarks keep the ticket's font, colour, scale and
            // position settings.
            newWatermark.ItemType = WatermarkItemType.New;
            newWatermark.Name = Resources.New;
            newWatermark.Text.Text = "";
            newWatermark.Image.FilePath = "";
            // The New entry goes in first; NewWatermark and DeleteWatermark find it by its
            // ItemType.
            _WatermarkList = new ObservableCollectionEx<Watermark>();
            _WatermarkList.Add(newWatermark);
            _Watermark = newWatermark;
            // When a watermark prints, the ticket's watermark becomes the second item and the
            // choice; otherwise only the New entry exists and is chosen.
            if (_WatermarkOption.enumType != WatermarkValue.None)
            {
                _WatermarkList.Add(watermark);
                _Watermark = watermark;
            }
            // One entry per WatermarkType member, in enum order: Text, then Image.
            _WatermarkTypeList = new List<FListElement<WatermarkType>>();
            foreach (WatermarkType type in Enum.GetValues(typeof(WatermarkType)))
            {
                _WatermarkTypeList.Add(new FListElement<WatermarkType>(type));
            }

            // Sub-features are read from the ticket's PageWatermark feature; a missing one gives
            // empty text to the parser.
            PSOption printOnCover = featureFromTicket.GetFeature(PrintOnCoverName, UriString.kxPrivate)?.GetSelectedOption();
            _PrintOnCover = EnumUtil.ParseEnumDbg<PrintOnCoverValue>(printOnCover?.LocalName ?? "");
            PSOption pageSelection = featureFromTicket.GetFeature(PageSelectionName, UriString.kxPrivate)?.GetSelectedOption();
            string selection = pageSelection?.LocalName ?? "";
            // The ticket option OnlyOnSpecifiedPages maps to PageList; the other option names
            // parse as enum names, e.g. FirstPageOnly.
            _PageSelection = (selection == PageSelectionPageList) ? PageSelectionValue.PageList : EnumUtil.ParseEnumDbg<PageSelectionValue>(selection);
            // Trimmed, so " 1-5 " is kept as "1-5".
            _PageRange = GetParameter(PageRangeName, UriString.kxPrivate).Trim();

            // Fonts come from the system, not from the ticket.
            _FontList = EnumFontGDI32.EnumFont_Win32();
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus WriteToPrintTicket()
        {
            // With no watermark only the None option is written; the parameters keep whatever the
            // ticket held.
            if (!WatermarkBool)
            {
                return SetPTPCFeatureOption(UriString.kxPrivate, WatermarkValue.None.ToString(), featureFromCap, featureFromTicket);
            }

            string encodedValue;
            // Only the parameters of the chosen type are written: text ones for a text watermark,
            // bitmap ones for an image.
            if (_Watermark.Type == WatermarkType.Text)
            {
                // The Text option is looked up under psk, while BitmapGraphic and None are looked
                // up under kxPrivate.
                SetPTPCFeatureOption(UriString.psk, WatermarkValue.Text.ToString(), featureFromCap, featureFromTicket);
                // Free text is base64-encoded, the reverse of DecodeText at initialization.
                StringEncoding.ConvertStringBytesToBase64(_Watermark.Text.Text, out encodedValue);
                SetParameter(TextName, UriString.psk, encodedValue);
                StringEncoding.ConvertStringBytesToBase64(_Watermark.Text.FontName, out encodedValue);
                SetParameter(FontNameName, UriString.kxPrivate, encodedValue);
                SetParameter(FontStyleName, UriString.kxPrivate, _Watermark.Text.FontStyle.ToString());
                SetPTPCParameterInt(FontSizeName, UriString.psk, kxPTPCHelper.GetParameterInitFromPrintTicket(FontSizeName, UriString.psk), _Watermark.Text.FontSize);
                SetParameter(TextColorName, UriString.psk, _Watermark.Text.Color);
            }
            else
            {
                SetPTPCFeatureOption(UriString.kxPrivate, WatermarkValue.BitmapGraphic.ToString(), featureFromCap, featureFromTicket);
                StringEncoding.ConvertStringBytesToBase64(_Watermark.Image.FilePath, out encodedValue);
                SetParameter(FilePathName, UriString.kxPrivate, encodedValue);
                SetParameter(ImageColorName, UriString.kxPrivate, _Watermark.Image.Color.ToString());
                SetParameter(ScaleOptionName, UriString.kxPrivate, _Watermark.Image.ScaleOption.ToString());
                SetPTPCParameterInt(ScaleName, UriString.kxPrivate, kxPTPCHelper.GetParameterInitFromPrintTicket(ScaleName, UriString.kxPrivate), _Watermark.Image.Scale);
                // Written only for image watermarks, as On or Off, matching the "On" test at
                // initialization.
                SetParameter(RotateName, UriString.kxPrivate, _Watermark.RotateAroundCenter ? "On" : "Off");
            }
            // Transparency, angle and offsets apply to both types and are written as integers.
            SetPTPCParameterInt(TransparencyName, UriString.psk, kxPTPCHelper.GetParameterInitFromPrintTicket(TransparencyName, UriString.psk), _Watermark.Transparency);
            SetPTPCParameterInt(AngleName, UriString.psk, kxPTPCHelper.GetParameterInitFromPrintTicket(AngleName, UriString.psk), _Watermark.Angle);
            SetPTPCParameterInt(OffsetXName, UriString.kxPrivate, kxPTPCHelper.GetParameterInitFromPrintTicket(OffsetXName, UriString.kxPrivate), _Watermark.OffsetX);
            SetPTPCParameterInt(OffsetYName, UriString.kxPrivate, kxPTPCHelper.GetParameterInitFromPrintTicket(OffsetYName, UriString.kxPrivate), _Watermark.OffsetY);
            // The name goes into a property rather than a parameter, base64 like the other free
            // texts.
            StringEncoding.ConvertStringBytesToBase64(_Watermark.Name, out encodedValue);
            SetPTPCPropertyString(NameName, UriString.kxPrivate, kxPTPCHelper.GetPropertyFromPrintTicket(NameName, UriString.kxPrivate), encodedValue);

            // A sub-feature option is picked from the capabilities; a missing sub-feature or
            // option gives STATUS_NG, which is not checked here.
            SetSubFeatureOption(PrintOnCoverName, UriString.psk, _PrintOnCover.ToString());
            // PageList is written as OnlyOnSpecifiedPages together with the range; other choices
            // write their enum name and leave the range parameter as it was.
            if (_PageSelection == PageSelectionValue.PageList)
            {
                SetSubFeatureOption(PageSelectionName, UriString.kxPrivate, PageSelectionPageList);
                SetParameter(PageRangeName, UriString.kxPrivate, _PageRange);
            }
            else
            {
                SetSubFeatureOption(PageSelectionName, UriString.kxPrivate, _PageSelection.ToString());
            }
            // Reports STATUS_OK whatever the individual writes returned.
            return ErrStatus.STATUS_OK;
        }

        // value of a parameter in the ticket, else its default in the capabilities
        protected string GetParameter(string name, string uri)
        {
            // The ticket's entry wins; an entry with no value gives empty text, not the default.
            PSParameterInit init = kxPTPCHelper.GetParameterInitFromPrintTicket(name, uri);
            if (init != null)
            {
                return init.Value ?? "";
            }
            // Otherwise the DefaultValue property of the capability definition is used, or empty
            // text when either is missing.
            PSParameterDef def = kxPTPCHelper.GetParameterDefFromPrintCapabilities(name, uri);
            return def?.GetProperty("DefaultValue", UriString.psf)?.Value ?? "";
        }

        protected int GetParameterInt(string name, string uri)
        {
            int value;
            // A failed parse leaves 0: "" and "abc" both give 0, while "-30" gives -30.
            int.TryParse(GetParameter(name, uri), out value);
            return value;
        }

        protected ErrStatus SetParameter(string name, string uri, string value)
        {
            // Writes to the ticket's entry for that parameter, found by its name and URI.
            return SetPTPCParameterString(name, uri, kxPTPCHelper.GetParameterInitFromPrintTicket(name, uri), value);
        }

        // the free texts are base64 in the ticket; the capabilities' defaults are plain
        protected static string DecodeText(string value)
        {
            // Used for each free text read at initialization: the name, text, font name and file
            // path.
            string text;
            StringEncoding.ConvertBase64ToStringBytes(value, out text);
            return text;
        }

        protected ErrStatus SetSubFeatureOption(string featureName, string optionUri, string optionName)
        {
            // Both the capability and ticket copies of the sub-feature are looked up under
            // kxPrivate, whatever optionUri is.
            PSFeature subFeatureFromCap = featureFromCap.GetFeature(featureName, UriString.kxPrivate);
            PSFeature subFeatureFromTicket = featureFromTicket.GetFeature(featureName, UriString.kxPrivate);
            if (subFeatureFromCap == null || subFeatureFromTicket == null)
            {
                return ErrStatus.STATUS_NG;
            }
            // The option is tried under the given URI first and then under kxPrivate, so
            // PrintOnCover, written with psk, still finds a kxPrivate option.
            PSOption option = subFeatureFromCap.GetOption(optionName, optionUri) ?? subFeatureFromCap.GetOption(optionName, UriString.kxPrivate);
            // The ticket's sub-feature gets the capability's option as its selected one.
            return (option == null) ? ErrStatus.STATUS_NG : subFeatureFromTicket.SetSelectedOption(option);
        }
        #endregion

        #region Window
        /// <summary>
        /// The watermark window opens: keeps the watermark to go back to, and lists the text colours
        /// </summary>
        public void InitializeUIState()
        {
            // Taken before any edit, so Cancel can go back to the watermark as it was when the
            // window opened.
            _PrevWatermark = _Watermark.Copy();

            _TextColorTypeList = new List<FListElement<string>>();
            // A colour printer gets the five TextColorValue colours, and any other printer gets
            // the three TextBWValue colours, in enum order, each named by a resource of the
            // member's name.
            if (helperContainer.MsoContainer.IsColorPrinter)
            {
                foreach (TextColorValue color in Enum.GetValues(typeof(TextColorValue)))
                {
                    // The value is formatted as eight hex digits, e.g. Red 0xFFFF0000 becomes
                    // "#FFFF0000", the same form as Watermark.Text.Color.
                    AddTextColor("#" + ((uint)color).ToString("X8"), ResourceHelper.GetStringFromResource(color.ToString()));
                }
            }
            else
            {
                foreach (TextBWValue color in Enum.GetValues(typeof(TextBWValue)))
                {
                    AddTextColor("#" + ((uint)color).ToString("X8"), ResourceHelper.GetStringFromResource(color.ToString()));
                }
            }
            // The Custom entry offers the last custom colour picked, or else the watermark's
            // current colour.
            string custom = _Watermark.Text.CustomColorSelected ?? _Watermark.Text.Color;
            // If that colour is already a fixed entry, Custom gets "#FFFFFFFF" instead, so the
            // Find below picks the fixed entry for the current colour.
            if (_TextColorTypeList.Find(x => x.enumType == custom) != null)
            {
                custom = "#FFFFFFFF";
            }
            AddTextColor(custom, Resources.Custom);

            // Null when the watermark's colour matches no entry.
            _TextColorType = _TextColorTypeList.Find(x => x.enumType == _Watermark.Text.Color);
            // The list is announced before the chosen entry and the watermark.
            NotifyPropertyChange(TextColorTypeListProperty);
            NotifyPropertyChange(TextColorTypeProperty);
            NotifyPropertyChange(WatermarkProperty);
        }

        protected void AddTextColor(string color, string name)
        {
            // Text colours carry no constraint.
            FListElement<string> element = new FListElement<string>(color, ConstraintType.None);
            element.displayName = name;
            _TextColorTypeList.Add(element);
        }

        /// <summary>
        /// The window leaves a watermark for another: the input of the left one to correct first, if any
        /// </summary>
        public Task<WatermarkViewFocus> ProcessSelectionChanged(Watermark watermark, Watermark prevWatermark)
        {
            // A null watermark or the New entry is never invalid, so leaving either never blocks.
            WatermarkViewFocus focus = GetInvalidInput(watermark);
            if (focus == WatermarkViewFocus.None)
            {
                // Only when the watermark passes does the kept copy move on, to prevWatermark or
                // to the chosen watermark when prevWatermark is null; Cancel returns to that copy.
                _PrevWatermark = (prevWatermark ?? _Watermark).Copy();
            }
            // Returned already complete; nothing runs asynchronously.
            return Task.FromResult(focus);
        }

        // the input a watermark lacks
        protected WatermarkViewFocus GetInvalidInput(Watermark watermark)
        {
            // The New entry is a template and is not checked.
            if (watermark == null || watermark.ItemType == WatermarkItemType.New)
            {
                return WatermarkViewFocus.None;
            }
            // Text or image is checked before the name, so a watermark lacking both reports only
            // the first; whitespace-only text counts as missing.
            if (watermark.Type == WatermarkType.Text && string.IsNullOrWhiteSpace(watermark.Text.Text))
            {
                return WatermarkViewFocus.Text;
            }
            if (watermark.Type == WatermarkType.Image && string.IsNullOrWhiteSpace(watermark.Image.FilePath))
            {
                return WatermarkViewFocus.Image;
            }
            if (string.IsNullOrWhiteSpace(watermark.Name))
            {
                return WatermarkViewFocus.Name;
            }
            return WatermarkViewFocus.None;
        }

        protected void OK()
        {
            // The window stays open while the chosen watermark lacks an input, and the view is
            // asked to focus that input.
            WatermarkViewFocus focus = GetInvalidInput(_Watermark);
            if (focus != WatermarkViewFocus.None)
            {
                SetWatermarkFocusEvent?.Invoke(this, focus);
                return;
            }
            // IsModified is set only when OK passes.
            IsModified = true;
            CloseDialogEvent?.Invoke(this, true);
        }

        protected void Cancel()
        {
            // The kept copy becomes the chosen watermark through the setter, which sets IsModified
            // and refreshes the colour entry and notifications.
            if (_PrevWatermark != null)
            {
                Watermark = _PrevWatermark;
            }
            CloseDialogEvent?.Invoke(this, false);
        }

        protected void Browse()
        {
            // A handler fills ImageFileName; with no handler it stays null and nothing changes.
            ImageFileEventArgs args = new ImageFileEventArgs();
            BrowseDialogOpenEvent?.Invoke(this, args);
            if (args.ImageFileName != null)
            {
                IsModified = true;
                _Watermark.Image.FilePath = args.ImageFileName;
                // Raised for the whole watermark because WatermarkImage sends no change
                // notifications of its own.
                NotifyPropertyChange(WatermarkProperty);
            }
        }

        /// <summary>
        /// A watermark joins the list, from the settings of the New entry, and is the one chosen
        /// </summary>
        protected void NewWatermark()
        {
            // First throws if the list has no New entry; the list is built with one, and
            // DeleteWatermark never removes it.
            Watermark watermark = _WatermarkList.First(x => x.ItemType == WatermarkItemType.New).Copy();
            watermark.ItemType = WatermarkItemType.Custom;
            // The name starts empty, and GetInvalidInput reports it once the text or image is
            // given.
            watermark.Name = "";
            _WatermarkList.Add(watermark);
            Watermark = watermark;
        }

        /// <summary>
        /// The chosen watermark leaves the list (the New entry stays); the New entry is chosen
        /// </summary>
        protected void DeleteWatermark()
        {
            // The New entry can't be deleted; the call does nothing.
            if (_Watermark.ItemType == WatermarkItemType.New)
            {
                return;
            }
            // Remove compares by reference, since Watermark does not override Equals.
            _WatermarkList.Remove(_Watermark);
            // The choice falls back to the New entry, found again by ItemType.
            Watermark = _WatermarkList.First(x => x.ItemType == WatermarkItemType.New);
        }

        // copies of the list's watermarks, in its order
        protected static ObservableCollectionEx<Watermark> CopyWatermarkList(ObservableCollectionEx<Watermark> list)
        {
            // Each item is copied, so the result shares no watermark with the source.
            ObservableCollectionEx<Watermark> copy = new ObservableCollectionEx<Watermark>();
            foreach (Watermark watermark in list)
            {
                copy.Add(watermark.Copy());
            }
            return copy;
        }

        /// <summary>
        /// Set in the constructor for the view to bind.
        /// </summary>
        public ICommand OKCommand { get; protected set; }
        public ICommand CancelCommand { get; protected set; }
        public ICommand BrowseCommand { get; protected set; }
        public ICommand NewWatermarkCommand { get; protected set; }
        public ICommand DeleteWatermarkCommand { get; protected set; }
        #endregion

        #region Public Properties
        /// <summary>
        /// A watermark is printed
        /// </summary>
        public bool WatermarkBool
        {
            get
            {
                return (_WatermarkOption != null) && (_WatermarkOption.enumType != WatermarkValue.None);
            }
            set
            {
                // Turning the watermark on picks the option from the chosen watermark's type,
                // BitmapGraphic for Image and Text for Text; turning it off picks None.
                WatermarkValue option = value ? ((_Watermark.Type == WatermarkType.Image) ? WatermarkValue.BitmapGraphic : WatermarkValue.Text) : WatermarkValue.None;
                HandleValue(ref _WatermarkOption, ref _WatermarkOptionList, WatermarkOptionProperty, null,
                            FVMValue.Watermark, _WatermarkOptionList.Find(x => x.enumType == option), WatermarkBoolProperty);
            }
        }

        public Watermark Watermark
        {
            get
            {
                return _Watermark;
            }
            set
            {
                // Null and the watermark already chosen are ignored, so choosing it again leaves
                // IsModified alone.
                if (value != null && value != _Watermark)
                {
                    IsModified = true;
                    _Watermark = value;
                    // The colour entry follows the new watermark's colour; it is null while the
                    // colour list is unbuilt or has no match.
                    _TextColorType = _TextColorTypeList?.Find(x => x.enumType == _Watermark.Text.Color);
                    NotifyPropertyChange(WatermarkProperty);
                    NotifyPropertyChange(WatermarkTypeProperty);
                    NotifyPropertyChange(TextColorTypeProperty);
                }
            }
        }

        /// <summary>
        /// The watermarks of this session; the first is the New entry
        /// </summary>
        public ObservableCollectionEx<Watermark> WatermarkList
        {
            get
            {
                return _WatermarkList;
            }
        }

        /// <summary>
        /// The chosen watermark prints its text or its image
        /// </summary>
        public WatermarkType WatermarkTypeProp
        {
            get
            {
                // Reads _Watermark directly, so it needs initialization to have built a watermark.
                return _Watermark.Type;
            }
            set
            {
                IsModified = true;
                // Only the watermark's type changes; the feature option follows it the next time
                // WatermarkBool is set, and WriteToPrintTicket branches on this type.
                _Watermark.Type = value;
                NotifyPropertyChange(WatermarkTypeProperty);
            }
        }

        public List<FListElement<WatermarkType>> WatermarkTypeList
        {
            get
            {
                return _WatermarkTypeList;
            }
        }

        public Watermark PrevWatermark
        {
            get
            {
                return _PrevWatermark;
            }
        }

        public FListElement<string> TextColorType
        {
            get
            {
                return _TextColorType;
            }
            set
            {
                // A null choice is ignored and the current colour is kept.
                if (value != null)
                {
                    IsModified = true;
                    _TextColorType = value;
                    // The entry's value is the "#AARRGGBB" text stored on the watermark and later
                    // written to the ticket.
                    _Watermark.Text.Color = value.enumType;
                    NotifyPropertyChange(TextColorTypeProperty);
                }
            }
        }

        public List<FListElement<string>> TextColorTypeList
        {
            get
            {
                return _TextColorTypeList;
            }
        }

        /// <summary>
        /// Fonts installed
        /// </summary>
        public List<string> FontList
        {
            get
            {
                return _FontList;
            }
        }

        public PageSelectionValue PageSelection
        {
            get
            {
                return _PageSelection;
            }
            set
            {
                // Set on every assignment, whatever the value.
                IsModified = true;
                SetProperty(ref _PageSelection, value, PageSelectionProperty);
            }
        }

        /// <summary>
        /// Pages of PageSelectionValue.PageList ("1-5,6,7-9"); a range not in that format is not taken
        /// </summary>
        public string PageRange
        {
            get
            {
                return _PageRange;
            }
            set
            {
                // null is checked as empty text.
                PageRangeParser parser = new PageRangeParser(value ?? "");
                // A range is taken only if its format parses and its numbers lie within
                // PageRangeParser's page limits; otherwise the view is told and _PageRange keeps
                // its last value.
                if (!parser.IsFormatValid || !parser.IsWithinMinMaxPageNumber)
                {
                    // The event argument names the PageList choice the input belongs to.
                    InvalidInputEvent?.Invoke(this, new InvalidInputEventArgs(PageSelectionValue.PageList.ToString()));
                    return;
                }
                IsModified = true;
                SetProperty(ref _PageRange, value, PageRangeProperty);
            }
        }

        public PrintOnCoverValue PrintOnCover
        {
            get
            {
                return _PrintOnCover;
            }
            set
            {
                // Set on every assignment, whatever the value.
                IsModified = true;
                SetProperty(ref _PrintOnCover, value, PrintOnCoverProperty);
            }
        }
        #endregion

        #region ViewModelState Save/Restore
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            HandleSaveStateFeatureType(_WatermarkOption, _WatermarkOptionList, WatermarkOptionProperty, propertyStorage);
            // Copies are saved, so later edits to the live watermarks don't change the saved
            // state.
            HandleSaveProperty(_Watermark.Copy(), WatermarkProperty, propertyStorage);
            HandleSaveProperty(CopyWatermarkList(_WatermarkList), WatermarkListProperty, propertyStorage);
            // The choice is saved as an index into the saved list, which is -1 when the chosen
            // watermark is not in the list, e.g. after Cancel put back a copy.
            HandleSaveProperty(_WatermarkList.IndexOf(_Watermark), WatermarkIndexProperty, propertyStorage);
            HandleSaveProperty(_PageSelection, PageSelectionProperty, propertyStorage);
            HandleSaveProperty(_PageRange, PageRangeProperty, propertyStorage);
            HandleSaveProperty(_PrintOnCover, PrintOnCoverProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // The feature option is restored first, with WatermarkBoolProperty passed as in the
            // WatermarkBool setter.
            HandleRestoreStateFeatureType(ref _WatermarkOption, _WatermarkOptionList, WatermarkOptionProperty, FVMValue.Watermark, type, propertyStorage, WatermarkBoolProperty);
            object watermark;
            object watermarkList;
            object watermarkIndex;
            // The list is used only if both the list and a non-negative index restore; otherwise
            // the single saved watermark is tried.
            if (VMCPropertyStorage.RestoreProperty<ObservableCollectionEx<Watermark>>(WatermarkListProperty, out watermarkList, propertyStorage) == ErrStatus.STATUS_OK && watermarkList is ObservableCollectionEx<Watermark>
                && VMCPropertyStorage.RestoreProperty<int>(WatermarkIndexProperty, out watermarkIndex, propertyStorage) == ErrStatus.STATUS_OK && (int)watermarkIndex >= 0)
            {
                // the list as it was, with the watermark chosen then
                _WatermarkList = CopyWatermarkList((ObservableCollectionEx<Watermark>)watermarkList);
                // The new list is announced before the choice.
                NotifyPropertyChange(WatermarkListProperty);
                // Goes through the setter, which sets IsModified and refreshes the colour entry;
                // the freshly copied item is never the current _Watermark, so the setter doesn't
                // skip it.
                Watermark = _WatermarkList[(int)watermarkIndex];
            }
            else if (VMCPropertyStorage.RestoreProperty<Watermark>(WatermarkProperty, out watermark, propertyStorage) == ErrStatus.STATUS_OK && watermark is Watermark)
            {
                // A copy, so the stored watermark is not edited later; it is not added to
                // _WatermarkList.
                Watermark = ((Watermark)watermark).Copy();
            }
            // The remaining values are restored as stored; the PageRange setter's check is not
            // applied.
            HandleRestoreProperty(ref _PageSelection, PageSelectionProperty, propertyStorage);
            HandleRestoreProperty(ref _PageRange, PageRangeProperty, propertyStorage);
            HandleRestoreProperty(ref _PrintOnCover, PrintOnCoverProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }
        #endregion
    }
}
