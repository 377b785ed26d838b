/*
 * Draws a scaled WPF preview of one printed sheet from the current print settings. Changes to any
 * of the paper dependency properties, and resizes of the control or of PaperGrid, call
 * UpdateDocumentPreview. That method sizes PaperBorder to fit and then calls UpdateLayoutPreview,
 * which clears PaperGrid and rebuilds it as a grid of logical-page canvases. For N-up, those
 * canvases get gray text lines, numbered circles and red order arrows, and then a physicalPage
 * canvas is overlaid with either a poster tiling or finishing marks: binding edge or gutter,
 * booklet numbers, staples, punch holes and a duplex corner. The feature view models come from the
 * ViewModelContainer in DataContext and are cached in fields that the Draw methods read, so those
 * methods in this file must run after UpdateLayoutPreview has assigned them. Staple, punch, duplex
 * and mixed-feeding edges all choose their edge with the same portrait-like test and the same
 * IsSingleOrientationFeedPaper check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.LayoutTab;
using Jalrovik.Driver.Core.Features.ViewModel.FinishingTab;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;
using Jalrovik.Driver.DesktopApp.Helpers.Help;

namespace Jalrovik.Driver.DesktopApp.Helpers.Controls
{
    /// <summary>
    /// Interaction logic for DocumentPreview.xaml
    /// </summary>
    public partial class DocumentPreview : UserControl
    {
        /// <summary>
        /// Pixels per paper unit for the whole sheet. UpdateDocumentPreview sets it when it fits
        /// PaperBorder into the available area, and UpdateLayoutPreview then uses it to turn
        /// PaperMargin into the pixel margin of PaperGrid for layouts with more than one cell. It
        /// holds its previous value until the next successful fit, so it can be stale while a size
        /// is zero.
        /// </summary>
        private double Scale { get; set; }
        /// <summary>
        /// Together with LastLogicalPageHeight, this records the pixel size of one logical page
        /// cell from the most recent UpdateLayoutPreview pass. For a single page that size equals
        /// PaperGrid's actual size; otherwise it is the oriented paper size times minScale.
        /// </summary>
        private double LastLogicalPageWidth { get; set; }
        private double LastLogicalPageHeight { get; set; }
        /// <summary>
        /// Reassigned from DataContext on every layout pass. The Draw methods and
        /// IsSingleOrientationFeedPaper dereference it without checking, so they may only run after
        /// UpdateLayoutPreview has found a ViewModelContainer.
        /// </summary>
        private ViewModelContainer vmContainer;
        /// <summary>
        /// A new Canvas is made on each layout pass for sheet-level marks and is added to PaperGrid
        /// after all the logical pages, so it renders on top of them. It has no Grid row or column
        /// set, so it sits in the first cell, and its children are placed with coordinates that
        /// span all of PaperGrid.
        /// </summary>
        private Canvas physicalPage;
        /// <summary>
        /// The BindAllDocuments feature view model. It supplies the feeding edge, the small-paper
        /// binding edges for portrait and landscape, the booklet binding edge and the X and Y
        /// gutter sizes in inches that most of the Draw methods read.
        /// </summary>
        private BindAllDocumentsViewModel feedingEdgeVM;
        /// <summary>
        /// Assigned in UpdateLayoutPreview and read by every edge-choosing branch in
        /// DrawFinishingEdge, DrawStaple, DrawPunch, DrawDuplex and DrawBookletPageNumber to tell
        /// portrait-like orientations from landscape-like ones.
        /// </summary>
        private OrientationViewModel orientationVM;
        /// <summary>
        /// Fetched in UpdateLayoutPreview just before DrawStaple. DrawDuplex also reads it, and it
        /// works because the staple view model is fetched earlier in the same pass, before the
        /// duplex test.
        /// </summary>
        private StapleViewModel stapleVM;
        private PunchViewModel punchVM;
        /// <summary>
        /// Font size in device-independent pixels for the N-up page numbers. It is used both to
        /// measure the number with FormattedText and to size the TextBlock that shows it, so the
        /// measurement matches what is drawn.
        /// </summary>
        private const int nHighlightDim = 10;

        /// <summary>
        /// Fetched at the start of each layout pass, before DrawPageOnCanvas reads NUpBool and
        /// NUpDirection. DrawFinishingEdge, DrawStaple and DrawPunch fetch it again from the
        /// container before reading it.
        /// </summary>
        private NUpViewModel nupVM;
        private DuplexViewModel duplexVM;
        private PosterViewModel posterVM;

        /// <summary>
        /// Gutter threshold in inches. A gutter at or below 0.2 draws no band or arrows. Above it,
        /// the excess is turned into pixels at 0.125 pixel per 0.01 inch, as DrawGutter and
        /// DrawFinishingEdge compute.
        /// </summary>
        private const double GutterBase = 0.2;

        public DocumentPreview()
        {
            // InitializeComponent must run first, because it creates PaperGrid and PaperBorder,
            // which the handlers below and every drawing method use.
            InitializeComponent();
            // Redraws whenever the control itself is resized. UpdateDocumentPreview does nothing
            // until the control has a positive actual size, so early calls before the first layout
            // are harmless.
            SizeChanged += (sender, e) =>
            {                
                UpdateDocumentPreview(null, null);
            };
            // All drawing reads PaperGrid.ActualWidth and ActualHeight, which can settle after the
            // control's own size change, for example after PaperBorder is resized or PaperGrid's
            // margin changes. Redrawing on PaperGrid resize as well makes the final pass use the
            // settled sizes.
            PaperGrid.SizeChanged += (sender, e) =>
            {
                UpdateDocumentPreview(null, null);
            };
            
        }
        /// <summary>
        /// Handles F1 by opening the overview-images help page.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports the key as Key.System and puts the real key in
            // SystemKey. Picking SystemKey when it is set lets F1 open help with or without Alt.
            if(((e.SystemKey == Key.None) ? e.Key : e.SystemKey) == Key.F1)      //F1
            {
                HelpProvider.DisplayHTML(HelpHTML.IDH_OverviewImages);
            }
        }

        #region Dependency Property & Dependency Property chaged event handler
        /// <summary>
        /// Paper width in PaperMeasureUnit units, with a default of 100. Coercion returns the value
        /// unchanged and validation accepts every value, so zero or negative widths are stored as
        /// they are; UpdateDocumentPreview and UpdateLayoutPreview then skip all drawing while
        /// either paper size is not positive.
        /// </summary>
        public double PaperWidth
        {
            get { return (double)GetValue(PaperWidthProperty); }
            set { SetValue(PaperWidthProperty, value); }
        }
        public static readonly DependencyProperty PaperWidthProperty =
            DependencyProperty.Register("PaperWidth", typeof(double), typeof(DocumentPreview),
            new FrameworkPropertyMetadata((double)(100.0), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnPaperWidthChanged), new CoerceValueCallback(CoercePaperWidth)),
            new ValidateValueCallback(IsValidPaperWidth));

        /// <summary>
        /// Every paper property in this region has a change callback of this shape. The cast fails
        /// quietly for other types, and for this control it triggers a full refit and relayout.
        /// </summary>
        private static void OnPaperWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DocumentPreview sender = d as DocumentPreview; if (sender != null) { sender.UpdateDocumentPreview(null, null); };
        }
        private static object CoercePaperWidth(DependencyObject d, object value)
        {
            return value;
        }
        private static bool IsValidPaperWidth(object value)
        {
            return true;
        }

        /// <summary>
        /// Paper height in PaperMeasureUnit units, with a default of 100. Like PaperWidth it is not
        /// clamped, and a non-positive value suppresses drawing. OrientedPaperHeight swaps it with
        /// the width for landscape.
        /// </summary>
        public double PaperHeight
        {
            get { return (double)GetValue(PaperHeightProperty); }
            set { SetValue(PaperHeightProperty, value); }
        }
        public static readonly DependencyProperty PaperHeightProperty =
            DependencyProperty.Register("PaperHeight", typeof(double), typeof(DocumentPreview),
            new FrameworkPropertyMetadata((double)(100.0), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnPaperHeightChanged), new CoerceValueCallback(CoercePaperHeight)),
            new ValidateValueCallback(IsValidPaperHeight));

        private static void OnPaperHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DocumentPreview sender = d as DocumentPreview; if (sender != null) { sender.UpdateDocumentPreview(null, null); };
        }
        private static object CoercePaperHeight(DependencyObject d, object value)
        {
            return value;
        }
        private static bool IsValidPaperHeight(object value)
        {
            return true;
        }

        /// <summary>
        /// Orientation as a string, with a default of "Portrait". Coercion reduces every input to
        /// exactly "Landscape" or "Portrait", so the rest of the control compares against only
        /// those two strings.
        /// </summary>
        public string PaperOrientation
        {
            get { return GetValue(PaperOrientationProperty) as string; }
            set { SetValue(PaperOrientationProperty, value); }
        }
        public static readonly DependencyProperty PaperOrientationProperty =
            DependencyProperty.Register("PaperOrientation", typeof(string), typeof(DocumentPreview),
            new FrameworkPropertyMetadata((string)("Portrait"), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnPaperOrientationChanged), new CoerceValueCallback(CoercePaperOrientation)),
            new ValidateValueCallback(IsValidPaperOrientation));

        private static void OnPaperOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DocumentPreview sender = d as DocumentPreview; if (sender != null) { sender.UpdateDocumentPreview(null, null); };
        }
        private static object CoercePaperOrientation(DependencyObject d, object value)
        {
            // "Landscape" and "ReverseLandscape" both map to "Landscape". Everything else maps to
            // "Portrait", including null, unknown strings and "ReversePortrait".
            string newValue = value as string; if ((newValue == "Landscape") || (newValue == "ReverseLandscape")) { return "Landscape"; } else { return "Portrait"; };
        }
        private static bool IsValidPaperOrientation(object value)
        {
            return true;
        }

        /// <summary>
        /// Measurement unit string, with a default of "Inch". Its only effect in this file is to
        /// choose which PaperMargin constant applies.
        /// </summary>
        public string PaperMeasureUnit
        {
            get { return GetValue(PaperMeasureUnitProperty) as string; }
            set { SetValue(PaperMeasureUnitProperty, value); }
        }
        public static readonly DependencyProperty PaperMeasureUnitProperty =
            DependencyProperty.Register("PaperMeasureUnit", typeof(string), typeof(DocumentPreview),
            new FrameworkPropertyMetadata((string)("Inch"), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnPaperMeasureUnitChanged), new CoerceValueCallback(CoercePaperMeasureUnit)),
            new ValidateValueCallback(IsValidPaperMeasureUnit));

        private static void OnPaperMeasureUnitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DocumentPreview sender = d as DocumentPreview; if (sender != null) { sender.UpdateDocumentPreview(null, null); };
        }
        private static object CoercePaperMeasureUnit(DependencyObject d, object value)
        {
            // Only the exact string "MM" is kept. Any other value, including "mm" or null, is
            // coerced to "Inch".
            string newValue = value as string; if (newValue == "MM") { return "MM"; } else { return "Inch"; };
        }
        private static bool IsValidPaperMeasureUnit(object value)
        {
            return true;
        }

        /// <summary>
        /// Space in pixels subtracted from the control's actual size on each side before the sheet
        /// is fitted in UpdateDocumentPreview. For example, a 500-pixel-wide control with left and
        /// right padding of 10 leaves 480 pixels for the sheet.
        /// </summary>
        public Thickness PaddingToPaper
        {
            get { return (Thickness)GetValue(PaddingToPaperProperty); }
            set { SetValue(PaddingToPaperProperty, value); }
        }
        public static readonly DependencyProperty PaddingToPaperProperty =
            DependencyProperty.Register("PaddingToPaper", typeof(Thickness), typeof(DocumentPreview),
            new FrameworkPropertyMetadata((Thickness)(new Thickness()), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnPaddingToPaperChanged), new CoerceValueCallback(CoercePaddingToPaper)),
            new ValidateValueCallback(IsValidPaddingToPaper));

        private static void OnPaddingToPaperChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DocumentPreview sender = d as DocumentPreview; if (sender != null) { sender.UpdateDocumentPreview(null, null); };
        }
        private static object CoercePaddingToPaper(DependencyObject d, object value)
        {
            return value;
        }
        private static bool IsValidPaddingToPaper(object value)
        {
            return true;
        }

        /// <summary>
        /// Number of logical pages on one sheet, with a default of 1. Coercion limits it to the
        /// counts that UpdateLayoutPreview knows how to lay out as a grid.
        /// </summary>
        public int PagesPerSheet
        {
            get { return (int)GetValue(PagesPerSheetProperty); }
            set { SetValue(PagesPerSheetProperty, value); }
        }
        public static readonly DependencyProperty PagesPerSheetProperty =
            DependencyProperty.Register("PagesPerSheet", typeof(int), typeof(DocumentPreview),
            new FrameworkPropertyMetadata((int)1, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnPagesPerSheetChanged), new CoerceValueCallback(CoercePagesPerSheet)),
            new ValidateValueCallback(IsValidPagesPerSheet));

        private static void OnPagesPerSheetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DocumentPreview sender = d as DocumentPreview; if (sender != null) { sender.UpdateDocumentPreview(null, null); };
        }
        private static object CoercePagesPerSheet(DependencyObject d, object value)
        {
            int newValue = (int)value;
            // The values 2, 4, 6, 9, 12, 16 and 25 pass through. Any other value, such as 3, 8 or
            // 0, becomes 1, which gives a single full-sheet cell.
            if ((newValue == 25) || (newValue == 16) || (newValue == 12) || (newValue == 9) || (newValue == 6) || (newValue == 4) || (newValue == 2))
            {
                return newValue;
            }
            else
            {
                return (int)1;
            }
        }
        private static bool IsValidPagesPerSheet(object value)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Width of the paper as it lies in the preview: for "Landscape" the stored height is used.
        /// For example, 8.5 by 11 paper in Landscape gives an oriented width of 11 and an oriented
        /// height of 8.5.
        /// </summary>
        private double OrientedPaperWidth
        {
            get
            {
                if (PaperOrientation == "Landscape") return PaperHeight;
                return PaperWidth;
            }
        }
        private double OrientedPaperHeight
        {
            get
            {
                if (PaperOrientation == "Landscape") return PaperWidth;
                return PaperHeight;
            }
        }

        /// <summary>
        /// A fixed margin in the same unit as PaperWidth and PaperHeight, since every use divides
        /// it by an oriented paper size or multiplies it by a pixels-per-unit scale. It insets the
        /// printable area of each logical page, the clip rectangles and the PaperGrid margin.
        /// </summary>
        private double PaperMargin
        {
            get
            {
                if (PaperMeasureUnit == "MM") return 4.167333333333334; else return 0.166666666666666667;
            }
        }

        /// <summary>
        /// Fills one logical-page canvas. It draws gray horizontal lines inside the margin-inset
        /// area to suggest text. In N-up mode without booklet binding it also adds a white circle
        /// at the centre with the number of the page that lands in cell (x, y) for the chosen
        /// presentation direction, and appends [page, x, y] to nupGrid for DrawNupArrows. Here x is
        /// the column, y is the row, pageCountX is the number of columns and pageCountY is the
        /// number of rows.
        /// </summary>
        private void DrawPageOnCanvas(Canvas logicalPage, int x, int y, int pageCountX, int pageCountY, ref List<List<int>> nupGrid)
        {
            // Converts the paper margin to canvas pixels by proportion. For example, a
            // 200-pixel-wide canvas for 8.5-inch paper with a one-sixth-inch margin gives 200 ×
            // 0.1667 / 8.5 ≈ 3.92, rounded below to 4.
            double pageMargin = logicalPage.Width * PaperMargin / OrientedPaperWidth;
            double pageTop = logicalPage.Height * PaperMargin / OrientedPaperHeight;
            // Printable width in pixels, which is the canvas width minus both margins. For
            // example, 200 × (8.5 − 0.333) / 8.5 ≈ 192.2. The centred circle and the arrow
            // endpoints in DrawNupArrows are both based on half of this value.
            double paperSpaceWidth = logicalPage.Width * (OrientedPaperWidth - PaperMargin * 2.0) / OrientedPaperWidth;
            double paperSpaceHeight = logicalPage.Height * (OrientedPaperHeight - PaperMargin * 2.0) / OrientedPaperHeight;

            pageMargin = Math.Round(pageMargin);
            pageTop = Math.Round(pageTop) + 0.5; // +0.5 for avoiding anti-aliasing

            // Line spacing scales with the cell's share of the grid height, about 5 pixels for a
            // single full-height page. In a 2×2 grid the ratio is 2.5, which Math.Round rounds to
            // even as 2. In a 5×5 grid it is 1, which Math.Max raises to the minimum spacing of 2
            // pixels.
            double increment = logicalPage.Height * 5.0 / PaperGrid.ActualHeight;
            increment = Math.Max(2, Math.Round(increment));

            // The first line sits one spacing below the top margin, and lines are added while
            // their y stays below paperSpaceHeight. A spacing of 5 with a top of 4.5 puts lines at
            // 9.5, 14.5 and so on.
            double horzLine = pageTop + increment;

            while (horzLine < paperSpaceHeight)
            {
                Line horzLineShape = new Line();
                horzLineShape.SnapsToDevicePixels = true;
                horzLineShape.Stroke = Brushes.Gray;
                horzLineShape.StrokeThickness = 1.0;
                horzLineShape.X1 = pageMargin;
                horzLineShape.Y1 = horzLine;
                horzLineShape.X2 = pageMargin + paperSpaceWidth;
                horzLineShape.Y2 = horzLine;
                logicalPage.Children.Add(horzLineShape);
                horzLine += increment;
            }
            // The same condition guards DrawNupArrows in UpdateLayoutPreview, so nupGrid is filled
            // exactly when the arrows that read it will be drawn. Booklet mode draws neither
            // numbers nor arrows.
            if ((nupVM.NUpBool == true) && (feedingEdgeVM.BindingEdgeBooklet == BindAllDocumentsViewModel.BookletBindingEdgeValue.Off))
            {
                Ellipse ellipse = new Ellipse();
                ellipse.StrokeThickness = 1.0;
                ellipse.Stroke = Brushes.Black;
                ellipse.SnapsToDevicePixels = true;
                ellipse.Width = ellipse.Height = 15.0;
                ellipse.Fill = Brushes.White;
                // A 15-pixel circle is centred on half the printable width and height. Its
                // diameter equals the arrow-head length in DrawNupArrows, so arrow endpoints
                // offset by about half that distance start near the circle's rim.
                Canvas.SetTop(ellipse, paperSpaceHeight / 2 - ellipse.Height / 2);
                Canvas.SetLeft(ellipse, paperSpaceWidth / 2 - ellipse.Width / 2);
                logicalPage.Children.Add(ellipse);

                int nPageNo;
                // Maps cell (x, y) to a page number. The examples below use 3 columns and 2 rows,
                // with x as the column and y as the row. Any direction not listed falls to the
                // default, which matches RightTop.
                switch (nupVM.NUpDirection.enumType)
                {
                    case NUpViewModel.PresentationDirectionValue.TopRight:
                        // Counts down each column, with columns taken left to right. For example,
                        // (0,0) is 1, (0,1) is 2, (1,0) is 3 and (2,1) is 2 × 2 + 1 + 1 = 6.
                        nPageNo = x * pageCountY + y + 1;
                        break;
                    case NUpViewModel.PresentationDirectionValue.TopLeft:
                        // Counts down each column, with columns taken right to left. For example,
                        // (2,0) is 6 − (3 × 2 − 0) + 1 = 1, (2,1) is 2 and (0,0) is 6 − 2 + 1 = 5.
                        nPageNo = (pageCountX * pageCountY) - ((x + 1) * pageCountY - y) + 1;
                        break;
                    case NUpViewModel.PresentationDirectionValue.BottomLeft:
                        // Counts up each column, with columns taken left to right. For example,
                        // (0,1) is 1 × 2 − 1 = 1, (0,0) is 2 and (1,1) is 3.
                        nPageNo = (x + 1) * pageCountY - y;
                        break;
                    case NUpViewModel.PresentationDirectionValue.BottomRight:
                        // Counts up each column, with columns taken right to left. For example,
                        // (2,1) is 6 − (4 + 1 + 1) + 1 = 1 and (0,0) is 6.
                        nPageNo = (pageCountX * pageCountY) - (x * pageCountY + y + 1) + 1;
                        break;
                    case NUpViewModel.PresentationDirectionValue.RightTop:
                        // Row by row from the top, left to right in each row. For example, (2,0)
                        // is 3 and (0,1) is 1 × 3 + 0 + 1 = 4.
                        nPageNo = y * pageCountX + x + 1;
                        break;
                    case NUpViewModel.PresentationDirectionValue.RightBottom:
                        // Row by row from the bottom, left to right in each row. For example,
                        // (0,1) is 6 − (2 × 3 − 0) + 1 = 1, (2,1) is 3 and (0,0) is 4.
                        nPageNo = (pageCountX * pageCountY) - ((y + 1) * pageCountX - x) + 1;
                        break;
                    case NUpViewModel.PresentationDirectionValue.LeftTop:
                        // Row by row from the top, right to left in each row. For example, (2,0)
                        // is 1 × 3 − 2 = 1, (0,0) is 3 and (2,1) is 4.
                        nPageNo = (y + 1) * pageCountX - x;
                        break;
                    case NUpViewModel.PresentationDirectionValue.LeftBottom:
                        // Row by row from the bottom, right to left in each row. For example,
                        // (2,1) is 6 − (3 + 2 + 1) + 1 = 1 and (0,0) is 6.
                        nPageNo = (pageCountX * pageCountY) - (y * pageCountX + x + 1) + 1;
                        break;
                    default:
                        nPageNo = y * pageCountX + x + 1;
                        break;
                }
                // Each entry is [page number, column, row]. After UpdateLayoutPreview sorts the
                // list by page number, DrawNupArrows reads positions 1 and 2 of neighbouring
                // entries to find where each arrow starts and ends.
                nupGrid.Add(new List<int> { nPageNo, x, y });

                // This FormattedText only measures the number's width and height so the TextBlock
                // can be centred on the circle. It uses the same font, size and text as the
                // TextBlock, so the measurement matches what is displayed.
                FormattedText formattedText = new FormattedText(
                   nPageNo.ToString(),
                   CultureInfo.CurrentUICulture,
                   CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight,
                   new Typeface(new FontFamily("Arial"),
                   FontStyles.Normal,
                   FontWeights.Normal,
                   FontStretches.Normal),
                   nHighlightDim,
                   Brushes.Blue);

                TextBlock nupText = new TextBlock();
                nupText.FontSize = nHighlightDim;
                nupText.FontWeight = FontWeights.Normal;
                nupText.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 255));
                nupText.FontFamily = new FontFamily("Arial");
                nupText.Text = String.Format("{0}", nPageNo);
                // Subtracting half the measured text size from the circle's centre point centres
                // the digits inside the circle. Two-digit numbers such as 16 or 25 shift further
                // left than single digits.
                Canvas.SetTop(nupText, paperSpaceHeight / 2 - formattedText.Height / 2);
                Canvas.SetLeft(nupText, paperSpaceWidth / 2 - formattedText.Width / 2);
                logicalPage.Children.Add(nupText);
            }
        }

        /// <summary>
        /// Rebuilds everything inside PaperGrid. It picks the grid shape from PagesPerSheet and
        /// orientation, sizes one logical page per cell, reads the feature view models from
        /// DataContext, draws each logical page and the N-up arrows, and then overlays a
        /// physicalPage canvas with either a poster or the finishing marks. It needs positive paper
        /// and control sizes. If DataContext is not a ViewModelContainer, it leaves an empty grid
        /// that has been reshaped.
        /// </summary>
        private void UpdateLayoutPreview()
        {
            if ((PaperWidth > 0) && (PaperHeight > 0) && (this.ActualWidth > 0) && (this.ActualHeight > 0))
            {
                // Number of columns (X) and rows (Y) of logical pages. They start at 1 by 1, which
                // is what PagesPerSheet 1 keeps, since neither switch has a case for it.
                int PachesPerSheetX = 1, PachesPerSheetY = 1;
                PaperGrid.Margin = new Thickness(0.0);
                // In landscape the non-square counts are turned so the grid follows the paper. For
                // 6 pages per sheet that is 2 columns by 3 rows here against 3 by 2 for portrait,
                // and 12 pages gives 3 by 4 against 4 by 3. The square counts 4, 9, 16 and 25 are
                // the same either way.
                if (PaperOrientation == "Landscape")
                {
                    switch (PagesPerSheet)
                    {
                        case 2: PachesPerSheetX = 1; PachesPerSheetY = 2; break;
                        case 4: PachesPerSheetX = 2; PachesPerSheetY = 2; break;
                        case 6: PachesPerSheetX = 2; PachesPerSheetY = 3; break;
                        case 9: PachesPerSheetX = 3; PachesPerSheetY = 3; break;
                        case 12: PachesPerSheetX = 3; PachesPerSheetY = 4; break;
                        case 16: PachesPerSheetX = 4; PachesPerSheetY = 4; break;
                        case 25: PachesPerSheetX = 5; PachesPerSheetY = 5; break;
                    }
                }
                else
                {
                    switch (PagesPerSheet)
                    {
                        case 2: PachesPerSheetX = 2; PachesPerSheetY = 1; break;
                        case 4: PachesPerSheetX = 2; PachesPerSheetY = 2; break;
                        case 6: PachesPerSheetX = 3; PachesPerSheetY = 2; break;
                        case 9: PachesPerSheetX = 3; PachesPerSheetY = 3; break;
                        case 12: PachesPerSheetX = 4; PachesPerSheetY = 3; break;
                        case 16: PachesPerSheetX = 4; PachesPerSheetY = 4; break;
                        case 25: PachesPerSheetX = 5; PachesPerSheetY = 5; break;
                    }
                }

                // Rows, columns and all children are rebuilt from scratch on every pass, so lines,
                // arrows and overlays from earlier settings never build up. Everything that
                // follows adds fresh elements.
                PaperGrid.RowDefinitions.Clear();
                for (int i = 0; i < PachesPerSheetY; i++) { PaperGrid.RowDefinitions.Add(new RowDefinition()); };
                PaperGrid.ColumnDefinitions.Clear();
                for (int i = 0; i < PachesPerSheetX; i++) { PaperGrid.ColumnDefinitions.Add(new ColumnDefinition()); };
                PaperGrid.Children.Clear();

                // Largest pixels-per-unit scale at which one oriented page fits in every cell. For
                // example, with a 400 by 260 grid, 8.5 by 11 paper and 2 columns by 1 row, this is
                // min(260 / 11, 400 / 17) = min(23.6, 23.5) = 23.5.
                double minScale = Math.Min(PaperGrid.ActualHeight / (OrientedPaperHeight * PachesPerSheetY), PaperGrid.ActualWidth / (OrientedPaperWidth * PachesPerSheetX));
                // For a single page the logical page fills PaperGrid completely. The multi-cell
                // branch below replaces this with the oriented paper size times minScale, such as
                // 200 by 259 in the example above.
                double logicalPageWidth = PaperGrid.ActualWidth;
                double logicalPageHeight = PaperGrid.ActualHeight;
                if ((PachesPerSheetX > 1) || (PachesPerSheetY > 1))
                {
                    // Multi-cell layouts give the whole grid a uniform margin of PaperMargin
                    // converted with the sheet Scale. ActualWidth and ActualHeight are only
                    // refreshed by the next layout pass, so the recomputation below uses the same
                    // sizes in this call. The resulting PaperGrid resize then raises SizeChanged,
                    // which runs this method again with the new sizes.
                    PaperGrid.Margin = new Thickness(PaperMargin * Scale);
                    minScale = Math.Min(PaperGrid.ActualHeight / (OrientedPaperHeight * PachesPerSheetY), PaperGrid.ActualWidth / (OrientedPaperWidth * PachesPerSheetX));
                    logicalPageWidth = OrientedPaperWidth * minScale;
                    logicalPageHeight = OrientedPaperHeight * minScale;
                }
                LastLogicalPageWidth = logicalPageWidth;
                LastLogicalPageHeight = logicalPageHeight;

                // The feature view models are looked up from the data context on every pass, so
                // changing DataContext takes effect at the next redraw. Without a container, no
                // pages or marks are added.
                vmContainer = DataContext as ViewModelContainer;
                if (vmContainer != null)
                {
                    // These three are fetched before the cell loop because DrawPageOnCanvas reads
                    // nupVM and feedingEdgeVM. The Draw methods later read all three, and
                    // orientationVM as well.
                    nupVM = vmContainer.GetFeatureViewModel(FeatureType.NUp) as NUpViewModel;
                    orientationVM = vmContainer.GetFeatureViewModel(FeatureType.Orientation) as OrientationViewModel;
                    feedingEdgeVM = vmContainer.GetFeatureViewModel(FeatureType.BindAllDocuments) as BindAllDocumentsViewModel;

                    // Filled by DrawPageOnCanvas with one [page, column, row] entry per cell when
                    // numbering is active, and left empty otherwise.
                    List<List<int>> nupGrid = new List<List<int>>();
                    // first step : create grid entry and default page
                    for (int y = 0; y < PachesPerSheetY; y++)
                        for (int x = 0; x < PachesPerSheetX; x++)
                        {
                            // When the N-up border style is on, each cell gets a gray outline. It
                            // is added before that cell's page canvas, so the page content is
                            // drawn over it.
                            if (nupVM.NUpBorderStyleBool == true)
                            {
                                Rectangle rectangle = new Rectangle();
                                rectangle.Stroke = Brushes.Gray;
                                rectangle.StrokeThickness = 1.0;
                                rectangle.Width = PaperGrid.Width;
                                rectangle.Height = PaperGrid.Height;
                                Grid.SetColumn(rectangle, x);
                                Grid.SetRow(rectangle, y);
                                PaperGrid.Children.Add(rectangle);
                            }

                            // Each cell gets its own canvas of logical-page size, centred in the
                            // cell. For multi-cell layouts the canvas is smaller than the cell on
                            // one axis, so the centring splits the leftover space evenly.
                            Canvas logicalPage = new Canvas();
                            logicalPage.HorizontalAlignment = HorizontalAlignment.Center;
                            logicalPage.VerticalAlignment = VerticalAlignment.Center;
                            logicalPage.Width = logicalPageWidth;
                            logicalPage.Height = logicalPageHeight;
                            // The clip removes the margin band on all four sides. Text lines that
                            // run to the printable edge and any content outside the printable area
                            // stay hidden. With minScale 23.5 and a one-sixth-inch margin, the
                            // inset is about 3.9 pixels.
                            logicalPage.Clip = new RectangleGeometry(new Rect(PaperMargin * minScale, PaperMargin * minScale, logicalPageWidth - PaperMargin * minScale * 2.0, logicalPageHeight - PaperMargin * minScale * 2.0));

                            // DrawPageOnCanvas only needs the canvas's Width and Height, which are
                            // set above, so it can run before the canvas joins the visual tree.
                            DrawPageOnCanvas(logicalPage, x, y, PachesPerSheetX, PachesPerSheetY, ref nupGrid);

                            Grid.SetColumn(logicalPage, x);
                            Grid.SetRow(logicalPage, y);
                            PaperGrid.Children.Add(logicalPage);
                        }

                    // print   Nup order table
                    if ((nupVM.NUpBool == true) && (feedingEdgeVM.BindingEdgeBooklet == BindAllDocumentsViewModel.BookletBindingEdgeValue.Off))
                    {
                        // Sorting by page number puts consecutive pages next to each other in the
                        // list, so DrawNupArrows can draw one arrow from page 1 to 2, then 2 to 3,
                        // and so on, whatever order the cells were visited in.
                        nupGrid = nupGrid.OrderBy(t => t.First()).ToList();
                        DrawNupArrows(nupGrid, minScale, logicalPageWidth, logicalPageHeight, PachesPerSheetX, PachesPerSheetY);
                    }

                    // Sheet-level marks are collected on this new canvas and added to PaperGrid
                    // last, so they render above every logical page and arrow.
                    physicalPage = new Canvas();
                    posterVM = vmContainer.GetFeatureViewModel(FeatureType.Poster) as PosterViewModel;

                    // Poster mode replaces all finishing marks. Feeding edge, gutter, booklet
                    // numbers, staple, punch and duplex are drawn only when the poster feature is
                    // off.
                    if (posterVM.PosterBool)
                    {
                        DrawPoster();
                    }
                    else
                    {
                        // A feeding-edge bar takes priority over the gutter bands. Gutters are
                        // drawn only when feeding edge is off and at least one gutter exceeds
                        // GutterBase. For example, GutterX 0.5 with GutterY 0.0 still draws.
                        if (feedingEdgeVM.FeedingEdgeBool)
                        {
                            DrawFinishingEdge();
                        }
                        else if ((Convert.ToDouble(feedingEdgeVM.GutterX.Inches) > GutterBase) || (Convert.ToDouble(feedingEdgeVM.GutterY.Inches) > GutterBase))
                        {
                            DrawGutter();
                        }

                        // Booklet page numbers appear whenever a booklet binding edge is set. This
                        // is independent of the feeding edge and gutter choice above, so both can
                        // show together.
                        if (feedingEdgeVM.BindingEdgeBooklet != BindAllDocumentsViewModel.BookletBindingEdgeValue.Off)
                        {
                            DrawBookletPageNumber();
                        }

                        // The staple view model is fetched here, outside the StapleBool test,
                        // because DrawDuplex further down reads stapleVM whether or not stapling
                        // is on.
                        stapleVM = vmContainer.GetFeatureViewModel(FeatureType.Staple) as StapleViewModel;
                        if (stapleVM.StapleBool) 
                        {
                            DrawStaple();
                        }

                        punchVM = vmContainer.GetFeatureViewModel(FeatureType.Punch) as PunchViewModel;
                        if (punchVM.PunchBool) 
                        {
                            DrawPunch();
                        }

                        duplexVM = vmContainer.GetFeatureViewModel(FeatureType.Duplex) as DuplexViewModel;
                        // The duplex corner mark is drawn for any two-sided setting except in
                        // booklet mode. DrawDuplex itself distinguishes long-edge from short-edge.
                        if (!duplexVM.Duplex.enumType.Equals(DuplexViewModel.DuplexValue.OneSided) && feedingEdgeVM.BindingEdgeBooklet == BindAllDocumentsViewModel.BookletBindingEdgeValue.Off)
                        {
                            DrawDuplex();
                        }
                    }

                    PaperGrid.Children.Add(physicalPage);
                }
                // Forces an immediate measure and arrange so the newly added children are laid out
                // before control returns, instead of waiting for the dispatcher's layout pass.
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Entry point for every property change and resize. It has an event-handler signature, and
        /// every caller in this file passes null for both arguments. It fits the sheet into the
        /// padded area, sizes PaperBorder, and then rebuilds the contents with UpdateLayoutPreview.
        /// </summary>
        private void UpdateDocumentPreview(object sender, EventArgs e)
        {
            if ((PaperWidth > 0) && (PaperHeight > 0) && (this.ActualWidth > 0) && (this.ActualHeight > 0))
            {
                // Space left for the sheet after padding. It can become zero or negative when the
                // padding exceeds the control size, which then gives a zero or negative Scale.
                double availableHeight = this.ActualHeight - PaddingToPaper.Top - PaddingToPaper.Bottom;
                double availableWidth = this.ActualWidth - PaddingToPaper.Left - PaddingToPaper.Right;
                // In these cases the sheet is shown rotated: PaperHeight becomes the border width.
                // Landscape paper with 1, 4, 9, 16 or 25 pages per sheet is turned, and so is
                // portrait paper with 2, 6 or 12, because those N-up counts lay pages across a
                // turned sheet.
                if ((PaperOrientation == "Landscape" && PagesPerSheet != 2 && PagesPerSheet != 6 && PagesPerSheet != 12) ||
                    (PaperOrientation == "Portrait" && (PagesPerSheet == 2 || PagesPerSheet == 6 || PagesPerSheet == 12)))
                {
                    // For example, 8.5 by 11 portrait paper at 2 pages per sheet in a 500 by 400
                    // area gives Scale = min(400 / 8.5, 500 / 11) = min(47.1, 45.5) = 45.5. The
                    // border is then 11 × 45.5 = 500 wide and 8.5 × 45.5 ≈ 386 high.
                    Scale = Math.Min(availableHeight / PaperWidth, availableWidth / PaperHeight);
                    PaperBorder.Width = PaperHeight * Scale;
                    PaperBorder.Height = PaperWidth * Scale;
                }
                else
                {
                    // Unrotated fit. For example, 8.5 by 11 portrait paper in a 500 by 400 area
                    // gives Scale = min(400 / 11, 500 / 8.5) ≈ 36.4. The border is then about 309
                    // by 400.
                    Scale = Math.Min(availableHeight / PaperHeight, availableWidth / PaperWidth);
                    PaperBorder.Width = PaperWidth * Scale;
                    PaperBorder.Height = PaperHeight * Scale;
                }
                UpdateLayoutPreview();
            }
        }

        /// <summary>
        /// Draws a 10-pixel coloured bar along one edge of the sheet to show the feeding or binding
        /// edge. If the gutter on that axis exceeds GutterBase, it also draws a column of small
        /// arrows every 15 pixels, pointing inward from that edge, with a length that grows with
        /// the gutter size. The else-if chain means at most one edge is drawn.
        /// </summary>
        private void DrawFinishingEdge()
        {
            Rectangle rect = new Rectangle();
            SolidColorBrush backgroundBrush = new SolidColorBrush(Color.FromRgb(16, 224, 225));
            rect.Fill = backgroundBrush;

            // These flags are set only for mixed feeding, from the small-paper binding settings.
            // For every other feeding edge they stay false, and the edge comes straight from
            // FeedingEdge.
            bool topGutter = false;
            bool bottomGutter = false;
            bool leftGutter = false;
            bool rightGutter = false;

            if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding))
            {
                nupVM = vmContainer.GetFeatureViewModel(FeatureType.NUp) as NUpViewModel;

                // The portrait test uses the Orientation feature view model, not the
                // PaperOrientation property. isOrientationLandscape covers landscape with 2, 6 or
                // 12 pages per sheet, and isOrientationPortrait covers portrait with 4, 9, 16 or
                // 25. These are the combinations that UpdateDocumentPreview leaves unrotated, when
                // PaperOrientation follows the same setting.
                bool portrait = (orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.Portrait) || orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.ReversePortrait));
                bool isOrientationLandscape = 
                    (orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.Landscape) || orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.ReverseLandscape)) &&
                    (nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Two) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Six) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Twelve));
                bool isOrientationPortrait = portrait &&
                    (nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Four) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Nine) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Sixteen) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.TwentyFive));

                // The sheet counts as portrait-like when N-up is off with a portrait orientation,
                // or when N-up is on in one of the unrotated combinations. Portrait-like sheets
                // use the portrait small-paper binding edge, and paper that cannot be rotated
                // forces the top edge. The else branch uses the landscape setting and forces the
                // left edge instead.
                if ((!nupVM.NUpBool && portrait) || (nupVM.NUpBool && isOrientationPortrait) || (nupVM.NUpBool && isOrientationLandscape))
                {
                    if (IsSingleOrientationFeedPaper() == true)                             //single orientation
                        topGutter = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindLeft)
                        leftGutter = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindTop)
                        topGutter = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindRight)
                        rightGutter = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindBottom)
                        bottomGutter = true;
                }
                else
                {
                    if (IsSingleOrientationFeedPaper() == true)                             //single orientation
                        leftGutter = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindLeft)
                        leftGutter = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindTop)
                        topGutter = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindRight)
                        rightGutter = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindBottom)
                        bottomGutter = true;
                }
            }

            // Gutter sizes are read in inches through their Inches value. Both are read whichever
            // edge is drawn, because the left and right bars use gx and the top and bottom bars
            // use gy.
            double gx = Convert.ToDouble(feedingEdgeVM.GutterX.Inches);
            double gy = Convert.ToDouble(feedingEdgeVM.GutterY.Inches);
            // Each 0.01 inch above GutterBase adds 0.125 pixel of arrow length. For example, a
            // gutter of 0.5 inch gives (0.3 / 0.01) × 0.125 = 3.75 pixels. A gutter at or below
            // the base gives zero or a negative length, and the arrow tests below skip those
            // cases.
            double px = (gx - DocumentPreview.GutterBase) / 0.01 * .125;
            double py = (gy - DocumentPreview.GutterBase) / 0.01 * .125;

            // A left bar is drawn for a feeding edge of BindLeft, or for mixed feeding that
            // resolved to left. Because this is the first test in the chain, left wins if several
            // conditions could hold.
            if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindLeft) || leftGutter)
            {
                rect.Width = 10.0;
                rect.Height = PaperGrid.ActualHeight;
                Canvas.SetTop(rect, 0);
                Canvas.SetLeft(rect, 0);
                physicalPage.Children.Add(rect);

                if (gx > DocumentPreview.GutterBase)
                {
                    // Arrows start 4 pixels from the top and repeat every 15 pixels. The body runs
                    // before the test, so at least one arrow is always drawn. For example, a
                    // 100-pixel-high grid gets arrows at 4, 19, 34, 49, 64, 79 and 94, which is
                    // seven arrows, and stops when 109 is reached.
                    int slimArraw = 4;
                    for (int i = 0; ; ++i)
                    {
                        ArrowLine l = new ArrowLine();
                        l.ArrowEnds = ArrowEnds.End;
                        l.Stroke = new SolidColorBrush(Color.FromRgb(155, 87, 98));
                        l.StrokeThickness = 1.0;
                        l.ArrowLength = 2.0;
                        l.IsArrowClosed = false;
                        l.X1 = 0.0;
                        l.Y1 = slimArraw;
                        // Each arrow runs from the paper edge inward by px, with its open head at
                        // the inner end, showing how far the gutter pushes content away from the
                        // binding edge.
                        l.X2 = px;
                        l.Y2 = slimArraw;
                        physicalPage.Children.Add(l);

                        slimArraw = slimArraw + 15;
                        if (slimArraw >= PaperGrid.ActualHeight)
                            break;
                    }
                }
            }
            else if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindTop) || topGutter)
            {
                // Top bar across the full width. Its arrows use the vertical gutter gy and are
                // spaced along x, using the same 4-pixel start and 15-pixel step as the left case.
                rect.Width = PaperGrid.ActualWidth;
                rect.Height = 10.0;
                Canvas.SetTop(rect, 0);
                Canvas.SetLeft(rect, 0);
                physicalPage.Children.Add(rect);

                if (gy > DocumentPreview.GutterBase)
                {
                    int slimArraw = 4;
                    for (int i = 0; ; ++i)
                    {
                        ArrowLine l = new ArrowLine();
                        l.ArrowEnds = ArrowEnds.End;
                        l.Stroke = new SolidColorBrush(Color.FromRgb(155, 87, 98));
                        l.StrokeThickness = 1.0;
                        l.ArrowLength = 2.0;
                        l.IsArrowClosed = false;
                        l.X1 = slimArraw;
                        l.Y1 = 0.0;
                        l.X2 = slimArraw;
                        l.Y2 = py;
                        physicalPage.Children.Add(l);

                        slimArraw = slimArraw + 15;
                        if (slimArraw >= PaperGrid.ActualWidth)
                            break;
                    }
                }
            }
            else if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindRight) || rightGutter)
            {
                // Right bar, with its left side 10 pixels in from PaperGrid's right edge. Its
                // arrows start at the right edge and point left by px.
                rect.Width = 10.0;
                rect.Height = PaperGrid.ActualHeight;
                Canvas.SetTop(rect, 0);
                Canvas.SetLeft(rect, PaperGrid.ActualWidth - 10.0);
                physicalPage.Children.Add(rect);

                if (gx > DocumentPreview.GutterBase)
                {
                    int slimArraw = 4;
                    for (int i = 0; ; ++i)
                    {
                        ArrowLine l = new ArrowLine();
                        l.ArrowEnds = ArrowEnds.End;
                        l.Stroke = new SolidColorBrush(Color.FromRgb(155, 87, 98));
                        l.StrokeThickness = 1.0;
                        l.ArrowLength = 2.0;
                        l.IsArrowClosed = false;
                        l.X1 = PaperGrid.ActualWidth;
                        l.Y1 = slimArraw;
                        l.X2 = PaperGrid.ActualWidth - px;
                        l.Y2 = slimArraw;
                        physicalPage.Children.Add(l);

                        slimArraw = slimArraw + 15;
                        if (slimArraw >= PaperGrid.ActualHeight)
                            break;
                    }
                }
            }
            else if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom) || bottomGutter)
            {
                // Bottom bar, with its top 10 pixels above PaperGrid's bottom edge. Its arrows
                // start at the bottom edge and point up by py.
                rect.Width = PaperGrid.ActualWidth;
                rect.Height = 10.0;
                Canvas.SetTop(rect, PaperGrid.ActualHeight - 10.0);
                Canvas.SetLeft(rect, 0);
                physicalPage.Children.Add(rect);

                if (gy > DocumentPreview.GutterBase)
                {
                    int slimArraw = 4;
                    for (int i = 0; ; ++i)
                    {
                        ArrowLine l = new ArrowLine();
                        l.ArrowEnds = ArrowEnds.End;
                        l.Stroke = new SolidColorBrush(Color.FromRgb(155, 87, 98));
                        l.StrokeThickness = 1.0;
                        l.ArrowLength = 2.0;
                        l.IsArrowClosed = false;
                        l.X1 = slimArraw;
                        l.Y1 = PaperGrid.ActualHeight;
                        l.X2 = slimArraw;
                        l.Y2 = PaperGrid.ActualHeight - py;
                        physicalPage.Children.Add(l);

                        slimArraw = slimArraw + 15;
                        if (slimArraw >= PaperGrid.ActualWidth)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws up to two 2-pixel black staple marks, l1 and l2. A corner staple sets only l1, as
        /// an 8-pixel diagonal across that corner, and leaves l2 at its default all-zero
        /// coordinates, so it has no length. Dual staples and saddle stitch then set both lines,
        /// overwriting any corner position, according to which edge the sheet binds on.
        /// </summary>
        private void DrawStaple()
        {
            Line l1 = new Line();
            Line l2 = new Line();

            l1.SnapsToDevicePixels = true;
            l1.Stroke = Brushes.Black;
            l1.StrokeThickness = 2.0;
            l2.SnapsToDevicePixels = true;
            l2.Stroke = Brushes.Black;
            l2.StrokeThickness = 2.0;
            
            StapleViewModel.StapleValue staple = stapleVM.Staple.enumType;

            // Top-left corner staple, drawn as a diagonal from (5, 13) to (13, 5). The other
            // corners mirror these offsets from the right and bottom edges of PaperGrid.
            if (staple.Equals(StapleViewModel.StapleValue.StapleTopLeft))
            {
                l1.X1 = 5.0; l1.Y1 = 13.0; l1.X2 = 13.0; l1.Y2 = 5.0;
            }
            else if (staple.Equals(StapleViewModel.StapleValue.StapleTopRight))
            {
                l1.X1 = PaperGrid.ActualWidth - 5.0; l1.Y1 = 13.0; l1.X2 = PaperGrid.ActualWidth - 13.0; l1.Y2 = 5.0;
            }
            else if (staple.Equals(StapleViewModel.StapleValue.StapleBottomLeft))
            {
                l1.X1 = 5.0; l1.Y1 = PaperGrid.ActualHeight - 13.0; l1.X2 = 13.0; l1.Y2 = PaperGrid.ActualHeight - 5.0;
            }
            else if (staple.Equals(StapleViewModel.StapleValue.StapleBottomRight))
            {
                l1.X1 = PaperGrid.ActualWidth - 5.0; l1.Y1 = PaperGrid.ActualHeight - 13.0; l1.X2 = PaperGrid.ActualWidth - 13.0; l1.Y2 = PaperGrid.ActualHeight - 5.0;
            }

            // The same portrait-like test and edge resolution as DrawFinishingEdge. Here the
            // gutter flags are filled for every feeding edge, but they are only consulted together
            // with MixedFeeding in the conditions below.
            nupVM = vmContainer.GetFeatureViewModel(FeatureType.NUp) as NUpViewModel;
            bool topGutter = false;
            bool bottomGutter = false;
            bool leftGutter = false;
            bool rightGutter = false;
            bool portrait = (orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.Portrait) || orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.ReversePortrait));
            bool isOrientationLandscape =
                (orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.Landscape) || orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.ReverseLandscape)) &&
                (nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Two) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Six) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Twelve));
            bool isOrientationPortrait = portrait &&
                (nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Four) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Nine) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Sixteen) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.TwentyFive));

            BindAllDocumentsViewModel.FeedingEdgeValue feedingEdge = feedingEdgeVM.FeedingEdge.enumType;

            if ((!nupVM.NUpBool && portrait) || (nupVM.NUpBool && isOrientationPortrait) || (nupVM.NUpBool && isOrientationLandscape))
            {
                if (IsSingleOrientationFeedPaper() == true)                             //single orientation
                    topGutter = true;
                else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindLeft)
                    leftGutter = true;
                else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindTop)
                    topGutter = true;
                else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindRight)
                    rightGutter = true;
                else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindBottom)
                    bottomGutter = true;

                // Saddle stitch on a portrait-like sheet: two 10-pixel horizontal marks on the
                // horizontal midline, at one quarter and three quarters of the width. For example,
                // at 200 by 260 that is x 45 to 55 and x 145 to 155, both at y 130.
                if (staple.Equals(StapleViewModel.StapleValue.SaddleStitch))
                {
                    l1.X1 = ((PaperGrid.ActualWidth / 4) - 5.0); l1.Y1 = PaperGrid.ActualHeight / 2.0; l1.X2 = ((PaperGrid.ActualWidth / 4) + 5.0); l1.Y2 = PaperGrid.ActualHeight / 2.0;
                    l2.X1 = ((PaperGrid.ActualWidth / 4) * 3.0) - 5.0; l2.Y1 = PaperGrid.ActualHeight / 2.0;
                    l2.X2 = ((PaperGrid.ActualWidth / 4) * 3.0) + 5.0; l2.Y2 = PaperGrid.ActualHeight / 2.0;
                }
                else if ((!feedingEdgeVM.FeedingEdgeBool && !IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.BindLeft || (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && leftGutter))))
                {
                    if (staple.Equals(StapleViewModel.StapleValue.StapleDualLeft) || staple.Equals(StapleViewModel.StapleValue.StapleDual))
                    {
                        // Two vertical 10-pixel marks, 6 pixels in from the left edge, spanning 40
                        // to 50 pixels from the top and from the bottom. For a 260-pixel-high
                        // grid, the second mark runs from y 220 to 210.
                        l1.X1 = 6.0; l1.Y1 = 40.0; l1.X2 = 6.0; l1.Y2 = 50.0;
                        l2.X1 = 6.0; l2.Y1 = PaperGrid.ActualHeight - 40.0;
                        l2.X2 = 6.0; l2.Y2 = PaperGrid.ActualHeight - 50.0;
                    }
                }
                else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.BindRight || (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && rightGutter)))
                {
                    if (staple.Equals(StapleViewModel.StapleValue.StapleDualRight))
                    {
                        l1.X1 = PaperGrid.ActualWidth - 6.0; l1.Y1 = 40.0; l1.X2 = PaperGrid.ActualWidth - 6.0; l1.Y2 = 50.0;
                        l2.X1 = PaperGrid.ActualWidth - 6.0; l2.Y1 = PaperGrid.ActualHeight - 40.0;
                        l2.X2 = PaperGrid.ActualWidth - 6.0; l2.Y2 = PaperGrid.ActualHeight - 50.0;
                    }
                }
                else if ((!feedingEdgeVM.FeedingEdgeBool && IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.BindTop || (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && topGutter))))
                {
                    if (staple.Equals(StapleViewModel.StapleValue.StapleDualTop))
                    {
                        l1.X1 = 20.0; l1.Y1 = 6.0; l1.X2 = 30.0; l1.Y2 = 6.0;
                        l2.X1 = PaperGrid.ActualWidth - 20.0; l2.Y1 = 6.0;
                        l2.X2 = PaperGrid.ActualWidth - 30.0; l2.Y2 = 6.0;
                    }
                }
                else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom || (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && bottomGutter)))
                {
                    if (staple.Equals(StapleViewModel.StapleValue.StapleDualBottom))
                    {
                        l1.X1 = 20.0; l1.Y1 = PaperGrid.ActualHeight - 6.0; l1.X2 = 30.0; l1.Y2 = PaperGrid.ActualHeight - 6.0;
                        l2.X1 = PaperGrid.ActualWidth - 20.0; l2.Y1 = PaperGrid.ActualHeight - 6.0;
                        l2.X2 = PaperGrid.ActualWidth - 30.0; l2.Y2 = PaperGrid.ActualHeight - 6.0;
                    }
                }
            }
            else
            {
                if (IsSingleOrientationFeedPaper() == true)                             //single orientation
                    leftGutter = true;
                else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindLeft)
                    leftGutter = true;
                else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindTop)
                    topGutter = true;
                else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindRight)
                    rightGutter = true;
                else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindBottom)
                    bottomGutter = true;

                // Saddle stitch on a landscape-like sheet: two 10-pixel vertical marks on the
                // vertical midline, at one quarter and three quarters of the height. For example,
                // at 260 by 200 that is x 130 with y 45 to 55 and y 145 to 155.
                if (staple.Equals(StapleViewModel.StapleValue.SaddleStitch))
                {
                    l1.X1 = PaperGrid.ActualWidth / 2.0; l1.Y1 = (PaperGrid.ActualHeight / 4.0) - 5.0; l1.X2 = PaperGrid.ActualWidth / 2.0; l1.Y2 = (PaperGrid.ActualHeight / 4.0) + 5.0;
                    l2.X1 = PaperGrid.ActualWidth / 2.0; l2.Y1 = (PaperGrid.ActualHeight / 4.0) * 3.0 - 5.0;
                    l2.X2 = PaperGrid.ActualWidth / 2.0; l2.Y2 = (PaperGrid.ActualHeight / 4.0) * 3.0 + 5.0;
                }
                else if ((!feedingEdgeVM.FeedingEdgeBool && !IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.BindTop || (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && topGutter))))
                {
                    if (staple.Equals(StapleViewModel.StapleValue.StapleDualTop) || staple.Equals(StapleViewModel.StapleValue.StapleDual))
                    {
                        l1.X1 = 40.0; l1.Y1 = 6.0; l1.X2 = 50.0; l1.Y2 = 6.0;
                        l2.X1 = PaperGrid.ActualWidth - 40.0; l2.Y1 = 6.0;
                        l2.X2 = PaperGrid.ActualWidth - 50.0; l2.Y2 = 6.0;
                    }
                }
                else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom || (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && bottomGutter)))
                {
                    if (staple.Equals(StapleViewModel.StapleValue.StapleDualBottom))
                    {
                        l1.X1 = 40.0; l1.Y1 = PaperGrid.ActualHeight - 6.0; l1.X2 = 50.0; l1.Y2 = PaperGrid.ActualHeight - 6.0;
                        l2.X1 = PaperGrid.ActualWidth - 40.0; l2.Y1 = PaperGrid.ActualHeight - 6.0;
                        l2.X2 = PaperGrid.ActualWidth - 50.0; l2.Y2 = PaperGrid.ActualHeight - 6.0;
                    }
                }
                else if ((!feedingEdgeVM.FeedingEdgeBool && IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.BindLeft || (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && leftGutter))))
                {
                    if (staple.Equals(StapleViewModel.StapleValue.StapleDualLeft))
                    {
                        l1.X1 = 6.0; l1.Y1 = 20.0; l1.X2 = 6.0; l1.Y2 = 30.0;
                        l2.X1 = 6.0; l2.Y1 = PaperGrid.ActualHeight - 20.0;
                        l2.X2 = 6.0; l2.Y2 = PaperGrid.ActualHeight - 30.0;
                    }
                }
                else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.BindRight || (feedingEdge == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && rightGutter)))
                {
                    if (staple.Equals(StapleViewModel.StapleValue.StapleDualRight))
                    {
                        l1.X1 = PaperGrid.ActualWidth - 6.0; l1.Y1 = 20.0; l1.X2 = PaperGrid.ActualWidth - 6.0; l1.Y2 = 30.0;
                        l2.X1 = PaperGrid.ActualWidth - 6.0; l2.Y1 = PaperGrid.ActualHeight - 20.0;
                        l2.X2 = PaperGrid.ActualWidth - 6.0; l2.Y2 = PaperGrid.ActualHeight - 30.0;
                    }
                }
            }

            // Both lines are added every time. A line whose coordinates were never set stays at
            // zero length and shows nothing.
            physicalPage.Children.Add(l1);
            physicalPage.Children.Add(l2);
        }

        /// <summary>
        /// Draws punch holes as four 5-pixel circles. Only circles given a stroke and a white fill
        /// are visible: two, three or four of them, depending on the punch type. The rest have no
        /// brush and draw nothing. Positions are set only for PunchPosition Position1. For other
        /// positions no circle is styled, so nothing shows.
        /// </summary>
        private void DrawPunch()
        {
            LengthNumber paperSizeW, paperSizeH;

            Ellipse ellip1 = new Ellipse();
            Ellipse ellip2 = new Ellipse();
            Ellipse ellip3 = new Ellipse();
            Ellipse ellip4 = new Ellipse();
            ellip1.SnapsToDevicePixels = ellip2.SnapsToDevicePixels = ellip3.SnapsToDevicePixels = ellip4.SnapsToDevicePixels = true;
            ellip1.Height = ellip1.Width = ellip2.Height = ellip2.Width = ellip3.Height = ellip3.Width = ellip4.Height = ellip4.Width = 5d;

            // Asks the print-size view model for the effective media size. Only the flag saying
            // whether the size changed is used here. If no print-size view model exists, the flag
            // stays false.
            PrintSizeViewModel prntSizeViewModel = vmContainer.GetFeatureViewModel(FeatureType.PrintSize) as PrintSizeViewModel;

            bool bIsSizeChanged = false;
            if (prntSizeViewModel != null)
            {
                prntSizeViewModel.GetEffectiveMediaSize(out paperSizeW, out paperSizeH, out bIsSizeChanged);
            }

            // When the effective media size differs, the method returns before adding any circles,
            // so no punch holes are previewed for scaled output.
            if(bIsSizeChanged == true)
                return;

            if (punchVM.PunchPosition.enumType.Equals(PunchViewModel.PunchPositionValue.Position1))
            {
                nupVM = vmContainer.GetFeatureViewModel(FeatureType.NUp) as NUpViewModel;
                bool onLeft = false;
                bool onTop = false;
                bool onRight = false;
                bool onBottom = false;
                bool portrait = (orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.Portrait) || orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.ReversePortrait));
                bool isOrientationLandscape =
                    (orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.Landscape) || orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.ReverseLandscape)) &&
                    (nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Two) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Six) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Twelve));
                bool isOrientationPortrait = portrait &&
                    (nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Four) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Nine) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Sixteen) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.TwentyFive));

                // Same portrait-like test as DrawStaple. For paper that cannot be rotated, holes
                // go on the top edge of a portrait-like sheet and on the left edge of a
                // landscape-like one.
                if (!nupVM.NUpBool && portrait || (nupVM.NUpBool && isOrientationPortrait) || (nupVM.NUpBool && isOrientationLandscape))
                {
                    if (IsSingleOrientationFeedPaper() == true)                         //single orientation
                        onTop = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindLeft)
                        onLeft = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindTop)
                        onTop = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindRight)
                        onRight = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindBottom)
                        onBottom = true;

                    if (punchVM.Punch.enumType.Equals(PunchViewModel.PunchValue.TwoHole))
                    {
                        ellip2.StrokeThickness = ellip1.StrokeThickness = 1d;
                        ellip2.Stroke = ellip1.Stroke = Brushes.Black;
                        ellip2.Fill = ellip1.Fill = Brushes.White;
                        // Left edge holes sit 4 pixels in from the left, with tops at the midline
                        // minus 20 and plus 16. For example, with a 260-pixel-high grid the tops
                        // are at 110 and 146.
                        if ((!feedingEdgeVM.FeedingEdgeBool && !IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindLeft || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onLeft))))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 20.0);
                            Canvas.SetLeft(ellip1, 4.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 + 16.0);
                            Canvas.SetLeft(ellip2, 4.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindRight || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onRight)))
                        {
                            // Right edge holes have their left at width minus 10, so each 5-pixel
                            // circle ends 5 pixels inside the right edge. The vertical offsets
                            // match the left case.
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 20.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 + 16.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth - 10.0);
                        }
                        else if ((!feedingEdgeVM.FeedingEdgeBool && IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindTop || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onTop))))
                        {
                            // Top edge holes sit 4 pixels down, with lefts at the horizontal
                            // centre minus 15 and plus 11.
                            Canvas.SetTop(ellip1, 4.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 15.0);
                            Canvas.SetTop(ellip2, 4.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 + 11.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onBottom)))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 15.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 + 11.0);
                        }
                    }
                    else if (punchVM.Punch.enumType.Equals(PunchViewModel.PunchValue.ThreeHole))
                    {
                        // Three holes on the left or right edge, with tops at the midline minus
                        // 43, minus 3 and plus 39. With a 260-pixel-high grid that is 87, 127 and
                        // 169.
                        ellip3.StrokeThickness = ellip2.StrokeThickness = ellip1.StrokeThickness = 1.0;
                        ellip3.Stroke = ellip2.Stroke = ellip1.Stroke = Brushes.Black;
                        ellip3.Fill = ellip2.Fill = ellip1.Fill = Brushes.White;
                        if ((!feedingEdgeVM.FeedingEdgeBool && !IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindLeft || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onLeft))))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 43.0);
                            Canvas.SetLeft(ellip1, 4.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 - 3.0);
                            Canvas.SetLeft(ellip2, 4.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight / 2.0 + 39.0);
                            Canvas.SetLeft(ellip3, 4.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindRight || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onRight)))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 43.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 - 3.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight / 2.0 + 39.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth - 10.0);
                        }
                        else if ((!feedingEdgeVM.FeedingEdgeBool && IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindTop || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onTop))))
                        {
                            // Three holes on the top or bottom edge use tighter offsets of minus
                            // 37, minus 3 and plus 33 from the horizontal centre. With a
                            // 200-pixel-wide grid, the lefts are 63, 97 and 133.
                            Canvas.SetTop(ellip1, 4.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 37.0);
                            Canvas.SetTop(ellip2, 4.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 - 3.0);
                            Canvas.SetTop(ellip3, 4.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth / 2.0 + 33.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onBottom)))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 37.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 - 3.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth / 2.0 + 33.0);
                        }
                    }
                    else if (punchVM.Punch.enumType.Equals(PunchViewModel.PunchValue.FourHole))
                    {
                        // Four holes on the left or right edge, with tops at the midline minus 49,
                        // minus 15, plus 11 and plus 45. With a 260-pixel-high grid that is 81,
                        // 115, 141 and 175.
                        ellip4.StrokeThickness = ellip3.StrokeThickness = ellip2.StrokeThickness = ellip1.StrokeThickness = 1.0;
                        ellip4.Stroke = ellip3.Stroke = ellip2.Stroke = ellip1.Stroke = Brushes.Black;
                        ellip4.Fill = ellip3.Fill = ellip2.Fill = ellip1.Fill = Brushes.White;
                        if ((!feedingEdgeVM.FeedingEdgeBool && !IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindLeft || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onLeft))))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 49.0);
                            Canvas.SetLeft(ellip1, 4.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 - 15.0);
                            Canvas.SetLeft(ellip2, 4.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight / 2.0 + 11.0);
                            Canvas.SetLeft(ellip3, 4.0);
                            Canvas.SetTop(ellip4, PaperGrid.ActualHeight / 2.0 + 45.0);
                            Canvas.SetLeft(ellip4, 4.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindRight || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onRight)))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 49.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 - 15.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight / 2.0 + 11.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip4, PaperGrid.ActualHeight / 2.0 + 45.0);
                            Canvas.SetLeft(ellip4, PaperGrid.ActualWidth - 10.0);
                        }
                        else if ((!feedingEdgeVM.FeedingEdgeBool && IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindTop || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onTop))))
                        {
                            // Four holes on the top or bottom edge use offsets of minus 40, minus
                            // 12, plus 8 and plus 36 from the horizontal centre. With a
                            // 200-pixel-wide grid, the lefts are 60, 88, 108 and 136.
                            Canvas.SetTop(ellip1, 4.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 40.0);
                            Canvas.SetTop(ellip2, 4.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 - 12.0);
                            Canvas.SetTop(ellip3, 4.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth / 2.0 + 8.0);
                            Canvas.SetTop(ellip4, 4.0);
                            Canvas.SetLeft(ellip4, PaperGrid.ActualWidth / 2.0 + 36.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onBottom)))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 40.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 - 12.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth / 2.0 + 8.0);
                            Canvas.SetTop(ellip4, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip4, PaperGrid.ActualWidth / 2.0 + 36.0);
                        }
                    }
                }
                else
                {
                    // Landscape-like sheet. Paper that cannot be rotated puts holes on the left,
                    // and the chain below tests the top edge first, so the top is the default when
                    // feeding edge is off.
                    if (IsSingleOrientationFeedPaper() == true)                         //single orientation
                        onLeft = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindLeft)
                        onLeft = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindTop)
                        onTop = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindRight)
                        onRight = true;
                    else if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindBottom)
                        onBottom = true;

                    if (punchVM.Punch.enumType.Equals(PunchViewModel.PunchValue.TwoHole))
                    {
                        ellip2.StrokeThickness = ellip1.StrokeThickness = 1d;
                        ellip2.Stroke = ellip1.Stroke = Brushes.Black;
                        ellip2.Fill = ellip1.Fill = Brushes.White;
                        // In this branch the top and bottom edges use the wider offsets of minus
                        // 20 and plus 16, and the left and right edges use the tighter minus 15
                        // and plus 11. That is the reverse of the portrait-like branch, and the
                        // three-hole and four-hole cases below swap their offsets the same way.
                        if ((!feedingEdgeVM.FeedingEdgeBool && !IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindTop || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onTop))))
                        {
                            Canvas.SetTop(ellip1, 4.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 20.0);
                            Canvas.SetTop(ellip2, 4.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 + 16.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onBottom)))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 20.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 + 16.0);
                        }
                        else if ((!feedingEdgeVM.FeedingEdgeBool && IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindLeft || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onLeft))))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 15.0);
                            Canvas.SetLeft(ellip1, 4.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 + 11.0);
                            Canvas.SetLeft(ellip2, 4.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindRight || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onRight)))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 15.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 + 11.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth - 10.0);
                        }
                    }
                    else if (punchVM.Punch.enumType.Equals(PunchViewModel.PunchValue.ThreeHole))
                    {
                        ellip3.StrokeThickness = ellip2.StrokeThickness = ellip1.StrokeThickness = 1d;
                        ellip3.Stroke = ellip2.Stroke = ellip1.Stroke = Brushes.Black;
                        ellip3.Fill = ellip2.Fill = ellip1.Fill = Brushes.White;
                        if ((!feedingEdgeVM.FeedingEdgeBool && !IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindTop || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onTop))))
                        {
                            Canvas.SetTop(ellip1, 4.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 43.0);
                            Canvas.SetTop(ellip2, 4.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 - 3.0);
                            Canvas.SetTop(ellip3, 4.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth / 2.0 + 39.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onBottom)))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 43.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 - 3.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth / 2.0 + 39.0);
                        }
                        else if ((!feedingEdgeVM.FeedingEdgeBool && IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindLeft || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onLeft))))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 37.0);
                            Canvas.SetLeft(ellip1, 4.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 - 3.0);
                            Canvas.SetLeft(ellip2, 4.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight / 2.0 + 33.0);
                            Canvas.SetLeft(ellip3, 4.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindRight || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onRight)))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 37.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 - 3.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight / 2.0 + 33.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth - 10.0);
                        }
                    }
                    else if (punchVM.Punch.enumType.Equals(PunchViewModel.PunchValue.FourHole))
                    {
                        ellip4.StrokeThickness = ellip3.StrokeThickness = ellip2.StrokeThickness = ellip1.StrokeThickness = 1.0;
                        ellip4.Stroke = ellip3.Stroke = ellip2.Stroke = ellip1.Stroke = Brushes.Black;
                        ellip4.Fill = ellip3.Fill = ellip2.Fill = ellip1.Fill = Brushes.White;
                        if ((!feedingEdgeVM.FeedingEdgeBool && !IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindTop || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onTop))))
                        {
                            Canvas.SetTop(ellip1, 4.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 49.0);
                            Canvas.SetTop(ellip2, 4.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 - 15.0);
                            Canvas.SetTop(ellip3, 4.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth / 2.0 + 11.0);
                            Canvas.SetTop(ellip4, 4.0);
                            Canvas.SetLeft(ellip4, PaperGrid.ActualWidth / 2.0 + 45.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onBottom)))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth / 2.0 - 49.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth / 2.0 - 15.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth / 2.0 + 11.0);
                            Canvas.SetTop(ellip4, PaperGrid.ActualHeight - 10.0);
                            Canvas.SetLeft(ellip4, PaperGrid.ActualWidth / 2.0 + 45.0);
                        }
                        else if ((!feedingEdgeVM.FeedingEdgeBool && IsSingleOrientationFeedPaper()) || (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindLeft || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onLeft))))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 40.0);
                            Canvas.SetLeft(ellip1, 4.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 - 12.0);
                            Canvas.SetLeft(ellip2, 4.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight / 2.0 + 8.0);
                            Canvas.SetLeft(ellip3, 4.0);
                            Canvas.SetTop(ellip4, PaperGrid.ActualHeight / 2.0 + 36.0);
                            Canvas.SetLeft(ellip4, 4.0);
                        }
                        else if (feedingEdgeVM.FeedingEdgeBool && (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.BindRight || (feedingEdgeVM.FeedingEdge.enumType == BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding && onRight)))
                        {
                            Canvas.SetTop(ellip1, PaperGrid.ActualHeight / 2.0 - 40.0);
                            Canvas.SetLeft(ellip1, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip2, PaperGrid.ActualHeight / 2.0 - 12.0);
                            Canvas.SetLeft(ellip2, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip3, PaperGrid.ActualHeight / 2.0 + 8.0);
                            Canvas.SetLeft(ellip3, PaperGrid.ActualWidth - 10.0);
                            Canvas.SetTop(ellip4, PaperGrid.ActualHeight / 2.0 + 36.0);
                            Canvas.SetLeft(ellip4, PaperGrid.ActualWidth - 10.0);
                        }
                    }
                }
            }
            // All four circles are added whenever the early return was not taken. Unstyled circles
            // have no stroke or fill and stay invisible.
            physicalPage.Children.Add(ellip1);
            physicalPage.Children.Add(ellip2);
            physicalPage.Children.Add(ellip3);
            physicalPage.Children.Add(ellip4);
        }

        /// <summary>
        /// Shows four bold 16-point booklet page numbers around the sheet. BindLeft numbers them 1
        /// to 4 and BindRight numbers them 4 to 1. Any other binding value leaves the texts empty.
        /// </summary>
        private void DrawBookletPageNumber()
        {
            TextBlock pageNumber1 = new TextBlock();
            TextBlock pageNumber2 = new TextBlock();
            TextBlock pageNumber3 = new TextBlock();
            TextBlock pageNumber4 = new TextBlock();
            
            if (feedingEdgeVM.BindingEdgeBooklet == BindAllDocumentsViewModel.BookletBindingEdgeValue.BindLeft)
            {
                pageNumber1.Text = "1";
                pageNumber2.Text = "2";
                pageNumber3.Text = "3";
                pageNumber4.Text = "4";
            }
            else if (feedingEdgeVM.BindingEdgeBooklet == BindAllDocumentsViewModel.BookletBindingEdgeValue.BindRight)
            {
                pageNumber1.Text = "4";
                pageNumber2.Text = "3";
                pageNumber3.Text = "2";
                pageNumber4.Text = "1";
            }

            // Portrait or ReversePortrait: the first and last numbers sit just below the sheet, at
            // the left and right edges. The middle two sit 17 pixels above the bottom edge, on
            // either side of the vertical centre line. For any other orientation value, the text
            // blocks keep their default font and are placed at the canvas origin.
            if (orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.Portrait) || orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.ReversePortrait))
            {
                pageNumber1.FontSize = 16;
                pageNumber1.FontWeight = FontWeights.Bold;
                pageNumber1.Foreground = new SolidColorBrush(Color.FromRgb(33, 62, 92));
                Canvas.SetLeft(pageNumber1, 0);
                Canvas.SetTop(pageNumber1, PaperGrid.ActualHeight + 2);

                pageNumber2.FontSize = 16;
                pageNumber2.FontWeight = FontWeights.Bold;
                pageNumber2.Foreground = new SolidColorBrush(Color.FromRgb(33, 62, 92));
                Canvas.SetLeft(pageNumber2, PaperGrid.ActualWidth / 2 - 15);
                Canvas.SetTop(pageNumber2, PaperGrid.ActualHeight - 17);

                pageNumber3.FontSize = 16;
                pageNumber3.FontWeight = FontWeights.Bold;
                pageNumber3.Foreground = new SolidColorBrush(Color.FromRgb(33, 62, 92));
                Canvas.SetLeft(pageNumber3, (PaperGrid.ActualWidth / 2) + 5);
                Canvas.SetTop(pageNumber3, PaperGrid.ActualHeight - 17);

                pageNumber4.FontSize = 16;
                pageNumber4.FontWeight = FontWeights.Bold;
                pageNumber4.Foreground = new SolidColorBrush(Color.FromRgb(33, 62, 92));
                Canvas.SetLeft(pageNumber4, PaperGrid.ActualWidth - 5);
                Canvas.SetTop(pageNumber4, PaperGrid.ActualHeight + 2);
            }
            else if (orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.Landscape) || orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.ReverseLandscape))
            {
                pageNumber1.FontSize = 16;
                pageNumber1.FontWeight = FontWeights.Bold;
                pageNumber1.Foreground = new SolidColorBrush(Color.FromRgb(33, 62, 92));
                Canvas.SetLeft(pageNumber1, PaperGrid.ActualWidth + 5);
                Canvas.SetTop(pageNumber1, 0);

                pageNumber2.FontSize = 16;
                pageNumber2.FontWeight = FontWeights.Bold;
                pageNumber2.Foreground = new SolidColorBrush(Color.FromRgb(33, 62, 92));
                Canvas.SetLeft(pageNumber2, PaperGrid.ActualWidth - 8);
                Canvas.SetTop(pageNumber2, PaperGrid.ActualHeight / 2 - 25);

                pageNumber3.FontSize = 16;
                pageNumber3.FontWeight = FontWeights.Bold;
                pageNumber3.Foreground = new SolidColorBrush(Color.FromRgb(33, 62, 92));
                Canvas.SetLeft(pageNumber3, PaperGrid.ActualWidth - 8);
                Canvas.SetTop(pageNumber3, PaperGrid.ActualHeight / 2);

                pageNumber4.FontSize = 16;
                pageNumber4.FontWeight = FontWeights.Bold;
                pageNumber4.Foreground = new SolidColorBrush(Color.FromRgb(33, 62, 92));
                Canvas.SetLeft(pageNumber4, PaperGrid.ActualWidth + 5);
                Canvas.SetTop(pageNumber4, PaperGrid.ActualHeight - 20);
            }

            physicalPage.Children.Add(pageNumber1);
            physicalPage.Children.Add(pageNumber2);
            physicalPage.Children.Add(pageNumber3);
            physicalPage.Children.Add(pageNumber4);
        }


        /// <summary>
        /// Draws a corner mark for two-sided printing, either at the top-right corner when onTop is
        /// set or at the bottom-left corner when onLeft is set. A white triangle covers the outer
        /// part of the corner past the diagonal, and a light-blue triangle with a black outline
        /// fills the same-sized area inside it. The branches below choose the corner from duplex
        /// mode, the portrait-like test, the feeding edge and the staple position.
        /// </summary>
        private void DrawDuplex()
        {
            Polygon tri = new Polygon();
            Polygon whiteTri = new Polygon();
            bool onTop = false;
            bool onLeft = false;
            bool portrait = (orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.Portrait) || orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.ReversePortrait));
            bool isOrientationLandscape =
                (orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.Landscape) || orientationVM.Orientation.enumType.Equals(OrientationViewModel.OrientationValue.ReverseLandscape)) && 
                (nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Two) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Six) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Twelve));
            bool isOrientationPortrait = portrait && 
                (nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Four) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Nine) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.Sixteen) || nupVM.NUp.enumType.Equals(NUpViewModel.NUpValue.TwentyFive));

            // Long-edge duplex. For a portrait-like sheet without a feeding edge, the mark is at
            // the top unless the staple is TopRight or DualTop, which moves it to the left. A null
            // staple value also means top.
            if (duplexVM.Duplex.enumType.Equals(DuplexViewModel.DuplexValue.TwoSidedLongEdge))
            {
                if ((!nupVM.NUpBool && portrait) || nupVM.NUpBool && isOrientationPortrait || nupVM.NUpBool && isOrientationLandscape)
                {
                    if (!feedingEdgeVM.FeedingEdgeBool)
                    {
                        if (stapleVM.Staple == null)
                        {
                            onTop = true;
                        }
                        else if (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleTopRight) || stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleDualTop))
                        {
                            onLeft = true;
                        }
                        else
                        {
                            onTop = true;
                        }
                    }
                    else if (feedingEdgeVM.FeedingEdgeBool)
                    {
                        if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding))
                        {
                            // The && binds tighter than ||, so a portrait small-paper binding on
                            // the right moves the mark to the left whatever the staple is. A top
                            // binding moves it only with a TopRight or DualTop staple.
                            if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindRight || feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindTop && (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleTopRight) || stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleDualTop)))
                            {
                                onLeft = true;
                            }
                            else
                            {
                                onTop = true;
                            }
                        }
                        else if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindRight) || feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindTop) && (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleTopRight) || stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleDualTop)))
                        {
                            onLeft = true;
                        }
                        else
                        {
                            onTop = true;
                        }
                    }
                }
                else
                {
                    // Landscape-like long-edge sheet: the default corner is the left one. A
                    // BottomLeft or DualLeft staple switches the mark to the top.
                    if (!feedingEdgeVM.FeedingEdgeBool)
                    {
                        if (stapleVM.Staple == null)
                        {
                            onLeft = true;
                        }
                        else if (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomLeft) || stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleDualLeft))
                        {
                            onTop = true;
                        }
                        else
                        {
                            onLeft = true;
                        }
                    }
                    else if (feedingEdgeVM.FeedingEdgeBool)
                    {
                        if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding))
                        {
                            // Mixed feeding on a landscape-like sheet puts the mark at the top for
                            // a bottom binding, for a left binding with a BottomLeft or DualLeft
                            // staple, or for a right binding with a BottomRight staple. Every
                            // other case puts it on the left.
                            if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindBottom || (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindLeft &&
                                                                                                                                              (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomLeft) || stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleDualLeft))) ||
                                                                                                                                              (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindRight && stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomRight)))
                            {
                                onTop = true;
                            }
                            else
                            {
                                onLeft = true;
                            }
                        }
                        else if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom) ||
                                 feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindLeft) && (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomLeft) || stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleDualLeft)) ||
                                 feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindRight) && stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomRight))
                        {
                            onTop = true;
                        }
                        else
                        {
                            onLeft = true;
                        }
                    }
                }
            }
            else if (duplexVM.Duplex.enumType.Equals(DuplexViewModel.DuplexValue.TwoSidedShortEdge))
            {
                // Short-edge duplex, portrait-like sheet: the default corner is the left one, and
                // a BottomLeft staple moves the mark to the top. With a feeding edge, a bottom
                // binding, a left binding with BottomLeft, or a right binding with BottomRight or
                // DualRight also gives the top.
                if ((!nupVM.NUpBool && portrait) || nupVM.NUpBool && isOrientationPortrait || nupVM.NUpBool && isOrientationLandscape)
                {
                    if (!feedingEdgeVM.FeedingEdgeBool)
                    {
                        if (stapleVM.Staple == null)
                        {
                            onLeft = true;
                        }
                        else if (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomLeft))
                        {
                            onTop = true;
                        }
                        else
                        {
                            onLeft = true;
                        }
                    }
                    else if (feedingEdgeVM.FeedingEdgeBool)
                    {
                        if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding))
                        {
                            if (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindBottom || (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindLeft &&
                                                                                                                          stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomLeft)) ||
                                                                                                                         (feedingEdgeVM.BindingEdgeSmallPaperPortrait == BindAllDocumentsViewModel.BindingEdgeValue.BindRight &&
                                                                                                                         (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomRight) || stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleDualRight))))
                            {
                                onTop = true;
                            }
                            else
                            {
                                onLeft = true;
                            }
                        }
                        else if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom) ||
                                 feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindLeft) && stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomLeft) ||
                                 feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindRight) && (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomRight) || stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleDualRight)))
                        {
                            onTop = true;
                        }
                        else
                        {
                            onLeft = true;
                        }
                    }
                }
                else
                {
                    // Short-edge duplex, landscape-like sheet: the default corner is the top one.
                    // A TopRight or DualTop staple moves the mark to the left. With a feeding
                    // edge, a right binding, a top binding with TopRight or DualTop, or a bottom
                    // binding with BottomRight also gives the left.
                    if (!feedingEdgeVM.FeedingEdgeBool)
                    {
                        if (stapleVM.Staple == null)
                        {
                            onTop = true;
                        }
                        else if (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleTopRight) || stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleDualTop))
                        {
                            onLeft = true;
                        }
                        else
                        {
                            onTop = true;
                        }
                    }
                    else if (feedingEdgeVM.FeedingEdgeBool)
                    {
                        if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.MixedFeeding))
                        {
                            if (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindRight || (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindTop &&
                                                                                                                          (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleTopRight) || stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleDualTop))) ||
                                                                                                                          (feedingEdgeVM.BindingEdgeSmallPaperLandscape == BindAllDocumentsViewModel.BindingEdgeValue.BindBottom &&
                                                                                                                          stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomRight)))
                            {
                                onLeft = true;
                            }
                            else
                            {
                                onTop = true;
                            }
                        }
                        else if (feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindRight) ||
                                 feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindTop) && (stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleTopRight) || stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleDualTop)) ||
                                 feedingEdgeVM.FeedingEdge.enumType.Equals(BindAllDocumentsViewModel.FeedingEdgeValue.BindBottom) && stapleVM.Staple.enumType.Equals(StapleViewModel.StapleValue.StapleBottomRight))
                        {
                            onLeft = true;
                        }
                        else
                        {
                            onTop = true;
                        }
                    }
                }
            }
            // How far the two triangles reach past the grid edge. Without N-up, the white triangle
            // reaches 2 pixels out and the blue one stops at the edge. With N-up they reach 5 and
            // 3 pixels. For example, with onTop at width 200 and N-up on, the white triangle is
            // (175, −5), (205, −5), (205, 25).
            int mLng = 2;
            int mSho = 0;
            if (!nupVM.NUpBool)
            {
                mLng = 2;
                mSho = 0;
            }
            else
            {
                mLng = 5;
                mSho = 3;
            }
            // Top-right corner: both triangles are 25 pixels along each side. The blue triangle's
            // hypotenuse runs from (W − 25, −mSho) to (W + mSho, 25), just inside the white one's.
            if (onTop == true)
            {
                whiteTri.Stroke = Brushes.White;
                whiteTri.Fill = Brushes.White;
                whiteTri.StrokeThickness = 1;
                whiteTri.Points = new PointCollection() {
                        new Point(PaperGrid.ActualWidth - 25.0, -mLng), new Point(PaperGrid.ActualWidth + mLng, -mLng), new Point(PaperGrid.ActualWidth + mLng, 25.0)
                    };
  
                tri.Stroke = Brushes.Black;
                tri.Fill = Brushes.LightBlue;
                tri.StrokeThickness = 1;
                tri.Points = new PointCollection() {
                        new Point(PaperGrid.ActualWidth - 25.0, -mSho), new Point(PaperGrid.ActualWidth - 25.0, 25.0), new Point(PaperGrid.ActualWidth + mSho, 25.0)
                    };
            }
            else if (onLeft == true)
            {
                whiteTri.Stroke = Brushes.White;
                whiteTri.Fill = Brushes.White;
                whiteTri.StrokeThickness = 1;
                whiteTri.Points = new PointCollection() {
                        new Point(-mLng, PaperGrid.ActualHeight - 25.0), new Point(-mLng, PaperGrid.ActualHeight + mLng), new Point(25.0, PaperGrid.ActualHeight + mLng)
                    };

                tri.Stroke = Brushes.Black;
                tri.Fill = Brushes.LightBlue;
                tri.StrokeThickness = 1;
                tri.Points = new PointCollection() {
                        new Point(-mSho, PaperGrid.ActualHeight - 25.0), new Point(25.0, PaperGrid.ActualHeight - 25.0), new Point(25.0, PaperGrid.ActualHeight + mSho)
                    };
            }

            // The white triangle is added first so the blue one draws over it. If neither flag was
            // set, for example for a duplex value other than the two two-sided ones, both polygons
            // have no points and draw nothing.
            physicalPage.Children.Add(whiteTri);
            physicalPage.Children.Add(tri);
        }

        /// <summary>
        /// Poster preview: it stretches a colour or monochrome poster image over the whole sheet,
        /// chosen by whether the printer supports colour. It then draws white 2-pixel lines that
        /// divide the sheet into an N by N tile grid and numbers the tiles row by row from the top
        /// left. Only the 2×2, 3×3, 4×4 and 5×5 poster values draw lines and numbers.
        /// </summary>
        private void DrawPoster()
        {
            BitmapImage bi = new BitmapImage();
            // BitmapImage properties such as UriSource may only be set between BeginInit and
            // EndInit. The image is loaded from an absolute pack URI that refers to an embedded
            // application resource.
            bi.BeginInit();
            if (vmContainer.helpCont.MsoContainer.IsColorPrinter)
            {
                bi.UriSource = new Uri("pack://application:,,,/obnera;component/Resources/Images/Common/Color_Poster.PNG", UriKind.Absolute);
            }
            else
            {
                bi.UriSource = new Uri("pack://application:,,,/obnera;component/Resources/Images/Common/Mono_Poster.PNG", UriKind.Absolute);
            }
            bi.EndInit();
            Image printedPage = new Image();
            printedPage.Source = bi;
            printedPage.Width = PaperGrid.ActualWidth;
            printedPage.Height = PaperGrid.ActualHeight;
            // Stretch.Fill scales the image to the grid's exact size, ignoring its aspect ratio,
            // so the picture always covers the sheet edge to edge.
            printedPage.Stretch = Stretch.Fill;
            Canvas.SetTop(printedPage, 0.0);
            Canvas.SetLeft(printedPage, 0.0);
            physicalPage.Children.Add(printedPage);

            if (posterVM.Poster.enumType.Equals(PosterViewModel.PosterValue.Poster2x2))
            {
                // The loop runs once for 2×2, drawing a single vertical line at half the width.
                // The 3×3, 4×4 and 5×5 versions draw 2, 3 and 4 lines at equal fractions.
                for (int i = 1; i < 2; i++)
                {
                    Line l1 = new Line();
                    l1.SnapsToDevicePixels = true;
                    l1.Stroke = Brushes.White;
                    l1.StrokeThickness = 2.0;
                    l1.X1 = PaperGrid.ActualWidth / 2.0 * i; l1.Y1 = 0.0;
                    l1.X2 = PaperGrid.ActualWidth / 2.0 * i; l1.Y2 = PaperGrid.ActualHeight;
                    physicalPage.Children.Add(l1);
                }
                for (int i = 1; i < 2; i++)
                {
                    Line l2 = new Line();
                    l2.SnapsToDevicePixels = true;
                    l2.Stroke = Brushes.White;
                    l2.StrokeThickness = 2.0;
                    l2.X1 = 0.0; l2.Y1 = PaperGrid.ActualHeight / 2.0 * i;
                    l2.X2 = PaperGrid.ActualWidth; l2.Y2 = PaperGrid.ActualHeight / 2.0 * i;
                    physicalPage.Children.Add(l2);
                }

                // Only "1" is measured. Every tile number in the 2×2 and 3×3 layouts is a single
                // digit, so this one width and height is used to centre all of them.
                int num = 1;
                FormattedText formattedText = new FormattedText(
                   num.ToString(),
                   CultureInfo.CurrentUICulture,
                   CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight,
                   new Typeface(new FontFamily("Arial"),
                   FontStyles.Normal,
                   FontWeights.Normal,
                   FontStretches.Normal),
                   16,
                   Brushes.White);
                // The row and column counters step through odd multiples 1, 3, 5 of a quarter
                // size, which are the tile centres. For example, a 200-pixel-wide grid puts the
                // two columns of numbers at 50 and 150, minus half the text width.
                int rCnt = 1;
                for (int r = 0; r < 2; r++)
                {
                    int cCnt = 1;
                    for (int c = 0; c < 2; c++)
                    {
                        TextBlock number = new TextBlock();
                        number.Text = num.ToString();
                        number.FontSize = 16;
                        number.FontWeight = FontWeights.Bold;
                        number.Foreground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                        number.FontFamily = new FontFamily("Arial");
                        Canvas.SetLeft(number, PaperGrid.ActualWidth / 4.0 * cCnt - formattedText.Width / 2);
                        Canvas.SetTop(number, PaperGrid.ActualHeight / 4.0 * rCnt - formattedText.Height / 2);
                        physicalPage.Children.Add(number);
                        num = num + 1;

                        cCnt = cCnt + 2;
                    }
                    rCnt = rCnt + 2;
                }
            }
            else if (posterVM.Poster.enumType.Equals(PosterViewModel.PosterValue.Poster3x3))
            {
                for (int i = 1; i < 3; i++)
                {
                    Line l1 = new Line();
                    l1.SnapsToDevicePixels = true;
                    l1.Stroke = Brushes.White;
                    l1.StrokeThickness = 2.0;
                    l1.X1 = PaperGrid.ActualWidth / 3.0 * i; l1.Y1 = 0.0;
                    l1.X2 = PaperGrid.ActualWidth / 3.0 * i; l1.Y2 = PaperGrid.ActualHeight;
                    physicalPage.Children.Add(l1);
                }
                for (int i = 1; i < 3; i++)
                {
                    Line l2 = new Line();
                    l2.SnapsToDevicePixels = true;
                    l2.Stroke = Brushes.White;
                    l2.StrokeThickness = 2.0;
                    l2.X1 = 0.0; l2.Y1 = PaperGrid.ActualHeight / 3.0 * i;
                    l2.X2 = PaperGrid.ActualWidth; l2.Y2 = PaperGrid.ActualHeight / 3.0 * i;
                    physicalPage.Children.Add(l2);
                }
                int num = 1;
                FormattedText formattedText = new FormattedText(
                   num.ToString(),
                   CultureInfo.CurrentUICulture,
                   CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight,
                   new Typeface(new FontFamily("Arial"),
                   FontStyles.Normal,
                   FontWeights.Normal,
                   FontStretches.Normal),
                   16,
                   Brushes.White);
                // For 3×3 the counters use sixths, so a 300-pixel-wide grid centres the numbers at
                // 50, 150 and 250.
                int rCnt = 1;
                for (int r = 0; r < 3; r++)
                {
                    int cCnt = 1;
                    for (int c = 0; c < 3; c++)
                    {
                        TextBlock number = new TextBlock();
                        number.Text = num.ToString();
                        number.FontSize = 16;
                        number.FontWeight = FontWeights.Bold;
                        number.Foreground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                        number.FontFamily = new FontFamily("Arial");
                        Canvas.SetLeft(number, PaperGrid.ActualWidth / 6.0 * cCnt - formattedText.Width / 2);
                        Canvas.SetTop(number, PaperGrid.ActualHeight / 6.0 * rCnt - formattedText.Height / 2);
                        physicalPage.Children.Add(number);
                        num = num + 1;

                        cCnt = cCnt + 2;
                    }
                    rCnt = rCnt + 2;
                }
            }
            else if (posterVM.Poster.enumType.Equals(PosterViewModel.PosterValue.Poster4x4))
            {
                for (int i = 1; i < 4; i++)
                {
                    Line l1 = new Line();
                    l1.SnapsToDevicePixels = true;
                    l1.Stroke = Brushes.White;
                    l1.StrokeThickness = 2.0;
                    l1.X1 = PaperGrid.ActualWidth / 4.0 * i; l1.Y1 = 0.0;
                    l1.X2 = PaperGrid.ActualWidth / 4.0 * i; l1.Y2 = PaperGrid.ActualHeight;
                    physicalPage.Children.Add(l1);
                }
                for (int i = 1; i < 4; i++)
                {
                    Line l2 = new Line();
                    l2.SnapsToDevicePixels = true;
                    l2.Stroke = Brushes.White;
                    l2.StrokeThickness = 2.0;
                    l2.X1 = 0.0; l2.Y1 = PaperGrid.ActualHeight / 4.0 * i;
                    l2.X2 = PaperGrid.ActualWidth; l2.Y2 = PaperGrid.ActualHeight / 4.0 * i;
                    physicalPage.Children.Add(l2);
                }

                // Two measurements at 12 points, one for a single-digit width and one for a
                // two-digit width, because the 4×4 and 5×5 layouts reach 16 and 25 tiles.
                FormattedText formattedText1D = new FormattedText(
                   "0",
                   CultureInfo.CurrentUICulture,
                   CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight,
                   new Typeface(new FontFamily("Arial"),
                   FontStyles.Normal,
                   FontWeights.Normal,
                   FontStretches.Normal),
                   12,
                   Brushes.White);
                FormattedText formattedText2D = new FormattedText(
                   "00",
                   CultureInfo.CurrentUICulture,
                   CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight,
                   new Typeface(new FontFamily("Arial"),
                   FontStyles.Normal,
                   FontWeights.Normal,
                   FontStretches.Normal),
                   12,
                   Brushes.White);
                int num = 1;
                // For 4×4 the tile centres are odd eighths, so a 400-pixel-wide grid gives 50,
                // 150, 250 and 350.
                int rCnt = 1;
                for (int r = 0; r < 4; r++)
                {
                    int cCnt = 1;
                    for (int c = 0; c < 4; c++)
                    {
                        TextBlock number = new TextBlock();
                        number.Text = num.ToString();
                        number.FontSize = 12;
                        number.FontWeight = FontWeights.Bold;
                        number.Foreground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                        number.FontFamily = new FontFamily("Arial");
                        // Numbers below 9 are centred with the one-digit measurement and all the
                        // others with the two-digit one.
                        if (num < 9)
                        {
                            Canvas.SetLeft(number, PaperGrid.ActualWidth / 8.0 * cCnt - formattedText1D.Width / 2);
                            Canvas.SetTop(number, PaperGrid.ActualHeight / 8.0 * rCnt - formattedText1D.Height / 2);
                        }
                        else
                        {
                            Canvas.SetLeft(number, PaperGrid.ActualWidth / 8.0 * cCnt - formattedText2D.Width / 2);
                            Canvas.SetTop(number, PaperGrid.ActualHeight / 8.0 * rCnt - formattedText2D.Height / 2);
                        }
                        physicalPage.Children.Add(number);
                        num = num + 1;

                        cCnt = cCnt + 2;
                    }
                    rCnt = rCnt + 2;
                }
            }
            else if (posterVM.Poster.enumType.Equals(PosterViewModel.PosterValue.Poster5x5))
            {
                for (int i = 1; i < 5; i++)
                {
                    Line l1 = new Line();
                    l1.SnapsToDevicePixels = true;
                    l1.Stroke = Brushes.White;
                    l1.StrokeThickness = 2.0;
                    l1.X1 = PaperGrid.ActualWidth / 5.0 * i;
                    l1.Y1 = 0.0;
                    l1.X2 = PaperGrid.ActualWidth / 5.0 * i;
                    l1.Y2 = PaperGrid.ActualHeight;
                    physicalPage.Children.Add(l1);
                }
                for (int i = 1; i < 5; i++)
                {
                    Line l2 = new Line();
                    l2.SnapsToDevicePixels = true;
                    l2.Stroke = Brushes.White;
                    l2.StrokeThickness = 2.0;
                    l2.X1 = 0.0; l2.Y1 = PaperGrid.ActualHeight / 5.0 * i;
                    l2.X2 = PaperGrid.ActualWidth; l2.Y2 = PaperGrid.ActualHeight / 5.0 * i;
                    physicalPage.Children.Add(l2);
                }

                FormattedText formattedText1D = new FormattedText(
                   "0",
                   CultureInfo.CurrentUICulture,
                   CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight,
                   new Typeface(new FontFamily("Arial"),
                   FontStyles.Normal,
                   FontWeights.Normal,
                   FontStretches.Normal),
                   12,
                   Brushes.White);
                FormattedText formattedText2D = new FormattedText(
                   "00",
                   CultureInfo.CurrentUICulture,
                   CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight,
                   new Typeface(new FontFamily("Arial"),
                   FontStyles.Normal,
                   FontWeights.Normal,
                   FontStretches.Normal),
                   12,
                   Brushes.White);
                int num = 1;
                // For 5×5 the tile centres are odd tenths, so a 500-pixel-wide grid gives 50, 150,
                // 250, 350 and 450.
                int rCnt = 1;
                for (int r = 0; r < 5; r++)
                {
                    int cCnt = 1;
                    for (int c = 0; c < 5; c++)
                    {
                        TextBlock number = new TextBlock();
                        number.Text = num.ToString();
                        number.FontSize = 12;
                        number.FontWeight = FontWeights.Bold;
                        number.Foreground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                        number.FontFamily = new FontFamily("Arial");
                        if (num < 9)
                        {
                            Canvas.SetLeft(number, PaperGrid.ActualWidth / 10.0 * cCnt - formattedText1D.Width / 2);
                            Canvas.SetTop(number, PaperGrid.ActualHeight / 10.0 * rCnt - formattedText1D.Height / 2);
                        }
                        else
                        {
                            Canvas.SetLeft(number, PaperGrid.ActualWidth / 10.0 * cCnt - formattedText2D.Width / 2);
                            Canvas.SetTop(number, PaperGrid.ActualHeight / 10.0 * rCnt - formattedText2D.Height / 2);
                        }
                        physicalPage.Children.Add(number);
                        num = num + 1;

                        cCnt = cCnt + 2;
                    }
                    rCnt = rCnt + 2;
                }
            }
        }

        /// <summary>
        /// Draws gutter bands when no feeding edge is set. A pale band of width px runs down the
        /// left edge for the horizontal gutter, and a band of height py runs across the top for the
        /// vertical gutter, each with inward arrows every 15 pixels. Unlike DrawFinishingEdge, both
        /// axes can be drawn at once.
        /// </summary>
        private void DrawGutter()
        {

            double gx = Convert.ToDouble(feedingEdgeVM.GutterX.Inches);
            double gy = Convert.ToDouble(feedingEdgeVM.GutterY.Inches);
            // Same conversion as DrawFinishingEdge: 0.125 pixel per 0.01 inch above GutterBase.
            // For example, a horizontal gutter of 1.0 inch gives a 10-pixel-wide left band.
            double px = (gx - DocumentPreview.GutterBase) / 0.01 * .125;
            double py = (gy - DocumentPreview.GutterBase) / 0.01 * .125;

            SolidColorBrush backgroundBrush = new SolidColorBrush(Color.FromRgb(255, 255, 225));
            if (gx > DocumentPreview.GutterBase)
            {
                Rectangle leftRect = new Rectangle();
                leftRect.Fill = backgroundBrush;
                leftRect.Width = px;
                leftRect.Height = PaperGrid.ActualHeight;
                Canvas.SetTop(leftRect, 0);
                Canvas.SetLeft(leftRect, 0);
                physicalPage.Children.Add(leftRect);
            }
            if (gy > DocumentPreview.GutterBase)
            {
                Rectangle topRect = new Rectangle();
                topRect.Fill = backgroundBrush;
                topRect.Width = PaperGrid.ActualWidth;
                topRect.Height = py;
                Canvas.SetTop(topRect, 0);
                Canvas.SetLeft(topRect, 0);
                physicalPage.Children.Add(topRect);
            }
            // Arrows are added after both bands so they draw on top of the coloured areas. The
            // left arrows start at y 4 and step by 15 until the grid height is reached, and the
            // body runs at least once.
            if (gx > DocumentPreview.GutterBase)
            {
                int slimArraw = 4;
                for (int i = 0; ; ++i)
                {
                    ArrowLine l = new ArrowLine();
                    l.ArrowEnds = ArrowEnds.End;
                    l.Stroke = new SolidColorBrush(Color.FromRgb(155, 87, 98));
                    l.StrokeThickness = 1.0;
                    l.ArrowLength = 2.0;
                    l.IsArrowClosed = false;
                    l.X1 = 0.0;
                    l.Y1 = slimArraw;
                    l.X2 = px;
                    l.Y2 = slimArraw;
                    physicalPage.Children.Add(l);

                    slimArraw = slimArraw + 15;
                    if (slimArraw >= PaperGrid.ActualHeight)
                        break;
                }
            }

            // Top arrows run along x from 4 in 15-pixel steps and point down by py, matching the
            // top band's height.
            if (gy > DocumentPreview.GutterBase)
            {
                int slimArraw = 4;
                for (int i = 0; ; ++i)
                {
                    ArrowLine l = new ArrowLine();
                    l.ArrowEnds = ArrowEnds.End;
                    l.Stroke = new SolidColorBrush(Color.FromRgb(155, 87, 98));
                    l.StrokeThickness = 1.0;
                    l.ArrowLength = 2.0;
                    l.IsArrowClosed = false;
                    l.X1 = slimArraw;
                    l.Y1 = 0.0;
                    l.X2 = slimArraw;
                    l.Y2 = py;
                    physicalPage.Children.Add(l);

                    slimArraw = slimArraw + 15;
                    if (slimArraw >= PaperGrid.ActualWidth)
                        break;
                }
            }
        }

        /// <summary>
        /// Draws a red arrow from each numbered page's circle to the next page's circle, using the
        /// list that UpdateLayoutPreview sorted by page number. Each arrow lives in its own
        /// logical-page-sized canvas placed in the start cell. Its end point lies in another cell
        /// by adding whole cell sizes times the column and row offsets, and the canvas clip is
        /// widened or shifted so the part outside the start cell stays visible.
        /// </summary>
        private void DrawNupArrows(List<List<int>> nupGrid, double logicalPageScale, double logicalPageWidth, double logicalPageHeight, int pageCountX, int pageCountY)
        {
            for (int i = 0; i < nupGrid.Count - 1; i++)
            {
                // Entries are [page, column, row], so top receives the start column and left the
                // start row, and they are later passed to Grid.SetColumn and Grid.SetRow.
                // pictureNumber and height receive the next entry's column and row.
                int top = nupGrid[i].ElementAt(1);
                int left = nupGrid[i].ElementAt(2);
                int pictureNumber = nupGrid[i + 1].ElementAt(1);
                int height = nupGrid[i + 1].ElementAt(2);

                // Column and row steps from one page to the next. In a 2×2 row-by-row layout, page
                // 1 to 2 is (+1, 0) and page 2 to 3 is (−1, +1), which takes the down-left branch
                // below.
                int widthOffset = pictureNumber - top;
                int heightOffset = height - left;

                // Printable size of one logical page, using the same formula as paperSpaceWidth
                // and paperSpaceHeight in DrawPageOnCanvas. Half of it is therefore the centre of
                // the numbered circle in every cell.
                double pageWidth = logicalPageWidth * (OrientedPaperWidth - (PaperMargin * 2.0)) / OrientedPaperWidth;
                double pageHeight = logicalPageHeight * (OrientedPaperHeight - (PaperMargin * 2.0)) / OrientedPaperHeight;
                // Matches the 15-pixel circle diameter. In integer arithmetic arrowHeadLength / 2
                // is 7, so straight arrows start and end 7 pixels from the circle centres, about
                // at their rim.
                int arrowHeadLength = 15;
                ArrowLine l = new ArrowLine();
                l.ArrowEnds = ArrowEnds.End;
                l.Stroke = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                l.StrokeThickness = 1.0;
                l.ArrowLength = 5.0;
                l.IsArrowClosed = true;
                // About 5.30 pixels. Offsetting both x and y by delta moves 7.5 pixels along a
                // 45-degree line, which equals the circle radius, so diagonal arrows start near
                // the rim.
                double delta = (arrowHeadLength / (2.0 * Math.Sqrt(2.0)));
                // Next page one cell to the right. For example, with a 400-pixel grid, 2 columns
                // and a pageWidth of 192, the arrow runs from x 103 to 200 + 96 − 7 = 289, along
                // the vertical centre.
                if ((widthOffset == 1) && (heightOffset == 0))
                {
                    Grid.SetColumnSpan(l, 2);
                    Canvas containingNumber = new Canvas();
                    containingNumber.HorizontalAlignment = HorizontalAlignment.Center;
                    containingNumber.VerticalAlignment = VerticalAlignment.Center;
                    containingNumber.Width = logicalPageWidth;
                    containingNumber.Height = logicalPageHeight;
                    // The clip starts at the margin and is wider than the canvas, nearly the whole
                    // grid width, so the arrow's part that extends into the next column is not cut
                    // off at the canvas edge.
                    containingNumber.Clip = new RectangleGeometry(new Rect(PaperMargin * logicalPageScale,
                    PaperMargin * logicalPageScale,
                    PaperGrid.ActualWidth - (PaperMargin * logicalPageScale * 2.0 * pageCountX),
                    PaperGrid.ActualHeight - (PaperMargin * logicalPageScale * 2.0 * pageCountY)));
                    l.X1 = pageWidth / 2 + (arrowHeadLength / 2);
                    l.X2 = PaperGrid.ActualWidth / pageCountX * widthOffset + (pageWidth / 2) - (arrowHeadLength / 2);
                    l.Y2 = l.Y1 = pageHeight / 2;

                    containingNumber.Children.Add(l);
                    Grid.SetColumn(containingNumber, top);
                    Grid.SetRow(containingNumber, left);
                    PaperGrid.Children.Add(containingNumber);
                }
                else if ((widthOffset == -1) && (heightOffset == 0))
                {
                    Grid.SetColumnSpan(l, 2);
                    Canvas containingNumber = new Canvas();
                    containingNumber.HorizontalAlignment = HorizontalAlignment.Center;
                    containingNumber.VerticalAlignment = VerticalAlignment.Center;
                    containingNumber.Width = logicalPageWidth;
                    containingNumber.Height = logicalPageHeight;
                    double left1 = PaperMargin * logicalPageScale - ((PaperGrid.ActualWidth - (PaperMargin * logicalPageScale * 2.0)) / pageCountX);
                    containingNumber.Clip = new RectangleGeometry(new Rect(left1,
                    PaperMargin * logicalPageScale,
                    PaperGrid.ActualWidth - (PaperMargin * logicalPageScale * 2.0 * pageCountX),
                    PaperGrid.ActualHeight - (PaperMargin * logicalPageScale * 2.0)));
                    l.X1 = pageWidth / 2 - (arrowHeadLength / 2);
                    l.X2 = PaperGrid.ActualWidth / pageCountX * widthOffset + (pageWidth / 2) + (arrowHeadLength / 2);
                    l.Y2 = l.Y1 = pageHeight / 2;

                    containingNumber.Children.Add(l);
                    Grid.SetColumn(containingNumber, top);
                    Grid.SetRow(containingNumber, left);
                    PaperGrid.Children.Add(containingNumber);
                }
                else if ((widthOffset == 0) && (heightOffset == 1))
                {
                    Grid.SetRowSpan(l, 2);
                    Canvas containingNumber = new Canvas();
                    containingNumber.HorizontalAlignment = HorizontalAlignment.Center;
                    containingNumber.VerticalAlignment = VerticalAlignment.Center;
                    containingNumber.Width = logicalPageWidth;
                    containingNumber.Height = logicalPageHeight;
                    containingNumber.Clip = new RectangleGeometry(new Rect(PaperMargin * logicalPageScale,
                    PaperMargin * logicalPageScale,
                    PaperGrid.ActualWidth - (PaperMargin * logicalPageScale * 2.0),
                    PaperGrid.ActualHeight - (PaperMargin * logicalPageScale * 2.0 * pageCountY)));
                    l.Y1 = pageHeight / 2 + (arrowHeadLength / 2);
                    l.Y2 = PaperGrid.ActualHeight / pageCountY * heightOffset + (pageHeight / 2) - (arrowHeadLength / 2);
                    l.X2 = l.X1 = pageWidth / 2;

                    containingNumber.Children.Add(l);
                    Grid.SetColumn(containingNumber, top);
                    Grid.SetRow(containingNumber, left);
                    PaperGrid.Children.Add(containingNumber);
                }
                else if ((widthOffset == 0) && (heightOffset == -1))
                {
                    Grid.SetRowSpan(l, 2);
                    Canvas containingNumber = new Canvas();
                    containingNumber.HorizontalAlignment = HorizontalAlignment.Center;
                    containingNumber.VerticalAlignment = VerticalAlignment.Center;
                    containingNumber.Width = logicalPageWidth;
                    containingNumber.Height = logicalPageHeight;
                    double top1 = PaperMargin * logicalPageScale - ((PaperGrid.ActualHeight - (PaperMargin * logicalPageScale * 2.0)) / pageCountY);
                    containingNumber.Clip = new RectangleGeometry(new Rect(PaperMargin * logicalPageScale,
                    top1,
                    PaperGrid.ActualWidth - (PaperMargin * logicalPageScale * 2.0),
                    PaperGrid.ActualHeight - (PaperMargin * logicalPageScale * 2.0 * pageCountY)));
                    l.Y1 = pageHeight / 2 - (arrowHeadLength / 2);
                    l.Y2 = PaperGrid.ActualHeight / pageCountY * heightOffset + (pageHeight / 2) + (arrowHeadLength / 2);
                    l.X2 = l.X1 = pageWidth / 2;

                    containingNumber.Children.Add(l);
                    Grid.SetColumn(containingNumber, top);
                    Grid.SetRow(containingNumber, left);
                    PaperGrid.Children.Add(containingNumber);
                }
                else if ((widthOffset > 0) && (heightOffset > 0))
                {
                    Grid.SetRowSpan(l, Math.Abs(heightOffset) + 1);
                    Grid.SetColumnSpan(l, Math.Abs(widthOffset) + 1);
                    Canvas containingNumber = new Canvas();
                    containingNumber.HorizontalAlignment = HorizontalAlignment.Center;
                    containingNumber.VerticalAlignment = VerticalAlignment.Center;
                    containingNumber.Width = logicalPageWidth;
                    containingNumber.Height = logicalPageHeight;
                    containingNumber.Clip = new RectangleGeometry(new Rect(PaperMargin * logicalPageScale,
                    PaperMargin * logicalPageScale,
                    PaperGrid.ActualWidth - (PaperMargin * logicalPageScale * 2.0 * pageCountX),
                    PaperGrid.ActualHeight - (PaperMargin * logicalPageScale * 2.0 * pageCountY)));
                    l.X1 = pageWidth / 2 + delta;
                    l.Y1 = pageHeight / 2 + delta;
                    l.X2 = PaperGrid.ActualWidth / pageCountX * widthOffset + (pageWidth / 2) - delta;
                    l.Y2 = PaperGrid.ActualHeight / pageCountY * heightOffset + (pageHeight / 2) - delta;

                    containingNumber.Children.Add(l);
                    Grid.SetColumn(containingNumber, top);
                    Grid.SetRow(containingNumber, left);
                    PaperGrid.Children.Add(containingNumber);
                }
                else if ((widthOffset > 0) && (heightOffset < 0))
                {
                    Grid.SetRowSpan(l, Math.Abs(heightOffset) + 1);
                    Grid.SetColumnSpan(l, Math.Abs(widthOffset) + 1);
                    Canvas containingNumber = new Canvas();
                    containingNumber.HorizontalAlignment = HorizontalAlignment.Center;
                    containingNumber.VerticalAlignment = VerticalAlignment.Center;
                    containingNumber.Width = logicalPageWidth;
                    containingNumber.Height = logicalPageHeight;

                    double top1 = PaperMargin * logicalPageScale - (Math.Abs(heightOffset) * ((PaperGrid.ActualHeight - (PaperMargin * logicalPageScale * 2.0)) / pageCountY));
                    containingNumber.Clip = new RectangleGeometry(new Rect(PaperMargin * logicalPageScale,
                    top1,
                    PaperGrid.ActualWidth - (PaperMargin * logicalPageScale * 2.0 * pageCountX),
                    PaperGrid.ActualHeight - (PaperMargin * logicalPageScale * 2.0 * pageCountY)));
                    l.X1 = pageWidth / 2 + delta;
                    l.Y1 = pageHeight / 2 - delta;
                    l.X2 = PaperGrid.ActualWidth / pageCountX * widthOffset + (pageWidth / 2) - delta;
                    l.Y2 = PaperGrid.ActualHeight / pageCountY * heightOffset + (pageHeight / 2) + delta;

                    containingNumber.Children.Add(l);
                    Grid.SetColumn(containingNumber, top);
                    Grid.SetRow(containingNumber, left);
                    PaperGrid.Children.Add(containingNumber);
                }
                else if ((widthOffset < 0) && (heightOffset > 0))
                {
                    Grid.SetRowSpan(l, Math.Abs(heightOffset) + 1);
                    Grid.SetColumnSpan(l, Math.Abs(widthOffset) + 1);

                    Canvas containingNumber = new Canvas();
                    containingNumber.HorizontalAlignment = HorizontalAlignment.Center;
                    containingNumber.VerticalAlignment = VerticalAlignment.Center;
                    containingNumber.Width = logicalPageWidth;
                    containingNumber.Height = logicalPageHeight;
                    double left1 = PaperMargin * logicalPageScale - (Math.Abs(widthOffset) * ((PaperGrid.ActualWidth - (PaperMargin * logicalPageScale * 2.0)) / pageCountX));
                    containingNumber.Clip = new RectangleGeometry(new Rect(left1,
                    PaperMargin * logicalPageScale,
                    PaperGrid.ActualWidth - (PaperMargin * logicalPageScale * 2.0 * pageCountX),
                    PaperGrid.ActualHeight - (PaperMargin * logicalPageScale * 2.0 * pageCountY)));
                    l.X1 = pageWidth / 2 - delta;
                    l.Y1 = pageHeight / 2 + delta;
                    l.X2 = PaperGrid.ActualWidth / pageCountX * widthOffset + (pageWidth / 2) + delta;
                    l.Y2 = PaperGrid.ActualHeight / pageCountY * heightOffset + (pageHeight / 2) - delta;

                    containingNumber.Children.Add(l);
                    Grid.SetColumn(containingNumber, top);
                    Grid.SetRow(containingNumber, left);
                    PaperGrid.Children.Add(containingNumber);
                }
                else if ((widthOffset < 0) && (heightOffset < 0))
                {
                    Grid.SetRowSpan(l, Math.Abs(heightOffset) + 1);
                    Grid.SetColumnSpan(l, Math.Abs(widthOffset) + 1);

                    Canvas containingNumber = new Canvas();
                    containingNumber.HorizontalAlignment = HorizontalAlignment.Center;
                    containingNumber.VerticalAlignment = VerticalAlignment.Center;
                    containingNumber.Width = logicalPageWidth;
                    containingNumber.Height = logicalPageHeight;
                    double left1 = PaperMargin * logicalPageScale - (Math.Abs(widthOffset) * ((PaperGrid.ActualWidth - (PaperMargin * logicalPageScale * 2.0)) / pageCountX));
                    double top1 = PaperMargin * logicalPageScale - (Math.Abs(heightOffset) * ((PaperGrid.ActualHeight - (PaperMargin * logicalPageScale * 2.0)) / pageCountY));
                    containingNumber.Clip = new RectangleGeometry(new Rect(left1,
                    top1,
                    PaperGrid.ActualWidth - (PaperMargin * logicalPageScale * 2.0 * pageCountX),
                    PaperGrid.ActualHeight - (PaperMargin * logicalPageScale * 2.0 * pageCountY)));
                    l.X1 = pageWidth / 2 - delta;
                    l.Y1 = pageHeight / 2 - delta;
                    l.X2 = PaperGrid.ActualWidth / pageCountX * widthOffset + (pageWidth / 2) + delta;
                    l.Y2 = PaperGrid.ActualHeight / pageCountY * heightOffset + (pageHeight / 2) + delta;

                    containingNumber.Children.Add(l);
                    Grid.SetColumn(containingNumber, top);
                    Grid.SetRow(containingNumber, left);
                    PaperGrid.Children.Add(containingNumber);
                }
            }
        }

        /// <summary>
        /// Reports whether the paper that will actually be used cannot be rotated, according to the
        /// printer's media query. It returns false when the page-size or print-size view model or
        /// its value is missing, or when the query does not return Success. The staple, punch and
        /// finishing-edge logic uses a true result to force a single binding edge.
        /// </summary>
        private bool IsSingleOrientationFeedPaper()
        {
            PageSizeViewModel vmPageSize = null;
            if (vmContainer.featureVMListByFeatureType.ContainsKey(FeatureType.PageSize))
            {
                vmPageSize = vmContainer.GetFeatureViewModel(FeatureType.PageSize) as PageSizeViewModel;
            }

            PrintSizeViewModel vmPrintSize = null;
            if (vmContainer.featureVMListByFeatureType.ContainsKey(FeatureType.PrintSize))
            {
                vmPrintSize = vmContainer.GetFeatureViewModel(FeatureType.PrintSize) as PrintSizeViewModel;
            }           

            if (vmPageSize != null && vmPageSize.PageSize != null && vmPrintSize != null && vmPrintSize.PrintSize != null)
            {
                // Starts from the selected print size. These values are replaced only when the
                // print size is AutoSelect.
                string pageSize = vmPrintSize.PrintSize.enumType;
                bool pageSizeIsCustom = vmPrintSize.PrintSize.bIsCustom;
                double width = vmPrintSize.PrintSize.width;
                double height = vmPrintSize.PrintSize.height;

                if (pageSize == PrintSizeViewModel.PrintSizeValue.AutoSelect.ToString())
                {
                    // With AutoSelect, the document's page size is used if the print-size list has
                    // an entry with the same name. Otherwise a default paper size is taken from
                    // the global settings.
                    if (vmPrintSize.PrintSizeList.FirstOrDefault(x => x.enumType == vmPageSize?.PageSize?.enumType) == null)
                    {
                        string defaultPaperSize = GlobalSettings.DefaultPaperSizePTOption;

                        // When the A3-to-A4 policy is on, an ISOA3 or JISB4 document page size
                        // replaces the default with ISOA4.
                        if (vmPrintSize.IsPrintA3ToA4PolicyEnabled)
                        {
                            if (vmPageSize?.PageSize?.enumType == "ISOA3" ||
                                vmPageSize?.PageSize?.enumType == "JISB4")
                            {
                                defaultPaperSize = "ISOA4";
                            }
                        }

                        // Looks up the default among the printer's media sizes by name. If none
                        // matches, pageSize keeps the AutoSelect name and the custom flag from the
                        // print size.
                        IMediaSize selectedPaperSize = vmContainer.helpCont.MsoContainer.MediaSizes.FirstOrDefault(x => x.Value.ToString() == defaultPaperSize);
                        if (selectedPaperSize != null)
                        {
                            pageSize = selectedPaperSize.Value.ToString();
                            pageSizeIsCustom = false;
                            width = selectedPaperSize.PaperSize.Width.Microns;
                            height = selectedPaperSize.PaperSize.Height.Microns;
                        }                        
                    }
                    else
                    {
                        pageSize = vmPageSize.PageSize.enumType;
                        pageSizeIsCustom = vmPageSize.PageSize.bIsCustom;
                        width = vmPageSize.PageSize.width;
                        height = vmPageSize.PageSize.height;
                    }
                }
                PageSizeViewModel.PageSizeValue pageSizeValue;
                // Custom sizes map straight to CustomMediaSize. Otherwise Enum.Parse needs
                // pageSize to be the exact name of a PageSizeValue member, and it throws
                // ArgumentException for any other string.
                if (pageSizeIsCustom == true)
                {
                    pageSizeValue = PageSizeViewModel.PageSizeValue.CustomMediaSize;
                }
                else
                {
                    pageSizeValue = (PageSizeViewModel.PageSizeValue)Enum.Parse(typeof(PageSizeViewModel.PageSizeValue), pageSize);
                }
                bool bRottable;
                // The printer answers whether this media size can be rotated, and the result is
                // inverted. Any status other than Success falls through to return false, so paper
                // is treated as rotatable when the query fails.
                if (vmContainer.helpCont.MsoContainer.GetIsMediaSizeRotatable(pageSizeValue, out bRottable) == ErrStatus.Success)
                {
                    return !bRottable;
                }
            }           
            return false;
        }
    }
}
