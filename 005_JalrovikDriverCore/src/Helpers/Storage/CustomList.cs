/*
 * Keeps a List<T> in a fixed series of storage slots, one item per slot, with each item stored as
 * the UTF-8 text of its DataContractSerializer XML. Restore refills the list by reading the slots
 * in order, and Save writes item i to slot i, so the number of slot IDs is the list's capacity.
 * Both need KXBagStorage; without it they return STATUS_NG.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace Jalrovik.Driver.Core.Helpers.Storage
{
    /// <summary>
    /// A list kept in the data storage, one item per storage slot.
    /// </summary>
    public class CustomList<T> : List<T>
    {
        protected KXDataStorage dataStorage;
        protected KXDataStorageID[] storageIDList;

        public CustomList(KXDataStorage dataStorage, KXDataStorageID[] storageIDList)
        {
            this.dataStorage = dataStorage;
            this.storageIDList = storageIDList;
        }

        //  Reads the items from the storage; a slot that is empty or does not read is skipped.
        public ErrStatus Restore()
        {
            // The list is cleared before the storage check, so a missing storage leaves it empty.
            this.Clear();
            if (dataStorage.KXBagStorage == null)
            {
                return ErrStatus.STATUS_NG;
            }

            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            foreach (KXDataStorageID id in storageIDList)
            {
                string data;
                // Slots that fail to read are skipped and the items close up: with items in slots
                // 0 and 2 and slot 1 empty, they come back at indexes 0 and 1.
                if (dataStorage.KXBagStorage.ReadString(id, out data) == ErrStatus.STATUS_OK)
                {
                    // A slot whose text does not deserialize is dropped, and the remaining slots
                    // still load.
                    try
                    {
                        using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(data)))
                        {
                            this.Add((T)serializer.ReadObject(stream));
                        }
                    }
                    catch (SerializationException)
                    {
                    }
                }
            }
            // STATUS_OK is returned even when every slot was skipped.
            return ErrStatus.STATUS_OK;
        }

        //  Writes the items to the storage and empties the slots left over.
        public ErrStatus Save()
        {
            if (dataStorage.KXBagStorage == null)
            {
                return ErrStatus.STATUS_NG;
            }
            // Nothing is written when the list has more items than slots; for example, 27 items
            // with 26 IDs gives STATUS_LIST_FULL.
            if (this.Count > storageIDList.Length)
            {
                return ErrStatus.STATUS_LIST_FULL;
            }

            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            ErrStatus result = ErrStatus.STATUS_OK;
            for (int i = 0; i < storageIDList.Length; i++)
            {
                // Slots past the last item get an empty string, which clears items an earlier,
                // longer save left there.
                string data = string.Empty;
                if (i < this.Count)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        serializer.WriteObject(stream, this[i]);
                        data = Encoding.UTF8.GetString(stream.ToArray());
                    }
                }
                if (dataStorage.KXBagStorage.WriteString(storageIDList[i], data) != ErrStatus.STATUS_OK)
                {
                    // A failed write does not stop the loop, but it turns the result into
                    // STATUS_NG.
                    result = ErrStatus.STATUS_NG;
                }
            }
            return result;
        }

        /// <summary>
        /// Only the list in memory is emptied; the storage changes on the next Save.
        /// </summary>
        public int RemoveAll()
        {
            int count = this.Count;
            this.Clear();
            return count;
        }
    }
}
