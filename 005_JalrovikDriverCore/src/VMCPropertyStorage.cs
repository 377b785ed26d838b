using System;
using System.Collections.Generic;
using System.Linq;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Helpers.Data;
using System.IO;

namespace Jalrovik.Driver.Core
{
    /// <summary>
    /// Holds saved property values under string keys as snapshots of feature view model state.
    /// SaveProperty stores a value as given. The FeatureType and list helpers store
    /// KXDataSerializer output as byte[], and the restore helpers expect that form.
    /// </summary>
    public class VMCPropertyStorage
    {
        protected Dictionary<string, object> vmcStorage;
        public VMCPropertyStorage()
        {
            vmcStorage = new Dictionary<string, object>();
        }

        /// <summary>
        /// Loads the dictionary through DictionarySerializer. This is the read side of
        /// SaveDataToStream.
        /// </summary>
        public VMCPropertyStorage(Stream stream)
        {
            DictionarySerializer.RestoreDictionaryFromStream<string, object>(stream, out vmcStorage);
        }

        /// <summary>
        /// A null value is rejected with STATUS_NG, so this method never stores null. An existing
        /// key is overwritten, so the last save wins.
        /// </summary>
        public ErrStatus SaveProperty(string propertyName, object value)
        {
            if (value == null)
            {
                return ErrStatus.STATUS_NG;
            }

            ErrStatus errorCode = ErrStatus.STATUS_OK;

            if (!vmcStorage.ContainsKey(propertyName))
            {
                vmcStorage.Add(propertyName, value);
            }
            else
            {
                vmcStorage[propertyName] = value;
            }

            return errorCode;
        }

        /// <summary>
        /// Returns null when the key is absent. Use the out overload to tell a missing key apart
        /// from a stored value.
        /// </summary>
        public object RestoreProperty(string propertyName)
        {
            object obj = null;
            if (vmcStorage.ContainsKey(propertyName))
            {
                obj = vmcStorage[propertyName];
            }
            return obj;
        }

        /// <summary>
        /// STATUS_NG means the key is absent, and obj is then null. STATUS_OK means the stored
        /// value was found.
        /// </summary>
        public ErrStatus RestoreProperty(string propertyName, out object obj)
        {
            obj = null;
            if (vmcStorage.ContainsKey(propertyName))
            {
                obj = vmcStorage[propertyName];
                return ErrStatus.STATUS_OK;
            }
            return ErrStatus.STATUS_NG;
        }

