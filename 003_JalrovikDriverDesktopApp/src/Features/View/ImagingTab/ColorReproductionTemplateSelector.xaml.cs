/*
 * Picks the item template for the color reproduction list. The entry whose value is CustomTable
 * gets ColorReproductionEditTemplate and every other item gets ColorReproductionTemplate, both
 * looked up as resources from the container upward.
 */
using System.Windows;
using System.Windows.Controls;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;

namespace Jalrovik.Driver.DesktopApp.Features.View.ImagingTab
{
    public class ColorReproductionTemplateSelector
        : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement elem = container as FrameworkElement;

            // Items of any other type also get the plain template.
            if (item is FListElement<ColorReproductionViewModel.ColorReproductionValue> element &&
                element.enumType == ColorReproductionViewModel.ColorReproductionValue.CustomTable)
            {
                return elem.FindResource("ColorReproductionEditTemplate") as DataTemplate;
            }

            return elem.FindResource("ColorReproductionTemplate") as DataTemplate;

        }
    }
}
