/*
 * Draws a page with a turned watermark and lets the user drag it, holding the position as page
 * fractions in the two offset properties, which bind two-way by default. WatermarkSize gives the
 * unturned size, and WatermarkBounds turns it about its centre into a page box. KeepInsidePage
 * clamps the offsets so that box fits; both the Angle callback and the mouse release go through
 * this clamp. While dragging, only the pixel delta changes and is added at render time; the
 * offsets are written once, on release.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Jalrovik.Driver.DesktopApp.Helpers.Controls
{
    /// <summary>
    /// Page picture with the watermark (Text in the control's font and Foreground, or Image) drawn turned by
    /// Angle degrees at HorizontalOffset/VerticalOffset: the distance of its centre from the page centre, as a
    /// fraction of the page width/height. The watermark can be dragged with the mouse; turning it moves it back
    /// inside the page. Each change of the offsets is first offered to PreviewOffsetChangeByRotation /
    /// PreviewUpdateWatermark, and is not made when a handler sets Handled.
    /// </summary>
    public class WatermarkPreview : Control
    {
        #region Fields
        /// <summary>
        /// Press point in control coordinates; _DragDelta is the pixel movement from it, added to
        /// the drawn centre until release and then reset to zero.
        /// </summary>
        private Point _DragStart;
        private Vector _DragDelta;
        /// <summary>
        /// True only while the mouse is captured after a press on the watermark.
        /// </summary>
        private bool _Dragging;
        #endregion

        #region Events
        /// <summary>
        /// Its args carry the clamped offsets and are read back afterwards, so a handler can change
        /// them as well as cancel.
        /// </summary>
        public event EventHandler<PreviewOffsetChangeByRotationEventArgs> PreviewOffsetChangeByRotation;

        /// <summary>
        /// Nothing is set on its args here; a handler can only cancel the move by setting Handled.
        /// </summary>
        public event EventHandler<PreviewUpdateWatermarkEventArgs> PreviewUpdateWatermark;
        #endregion

        #region Dependency Properties
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(WatermarkPreview), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Drawn instead of Text whenever its Width and Height are both above zero.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(WatermarkPreview), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(WatermarkPreview), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnAngleChanged));

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        /// <summary>
        /// 0 puts the centre mid-page; -0.5 and 0.5 put it on the left and right edges.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(WatermarkPreview), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }

        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof(double), typeof(WatermarkPreview), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }
        #endregion

        #region Rotation
        /// <summary>
        /// Runs after Angle already holds its new value, so the bounds are measured at the new
        /// turn; when the watermark still fits, no event is raised and the offsets stay.
        /// </summary>
        private static void OnAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WatermarkPreview preview = (WatermarkPreview)d;
            Point inside = preview.KeepInsidePage(preview.HorizontalOffset, preview.VerticalOffset);

            if (inside.X == preview.HorizontalOffset && inside.Y == preview.VerticalOffset)
                return;

            PreviewOffsetChangeByRotationEventArgs args = new PreviewOffsetChangeByRotationEventArgs() { HorizontalOffset = inside.X, VerticalOffset = inside.Y };
            preview.PreviewOffsetChangeByRotation?.Invoke(preview, args);

            // A handled event keeps the old offsets, so the watermark may then stick out of the
            // page.
            if (!args.Handled)
            {
                preview.HorizontalOffset = args.HorizontalOffset;
                preview.VerticalOffset = args.VerticalOffset;
            }
        }
        #endregion

        #region Mouse
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            _DragStart = e.GetPosition(this);
            // The test uses the axis-aligned box of the turned watermark, so its empty corners
            // also start a drag; an empty box or a failed capture starts nothing.
            if (WatermarkBounds(HorizontalOffset, VerticalOffset).Contains(_DragStart) && CaptureMouse())
            {
                _Dragging = true;
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (_Dragging)
            {
                // Measured from the press point rather than the last move, so each redraw places
                // the watermark absolutely.
                _DragDelta = e.GetPosition(this) - _DragStart;
                InvalidateVisual();
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (!_Dragging)
                return;

            _Dragging = false;
            ReleaseMouseCapture();

            // Turns the pixel delta into a page fraction. On a 200-pixel-wide page, a 50-pixel
            // drag right from offset 0 gives 0.25. That value stays when the turned box is 100
            // pixels wide, as its limit is 0.5 - 0.25.
            Point moved = KeepInsidePage(HorizontalOffset + _DragDelta.X / ActualWidth, VerticalOffset + _DragDelta.Y / ActualHeight);
            // Cleared before the handler runs, so a cancelled move redraws at the old offsets.
            _DragDelta = new Vector();

            PreviewUpdateWatermarkEventArgs args = new PreviewUpdateWatermarkEventArgs();
            PreviewUpdateWatermark?.Invoke(this, args);

            if (!args.Handled)
            {
                HorizontalOffset = moved.X;
                VerticalOffset = moved.Y;
            }

            InvalidateVisual();
            e.Handled = true;
        }
        #endregion

        #region Drawing
        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect page = new Rect(RenderSize);
            drawingContext.DrawRectangle(Brushes.White, new Pen(Brushes.Gray, 1), page);

            Size size = WatermarkSize();
            // With no text or image, or a zero-sized control, only the page frame is drawn.
            if (size.IsEmpty || page.Width <= 0 || page.Height <= 0)
                return;

            Point centre = Centre(HorizontalOffset, VerticalOffset) + _DragDelta;

            drawingContext.PushClip(new RectangleGeometry(page));
            // Negative because a positive WPF rotation turns clockwise on screen, so a positive
            // Angle turns counter-clockwise; both pushes are undone by the two Pops below in
            // reverse order.
            drawingContext.PushTransform(new RotateTransform(-Angle, centre.X, centre.Y));

            Point topLeft = new Point(centre.X - size.Width / 2, centre.Y - size.Height / 2);
            if (HasImage())
                drawingContext.DrawImage(Image, new Rect(topLeft, size));
            else
                drawingContext.DrawText(CreateText(), topLeft);

            drawingContext.Pop();
            drawingContext.Pop();
        }

        private FormattedText CreateText()
        {
            return new FormattedText(Text, CultureInfo.CurrentUICulture, FlowDirection, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        /// <summary>
        /// Unturned size of the watermark: the text as set, or the image fitted into half the page
        /// </summary>
        private Size WatermarkSize()
        {
            if (HasImage())
            {
                // Never enlarges: on a 200x300 page a 400x100 image gets min(1, 100/400, 150/100)
                // = 0.25, so it is drawn at 100x25.
                double scale = Math.Min(1.0, Math.Min(ActualWidth / 2 / Image.Width, ActualHeight / 2 / Image.Height));
                return new Size(Image.Width * scale, Image.Height * scale);
            }

            if (!String.IsNullOrEmpty(Text))
            {
                FormattedText text = CreateText();
                // Trailing spaces are counted so they widen the watermark as drawn.
                return new Size(text.WidthIncludingTrailingWhitespace, text.Height);
            }

            return Size.Empty;
        }

        private bool HasImage()
        {
            return Image != null && Image.Width > 0 && Image.Height > 0;
        }

        private Point Centre(double horizontalOffset, double verticalOffset)
        {
            // Example: width 200 and offset 0.25 give x = 200 × 0.75 = 150.
            return new Point(ActualWidth * (0.5 + horizontalOffset), ActualHeight * (0.5 + verticalOffset));
        }

        /// <summary>
        /// Page area covered by the turned watermark at the given offsets
        /// </summary>
        private Rect WatermarkBounds(double horizontalOffset, double verticalOffset)
        {
            Size size = WatermarkSize();
            if (size.IsEmpty)
                return Rect.Empty;

            Point centre = Centre(horizontalOffset, verticalOffset);
            Rect bounds = new Rect(centre.X - size.Width / 2, centre.Y - size.Height / 2, size.Width, size.Height);

            // The result is the axis-aligned box around the turned rectangle: a 100x20 watermark
            // turned 90 degrees covers 20x100.
            return new RotateTransform(-Angle, centre.X, centre.Y).TransformBounds(bounds);
        }

        /// <summary>
        /// The offsets nearest to the given ones at which the turned watermark lies inside the page
        /// (centred where it is larger than the page)
        /// </summary>
        private Point KeepInsidePage(double horizontalOffset, double verticalOffset)
        {
            Rect bounds = WatermarkBounds(horizontalOffset, verticalOffset);
            if (bounds.IsEmpty || ActualWidth <= 0 || ActualHeight <= 0)
                return new Point(horizontalOffset, verticalOffset);

            double halfWidth = bounds.Width / 2 / ActualWidth;
            double halfHeight = bounds.Height / 2 / ActualHeight;

            // The box's half size as a page fraction bounds the centre: halfWidth 0.25 allows
            // offsets from -0.25 to 0.25, which keeps the box's edges on the page.
            return new Point(Clamp(horizontalOffset, halfWidth - 0.5, 0.5 - halfWidth), Clamp(verticalOffset, halfHeight - 0.5, 0.5 - halfHeight));
        }

        private static double Clamp(double value, double min, double max)
        {
            // A box larger than the page on that axis leaves no valid range, so the watermark is
            // centred there.
            if (min > max)
                return 0.0;

            return Math.Max(min, Math.Min(max, value));
        }
        #endregion
    }
}
