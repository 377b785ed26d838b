/*
 * A ListView that blocks selection changes by mouse click or navigation key while
 * ValidatingButton.CommitAndValidate finds a validation error in its window. The text box being
 * edited is committed first, so a half-typed value is checked before the user can leave it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Jalrovik.Driver.DesktopApp.Features.View.Common
{
    /// <summary>
    /// ListView that keeps its selection while the details being edited in its window do not validate
    /// (see ValidatingButton.CommitAndValidate)
    /// </summary>
    public class ValidatingListView : ListView
    {
        #region Overrides
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            ListViewItem item = ItemsControl.ContainerFromElement(this, e.OriginalSource as DependencyObject) as ListViewItem;

            // Clicks on the item that is already selected, or outside any item (item is null),
            // pass without validation.
            if (item != null && !item.IsSelected && !ValidatingButton.CommitAndValidate(this))
            {
                // Marking the preview event handled stops the later mouse-down handling that would
                // select the clicked item, so the current selection stays.
                e.Handled = true;
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                case Key.Home:
                case Key.End:
                case Key.PageUp:
                case Key.PageDown:
                    // Validation runs for every navigation key, even when the selection would not
                    // move, such as Home on the first item.
                    if (!ValidatingButton.CommitAndValidate(this))
                    {
                        e.Handled = true;
                    }
                    break;
            }

            base.OnPreviewKeyDown(e);
        }
        #endregion
    }
}
