/*
 * Brings an ObservableCollection in line with a new list in place, comparing items by reference.
 * It moves, inserts and removes single items instead of clearing, so bound views see item-level
 * changes. An optional callback runs once the new order is in place but before surplus items are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Jalrovik.Driver.Core.Helpers
{
    public static class Extensions
    {
        public static void RepopulateObservableCollectionForSingleSelect<T>(this ObservableCollection<T> collection, IList<T> newlist,Action updateSelectedCallback=null) where T : class
        {
            // A null collection, a null list or an empty list leaves the collection untouched, so
            // a single-select list is never emptied by this call.
            if (collection != null && newlist != null && newlist.Count > 0)
            {
                RepopulateObservableCollection<T>(collection, newlist, updateSelectedCallback);
            }
                
        }

        public static void RepopulateObservableCollection<T>(this ObservableCollection<T> collection, IList<T> newlist, Action updateSelectedCallback = null) where T : class
        {
            for (int i = 0; i < newlist.Count; i++)
            {
                if (collection.Count > i)
                {
                    // A slot that already holds the very same object is skipped.
                    if (!Object.ReferenceEquals(collection[i], newlist[i]))
                    {
                        if (collection.Contains(newlist[i]))
                        {
                            T collectionItem = collection.FirstOrDefault(x => Object.ReferenceEquals(x, newlist[i]));
                            int fromIndex = collection.IndexOf(newlist[i]); //in case of same object containing
                            collection.Move(fromIndex, i);
                        }
                        else
                        {
                            collection.Add(newlist[i]);
                            // Adding at the end and then moving inserts at i. For example, [A,B]
                            // with C needed at 0 becomes [A,B,C] and then [C,A,B].
                            collection.Move(collection.Count - 1, i);
                        }
                    }
                }
                else
                {
                    collection.Add(newlist[i]);
                }
            }

            // The callback sees the new items in their final positions while stale tail items are
            // still present.
            if (updateSelectedCallback != null)
                updateSelectedCallback();

            // Removing from the end drops every item past newlist.Count without shifting the
            // indexes still to be visited.
            for (int i = collection.Count - 1; i >= newlist.Count; i--)
            {
                collection.RemoveAt(i);
            }
        }
    }
}
