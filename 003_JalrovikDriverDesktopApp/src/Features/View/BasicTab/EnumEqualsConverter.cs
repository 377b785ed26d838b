using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
    /// <summary>
    /// EnumEqualsConverter: the radio-style toggles of one enum value (collate, colour).
    /// A toggle is checked when the value is the member named by ConverterParameter; checking it sets that member.
    /// </summary>
    [ValueConversion(typeof(Enum), typeof(bool))]
    public class EnumEqualsConverter : IValueConverter
    {
        #region IValueConverter implementation
        /// <summary>
        /// 表示用変換
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">the enum member's name</param>
        /// <param name="culture">culture</param>
        /// <returns>変換された値</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || parameter == null)
            {
                return false;
            }

            return value.ToString() == parameter.ToString();
        }

        /// <summary>
        /// The member named by ConverterParameter when the toggle is checked; nothing when it is unchecked
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">the enum member's name</param>
        /// <param name="culture">culture</param>
        /// <returns>変換された値</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && (bool)value && parameter != null)
            {
                return Enum.Parse(targetType, parameter.ToString());
            }

            return Binding.DoNothing;
        }
        #endregion
    }
}
