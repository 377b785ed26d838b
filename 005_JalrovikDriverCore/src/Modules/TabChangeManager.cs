/*
 * Keeps a list of veto callbacks for each tab. NotifyTabChange asks a tab's callbacks in the order
 * they were added. It stops at the first callback that returns false, which blocks the change, and
 * passes back that callback's message and title resource names.
 */
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.Modules
{
    public class TabChangeManager
    {
        Dictionary<TabEnum, List<IsTabChangeOKDelegate>> tabChangeDict;

        public TabChangeManager()
        {
            this.tabChangeDict = new Dictionary<TabEnum, List<IsTabChangeOKDelegate>>();
            // Every TabEnum value gets an empty list up front, so indexing by any defined tab
            // never throws KeyNotFoundException.
            foreach (TabEnum tab in Enum.GetValues(typeof(TabEnum)))
            {
                this.tabChangeDict[tab] = new List<IsTabChangeOKDelegate>();
            }
        }

        public ErrStatus AddListenerToTab(TabEnum tab, IsTabChangeOKDelegate func)
        {
            // Duplicates are allowed: a delegate added twice is called twice, and each Remove
            // drops only one occurrence.
            this.tabChangeDict[tab].Add(func);
            SeltezoDebug.WriteLine("AddListenerToTab {0}<- {1}", tab, func.Method.DeclaringType.Name);
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus RemoveListenerFromTab(TabEnum tab, IsTabChangeOKDelegate func)
        {
            this.tabChangeDict[tab].Remove(func);
            SeltezoDebug.WriteLine("RemoveListenerFromTab {0}<- {1}", tab, func.Method.DeclaringType.Name);
            return ErrStatus.STATUS_OK;
        }

        public bool NotifyTabChange(TabEnum tab, out String messageResourceName, out String titleResourceName)
        {
            messageResourceName = null;
            titleResourceName = null;
            List<IsTabChangeOKDelegate> notifyList = this.tabChangeDict[tab];
            foreach(IsTabChangeOKDelegate func in notifyList)
            {
                SeltezoDebug.WriteLine("NotifyTabChange {0}->{1}", tab, func.Method.DeclaringType.Name);
                // Each callback overwrites the out values. When every callback returns true, the
                // values set by the last one are returned, even when that means they are non-null.
                if (!func(out messageResourceName, out titleResourceName))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
