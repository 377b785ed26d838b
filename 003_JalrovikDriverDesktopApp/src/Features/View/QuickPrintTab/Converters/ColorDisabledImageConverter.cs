/*
 * Maps a ColorViewModel.ColorValue to the resource path of its disabled-state toner icon for a
 * one-way WPF binding. Full color, auto color, two-color and monochrome each get their own image.
 */
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Jalrovik.Driver.DesktopApp.Features.View.QuickPrintTab.Converters
{
    class ColorDisabledImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null input, a value of a different type and an undefined ColorValue all miss the
            // switch and fall back to the full-color icon, so the method returns a path for any
            // input.
            ColorViewModel.ColorValue? enumValue = value as ColorViewModel.ColorValue?;
            if (enumValue.HasValue)
            {
                switch (enumValue.Value)
                {
                    case ColorViewModel.ColorValue.Color:
                        return "/Resources/Images/Basic/toner-Full-color-cmyk-disabled.png";
                    case ColorViewModel.ColorValue.AutoColor:
                        return "/Resources/Images/Basic/toner-auto-disabled.png";
                    case ColorViewModel.ColorValue.TwoColor:
                        return "/Resources/Images/Basic/2-color-disabled.png";
                    case ColorViewModel.ColorValue.Monochrome:
                        return "/Resources/Images/Basic/toner-black-disabled.png";
                    default:
                        break;
                }
            }
            return "/Resources/Images/Basic/toner-Full-color-cmyk-disabled.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported, and any attempt to write back throws.
            throw new NotSupportedException();
        }
    }
}
