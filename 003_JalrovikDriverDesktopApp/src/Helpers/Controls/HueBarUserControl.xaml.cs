/*
 * Draws a horizontal hue bar whose six colour stops can each be shifted inside a per-colour range,
 * and marks one selected colour's band with a pair of brackets above and below the bar. Dependency
 * properties hold every input, and their change callbacks redraw only what depends on them. The
 * Master properties slide the whole gradient by moving its start and end points. A colour's Value,
 * Minimum or Maximum, or a new selection, recomputes the stop offsets and the bracket.
 * GetColorOffsets is the shared calculation: the gradient stops and the bracket's length and
 * horizontal position all read from it, and the bracket methods use ActualWidth and ActualHeight
 * at the moment they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Jalrovik.Driver.DesktopApp.Helpers.Controls
{
    public partial class HueBarUserControl : UserControl
    {
        /// <summary>
        /// Height of the bar itself, default 0. The difference between the control's height and
        /// this value also sets the bracket cap height computed in UpdateSelectedColorLineLength.
        /// </summary>
        public static readonly DependencyProperty HueBarHeightProperty = DependencyProperty.Register(
            "HueBarHeight",
            typeof(double),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                0.0,
                FrameworkPropertyMetadataOptions.None,
                OnHueBarHeightChanged)
        );
        public double HueBarHeight
        {
            get { return (double)GetValue(HueBarHeightProperty); }
            set { SetValue(HueBarHeightProperty, value); }
        }

        /// <summary>
        /// Copies the new height onto the bar rectangle and rebuilds the bracket, whose cap height
        /// depends on it. The gradient stops do not depend on height, so they are left alone.
        /// </summary>
        private static void OnHueBarHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.HueBarRectangle.Height = (double)e.NewValue;
                control.UpdateSelectedColorLine();
            }
        }
        /// <summary>
        /// Names the band the brackets mark. Coercion reduces every value to one of seven names or
        /// null, and null clears the brackets.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor",
            typeof(string),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.None,
                OnSelectedColorChanged,
                CoerceSelectedColor)
        );
        public string SelectedColor
        {
            // `as string` yields null for an unset property, which matches the metadata default of
            // null.
            get { return GetValue(SelectedColorProperty) as string; }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// Both the bracket and the gradient stops depend on the selection. With one of the six
        /// colour names, the stops follow the colour values; with "HueMaster" or null,
        /// GetColorOffsets returns its fixed defaults.
        /// </summary>
        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        /// <summary>
        /// Unrecognised names and null both come out as null, and the match is case-sensitive, so
        /// "red" also becomes null. "HueMaster" is kept, but it has no case in the drawing
        /// switches. It therefore yields a full-width bracket at the left edge and the default stop
        /// offsets.
        /// </summary>
        private static object CoerceSelectedColor(DependencyObject d, object value)
        {
            if (value is string str)
            {
                switch (str)
                {
                    case "Red":
                    case "Green":
                    case "Blue":
                    case "Cyan":
                    case "Magenta":
                    case "Yellow":
                    case "HueMaster":
                        return str;
                    default:
                        return null;
                }
            }
            return null;
        }


        /// <summary>
        /// Shift of the whole gradient, in the same units as MasterMinimum and MasterMaximum
        /// (default -180 to 180). Only its ratio to the width of that range matters; see
        /// UpdateHueBarGradientPosition.
        /// </summary>
        public static readonly DependencyProperty MasterValueProperty = DependencyProperty.Register(
            "MasterValue",
            typeof(int),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                0,
                FrameworkPropertyMetadataOptions.None,
                OnMasterValueChanged,
                CoerceMasterValue),
            IsValidMasterValue
        );
        public int MasterValue
        {
            get { return (int)GetValue(MasterValueProperty); }
            set { SetValue(MasterValueProperty, value); }
        }

        /// <summary>
        /// Only the gradient's start and end points move. The stop offsets stay as they are, and
        /// the bracket reads the new StartPoint.X the next time it is redrawn.
        /// </summary>
        private static void OnMasterValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateHueBarGradientPosition();
            }
        }

        /// <summary>
        /// Passes the value through unchanged, so MasterValue is not clamped to
        /// MasterMinimum..MasterMaximum.
        /// </summary>
        private static object CoerceMasterValue(DependencyObject d, object value)
        {
            return value;
        }

        /// <summary>
        /// Accepts every int, so no value is rejected when it is set.
        /// </summary>
        private static bool IsValidMasterValue(object value)
        {
            return true;
        }


        /// <summary>
        /// Lower end of the master range, default -180. Together with MasterMaximum it only
        /// supplies the divisor MasterMaximum - MasterMinimum, so moving both ends by the same
        /// amount changes nothing.
        /// </summary>
        public static readonly DependencyProperty MasterMinimumProperty = DependencyProperty.Register(
            "MasterMinimum",
            typeof(int),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                -180,
                FrameworkPropertyMetadataOptions.None,
                OnMasterMinimumChanged,
                CoerceMasterMinimum),
            IsValidMasterMinimum
        );
        public int MasterMinimum
        {
            get { return (int)GetValue(MasterMinimumProperty); }
            set { SetValue(MasterMinimumProperty, value); }
        }

        /// <summary>
        /// A range change alters the divisor, so the gradient is repositioned using the current
        /// MasterValue.
        /// </summary>
        private static void OnMasterMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateHueBarGradientPosition();
            }
        }

        private static object CoerceMasterMinimum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidMasterMinimum(object value)
        {
            return true;
        }


        /// <summary>
        /// Upper end of the master range, default 180. When it is not greater than MasterMinimum,
        /// the gradient keeps its last start and end points.
        /// </summary>
        public static readonly DependencyProperty MasterMaximumProperty = DependencyProperty.Register(
            "MasterMaximum",
            typeof(int),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                180,
                FrameworkPropertyMetadataOptions.None,
                OnMasterMaximumChanged,
                CoerceMasterMaximum),
            IsValidMasterMaximum
        );
        public int MasterMaximum
        {
            get { return (int)GetValue(MasterMaximumProperty); }
            set { SetValue(MasterMaximumProperty, value); }
        }

        private static void OnMasterMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateHueBarGradientPosition();
            }
        }

        private static object CoerceMasterMaximum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidMasterMaximum(object value)
        {
            return true;
        }


        /// <summary>
        /// Shift for the red stop, default 0 within a default range of -10 to 10. Raising it moves
        /// the stop left: 10 puts it at 0, -10 at 0.334, and 0 at the default 0.167. See
        /// GetColorOffsets.
        /// </summary>
        public static readonly DependencyProperty RedValueProperty = DependencyProperty.Register(
            "RedValue",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                0m,
                FrameworkPropertyMetadataOptions.None,
                OnRedValueChanged,
                CoerceRedValue),
            IsValidRedValue
        );
        public decimal RedValue
        {
            get { return (decimal)GetValue(RedValueProperty); }
            set { SetValue(RedValueProperty, value); }
        }

        /// <summary>
        /// A change to any colour's value or range moves that colour's stop. Each bracket spans
        /// from one neighbouring stop to the other, so both the bracket and the gradient are
        /// rebuilt. Every colour's Value, Minimum and Maximum callback makes this same pair of
        /// calls.
        /// </summary>
        private static void OnRedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        /// <summary>
        /// Pass-through coercion, as for every colour property here, so out-of-range values reach
        /// GetColorOffsets unchanged.
        /// </summary>
        private static object CoerceRedValue(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidRedValue(object value)
        {
            return true;
        }


        /// <summary>
        /// Lower end of the red range, default -10. If RedMaximum is not greater than this,
        /// GetColorOffsets keeps red's default offset of 0.167.
        /// </summary>
        public static readonly DependencyProperty RedMinimumProperty = DependencyProperty.Register(
            "RedMinimum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                -10m,
                FrameworkPropertyMetadataOptions.None,
                OnRedMinimumChanged,
                CoerceRedMinimum),
            IsValidRedMinimum
        );
        public decimal RedMinimum
        {
            get { return (decimal)GetValue(RedMinimumProperty); }
            set { SetValue(RedMinimumProperty, value); }
        }

        private static void OnRedMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceRedMinimum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidRedMinimum(object value)
        {
            return true;
        }


        /// <summary>
        /// Upper end of the red range, default 10. A Value equal to it puts the red stop at the
        /// left edge of its band, 0.
        /// </summary>
        public static readonly DependencyProperty RedMaximumProperty = DependencyProperty.Register(
            "RedMaximum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                10m,
                FrameworkPropertyMetadataOptions.None,
                OnRedMaximumChanged,
                CoerceRedMaximum),
            IsValidRedMaximum
        );
        public decimal RedMaximum
        {
            get { return (decimal)GetValue(RedMaximumProperty); }
            set { SetValue(RedMaximumProperty, value); }
        }

        private static void OnRedMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceRedMaximum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidRedMaximum(object value)
        {
            return true;
        }


        /// <summary>
        /// Shift for the green stop, index 3 of the offset array. Its default position is 0.5 and
        /// its band runs from 0.333 to 0.667.
        /// </summary>
        public static readonly DependencyProperty GreenValueProperty = DependencyProperty.Register(
    "GreenValue",
    typeof(decimal),
    typeof(HueBarUserControl),
    new FrameworkPropertyMetadata(
        0m,
        FrameworkPropertyMetadataOptions.None,
        OnGreenValueChanged,
        CoerceGreenValue),
    IsValidGreenValue
);
        public decimal GreenValue
        {
            get { return (decimal)GetValue(GreenValueProperty); }
            set { SetValue(GreenValueProperty, value); }
        }

        private static void OnGreenValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceGreenValue(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidGreenValue(object value)
        {
            return true;
        }


        public static readonly DependencyProperty GreenMinimumProperty = DependencyProperty.Register(
            "GreenMinimum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                -10m,
                FrameworkPropertyMetadataOptions.None,
                OnGreenMinimumChanged,
                CoerceGreenMinimum),
            IsValidGreenMinimum
        );
        public decimal GreenMinimum
        {
            get { return (decimal)GetValue(GreenMinimumProperty); }
            set { SetValue(GreenMinimumProperty, value); }
        }

        private static void OnGreenMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceGreenMinimum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidGreenMinimum(object value)
        {
            return true;
        }


        public static readonly DependencyProperty GreenMaximumProperty = DependencyProperty.Register(
            "GreenMaximum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                10m,
                FrameworkPropertyMetadataOptions.None,
                OnGreenMaximumChanged,
                CoerceGreenMaximum),
            IsValidGreenMaximum
        );
        public decimal GreenMaximum
        {
            get { return (decimal)GetValue(GreenMaximumProperty); }
            set { SetValue(GreenMaximumProperty, value); }
        }

        private static void OnGreenMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceGreenMaximum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidGreenMaximum(object value)
        {
            return true;
        }


        /// <summary>
        /// Shift for the blue stop, index 5, with a band from 0.667 to 0.999. The ordering loop in
        /// GetColorOffsets does not adjust this index.
        /// </summary>
        public static readonly DependencyProperty BlueValueProperty = DependencyProperty.Register(
    "BlueValue",
    typeof(decimal),
    typeof(HueBarUserControl),
    new FrameworkPropertyMetadata(
        0m,
        FrameworkPropertyMetadataOptions.None,
        OnBlueValueChanged,
        CoerceBlueValue),
    IsValidBlueValue
);
        public decimal BlueValue
        {
            get { return (decimal)GetValue(BlueValueProperty); }
            set { SetValue(BlueValueProperty, value); }
        }

        private static void OnBlueValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceBlueValue(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidBlueValue(object value)
        {
            return true;
        }


        public static readonly DependencyProperty BlueMinimumProperty = DependencyProperty.Register(
            "BlueMinimum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                -10m,
                FrameworkPropertyMetadataOptions.None,
                OnBlueMinimumChanged,
                CoerceBlueMinimum),
            IsValidBlueMinimum
        );
        public decimal BlueMinimum
        {
            get { return (decimal)GetValue(BlueMinimumProperty); }
            set { SetValue(BlueMinimumProperty, value); }
        }

        private static void OnBlueMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceBlueMinimum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidBlueMinimum(object value)
        {
            return true;
        }


        public static readonly DependencyProperty BlueMaximumProperty = DependencyProperty.Register(
            "BlueMaximum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                10m,
                FrameworkPropertyMetadataOptions.None,
                OnBlueMaximumChanged,
                CoerceBlueMaximum),
            IsValidBlueMaximum
        );
        public decimal BlueMaximum
        {
            get { return (decimal)GetValue(BlueMaximumProperty); }
            set { SetValue(BlueMaximumProperty, value); }
        }

        private static void OnBlueMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceBlueMaximum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidBlueMaximum(object value)
        {
            return true;
        }


        /// <summary>
        /// Shift for the cyan stop, index 4, with a band from 0.5 to 0.834 and a default of 0.667.
        /// </summary>
        public static readonly DependencyProperty CyanValueProperty = DependencyProperty.Register(
    "CyanValue",
    typeof(decimal),
    typeof(HueBarUserControl),
    new FrameworkPropertyMetadata(
        0m,
        FrameworkPropertyMetadataOptions.None,
        OnCyanValueChanged,
        CoerceCyanValue),
    IsValidCyanValue
);
        public decimal CyanValue
        {
            get { return (decimal)GetValue(CyanValueProperty); }
            set { SetValue(CyanValueProperty, value); }
        }

        private static void OnCyanValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceCyanValue(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidCyanValue(object value)
        {
            return true;
        }


        public static readonly DependencyProperty CyanMinimumProperty = DependencyProperty.Register(
            "CyanMinimum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                -10m,
                FrameworkPropertyMetadataOptions.None,
                OnCyanMinimumChanged,
                CoerceCyanMinimum),
            IsValidCyanMinimum
        );
        public decimal CyanMinimum
        {
            get { return (decimal)GetValue(CyanMinimumProperty); }
            set { SetValue(CyanMinimumProperty, value); }
        }

        private static void OnCyanMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceCyanMinimum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidCyanMinimum(object value)
        {
            return true;
        }


        public static readonly DependencyProperty CyanMaximumProperty = DependencyProperty.Register(
            "CyanMaximum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                10m,
                FrameworkPropertyMetadataOptions.None,
                OnCyanMaximumChanged,
                CoerceCyanMaximum),
            IsValidCyanMaximum
        );
        public decimal CyanMaximum
        {
            get { return (decimal)GetValue(CyanMaximumProperty); }
            set { SetValue(CyanMaximumProperty, value); }
        }

        private static void OnCyanMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceCyanMaximum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidCyanMaximum(object value)
        {
            return true;
        }


        /// <summary>
        /// Shift for the magenta stop, index 0, with a band from -0.167 to 0.167. Its position can
        /// be negative, and the gradient's stops placed one period before and after cover that.
        /// </summary>
        public static readonly DependencyProperty MagentaValueProperty = DependencyProperty.Register(
    "MagentaValue",
    typeof(decimal),
    typeof(HueBarUserControl),
    new FrameworkPropertyMetadata(
        0m,
        FrameworkPropertyMetadataOptions.None,
        OnMagentaValueChanged,
        CoerceMagentaValue),
    IsValidMagentaValue
);
        public decimal MagentaValue
        {
            get { return (decimal)GetValue(MagentaValueProperty); }
            set { SetValue(MagentaValueProperty, value); }
        }

        private static void OnMagentaValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceMagentaValue(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidMagentaValue(object value)
        {
            return true;
        }


        public static readonly DependencyProperty MagentaMinimumProperty = DependencyProperty.Register(
            "MagentaMinimum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                -10m,
                FrameworkPropertyMetadataOptions.None,
                OnMagentaMinimumChanged,
                CoerceMagentaMinimum),
            IsValidMagentaMinimum
        );
        public decimal MagentaMinimum
        {
            get { return (decimal)GetValue(MagentaMinimumProperty); }
            set { SetValue(MagentaMinimumProperty, value); }
        }

        private static void OnMagentaMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceMagentaMinimum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidMagentaMinimum(object value)
        {
            return true;
        }


        public static readonly DependencyProperty MagentaMaximumProperty = DependencyProperty.Register(
            "MagentaMaximum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                10m,
                FrameworkPropertyMetadataOptions.None,
                OnMagentaMaximumChanged,
                CoerceMagentaMaximum),
            IsValidMagentaMaximum
        );
        public decimal MagentaMaximum
        {
            get { return (decimal)GetValue(MagentaMaximumProperty); }
            set { SetValue(MagentaMaximumProperty, value); }
        }

        private static void OnMagentaMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceMagentaMaximum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidMagentaMaximum(object value)
        {
            return true;
        }


        /// <summary>
        /// Shift for the yellow stop, index 2, with a band from 0.167 to 0.499 and a default of
        /// 0.333.
        /// </summary>
        public static readonly DependencyProperty YellowValueProperty = DependencyProperty.Register(
    "YellowValue",
    typeof(decimal),
    typeof(HueBarUserControl),
    new FrameworkPropertyMetadata(
        0m,
        FrameworkPropertyMetadataOptions.None,
        OnYellowValueChanged,
        CoerceYellowValue),
    IsValidYellowValue
);
        public decimal YellowValue
        {
            get { return (decimal)GetValue(YellowValueProperty); }
            set { SetValue(YellowValueProperty, value); }
        }

        private static void OnYellowValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceYellowValue(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidYellowValue(object value)
        {
            return true;
        }


        public static readonly DependencyProperty YellowMinimumProperty = DependencyProperty.Register(
            "YellowMinimum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                -10m,
                FrameworkPropertyMetadataOptions.None,
                OnYellowMinimumChanged,
                CoerceYellowMinimum),
            IsValidYellowMinimum
        );
        public decimal YellowMinimum
        {
            get { return (decimal)GetValue(YellowMinimumProperty); }
            set { SetValue(YellowMinimumProperty, value); }
        }

        private static void OnYellowMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceYellowMinimum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidYellowMinimum(object value)
        {
            return true;
        }


        public static readonly DependencyProperty YellowMaximumProperty = DependencyProperty.Register(
            "YellowMaximum",
            typeof(decimal),
            typeof(HueBarUserControl),
            new FrameworkPropertyMetadata(
                10m,
                FrameworkPropertyMetadataOptions.None,
                OnYellowMaximumChanged,
                CoerceYellowMaximum),
            IsValidYellowMaximum
        );
        public decimal YellowMaximum
        {
            get { return (decimal)GetValue(YellowMaximumProperty); }
            set { SetValue(YellowMaximumProperty, value); }
        }

        private static void OnYellowMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HueBarUserControl control)
            {
                control.UpdateSelectedColorLine();
                control.UpdateHueBarGradient();
            }
        }

        private static object CoerceYellowMaximum(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidYellowMaximum(object value)
        {
            return true;
        }


        /// <summary>
        /// InitializeComponent creates the named elements the update methods write to. Default
        /// property values fire no callbacks, so nothing is redrawn from code until a property
        /// changes.
        /// </summary>
        public HueBarUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Length first, then position. The two write different targets (the geometry and the brush
        /// viewport), and each recomputes the offsets itself.
        /// </summary>
        private void UpdateSelectedColorLine()
        {
            UpdateSelectedColorLineLength();
            UpdateSelectedColorLinePosition();
        }

        private void UpdateSelectedColorLineLength()
        {
            // Starts from an empty group, so with no selection the previous bracket is replaced by
            // nothing.
            var geomGroup = new GeometryGroup();
            if (SelectedColor != null)
            {
                var width = ActualWidth;
                // Reducing the height by pen thickness plus one keeps the bottom stroke, centred
                // on y = height, inside ActualHeight.
                var height = ActualHeight - SelectedColorLineGeometryDrawing.Pen.Thickness - 1;
                // Cap length is 60% of the gap on either side of the bar. Example: ActualHeight 41
                // and pen 2 give height 38; with HueBarHeight 20, (38 - 20) / 2 * 0.6 = 5.4.
                var capHeight = (height - HueBarHeight) / 2 * 0.6;
                var offset1 = 0.0;
                // The right end defaults to the full width, which is what "HueMaster" keeps
                // because it has no case below.
                var offset2 = width;
                var offsets = GetColorOffsets();
                // Each colour's bracket runs from the stop before it to the stop after it, in the
                // array order Magenta, Red, Yellow, Green, Cyan, Blue. With default offsets, Red
                // spans offsets[2] - offsets[0] = 0.333 of the width.
                switch (SelectedColor)
                {
                    case "Red":     offset2 = offset1 + width * (offsets[2] - offsets[0]); break;
                    case "Yellow":  offset2 = offset1 + width * (offsets[3] - offsets[1]); break;
                    case "Green":   offset2 = offset1 + width * (offsets[4] - offsets[2]); break;
                    case "Cyan":    offset2 = offset1 + width * (offsets[5] - offsets[3]); break;
                    // Blue's and Magenta's neighbours wrap past the right end, so one period is
                    // added. With defaults, Blue spans 0 - 0.667 + 1 = 0.333 and Magenta 0.167 -
                    // 0.833 + 1 = 0.334.
                    case "Blue":    offset2 = offset1 + width * (offsets[0] - offsets[4] + 1); break;
                    case "Magenta": offset2 = offset1 + width * (offsets[1] - offsets[5] + 1); break;
                }
                // Pulls the right end in by pen thickness plus one, matching the reduction applied
                // to the height.
                offset2 -= SelectedColorLineGeometryDrawing.Pen.Thickness + 1;
                var topSegments = new List<PathSegment>();
                topSegments.Add(new LineSegment(new Point(offset1, 0), true));
                topSegments.Add(new LineSegment(new Point(offset2, 0), true));
                topSegments.Add(new LineSegment(new Point(offset2, capHeight), true));
                // Open figure from the lower end of the left cap up to the top, across, and down
                // the right cap, forming a bracket that opens toward the bar. Passing false leaves
                // it unclosed, so no line runs back along the bottom.
                var topFig = new PathFigure(new Point(offset1, capHeight), topSegments, false);
                var bottomSegments = new List<PathSegment>();
                bottomSegments.Add(new LineSegment(new Point(offset1, height), true));
                bottomSegments.Add(new LineSegment(new Point(offset2, height), true));
                bottomSegments.Add(new LineSegment(new Point(offset2, height - capHeight), true));
                // Mirror image of the top figure, drawn from height - capHeight down to height,
                // forming a bracket that opens upward toward the bar.
                var bottomFig = new PathFigure(new Point(offset1, height - capHeight), bottomSegments, false);
                var path = new PathGeometry(new List<PathFigure>() { topFig, bottomFig });
                geomGroup.Children.Add(path);
            }
            // Assigned in every case, so a null selection leaves an empty group as the drawing's
            // geometry.
            SelectedColorLineGeometryDrawing.Geometry = geomGroup;
        }

        /// <summary>
        /// Places the bracket horizontally by moving the brush viewport instead of rebuilding the
        /// geometry; the drawing itself always starts at x = 0.
        /// </summary>
        private void UpdateSelectedColorLinePosition()
        {
            // Half a pen width keeps the left stroke, centred on x = 0 of the drawing, from being
            // cut off. With no selection or with "HueMaster", this is the whole offset.
            var offset = SelectedColorLineGeometryDrawing.Pen.Thickness / 2;
            if (SelectedColor != null)
            {
                var relativeOffsets = GetColorOffsets();
                // The left edge is the stop before the selected colour, plus the gradient's
                // StartPoint.X shift. Example: width 300, pen 2, StartPoint.X -0.25 and Green with
                // offsets[2] = 0.333 give 1 + 300 * 0.083 = 25.9.
                switch (SelectedColor)
                {
                    case "Red":     offset += ActualWidth * (HueBarGradient.StartPoint.X + relativeOffsets[0]); break;
                    case "Yellow":  offset += ActualWidth * (HueBarGradient.StartPoint.X + relativeOffsets[1]); break;
                    case "Green":   offset += ActualWidth * (HueBarGradient.StartPoint.X + relativeOffsets[2]); break;
                    case "Cyan":    offset += ActualWidth * (HueBarGradient.StartPoint.X + relativeOffsets[3]); break;
                    case "Blue":    offset += ActualWidth * (HueBarGradient.StartPoint.X + relativeOffsets[4]); break;
                    case "Magenta": offset += ActualWidth * (HueBarGradient.StartPoint.X + relativeOffsets[5]); break;
                }
            }
            // Only the X of the viewport depends on the selection; its size is always the
            // control's current size.
            var newViewport = new Rect(offset, 0, ActualWidth, ActualHeight);
            SelectedColorDrawingBrush.Viewport = newViewport;
        }

        /// <summary>
        /// StartPoint.X = -MasterValue / (MasterMaximum - MasterMinimum) and EndPoint is one unit
        /// further, so the gradient keeps its length and only slides. Example: MasterValue 90 with
        /// the default -180..180 range gives a start of -0.25 and an end of 0.75. The cast makes
        /// the division floating-point. The guard skips an empty range, which would divide by zero,
        /// and an inverted one, which would reverse the sign.
        /// </summary>
        private void UpdateHueBarGradientPosition()
        {
            if (MasterMaximum > MasterMinimum)
            {
                HueBarGradient.StartPoint = new Point((-MasterValue) / (double)(MasterMaximum - MasterMinimum), 0.5);
                HueBarGradient.EndPoint = new Point((-MasterValue) / (double)(MasterMaximum - MasterMinimum) + 1, 0.5);
            }
        }

        /// <summary>
        /// Writes the six offsets onto their stops, plus copies placed one period before (Blue at
        /// offsets[5] - 1) and after (Magenta and Red at +1). This lets the colour sequence
        /// continue past both ends when StartPoint slides; with defaults the copies sit at -0.167,
        /// 1 and 1.167. With no selection, the stops keep their previous offsets.
        /// </summary>
        private void UpdateHueBarGradient()
        {
            if (SelectedColor != null)
            {
                var offsets = GetColorOffsets();
                BlueGradientStopPre.Offset = offsets[5] - 1;
                MagentaGradientStop.Offset = offsets[0];
                RedGradientStop.Offset = offsets[1];
                YellowGradientStop.Offset = offsets[2];
                GreenGradientStop.Offset = offsets[3];
                CyanGradientStop.Offset = offsets[4];
                BlueGradientStop.Offset = offsets[5];
                MagentaGradientStopPost.Offset = offsets[0] + 1;
                RedGradientStopPost.Offset = offsets[1] + 1;
            }
        }

        /// <summary>
        /// Returns six stop positions in the order Magenta, Red, Yellow, Green, Cyan, Blue. For
        /// "HueMaster" or null the defaults are used as they are; for the six colour names, each
        /// position comes from that colour's Value within its range.
        /// </summary>
        private double[] GetColorOffsets()
        {
            // Rounded sixths. Each formula below gives exactly these defaults when its colour's
            // Value sits at the midpoint of its range, as with the default 0 in -10..10.
            var sixthOfRange = 0.167;
            var offsets = new double[6] { 0, sixthOfRange, 0.333, 0.5, 0.667, 0.833 };
            switch (SelectedColor)
            {
                case "Red":
                case "Yellow":
                case "Green":
                case "Cyan":
                case "Blue":
                case "Magenta":
                {
                    // Each guarded block computes band start + band width * (Maximum - Value) /
                    // (Maximum - Minimum). The fraction is 0 at Maximum and 1 at Minimum, so a
                    // higher Value moves the stop left. Magenta with value 5 in -10..10: (10 - 5)
                    // / 20 = 0.25, giving -0.167 + 0.0835 = -0.0835.
                    if (MagentaMaximum > MagentaMinimum)
                    {
                        // The arithmetic runs in decimal and is converted to double only after the
                        // division. A Value outside its range gives a fraction outside 0..1 and
                        // pushes the stop past its band.
                        offsets[0] = -sixthOfRange + 0.334 * (double)((-MagentaValue + MagentaMaximum) / (MagentaMaximum - MagentaMinimum));
                    }

                    if (RedMaximum > RedMinimum)
                    {
                        offsets[1] = 0 + 0.334 * (double)((-RedValue + RedMaximum) / (RedMaximum - RedMinimum));
                    }

                    if (YellowMaximum > YellowMinimum)
                    {
                        offsets[2] = sixthOfRange + 0.332 * (double)((-YellowValue + YellowMaximum) / (YellowMaximum - YellowMinimum));
                    }

                    if (GreenMaximum > GreenMinimum)
                    {
                        offsets[3] = 0.333 + 0.334 * (double)((-GreenValue + GreenMaximum) / (GreenMaximum - GreenMinimum));
                    }

                    if (CyanMaximum > CyanMinimum)
                    {
                        offsets[4] = 0.5 + 0.334 * (double)((-CyanValue + CyanMaximum) / (CyanMaximum - CyanMinimum));
                    }

                    // Blue's band width is 0.332, so its highest position, with Value at Minimum,
                    // is 0.999, just short of the Magenta copy at 1 for default magenta.
                    if (BlueMaximum > BlueMinimum)
                    {
                        offsets[5] = 0.667 + 0.332 * (double)((-BlueValue + BlueMaximum) / (BlueMaximum - BlueMinimum));
                    }
                }
                break;

            }
            // Runs for i = 1 to 4 only, since offsets.Count() is 6, so offsets[0] and offsets[5]
            // are never raised here. Each checked position that is not above its predecessor is
            // set to the predecessor plus double.Epsilon before the next index is compared, so a
            // raised value carries forward.
            for (var i = 1; i + 1 < offsets.Count(); i++)
            {
                if (offsets[i] <= offsets[i - 1])
                {
                    offsets[i] = offsets[i - 1] + double.Epsilon;
                }
            }
            // Callers index this array directly from 0 to 5, and it always has six elements.
            return offsets;
        }
    }
}
