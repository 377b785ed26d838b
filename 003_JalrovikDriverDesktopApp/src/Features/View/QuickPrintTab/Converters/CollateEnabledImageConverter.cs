/*
 * Maps a CollateReverseEnum value to the enabled-state collate icon, with one image path for each
 * of the four values. Convert returns a string for every input, so a WPF image binding always gets
 * a source.
 */
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Jalrovik.Driver.DesktopApp.Features.View.QuickPrintTab.Converters
{
    class CollateEnabledImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollateViewModel.CollateReverseEnum? enumValue = value as CollateViewModel.CollateReverseEnum?;
            if (enumValue.HasValue)
            {
                switch (enumValue.Value)
                {
                    case CollateViewModel.CollateReverseEnum.CollateOff:
                        return "/Resources/Images/Basic/Collate-off-enabled.png";
                    case CollateViewModel.CollateReverseEnum.CollateOn:
                        return "/Resources/Images/Basic/Collate-on-enabled.png";
                    case CollateViewModel.CollateReverseEnum.CollateOnReversed:
                        return "/Resources/Images/Basic/Collate-on-reversed-enabled.png";
                    case CollateViewModel.CollateReverseEnum.CollateOffReversed:
                        return "/Resources/Images/Basic/Collate-off-reversed-enabled.png";
                    // A numeric value outside the four named members lands here and, like null or
                    // mistyped input, gets the collate-off image below.
                    default:
                        break;
                }
            }
            return "/Resources/Images/Basic/Collate-off-enabled.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Images are display-only, so converting a path back to an enum value is refused and
            // any write-back binding throws.
            throw new NotSupportedException();
        }
    }
}
