using System;
using System.Windows.Data;
using System.Globalization;

using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
    /// <summary>
    /// LengthNumberDecimalConverter: a page-size length in the spin boxes, as millimetres or inches (GlobalSettings.Units)
    /// </summary>
    [ValueConversion(typeof(LengthNumber), typeof(decimal))]
    public class LengthNumberDecimalConverter : IValueConverter
    {
        #region IValueConverter implementation
        /// <summary>
        /// 表示用変換
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>変換された値</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is LengthNumber))
            {
                return null;
            }

            LengthNumber length = (LengthNumber)value;
            if (GlobalSettings.Units == GlobalSettings.UnitOfMeasure.MM)
            {
                return length.MM;
            }
            return length.Inches;
        }

        /// <summary>
        /// 逆変換
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>変換された値</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is decimal))
            {
                return Binding.DoNothing;
            }

            LengthNumber length = new LengthNumber();
            if (GlobalSettings.Units == GlobalSettings.UnitOfMeasure.MM)
            {
                length.MM = (decimal)value;
            }
            else
            {
                length.Inches = (decimal)value;
            }
            return length;
        }
        #endregion
    }
}
