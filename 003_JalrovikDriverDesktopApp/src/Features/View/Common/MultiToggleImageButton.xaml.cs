/*
 * A WPF button draws a row of small square dots ending in a triangle to show which of several
 * values is selected, and sets its tooltip either to a constraint warning or to a feature name and
 * value. Changes to DotsCount, SelectedDotIndex or IsEnabled all call DrawDots, which builds new
 * content and stores it in ToggleContent. Changes to IsDeviceConstraint, FeatureNameWithColon or
 * FeatureValue call UpdateToolTip. EnabledImage and DisabledImage are only stored and have no
 * change callbacks.
 */
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Jalrovik.Driver.DesktopApp.Features.View.Common
{
    /// <summary>
    /// Interaction logic for MultiToggleImageButton.xaml
    /// </summary>
    public partial class MultiToggleImageButton : Button
    {
        #region Dependency Properties Binding
        /// <summary>
        /// Default null, and there is no change callback, so setting this image neither redraws the
        /// dots nor touches the tooltip.
        /// </summary>
        public static readonly DependencyProperty EnabledImageProperty =
            DependencyProperty.Register(nameof(EnabledImage), typeof(ImageSource), typeof(MultiToggleImageButton), new PropertyMetadata(null));

        public ImageSource EnabledImage
        {
            get { return (ImageSource)GetValue(EnabledImageProperty); }
            set { SetValue(EnabledImageProperty, value); }
        }

        public static readonly DependencyProperty DisabledImageProperty =
            DependencyProperty.Register(nameof(DisabledImage), typeof(ImageSource), typeof(MultiToggleImageButton), new PropertyMetadata(null));

        public ImageSource DisabledImage
        {
            get { return (ImageSource)GetValue(DisabledImageProperty); }
            set { SetValue(DisabledImageProperty, value); }
        }

        /// <summary>
        /// Defaults to false; every change reruns UpdateToolTip, where this flag takes priority
        /// over the feature text.
        /// </summary>
        public static readonly DependencyProperty IsDeviceConstraintProperty =
            DependencyProperty.Register(nameof(IsDeviceConstraint), typeof(bool), typeof(MultiToggleImageButton), new PropertyMetadata(false, OnIsDeviceConstraintChanged));

        public bool IsDeviceConstraint
        {
            get { return (bool)GetValue(IsDeviceConstraintProperty); }
            set { SetValue(IsDeviceConstraintProperty, value); }
        }

        private static void OnIsDeviceConstraintChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Check if the instance of the UserControl is present
            if (d is MultiToggleImageButton controlInstance)
            {
                // Update the ToolTip text
                controlInstance.UpdateToolTip();
            }
        }

        /// <summary>
        /// The default of -1 makes the DrawDots loop run zero times, so until a count is set only
        /// the triangle is drawn.
        /// </summary>
        public static readonly DependencyProperty DotsCountProperty =
            DependencyProperty.Register(nameof(DotsCount), typeof(int), typeof(MultiToggleImageButton), new PropertyMetadata(-1, OnDotsCountChanged));

        public int DotsCount
        {
            get { return (int)GetValue(DotsCountProperty); }
            set { SetValue(DotsCountProperty, value); }
        }

        private static void OnDotsCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Check if the instance of the UserControl is present
            if (d is MultiToggleImageButton controlInstance)
            {
                controlInstance.DrawDots();
            }
        }

        /// <summary>
        /// The default of -1 matches no loop index, so no dot is highlighted; any value outside 0
        /// to DotsCount-1 has the same effect.
        /// </summary>
        public static readonly DependencyProperty SelectedDotIndexProperty =
            DependencyProperty.Register(nameof(SelectedDotIndex), typeof(int), typeof(MultiToggleImageButton), new PropertyMetadata(-1, OnSelectedDotIndexChanged));

        public int SelectedDotIndex
        {
            get { return (int)GetValue(SelectedDotIndexProperty); }
            set { SetValue(SelectedDotIndexProperty, value); }
        }

        private static void OnSelectedDotIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Check if the instance of the UserControl is present
            if (d is MultiToggleImageButton controlInstance)
            {
                controlInstance.DrawDots();
            }
        }

        /// <summary>
        /// Setting only this property does not change the tooltip unless FeatureValue is also
        /// non-blank, because UpdateToolTip needs both.
        /// </summary>
        public static readonly DependencyProperty FeatureNameWithColonProperty =
          DependencyProperty.Register(nameof(FeatureNameWithColon), typeof(string), typeof(MultiToggleImageButton), new PropertyMetadata(null, OnFeatureNameWithColonChanged));

        public string FeatureNameWithColon
        {
            get { return (string)GetValue(FeatureNameWithColonProperty); }
            set { SetValue(FeatureNameWithColonProperty, value); }
        }

        private static void OnFeatureNameWithColonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Check if the instance of the UserControl is present
            if (d is MultiToggleImageButton controlInstance)
            {
                // Update the ToolTip text
                controlInstance.UpdateToolTip();
            }
        }

        public static readonly DependencyProperty FeatureValueProperty =
          DependencyProperty.Register(nameof(FeatureValue), typeof(string), typeof(MultiToggleImageButton), new PropertyMetadata(null, OnFeatureValueChanged));

        public string FeatureValue
        {
            get { return (string)GetValue(FeatureValueProperty); }
            set { SetValue(FeatureValueProperty, value); }
        }

        private static void OnFeatureValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Check if the instance of the UserControl is present
            if (d is MultiToggleImageButton controlInstance)
            {
                // Update the ToolTip text
                controlInstance.UpdateToolTip();
            }
        }

        /// <summary>
        /// DrawDots replaces this with a new ContentControl on every redraw instead of changing the
        /// existing one.
        /// </summary>
        public static readonly DependencyProperty ToggleContentProperty =
            DependencyProperty.Register(nameof(ToggleContent), typeof(ContentControl), typeof(MultiToggleImageButton), new PropertyMetadata((ContentControl)null));

        public ContentControl ToggleContent
        {
            get { return (ContentControl)GetValue(ToggleContentProperty); }
            set { SetValue(ToggleContentProperty, value); }
        }
        #endregion
        public MultiToggleImageButton()
        {
            InitializeComponent();

            // DrawDots reads IsEnabled when it picks each brush, so without this handler the dots
            // would keep their old colours after the button is enabled or disabled.
            this.IsEnabledChanged += (x, y) =>
            {
                DrawDots();
            };
        }

        #region UI Layout
        /// <summary>
        /// Builds a horizontal StackPanel holding DotsCount squares followed by one triangle, then
        /// wraps it in a ContentControl. For example, with DotsCount 3, SelectedDotIndex 1 and the
        /// button enabled, the first and third squares are pale blue, the middle square and the
        /// triangle are full blue.
        /// </summary>
        private void DrawDots()
        {
            // Create a StackPanel to hold the ellipses
            StackPanel newContent = new StackPanel();
            newContent.HorizontalAlignment = HorizontalAlignment.Center;
            newContent.Orientation = System.Windows.Controls.Orientation.Horizontal;

            // Define brushes for highlighted, normal, and disabled dots
            Brush highlightDotBrush = new SolidColorBrush(Color.FromRgb(10, 155, 205));
            Brush normalDotBrush = new SolidColorBrush(Color.FromRgb(10, 155, 205));
            // Same colour as the highlight, but at 0.3 times its opacity, so unselected dots show
            // as a faded version of the selected one.
            normalDotBrush.Opacity = highlightDotBrush.Opacity * 0.3; // Set opacity for normal dots

            Brush disabledDotBrush = new SolidColorBrush(Color.FromRgb(204, 204, 204));
            Brush disabledDotNoOpacityBrush = new SolidColorBrush(Color.FromRgb(204, 204, 204));
            // The disabled scheme mirrors the enabled one: the selected dot is solid grey and the
            // others are grey at 0.3 times that opacity.
            disabledDotNoOpacityBrush.Opacity = disabledDotBrush.Opacity * 0.3; // Set opacity for disabled dots

            // Draw one square dot per value, highlighting the selected one
            for (int i = 0; i < DotsCount; i++)
            {
                Rectangle dot = new Rectangle();
                dot.Width = 6;
                dot.Height = 6;
                // Each dot is 6 by 6 with a 2-unit margin on every side, so each one takes 10
                // units of horizontal space in the panel.
                dot.Margin = new Thickness(2);
                if (i == SelectedDotIndex)
                {
                    dot.Fill = IsEnabled ? highlightDotBrush : disabledDotBrush;
                }
                else
                {
                    dot.Fill = IsEnabled ? normalDotBrush : disabledDotNoOpacityBrush;
                }

                newContent.Children.Add(dot);
            }

            // Draw triangle at the end
            Polyline triangle = new Polyline();
            // The points (0,0), (6,3) and (0,6) form a right-pointing triangle 6 units tall,
            // matching the dot height. The Fill covers the area inside the open polyline.
            triangle.Points = new PointCollection(new System.Collections.Generic.List<Point>
            {
                new Point(0, 0),
                new Point(6, 3),
                new Point(0, 6)
            });

            triangle.Margin = new Thickness(2);
            triangle.Fill = IsEnabled ? highlightDotBrush : disabledDotBrush;
            newContent.Children.Add(triangle);

            // IsTabStop false keeps the wrapper out of the tab order, so keyboard focus stays on
            // the button itself.
            ToggleContent = new ContentControl()
            {
                Content = newContent,
                IsTabStop = false
            };
        }

        /// <summary>
        /// When neither branch applies, for example when the feature value is blank and there is no
        /// constraint, the existing ToolTip is left unchanged rather than cleared.
        /// </summary>
        private void UpdateToolTip()
        {
            // The constraint warning replaces any feature text, whatever FeatureNameWithColon and
            // FeatureValue hold.
            if (IsDeviceConstraint)
            {
                // The text comes from the localized resources in the core project, so it follows
                // the current UI culture.
                this.ToolTip = Core.Properties.Resources.DeviceSettingsConstrainedWarning;
            }
            else if (!string.IsNullOrWhiteSpace(FeatureNameWithColon) && !string.IsNullOrWhiteSpace(FeatureValue))
            {
                // Update the ToolTip text
                this.ToolTip = $"{FeatureNameWithColon} {FeatureValue}";
            }
        }
        #endregion
    }
}