        /// <summary>
        /// Always returns STATUS_OK, even when the key is absent, so removing the same key twice
        /// does no harm.
        /// </summary>
        public ErrStatus RemoveProperty(string propertyName)
        {
            if (vmcStorage.ContainsKey(propertyName))
            {
                vmcStorage.Remove(propertyName);
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Stores the value serialized to byte[] rather than as given, so it must be read back with
        /// RestorePropertyFeatureType, not RestoreProperty.
        /// </summary>
        public ErrStatus SavePropertyFeatureType(string propertyName, object value)
        {
            if (value == null)
            {
                return ErrStatus.STATUS_NG;
            }
            VMCPropertyStorage.SaveListElementSerialize(value, propertyName, this);

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Returns null when the key is missing or the entry is not byte[], for example a raw value
        /// saved through SaveProperty. Otherwise the bytes are deserialized as an IOListElement.
        /// </summary>
        public object RestorePropertyFeatureType(string propertyName)
        {
            object obj = null;
            object value;

            if (vmcStorage.ContainsKey(propertyName) && this.RestoreProperty(propertyName, out value) == ErrStatus.STATUS_OK)
            {
                byte[] bytes = value as byte[];

                if (bytes != null)
                {
                    using(MemoryStream theStream = new MemoryStream(bytes))
                    {
                        KXDataSerializer deserializedForStream
                           = new KXDataSerializer(typeof(IOListElement));//Feature VM will have a new value.

                        IOListElement deserializedObj
                         = (IOListElement)deserializedForStream.Deserialize(theStream);

                        obj = deserializedObj;
                    }
                }
            }
            return obj;
        }

        public ErrStatus SaveDataToStream(Stream stream)
        {
            return DictionarySerializer.SaveDictionaryToStream<string, object>(stream, this.vmcStorage);
        }

        //Serialize the list and save it into the property storage
        protected static ErrStatus SaveList<T1>(IEnumerable<T1> list
                                        , string propertyListName, VMCPropertyStorage propertyStorage)
            where T1 : IOListElement
        {
            // A null list is rejected before any entry is written, so an existing entry under that
            // key is kept.
            if (list == null)
            {
                return ErrStatus.STATUS_NG;
            }

            using (MemoryStream theStream = new MemoryStream())
            {
                // The serializer is built for IEnumerable<T1>, and RestoreList reads with the same
                // declared type. Saving and restoring must use the same T1.
                KXDataSerializer KXDataSerialized 
                = new KXDataSerializer(typeof(IEnumerable<T1>));

                KXDataSerialized.Serialize(theStream, list);

                // ToArray copies only the bytes written, not the stream's spare buffer capacity.
                propertyStorage.SaveProperty(propertyListName, theStream.ToArray());
            }

            return ErrStatus.STATUS_OK;

        }

        //Gets the serialized items for the list from the property storage and deserialize it   
        protected static ErrStatus RestoreList<T1>(out IEnumerable<T1> list
                                        , string propertyListName, VMCPropertyStorage propertyStorage)
            where T1 : IOListElement
        {
            // list stays null on every failure path. STATUS_NG covers both a missing key and an
            // entry that is not byte[].
            list = null;
            object value;
            if (propertyStorage.RestoreProperty(propertyListName, out value) == ErrStatus.STATUS_OK)
            {
                byte[] bytes = value as byte[];

                if (bytes != null)
                {
                    using (MemoryStream theStream = new MemoryStream(bytes))
                    {
                        KXDataSerializer deserializedForStream
                          = new KXDataSerializer(typeof(IEnumerable<T1>));//Feature VM will have a new value.

                        list = (IEnumerable<T1>)deserializedForStream.Deserialize(theStream);
                    }

                    return ErrStatus.STATUS_OK;
                }
               
            }

            return ErrStatus.STATUS_NG;
        }

        //Used by FTypeList - Restores the serialized UI Element from the list of storage in the PropertyStorage
        protected static ErrStatus RestoreFListElementDeserialize<T1>(out FListElement<T1> value
                                            , List<FListElement<T1>> list
                                            , string propertyName, VMCPropertyStorage propertyStorage)
        {
            value = null;
            ErrStatus ret = ErrStatus.STATUS_NG;

            object objByteArray;
            if (propertyStorage.RestoreProperty(propertyName, out objByteArray) == ErrStatus.STATUS_OK)
            {
                //All prop are saved as byte[]
                byte[] bytes = objByteArray as byte[];

                if (bytes != null)
                {
                    using(MemoryStream theStream = new MemoryStream(bytes))
                    {
                        KXDataSerializer deserializedForStream
                        = new KXDataSerializer(typeof(FListElement<T1>));//Feature VM will have a new value.

                        FListElement<T1> deserializedValue = (FListElement<T1>)deserializedForStream.Deserialize(theStream);

                        // The deserialized copy is used only for its enumType. The returned
                        // element comes from the caller's list, and when that lookup gives null
                        // the result is STATUS_NG.
                        value = FListUtil.GetElementFromList(list, deserializedValue.enumType);

                        if (value != null)
                        {
                            ret = ErrStatus.STATUS_OK;
                        }
                    }
                }
            }
            return ret;
        }

        //
        // Works for two kinds of objects: one is the IOListElement
        // where it's enumeration type is different based upon feature
        // so we want to store the one from our process based upon the
        // list that we gave it.
        // The other is just a value.
        //
        protected static ErrStatus SaveListElementSerialize(object value
                                                        , string propertyName, VMCPropertyStorage propertyStorage)
        {
            if (value == null)
            {
                return ErrStatus.STATUS_NG;
            }

            using (MemoryStream theStream = new MemoryStream())
            {
                KXDataSerializer KXDataSerialized = new KXDataSerializer(typeof(object));

                KXDataSerialized.Serialize(theStream, value);

                propertyStorage.SaveProperty(propertyName, theStream.ToArray());
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Restores an IOListElement from the property storage and matches it against the given list.
        /// A stored value that is not serialized is returned as it is.
        /// </summary>
        protected static ErrStatus RestoreFListElementDeserialize<T1>(out T1 value
                                                    , IEnumerable<T1> list
                                                    , string propertyName, VMCPropertyStorage propertyStorage)
            where T1 : IOListElement
        {
            // Byte[] entries are deserialized and matched against list. Any other stored value is
            // cast directly to T1. If that cast throws, value stays default(T1) and STATUS_NG is
            // returned.
            value = default(T1);
            ErrStatus ret = ErrStatus.STATUS_NG;

            object objByteArray;
            if (propertyStorage.RestoreProperty(propertyName, out objByteArray) == ErrStatus.STATUS_OK)
            {
                //All prop are saved as byte[]
                byte[] bytes = objByteArray as byte[];

                if (bytes != null)
                {
                    using (MemoryStream theStream = new MemoryStream(bytes))
                    {
                        KXDataSerializer deserializedForStream
                        = new KXDataSerializer(typeof(IOListElement));//Feature VM will have a new value.

                        IOListElement deserializedValue 
                        = (IOListElement)deserializedForStream.Deserialize(theStream);

                        // This relies on IEnumerable<T> covariance, which applies only when T1 is
                        // a reference type. For a value type, castedUIlist is null.
                        IEnumerable<IOListElement> castedUIlist = list as IEnumerable<IOListElement>;

						value = (T1)(OListUtil.GetElementFromList(castedUIlist, deserializedValue));

                        if (value != null)
                        {
                            ret = ErrStatus.STATUS_OK;
                        }
                    }
                } else
                {
                    try
                    {
                        value = (T1)objByteArray;
                        ret = ErrStatus.STATUS_OK;
                    }
                    catch (Exception logThis)
                    { }

                }
            }

            return ret;
        }


        /// <summary>
        /// Saves the exact value of one property directly into the property Storage.
        /// </summary>
        public static ErrStatus SavePropertyFeatureType<T1>(T1 value, IEnumerable<T1> list
                , string propertyName, VMCPropertyStorage propertyStorage)
            where T1 : IOListElement
        {
            if (value == null)
            {
                return ErrStatus.STATUS_NG;
            }
            // Only the value itself is serialized. Matching against a list happens on restore.
            return VMCPropertyStorage.SaveListElementSerialize(value, propertyName, propertyStorage);
        }

        /// <summary>
        /// Restores the exact value from the list of object in VMCPropertyStorage
        /// </summary>
        public static ErrStatus RestorePropertyFeatureType<T1>(out T1 value
                        , IEnumerable<T1> list
                        , string propertyName, VMCPropertyStorage propertyStorage)
                        where T1 : IOListElement
        {
            return VMCPropertyStorage.RestoreFListElementDeserialize(out value
                                                    , list, propertyName, propertyStorage);
        }

        /// <summary>
        /// Saves it using FListElement.
        /// </summary>
        public static ErrStatus SavePropertyFeatureType<T1>(T1 value, List<FListElement<T1>> list, int selectedIndex
                        , string propertyName, VMCPropertyStorage propertyStorage)
        {
            if (value == null)
            {
                return ErrStatus.STATUS_NG;
            }

            // The FListElement wrapper found for value is what gets stored. If the lookup gives
            // null, SaveListElementSerialize returns STATUS_NG and nothing is written.
            FListElement<T1> elementState = FListUtil.GetElementFromList(list, value);

            return VMCPropertyStorage.SaveListElementSerialize(elementState, propertyName, propertyStorage);

        }

        /// <summary>
        /// Restores it from the FListElement.
        /// </summary>
        public static ErrStatus RestorePropertyFeatureType<T1>(out T1 value, List<FListElement<T1>> list, out int selectedIndex
                        , string propertyName, VMCPropertyStorage propertyStorage)
        {
            // On failure, value is default(T1) and selectedIndex is -1. On success, the index is
            // looked up in the current list, so it follows the list's present order, not the order
            // at save time.
            ErrStatus ret = ErrStatus.STATUS_NG;

            FListElement<T1> element;
            if ((ret = VMCPropertyStorage.RestoreFListElementDeserialize(out element, list, propertyName, propertyStorage)) == ErrStatus.STATUS_OK)
            {
                value = element.enumType;
                selectedIndex = FListUtil.GetIndexOfFromFList(list, value);
            }
            else
            {
                value = default(T1);
                selectedIndex = -1;
            }

            return ret;
        }

        /// <summary>
        /// saves the complete list of a feature into property storage
        /// </summary>
        public static ErrStatus SaveFeatureTypeList<T1>(IEnumerable<T1> list
                                        , string propertyListName, VMCPropertyStorage propertyStorage)
            where T1 : IOListElement
        {
            if (list == null)
            {
                return ErrStatus.STATUS_NG;
            }

            ErrStatus ret = SaveList<T1>(list, propertyListName, propertyStorage);

            return ret;
        }

        /// <summary>
        /// restores the complete list of the feature from the property storage into out parameter list
        /// </summary>
        public static ErrStatus RestoreFeatureTypeList<T1>(out IEnumerable<T1> list
            , string propertyListName, VMCPropertyStorage propertyStorage)
            where T1 : IOListElement
        {
            ErrStatus ret = ErrStatus.STATUS_NG;

            ret = VMCPropertyStorage.RestoreList<T1>(out list, propertyListName, propertyStorage);

            return ret;
        }


        //*******************************************
        //Long List Methods: These will use up long time when we have huge lists i.e. they are not feasable
        //*******************************************
        /// <summary>
        /// This method is for long lists. It saves the entire list into the property storage.
        /// Advantage: While restoring we don't need to go though the list and can get using selected index.
        /// Disadvantage: It also takes similar amount of time as the list is huge and we have to serialize this list.
        /// Hence use it only for short lists.
        /// </summary>
        public static ErrStatus SavePropertyAndListFeatureType<T1>(T1 value, IEnumerable<T1> list
                                        , string propertyName, string propertyListName, VMCPropertyStorage propertyStorage)
            where T1 : IOListElement
        {
            // Both the value and the list are required. The list is saved under propertyListName
            // only after the value save succeeds.
            if (value == null || list == null)
            {
                return ErrStatus.STATUS_NG;
            }

            ErrStatus ret = VMCPropertyStorage.SavePropertyFeatureType<T1>(value, list, propertyName, propertyStorage);

            if (ret == ErrStatus.STATUS_OK)
            {
                ret = SaveList<T1>(list, propertyListName, propertyStorage);
            }


            return ret;
        }

        /// <summary>
        /// To Restore the list as well as the property.
        /// </summary>
        public static ErrStatus RestorePropertyAndListFeatureType<T1>(out T1 value, out IEnumerable<T1> list
                        , string propertyName, string propertyListName, VMCPropertyStorage propertyStorage)
            where T1 : IOListElement
        {
            ErrStatus ret = ErrStatus.STATUS_NG;

            // The list is read first so the property is matched against the stored list. Only the
            // property restore decides the returned status.
            VMCPropertyStorage.RestoreList<T1>(out list, propertyListName, propertyStorage);

            ret = VMCPropertyStorage.RestorePropertyFeatureType<T1>(out value, list, propertyName, propertyStorage);

            return ret;
        }

        public static ErrStatus SaveProperty<T1>(T1 value
            , string propertyName, VMCPropertyStorage propertyStorage)
        {
            if (value == null)
            {
                return ErrStatus.STATUS_NG;
            }
            // Stores value as given, not serialized. The FeatureType restore helpers expect byte[]
            // entries, so read this back with RestoreProperty.
            return propertyStorage.SaveProperty(propertyName, value);
        }

        public static ErrStatus RestoreProperty<T1>(string propertyName, out object obj, VMCPropertyStorage propertyStorage)
        {
            return propertyStorage.RestoreProperty(propertyName, out obj);
        }


    }
}
