/*
 * Builds a read-only set of driver properties for one model from an XML resource embedded in the
 * assembly. The constructor first adds IsUPD as true, then scans for the first Model element whose
 * Name matches the model case-insensitively. It turns each of that model's Property children into
 * a type and value pair in the inherited _Properties. The write overrides here all throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    internal class UPDDriverPropertyBag : UPDPrinterPropertyBag
    {
        public UPDDriverPropertyBag(string model)
        {
            Assembly myType = IntrospectionExtensions.GetTypeInfo(GetType()).Assembly;

            _Properties.Add("IsUPD", new Tuple<Type, object>(typeof(System.Boolean), true));

            // If no resource has this name, the stream is null and XmlReader.Create throws.
            using (Stream manifestResourceStream = myType.GetManifestResourceStream("Jalrovik.Driver.Core.UPDLibrary.Data.UPDdpb.xml"))
            {
                // With comments, processing instructions and whitespace skipped, the reader meets
                // only elements, text and end elements, which is what the strict checks below
                // require.
                XmlReaderSettings xrs = new XmlReaderSettings();
                xrs.IgnoreComments = true;
                xrs.IgnoreProcessingInstructions = true;
                xrs.IgnoreWhitespace = true;

                using (XmlReader xmlReader = XmlReader.Create(manifestResourceStream, xrs))
                {
                    while (xmlReader.ReadToFollowing("Model"))
                    {
                        // A Model element without a Name attribute throws NullReferenceException
                        // here, and so does a null model.
                        if (xmlReader["Name"].ToLower() == model.ToLower())
                        {
                            // Reads the matching Model's children in order. The first node that is
                            // not a Property element, normally the Model's end tag, ends the scan.
                            while (xmlReader.Read())
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Property")
                                {
                                    string propertyName = xmlReader["Name"];

                                    // Inside a Property only the typed value elements and the
                                    // Property's own end tag are allowed. Any other element or
                                    // node throws InvalidDataException.
                                    while (xmlReader.Read())
                                    {
                                        if (xmlReader.NodeType == XmlNodeType.Element)
                                        {
                                            if (xmlReader.Name == "Int32" || xmlReader.Name == "String" || xmlReader.Name == "Bool" || xmlReader.Name == "ByteArray")
                                            {
                                                string paramName = xmlReader.Name;

                                                string paramValue;
                                                // A value element with no text does not have a Text
                                                // node next, so it throws.
                                                if (xmlReader.Read())
                                                {
                                                    if (xmlReader.NodeType == XmlNodeType.Text)
                                                    {
                                                        paramValue = xmlReader.Value;
                                                        // Skips ahead to the value element's end tag so that
                                                        // the next pass meets the following sibling or the
                                                        // Property end tag.
                                                        while (xmlReader.Read())
                                                        {
                                                            if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == paramName)
                                                            {
                                                                break;
                                                            }
                                                        }

                                                        switch (paramName)
                                                        {
                                                            // Each continue goes on reading inside the same
                                                            // Property.
                                                            case "Int32":
                                                                _Properties.Add(propertyName, new Tuple<System.Type, object>(typeof(System.Int32), int.Parse(paramValue)));
                                                                continue;
                                                            case "String":
                                                                _Properties.Add(propertyName, new Tuple<System.Type, object>(typeof(System.String), paramValue));
                                                                continue;
                                                            case "Bool":
                                                                // Only the text "1" is true. Any other text,
                                                                // including "true", is false.
                                                                _Properties.Add(propertyName, new Tuple<System.Type, object>(typeof(System.Boolean), (paramValue == "1") ? true : false));
                                                                continue;
                                                            case "ByteArray":
                                                                List<byte> list = new List<byte>();
                                                                // Reads two hex digits per byte, so "0AFF" becomes
                                                                // {0x0A, 0xFF}. An odd length makes Substring throw.
                                                                for (int i = 0; i < paramValue.Length; i += 2)
                                                                {
                                                                    list.Add(Convert.ToByte(paramValue.Substring(i, 2), 16));
                                                                }
                                                                _Properties.Add(propertyName, new Tuple<System.Type, object>(typeof(System.Byte[]), list.ToArray()));
                                                                continue;
                                                            default:
                                                                throw new System.IO.InvalidDataException();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        throw new System.IO.InvalidDataException();
                                                    }
                                                }
                                                else
                                                {
                                                    throw new System.IO.InvalidDataException();
                                                }
                                            }
                                            else
                                            {
                                                throw new System.IO.InvalidDataException();
                                            }
                                        }
                                        else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Property")
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            throw new System.IO.InvalidDataException();
                                        }
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // Only the first matching Model is read, and later Model elements with
                            // the same name are ignored.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes are refused, so the bag only exposes the values loaded in the constructor.
        /// </summary>
        public override Stream GetWriteStream(string propertyName)
        {
            throw new InvalidOperationException();
        }

        public override void SetBool(string propertyName, bool value)
        {
            throw new InvalidOperationException();
        }

        public override void SetBytes(string propertyName, byte[] value)
        {
            throw new InvalidOperationException();
        }

        public override void SetInt(string propertyName, int value)
        {
            throw new InvalidOperationException();
        }

        public override void SetString(string propertyName, string value)
        {
            throw new InvalidOperationException();
        }
    }
}
