using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Jalrovik.Driver.DesktopApp.Features.View.ImagingTab
{
    [ValueConversion(typeof(int), typeof(TrappingViewModel.TrappingLevelValue))]
    public class TrappingLevelValueConverter
        : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            switch ((int)value)
            {
                case (int)TrappingViewModel.TrappingLevelValue.Off:
                    return TrappingViewModel.TrappingLevelValue.Off;
                case (int)TrappingViewModel.TrappingLevelValue.Auto:
                    return TrappingViewModel.TrappingLevelValue.Auto;
                case (int)TrappingViewModel.TrappingLevelValue.Weak:
                    return TrappingViewModel.TrappingLevelValue.Weak;
                case (int)TrappingViewModel.TrappingLevelValue.Medium:
                    return TrappingViewModel.TrappingLevelValue.Medium;
                case (int)TrappingViewModel.TrappingLevelValue.Strong:
                    return TrappingViewModel.TrappingLevelValue.Strong;
                default:
                    return TrappingViewModel.TrappingLevelValue.Weak;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            switch ((TrappingViewModel.TrappingLevelValue)value)
            {
                case TrappingViewModel.TrappingLevelValue.Off:
                    return 0;
                case TrappingViewModel.TrappingLevelValue.Auto:
                    return 1;
                case TrappingViewModel.TrappingLevelValue.Weak:
                    return 2;
                case TrappingViewModel.TrappingLevelValue.Medium:
                    return 3;
                case TrappingViewModel.TrappingLevelValue.Strong:
                    return 4;
                default:
                    return 2;
            }
        }
    }
}
