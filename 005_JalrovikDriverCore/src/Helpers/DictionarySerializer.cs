/*
 * Writes a dictionary to a stream with DataContractSerializer and reads one back, reporting the
 * outcome as ErrStatus instead of throwing. Both directions get their serializer from
 * GetSerializer, which attaches LibraryTypeResolver. For a value whose type the serializer does
 * not already know, the resolver names it by its full type name under one fixed namespace, and
 * only if it comes from this assembly. On reading, it looks that name up again in this assembly.
 * Any exception during writing or reading becomes STATUS_NG.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// Saves a dictionary of setting values to a stream and reads it back (profiles keep the view models' state this way).
    /// The values are primitives, byte arrays or the data types of this library (enums, LengthNumber ...);
    /// the latter are written under their type name.
    /// </summary>
    public class DictionarySerializer
    {
        public static ErrStatus SaveDictionaryToStream<TKey, TValue>(Stream stream, Dictionary<TKey, TValue> dictionary)
        {
            if (stream == null || dictionary == null)
            {
                return ErrStatus.STATUS_NG;
            }
            try
            {
                GetSerializer<TKey, TValue>().WriteObject(stream, dictionary);
            }
            catch (Exception)
            {
                return ErrStatus.STATUS_NG;
            }
            return ErrStatus.STATUS_OK;
        }

        public static ErrStatus RestoreDictionaryFromStream<TKey, TValue>(Stream stream, out Dictionary<TKey, TValue> dictionary)
        {
            // On every failure the out value ends up as an empty dictionary, never null, so
            // callers can use it even when STATUS_NG comes back.
            dictionary = null;
            if (stream != null)
            {
                try
                {
                    // The as cast gives null when the root object is some other type, and the
                    // check below treats that as a failure.
                    dictionary = GetSerializer<TKey, TValue>().ReadObject(stream) as Dictionary<TKey, TValue>;
                }
                catch (Exception)
                {
                    dictionary = null;
                }
            }
            if (dictionary == null)
            {
                dictionary = new Dictionary<TKey, TValue>();
                return ErrStatus.STATUS_NG;
            }
            return ErrStatus.STATUS_OK;
        }

        private static DataContractSerializer GetSerializer<TKey, TValue>()
        {
            DataContractSerializerSettings settings = new DataContractSerializerSettings();
            settings.DataContractResolver = new LibraryTypeResolver();
            // A new serializer and resolver are built on each call, so calls share no state.
            return new DataContractSerializer(typeof(Dictionary<TKey, TValue>), settings);
        }

        /// <summary>
        /// Names the library's types by their full name; reads back only types of this library.
        /// </summary>
        private class LibraryTypeResolver : DataContractResolver
        {
            private const string LibraryNamespace = "Jalrovik.Driver.Core";

            public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
            {
                // Types the serializer already knows, such as primitives and byte arrays, keep
                // their standard contract names; only the others reach the library rule below.
                if (knownTypeResolver.TryResolveType(type, declaredType, null, out typeName, out typeNamespace))
                {
                    return true;
                }
                // Returning false leaves the type unnamed, so writing a dictionary that holds a
                // value of another assembly's type fails and the save returns STATUS_NG.
                if (type.Assembly != typeof(DictionarySerializer).Assembly)
                {
                    return false;
                }
                XmlDictionary names = new XmlDictionary();
                // The type name is FullName, with its namespace included, so ResolveName can pass
                // it straight to Assembly.GetType.
                typeName = names.Add(type.FullName);
                typeNamespace = names.Add(LibraryNamespace);
                return true;
            }

            public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
            {
                if (typeNamespace == LibraryNamespace)
                {
                    // Assembly.GetType returns null for a name this assembly does not have, and
                    // reading then fails.
                    return typeof(DictionarySerializer).Assembly.GetType(typeName);
                }
                return knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null);
            }
        }
    }
}
