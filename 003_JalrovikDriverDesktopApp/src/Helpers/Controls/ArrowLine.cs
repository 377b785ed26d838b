/*
 * Builds a line shape and optional arrow heads as one PathGeometry, recomputed from the dependency
 * properties each time WPF reads DefiningGeometry. Every property is registered with
 * AffectsMeasure, so a change re-measures and redraws the shape. DefiningGeometry adds the line
 * figure and then, for each end flagged in ArrowEnds, a head figure from ArrowHead. ArrowHead
 * builds each head by turning the line's direction by plus and minus ArrowAngle.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Jalrovik.Driver.DesktopApp.Helpers.Controls
{
    /// <summary>
    /// Straight line from (X1,Y1) to (X2,Y2) with an arrow head at the ends named by ArrowEnds
    /// </summary>
    public class ArrowLine : Shape
    {
        #region Constants
        // half the opening of the arrow head, in degrees
        private const double ArrowAngle = 30.0;
        #endregion

        #region Dependency Properties
        /// <summary>
        /// End points in the shape's own coordinates, all defaulting to 0, so an unset line is a
        /// single point.
        /// </summary>
        public static readonly DependencyProperty X1Property = DependencyProperty.Register("X1", typeof(double), typeof(ArrowLine), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double X1
        {
            get { return (double)GetValue(X1Property); }
            set { SetValue(X1Property, value); }
        }

        public static readonly DependencyProperty Y1Property = DependencyProperty.Register("Y1", typeof(double), typeof(ArrowLine), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double Y1
        {
            get { return (double)GetValue(Y1Property); }
            set { SetValue(Y1Property, value); }
        }

        public static readonly DependencyProperty X2Property = DependencyProperty.Register("X2", typeof(double), typeof(ArrowLine), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double X2
        {
            get { return (double)GetValue(X2Property); }
            set { SetValue(X2Property, value); }
        }

        public static readonly DependencyProperty Y2Property = DependencyProperty.Register("Y2", typeof(double), typeof(ArrowLine), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double Y2
        {
            get { return (double)GetValue(Y2Property); }
            set { SetValue(Y2Property, value); }
        }

        /// <summary>
        /// Length of each side of a head, default 10, in the same units as the coordinates.
        /// </summary>
        public static readonly DependencyProperty ArrowLengthProperty = DependencyProperty.Register("ArrowLength", typeof(double), typeof(ArrowLine), new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double ArrowLength
        {
            get { return (double)GetValue(ArrowLengthProperty); }
            set { SetValue(ArrowLengthProperty, value); }
        }

        /// <summary>
        /// Tested bit by bit, so one value can ask for heads at both ends; the default puts a head
        /// at (X2,Y2) only.
        /// </summary>
        public static readonly DependencyProperty ArrowEndsProperty = DependencyProperty.Register("ArrowEnds", typeof(ArrowEnds), typeof(ArrowLine), new FrameworkPropertyMetadata(ArrowEnds.End, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public ArrowEnds ArrowEnds
        {
            get { return (ArrowEnds)GetValue(ArrowEndsProperty); }
            set { SetValue(ArrowEndsProperty, value); }
        }

        /// <summary>
        /// When true the head is a closed triangle painted with Fill; when false it is two open
        /// strokes.
        /// </summary>
        public static readonly DependencyProperty IsArrowClosedProperty = DependencyProperty.Register("IsArrowClosed", typeof(bool), typeof(ArrowLine), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public bool IsArrowClosed
        {
            get { return (bool)GetValue(IsArrowClosedProperty); }
            set { SetValue(IsArrowClosedProperty, value); }
        }
        #endregion

        #region Geometry
        protected override Geometry DefiningGeometry
        {
            get
            {
                Point start = new Point(X1, Y1);
                Point end = new Point(X2, Y2);

                PathGeometry geometry = new PathGeometry();
                // Not filled, so Fill never paints the line itself.
                PathFigure line = new PathFigure() { StartPoint = start, IsClosed = false, IsFilled = false };
                line.Segments.Add(new LineSegment(end, true));
                geometry.Figures.Add(line);

                if ((ArrowEnds & ArrowEnds.Start) == ArrowEnds.Start)
                {
                    geometry.Figures.Add(ArrowHead(end, start));
                }

                if ((ArrowEnds & ArrowEnds.End) == ArrowEnds.End)
                {
                    geometry.Figures.Add(ArrowHead(start, end));
                }

                return geometry;
            }
        }

        /// <summary>
        /// Arrow head at tip, pointing away from from
        /// </summary>
        private PathFigure ArrowHead(Point from, Point tip)
        {
            // Unit vector from the tip back along the line, scaled to ArrowLength; when both
            // points coincide it stays zero and the head shrinks to the tip. Example: start (0,0),
            // end (10,0), length 10 gives back (-10,0); turning it by 30 degrees gives (-8.66,-5),
            // so side1 is (1.34,-5) and side2 is (1.34,5).
            Vector back = from - tip;
            if (back.Length > 0)
            {
                back.Normalize();
            }
            back *= ArrowLength;

            Matrix rotation = new Matrix();
            rotation.Rotate(ArrowAngle);
            Point side1 = tip + back * rotation;

            // Rotate appends to the same matrix, so turning by -60 lands at -30 from the original
            // direction, mirroring side1 about the line.
            rotation.Rotate(-2 * ArrowAngle);
            Point side2 = tip + back * rotation;

            // The figure runs side1, tip, side2, so the tip is the corner and closing the figure
            // draws the base.
            PathFigure head = new PathFigure() { StartPoint = side1, IsClosed = IsArrowClosed, IsFilled = IsArrowClosed };
            head.Segments.Add(new LineSegment(tip, true));
            head.Segments.Add(new LineSegment(side2, true));

            return head;
        }
        #endregion
    }
}
