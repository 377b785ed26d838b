/*
 * Turns a CollateReverseEnum value into a localized label from the Resources strings for one-way
 * display bindings. Converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.DesktopApp.Features.View.BasicTab
{
    /// <summary>
    /// CollateLabelConverter
    /// </summary>
    [ValueConversion(typeof(CollateViewModel.CollateReverseEnum), typeof(string))]
    public class CollateLabelConverter : IValueConverter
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
            // Null or DependencyProperty.UnsetValue returns null, so the bound target shows no
            // text and the cast below is never reached.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return null;
            }

            string addString = null;
            // A value of an unrelated type, such as a string, makes this cast throw
            // InvalidCastException.
            CollateViewModel.CollateReverseEnum enumValue = (CollateViewModel.CollateReverseEnum)value;
            // Each of the four members maps to the resource of the same name; for example,
            // ReverseOn gives Resources.ReverseOn. A value outside these cases leaves addString
            // null, so null is returned.
            switch (enumValue)
            {
                case CollateViewModel.CollateReverseEnum.Collated:
                    addString = Resources.Collated;
                    break;
                case CollateViewModel.CollateReverseEnum.Uncollated:
                    addString = Resources.Uncollated;
                    break;
                case CollateViewModel.CollateReverseEnum.ReverseOn:
                    addString = Resources.ReverseOn;
                    break;
                case CollateViewModel.CollateReverseEnum.ReverseOff:
                    addString = Resources.ReverseOff;
                    break;
            }
            return addString;
        }

        /// <summary>
        ///  使用しない
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>変換された値</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A binding that writes from target back to source would hit this exception, so any
            // binding that uses this converter must be one-way.
            throw new NotImplementedException();
        }
        #endregion
    }
}
