using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Features.ViewModel.FinishingTab;
using Jalrovik.Driver.Core.Features.ViewModel.LayoutTab;
using System.Windows;
using System.Windows.Controls;

namespace Jalrovik.Driver.DesktopApp.Features.View.QuickPrintTab
{
    /// <summary>
    /// Represents a custom DataTemplateSelector that allows switching between different templates for a Driver UI.
    /// </summary>
    public class QuickPrintTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Selects a template based on the provided item and container.
        /// </summary>
        /// <param name="item">The item for which to select a template.</param>
        /// <param name="container">The container containing the item.</param>
        /// <returns>The selected DataTemplate.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource searches upward from this element through its resource scopes and then
            // the application resources.
            FrameworkElement element = container as FrameworkElement;

            // Checks run in order, and the first type that matches wins. A view model type not
            // listed here returns null, and WPF then uses its default presentation.
            if (item is OrientationViewModel)
            {
                // FindResource throws when the key is found in no scope, so every key in this
                // method must be defined in XAML the container can reach.
                return element.FindResource("OrientationQuickPrintDataTemplate") as DataTemplate;
            }
            else if (item is ColorViewModel)
            {
                return element.FindResource("ColorQuickPrintDataTemplate") as DataTemplate;
            }
            else if (item is CollateViewModel)
            {
                return element.FindResource("CollateQuickPrintDataTemplate") as DataTemplate;
            }
            else if (item is DuplexViewModel)
            {
                return element.FindResource("DuplexQuickPrintDataTemplate") as DataTemplate;
            }
            else if (item is NUpViewModel)
            {
                return element.FindResource("NUpQuickPrintDataTemplate") as DataTemplate;
            }
            else if (item is EcoPrintViewModel)
            {
                return element.FindResource("EcoPrintQuickPrintDataTemplate") as DataTemplate;
            }
            else if (item is StapleViewModel)
            {
                return element.FindResource("StapleQuickPrintDataTemplate") as DataTemplate;
            }
            else if (item is PunchViewModel)
            {
                return element.FindResource("PunchQuickPrintDataTemplate") as DataTemplate;
            }
            else return null;
        }
    }
}
