/*
 * Keeps printer properties in memory as name-to-(type, value) entries and serves them through
 * typed getters and setters. Each setter records the .NET type with the value, and each getter
 * returns the value only when that recorded type matches exactly. Names are compared
 * case-insensitively, and subclasses reach the dictionary directly through the protected field.
 */
using Jalrovik.Driver.Core.Types;
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    public class UPDPrinterPropertyBag : IPrinterPropertyBag
    {
        /// <summary>
        /// Example: SetInt("Copies", 2) stores (int, 2); GetInt("copies") then returns 2, while
        /// GetString("Copies") throws ArgumentException.
        /// </summary>
        protected Dictionary<string, Tuple<Type, object>> _Properties;

        public UPDPrinterPropertyBag()
        {
            _Properties = new Dictionary<string, Tuple<Type, object>>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a new PrinterProperty bound to this bag and name on each access.
        /// </summary>
        public virtual PrinterProperty this[string name] => new PrinterProperty(this, name);

        public IEnumerable<string> PropertyNames => _Properties.Keys;

        public virtual bool GetBool(string propertyName)
        {
            // An unknown name throws KeyNotFoundException from the dictionary indexer; an entry
            // stored with another type falls through to ArgumentException.
            if (_Properties?[propertyName]?.Item1 == typeof(bool))
                return (bool)_Properties[propertyName].Item2;

            throw new ArgumentException();
        }

        public virtual byte[] GetBytes(string propertyName)
        {
            if (_Properties?[propertyName]?.Item1 == typeof(byte[]))
                return (byte[])_Properties[propertyName].Item2;

            throw new ArgumentException();
        }

        public virtual int GetInt(string propertyName)
        {
            if (_Properties?[propertyName]?.Item1 == typeof(int))
                return (int)_Properties[propertyName].Item2;

            throw new ArgumentException();
        }

        public virtual System.IO.Stream GetReadStream(string propertyName)
        {
            if (_Properties?[propertyName]?.Item1 == typeof(System.IO.Stream))
                return (System.IO.Stream)_Properties[propertyName].Item2;

            throw new ArgumentException();
        }

        public virtual string GetString(string propertyName)
        {
            if (_Properties?[propertyName]?.Item1 == typeof(string))
                return (string)_Properties[propertyName].Item2;

            throw new ArgumentException();
        }

        public virtual System.IO.Stream GetWriteStream(string propertyName) => throw new NotImplementedException();

        public virtual void SetBool(string propertyName, bool value)
        {
            if (_Properties != null)
                _Properties[propertyName] = new Tuple<Type, object>(typeof(bool), value);
        }

        public virtual void SetBytes(string propertyName, byte[] value)
        {
            if (_Properties != null)
                _Properties[propertyName] = new Tuple<Type, object>(typeof(byte[]), value);
        }

        public virtual void SetInt(string propertyName, int value)
        {
            if (_Properties != null)
                _Properties[propertyName] = new Tuple<Type, object>(typeof(int), value);
        }

        public virtual void SetString(string propertyName, string value)
        {
            if (_Properties != null)
                    _Properties[propertyName] = new Tuple<Type, object>(typeof(string), value);
        }
    }
}
