/*
 * Converts gloss mode to a bool for a checkable control and back again, with Off as false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;

namespace Jalrovik.Driver.DesktopApp.Features.View.ImagingTab
{
    [ValueConversion(typeof(GlossModeViewModel.GlossModeValue), typeof(Boolean))]
    public class GlossModeBoolConverter
        : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            bool retValue = false;
            
            // Every value other than Off gives true.
            if ((GlossModeViewModel.GlossModeValue)value == GlossModeViewModel.GlossModeValue.Off)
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
            GlossModeViewModel.GlossModeValue retValue = GlossModeViewModel.GlossModeValue.Off;

            // A bool maps back only to On or Off, so a true produced by any non-Off value returns
            // as On. A non-bool value fails the unboxing cast.
            if ((bool)value)
            {
                retValue = GlossModeViewModel.GlossModeValue.On;
            }
            else
            {
                retValue = GlossModeViewModel.GlossModeValue.Off;
            }

            return retValue;
        }
    }
}
