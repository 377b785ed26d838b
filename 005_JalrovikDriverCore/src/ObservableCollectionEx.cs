/*
 * Observable collection that also raises a Reset CollectionChanged whenever any contained item
 * raises PropertyChanged, so bindings to the collection refresh when an item is edited. It listens
 * to its own CollectionChanged event to attach that handler to added items and detach it from
 * removed or replaced ones.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core
{
    [CollectionDataContract]
    public class ObservableCollectionEx<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public ObservableCollectionEx() : base()
        {
            this.CollectionChanged += this.ObservableCollectionEx_CollectionChanged;
        }

        private void ObservableCollectionEx_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Replace first detaches the old items, then jumps to the Add case to attach the
                // new ones.
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        for (int i = e.OldItems.Count - 1; i >= 0; i--)
                        {
                            INotifyPropertyChanged item = (INotifyPropertyChanged)e.OldItems[i];
                            if (item != null)
                            {
                                // Detaching stops a removed item from still triggering resets of
                                // this collection.
                                item.PropertyChanged -= EntityViewModelPropertyChanged;
                            }
                        }
                    }
                    if (e.Action == NotifyCollectionChangedAction.Replace)
                    {
                        goto case NotifyCollectionChangedAction.Add;
                    }
                    break;
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        for (int i = e.NewItems.Count - 1; i >= 0; i--)
                        {
                            INotifyPropertyChanged item = (INotifyPropertyChanged)e.NewItems[i];
                            if (item != null)
                            {
                                item.PropertyChanged += EntityViewModelPropertyChanged;
                            }
                        }
                    }
                    break;
            }
        }

        public void EntityViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender and property name are discarded, so listeners learn only that something
            // changed and must re-read the whole collection. The Reset raised here re-enters the
            // handler above, but it matches no case, so nothing recurses.
            NotifyCollectionChangedEventArgs arg = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            this.OnCollectionChanged(arg);
        }
    }
}
