/*
 * Backs the data-collection settings view. Pressing F1 opens a help topic, and a converter maps
 * the view model's DataCollectionValue enum to a bool and back so a two-state control can bind to
 * it.
 */
using System;
using Jalrovik.Driver.Core.Features.ViewModel;
using Jalrovik.Driver.DesktopApp.Helpers;
using Jalrovik.Driver.DesktopApp.Helpers.Help;
using Microsoft.ApplicationInsights.DataContracts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Jalrovik.Driver.Core;

namespace Jalrovik.Driver.DesktopApp.Features.View
{
    /// <summary>
    /// Interaction logic for DataCollectionUserControl.xaml
    /// </summary>
    public partial class DataCollectionUserControl : UserControl
    {
        public DataCollectionUserControl()
        {
            InitializeComponent();
        }

        void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // When Alt is held, WPF reports Key.System in Key and the real key in SystemKey, so
            // checking SystemKey first catches both F1 and Alt+F1.
            if ((e.SystemKey == Key.None ? e.Key : e.SystemKey) == Key.F1)
            {
                // Opens the help topic named by this constant.
                HelpProvider.DisplayHTML(HelpHTML.IDH_Text_Graphics_Effects);
            }
        }
    }

    [ValueConversion(typeof(DataCollectionViewModel.DataCollectionValue), typeof(bool))]
    public class DataCollectionBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = false;

            // Only Off maps to false, and every other enum value maps to true. A null or non-enum
            // value throws when it is unboxed in this cast.
            if ((DataCollectionViewModel.DataCollectionValue)value == DataCollectionViewModel.DataCollectionValue.Off)
            {
                result = false;
            }
            else
            {
                result = true;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DataCollectionViewModel.DataCollectionValue result = DataCollectionViewModel.DataCollectionValue.Off;

            // true becomes On and false becomes Off, so a round trip from Off gives false and then
            // Off again.
            if ((bool)value == true)
            {
                result = DataCollectionViewModel.DataCollectionValue.On;
            }
            else
            {
                result = DataCollectionViewModel.DataCollectionValue.Off;
            }

            return result;
        }
    }
}
