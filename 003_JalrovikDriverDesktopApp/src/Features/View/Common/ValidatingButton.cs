using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Jalrovik.Driver.DesktopApp.Features.View.Common
{
    /// <summary>
    /// Button that first commits the text being typed and acts only when its window shows no validation error
    /// </summary>
    public class ValidatingButton : Button
    {
        #region Overrides
        protected override void OnClick()
        {
            if (CommitAndValidate(this))
            {
                base.OnClick();
            }
        }
        #endregion

        #region Validation
        /// <summary>
        /// Writes the focused text box into its binding source, then checks the window of the element for
        /// validation errors. Returns true when there is none.
        /// </summary>
        internal static bool CommitAndValidate(DependencyObject element)
        {
            TextBox focused = Keyboard.FocusedElement as TextBox;
            if (focused != null)
            {
                BindingExpression binding = focused.GetBindingExpression(TextBox.TextProperty);
                if (binding != null)
                {
                    binding.UpdateSource();
                }
            }

            DependencyObject root = Window.GetWindow(element);
            return !HasError(root ?? element);
        }

        private static bool HasError(DependencyObject element)
        {
            if (Validation.GetHasError(element))
            {
                return true;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                if (HasError(VisualTreeHelper.GetChild(element, i)))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
