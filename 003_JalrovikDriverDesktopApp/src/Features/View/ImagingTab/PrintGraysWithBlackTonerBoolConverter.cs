/*
 * Maps the print-grays-with-black-toner setting to a bool for a checkable control and back. Off is
 * false and every other value is true, while a bool returns only as On or Off.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;

namespace Jalrovik.Driver.DesktopApp.Features.View.ImagingTab
{
    [ValueConversion(typeof(PrintGraysWithBlackTonerViewModel.PrintGraysWithBlackTonerValue), typeof(Boolean))]
    public class PrintGraysWithBlackTonerBoolConverter
        : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            bool retValue = false;
            
            // The cast needs a boxed PrintGraysWithBlackTonerValue; null or another type throws.
            if ((PrintGraysWithBlackTonerViewModel.PrintGraysWithBlackTonerValue)value ==
                PrintGraysWithBlackTonerViewModel.PrintGraysWithBlackTonerValue.Off)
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
            PrintGraysWithBlackTonerViewModel.PrintGraysWithBlackTonerValue retValue = 
                PrintGraysWithBlackTonerViewModel.PrintGraysWithBlackTonerValue.Off;

            // A true written back always becomes On, whichever non-Off value produced it.
            if ((bool)value)
            {
                retValue = PrintGraysWithBlackTonerViewModel.PrintGraysWithBlackTonerValue.On;
            }
            else
            {
                retValue = PrintGraysWithBlackTonerViewModel.PrintGraysWithBlackTonerValue.Off;
            }

            return retValue;
        }
    }
}
