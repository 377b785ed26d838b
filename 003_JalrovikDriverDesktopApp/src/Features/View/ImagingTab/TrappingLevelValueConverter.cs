/*
 * Converts between a trapping level stored as an int and the TrappingLevelValue enum, passing null
 * through unchanged in both directions.
 */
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

            // The value must be a boxed int. Each case compares it with the enum member's own int
            // value, and any other number falls back to Medium, so 9 becomes Medium.
            switch ((int)value)
            {
                case (int)TrappingViewModel.TrappingLevelValue.Off:
                    return TrappingViewModel.TrappingLevelValue.Off;
                case (int)TrappingViewModel.TrappingLevelValue.Light:
                    return TrappingViewModel.TrappingLevelValue.Light;
                case (int)TrappingViewModel.TrappingLevelValue.Medium:
                    return TrappingViewModel.TrappingLevelValue.Medium;
                case (int)TrappingViewModel.TrappingLevelValue.Heavy:
                    return TrappingViewModel.TrappingLevelValue.Heavy;
                case (int)TrappingViewModel.TrappingLevelValue.VeryHeavy:
                    return TrappingViewModel.TrappingLevelValue.VeryHeavy;
                default:
                    return TrappingViewModel.TrappingLevelValue.Medium;
            }
        }

        /// <summary>
        /// Returns fixed numbers instead of casting: Off 0, Light 1, Medium 2, Heavy 3, VeryHeavy
        /// 4, and 2 for anything else. For example, Heavy gives 3.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // Unlike Convert, this direction does not read the members' int values, so a round
            // trip returns the original number only if the members are numbered 0 to 4.
            switch ((TrappingViewModel.TrappingLevelValue)value)
            {
                case TrappingViewModel.TrappingLevelValue.Off:
                    return 0;
                case TrappingViewModel.TrappingLevelValue.Light:
                    return 1;
                case TrappingViewModel.TrappingLevelValue.Medium:
                    return 2;
                case TrappingViewModel.TrappingLevelValue.Heavy:
                    return 3;
                case TrappingViewModel.TrappingLevelValue.VeryHeavy:
                    return 4;
                default:
                    return 2;
            }
        }
    }
}
