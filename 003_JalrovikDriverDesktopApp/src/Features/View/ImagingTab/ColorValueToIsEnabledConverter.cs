/*
 * Enables a control unless the color value is PullScan or PushScan, which give false. ConvertBack
 * only returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;

namespace Jalrovik.Driver.DesktopApp.Features.View.ImagingTab
{
    [ValueConversion(typeof(ColorViewModel.ColorValue), typeof(Boolean))]
    public class ColorValueToIsEnabledConverter
        : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            bool retValue = false;
            // The unboxing cast needs a boxed ColorValue; null or any other type throws.
            ColorViewModel.ColorValue colorValue = (ColorViewModel.ColorValue)value;

            if ((colorValue == ColorViewModel.ColorValue.PullScan) ||
                (colorValue == ColorViewModel.ColorValue.PushScan))
            {
                retValue = false;
            }
            else
            {
                retValue = true;
            }

            return retValue;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
