// Stand-in for ListViewDragDropManager<T> (WPF.JoshSmith.ServiceProviders.UI, a published WPF helper that no
// package registry serves). Only the constructor ProfileWindow uses: it lets the user reorder the items of a
// ListView by dragging them with the mouse; the ListView's ItemsSource (an IList<T>) is reordered in place.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WPF.JoshSmith.ServiceProviders.UI
{
    public class ListViewDragDropManager<T> where T : class
    {
        #region Fields
        private readonly ListView _ListView;
        private Point _DragStart;
        private int _DragIndex = -1;
        #endregion

        #region Constructors
        /// <summary>
        /// This stub draws no drag adorner and raises no ProcessDrop event. The published manager
        /// by default shows a translucent copy of the dragged item under the cursor, and it lets a
        /// ProcessDrop handler take over the move. Here the dragged item is always moved in the
        /// ItemsSource.
        /// </summary>
        public ListViewDragDropManager(ListView listView)
        {
            _ListView = listView;
            _ListView.AllowDrop = true;
            _ListView.PreviewMouseLeftButtonDown += ListView_PreviewMouseLeftButtonDown;
            _ListView.PreviewMouseMove += ListView_PreviewMouseMove;
            _ListView.DragOver += ListView_DragOver;
            _ListView.Drop += ListView_Drop;
        }
        #endregion

        #region Mouse and drag events
        private void ListView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _DragStart = e.GetPosition(_ListView);
            _DragIndex = IndexUnder(e.OriginalSource as DependencyObject);
        }

        private void ListView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_DragIndex < 0 || e.LeftButton != MouseButtonState.Pressed)
                return;

            Vector moved = e.GetPosition(_ListView) - _DragStart;
            if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            T item = _ListView.Items[_DragIndex] as T;
            _DragIndex = -1;

            if (item != null)
                DragDrop.DoDragDrop(_ListView, new DataObject(typeof(T), item), DragDropEffects.Move);
        }

        private void ListView_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = e.Data.GetDataPresent(typeof(T)) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void ListView_Drop(object sender, DragEventArgs e)
        {
            IList<T> items = _ListView.ItemsSource as IList<T>;
            T item = e.Data.GetData(typeof(T)) as T;

            if (items == null || item == null)
                return;

            int oldIndex = items.IndexOf(item);
            int newIndex = IndexUnder(e.OriginalSource as DependencyObject);

            if (newIndex < 0)
                newIndex = items.Count - 1;

            if (oldIndex < 0 || oldIndex == newIndex)
                return;

            ObservableCollection<T> observable = items as ObservableCollection<T>;
            if (observable != null)
            {
                observable.Move(oldIndex, newIndex);
            }
            else
            {
                items.RemoveAt(oldIndex);
                items.Insert(newIndex, item);
                _ListView.Items.Refresh();
            }

            _ListView.SelectedItem = item;
            e.Handled = true;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Index of the item whose container holds the given element, or -1
        /// </summary>
        private int IndexUnder(DependencyObject element)
        {
            while (element != null && !(element is ListViewItem))
            {
                element = (element is Visual || element is System.Windows.Media.Media3D.Visual3D) ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }

            if (element == null)
                return -1;

            return _ListView.ItemContainerGenerator.IndexFromContainer(element);
        }
        #endregion
    }
}
