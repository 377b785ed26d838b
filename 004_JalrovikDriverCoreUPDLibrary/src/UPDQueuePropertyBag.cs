/*
 * Layers model properties from GPD data over another property bag. The constructor seeds the
 * inherited dictionary with one string entry per GPD printer property, keyed "Config:" plus the
 * property name. Every getter and setter then routes by name: Config: names and FormTrayTable stay
 * local, all other names go to the wrapped bag. The wrapped bag's DeviceOptions string decides
 * which seeded entries start as "True".
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.GPD;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    internal class UPDQueuePropertyBag : UPDPrinterPropertyBag
    {
        IPrinterPropertyBag _QueuePropertyBag;
        private GpdData _GpdData;

        public UPDQueuePropertyBag(IPrinterPropertyBag qpb, GpdData gpd)
        {
            _QueuePropertyBag = qpb;
            _GpdData = gpd;

            List<string> deviceOptions = null;
            // Any failure reading DeviceOptions, including the property being absent, is swallowed
            // and leaves the list null, so every entry takes its first option.
            try
            {
                // Split does not trim, so "A, B" yields " B", which will not match a property
                // named B.
                deviceOptions = _QueuePropertyBag?.GetString("DeviceOptions")?.Split(',')?.ToList();
            }
            catch { }

            foreach (var pprops in gpd.PrinterProperties)
            {
                if (pprops?.Options?.Count > 0)
                {
                    // Example: property Finisher with options [False, True] and DeviceOptions
                    // "Finisher" gives Config:Finisher = "True"; a property not listed keeps its
                    // first option, here False.
                    var val = pprops.Options[0];
                    if (deviceOptions != null && deviceOptions.Contains(pprops.Property, StringComparer.OrdinalIgnoreCase) &&
                        pprops.Options.Contains("True", StringComparer.OrdinalIgnoreCase))
                        val = "True";

                    // Add throws ArgumentException if two GPD properties share a name, compared
                    // case-insensitively.
                    _Properties.Add("Config:" + pprops.Property, new Tuple<Type, object>(typeof(string), val));
                }
            }
        }

        public override PrinterProperty this[string name] => throw new NotImplementedException();

        public override bool GetBool(string propertyName)
            => IsModelProperty(propertyName) ? base.GetBool(propertyName): _QueuePropertyBag.GetBool(propertyName);

        public override byte[] GetBytes(string propertyName)
             => IsModelProperty(propertyName) ? base.GetBytes(propertyName) : _QueuePropertyBag.GetBytes(propertyName);

        public override int GetInt(string propertyName)
            => IsModelProperty(propertyName) ? base.GetInt(propertyName) : _QueuePropertyBag.GetInt(propertyName);

        public override Stream GetReadStream(string propertyName)
            => IsModelProperty(propertyName) ? base.GetReadStream(propertyName) : _QueuePropertyBag.GetReadStream(propertyName);

        public override string GetString(string propertyName)
            => IsModelProperty(propertyName) ? base.GetString(propertyName) : _QueuePropertyBag.GetString(propertyName);

        public override Stream GetWriteStream(string propertyName)
            => IsModelProperty(propertyName) ? base.GetWriteStream(propertyName) : _QueuePropertyBag.GetWriteStream(propertyName);

        public override void SetBool(string propertyName, bool value)
        {
            if (IsModelProperty(propertyName))
                base.SetBool(propertyName, value);
            else _QueuePropertyBag.SetBool(propertyName, value);
        }

        public override void SetBytes(string propertyName, byte[] value)
        {
            if (IsModelProperty(propertyName))
                base.SetBytes(propertyName, value);
            else _QueuePropertyBag.SetBytes(propertyName, value);
        }

        public override void SetInt(string propertyName, int value)
        {
            if (IsModelProperty(propertyName))
                base.SetInt(propertyName, value);
            else _QueuePropertyBag.SetInt(propertyName, value);
        }

        public override void SetString(string propertyName, string value)
        {
            if (IsModelProperty(propertyName))
                base.SetString(propertyName, value);
            else _QueuePropertyBag.SetString(propertyName, value);
        }

        private bool IsModelProperty(string propertyName)
        {
            // Prefix and name match case-insensitively; a null name counts as not a model property
            // and is forwarded. FormTrayTable is not seeded by the constructor, so it holds a
            // value here only after a set on this bag.
            if (propertyName?.ToLower().StartsWith("config:") == true ||
                propertyName?.ToLower() == "FormTrayTable".ToLower())
                return true;
            else return false;
        }
    }
}
