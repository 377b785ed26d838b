/*
 * Holds a Print Capabilities document in memory as three lists and converts it to and from Print
 * Schema XML. The lists are features (with nested options and sub-features), properties and
 * parameter definitions. LoadFromPC clears the lists and fills them from the root's direct
 * children in the Print Schema Framework namespace, turning each qualified name into a local name
 * plus a Public or Private tag. WriteToPC walks the same lists and emits them through the node
 * helpers of the PrintSchema base class, passing a callback that supplies each name's prefix. The
 * feature classes fill instances through AddToPrintCapabities and hand them to their base helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    /// <summary>
    /// This class represents a Print Capabilities document, created using IPrintSchema extension.
    /// </summary>
    internal class KxPrintCapabilities : PrintSchema
    {
        /// <summary>
        /// Print Capabilities Features.
        /// </summary>
        public List<KxPCFeature> Features { get; private set; }

        /// <summary>
        /// Print Capabilities Properties.
        /// </summary>
        public List<KxPTPCProperty> Properties { get; private set; }

        /// <summary>
        /// Print Capabilities Parameter definitions.
        /// </summary>
        public List<KxPCParameterDef> Parameters { get; private set; }

        /// <summary>
        /// The lists are created once and afterwards only cleared, never replaced, so they are
        /// never null and references to them stay valid across loads.
        /// </summary>
        public KxPrintCapabilities()
            : base(null)
        {
            Features = new List<KxPCFeature>();
            Properties = new List<KxPTPCProperty>();
            Parameters = new List<KxPCParameterDef>();
        }

        /// <summary>
        /// Reset all information in Print Capabilities.
        /// </summary>
        private void Reset()
        {
            Features.Clear();
            Properties.Clear();
            Parameters.Clear();
        }

        #region Load

        /// <summary>
        /// Load Print Capabilities from a stream.
        /// Elements which are not known (e.g. Properties inside Features) are skipped.
        /// </summary>
        /// <param name="pc">stream of a Print Capabilities document.</param>
        public void LoadFromPC(Stream pc)
        {
            // Clearing happens before the length check, so an empty stream leaves an empty model.
            // Length throws NotSupportedException on a stream that cannot seek.
            Reset();

            if (pc.Length == 0)
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            // Malformed XML throws XmlException after the lists have already been cleared.
            doc.Load(pc);

            // Only direct children of the root are read. Anything nested elsewhere, such as
            // Properties inside a Feature, is skipped, and so are root children with other names.
            foreach (XmlElement node in GetChildElements(doc.DocumentElement))
            {
                switch (node.LocalName)
                {
                    case "Feature":
                        Features.Add(ReadFeature(node));
                        break;
                    case "Property":
                        Properties.Add(ReadProperty(node));
                        break;
                    case "ParameterDef":
                        Parameters.Add(ReadParameterDef(node));
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Read a Feature node.
        /// </summary>
        /// <param name="node">Feature node.</param>
        /// <returns>Feature object.</returns>
        private KxPCFeature ReadFeature(XmlElement node)
        {
            string name = node.GetAttribute("name");
            // A missing name attribute yields an empty string. GetLocalName keeps it empty, and
            // GetKxPCNS resolves it against the default namespace.
            KxPCFeature feature = new KxPCFeature(GetLocalName(name), GetKxPCNS(node, name));

            foreach (XmlElement child in GetChildElements(node))
            {
                if (child.LocalName == "Option")
                {
                    feature.Options.Add(ReadOption(child));
                }
                else if (child.LocalName == "Feature")
                {
                    // Sub-features recurse through ReadFeature; children that are neither Option
                    // nor Feature are ignored.
                    feature.SubFeatures.Add(ReadFeature(child));
                }
            }

            return feature;
        }

        /// <summary>
        /// Read an Option node.
        /// </summary>
        /// <param name="node">Option node.</param>
        /// <returns>Option object.</returns>
        private KxPCOption ReadOption(XmlElement node)
        {
            // An option may have no name attribute. Then the name stays null, GetLocalName passes
            // null through, and the namespace is set to Public without calling GetKxPCNS, which
            // would throw on null.
            string name = node.HasAttribute("name") ? node.GetAttribute("name") : null;
            KxPTPCConstraint constraint;
            // Example: constrained="psk:PrintTicketSettings" gives the local name
            // PrintTicketSettings, which maps to PrintSettings. A missing attribute gives an empty
            // string and None. The prefix is dropped without checking its namespace.
            switch (GetLocalName(node.GetAttribute("constrained")))
            {
                case "DeviceSettings":
                    constraint = KxPTPCConstraint.DeviceSettings;
                    break;
                case "PrintSettings":
                case "PrintTicketSettings":
                    constraint = KxPTPCConstraint.PrintSettings;
                    break;
                default:
                    constraint = KxPTPCConstraint.None;
                    break;
            }

            KxPCOption option = new KxPCOption(GetLocalName(name), constraint, name == null ? KxPTPCNamespace.Public : GetKxPCNS(node, name));

            foreach (XmlElement child in GetChildElements(node).Where(x => x.LocalName == "ScoredProperty"))
            {
                string spName = child.GetAttribute("name");
                KxPTPCScoredProperty scoredProperty = new KxPTPCScoredProperty(GetLocalName(spName), GetKxPCNS(child, spName));
                // Only the first ParameterRef or Value child counts. A scored property with
                // neither is still added, with its default type and value.
                XmlElement content = GetChildElements(child).FirstOrDefault(x => x.LocalName == "ParameterRef" || x.LocalName == "Value");

                if (content?.LocalName == "ParameterRef")
                {
                    string refName = content.GetAttribute("name");
                    scoredProperty.ScoredPropertyType = KxPTScoredPropertyType.ParameterRef;
                    scoredProperty.ScoredPropertyValue = GetLocalName(refName);
                    scoredProperty.ScoredPropertyValueNamespace = GetKxPCNS(content, refName);
                }
                else if (content != null)
                {
                    scoredProperty.ScoredPropertyType = KxPTScoredPropertyType.Value;
                    scoredProperty.ScoredPropertyValueType = GetValueType(content);
                    // A QName value is split: the local part becomes the value, and the prefix is
                    // resolved on the Value element. Example: psk:Foo gives Foo with Public when
                    // psk is bound to the keywords namespace.
                    if (scoredProperty.ScoredPropertyValueType == KxPTPCValueType.QName)
                    {
                        scoredProperty.ScoredPropertyValue = GetLocalName(content.InnerText);
                        scoredProperty.ScoredPropertyValueNamespace = GetKxPCNS(content, content.InnerText);
                    }
                    else
                    {
                        scoredProperty.ScoredPropertyValue = content.InnerText;
                    }
                }

                option.ScoredProperties.Add(scoredProperty);
            }

            return option;
        }

        /// <summary>
        /// Read a Property node. A Property without Value (nested Properties) gets the value type None.
        /// </summary>
        /// <param name="node">Property node.</param>
        /// <returns>Property object.</returns>
        private KxPTPCProperty ReadProperty(XmlElement node)
        {
            string name = node.GetAttribute("name");
            KxPTPCProperty property = new KxPTPCProperty(GetLocalName(name), GetKxPCNS(node, name));
            XmlElement value = GetChildElements(node).FirstOrDefault(x => x.LocalName == "Value");

            // A property without a Value element keeps type None and an empty string, so
            // WriteValue writes nothing for it.
            property.PropertyValueType = value == null ? KxPTPCValueType.None : GetValueType(value);
            property.PropertyValue = value == null ? "" : value.InnerText;

            return property;
        }

        /// <summary>
        /// Read a ParameterDef node.
        /// </summary>
        /// <param name="node">ParameterDef node.</param>
        /// <returns>ParameterDef object.</returns>
        private KxPCParameterDef ReadParameterDef(XmlElement node)
        {
            string name = node.GetAttribute("name");
            KxPCParameterDef parameterDef = new KxPCParameterDef(GetLocalName(name), GetKxPCNS(node, name));
            // The type starts as None, so a definition without a DataType property is skipped by
            // WriteParameterDef, which writes only Int, Decimal and String.
            parameterDef.ParameterDefValueType = KxPTPCValueType.None;

            foreach (XmlElement child in GetChildElements(node).Where(x => x.LocalName == "Property"))
            {
                // The value is null when the property has no Value child. GetValueType(null) then
                // returns None, since a null switch value matches no case.
                string value = GetChildElements(child).FirstOrDefault(x => x.LocalName == "Value")?.InnerText;
                switch (GetLocalName(child.GetAttribute("name")))
                {
                    case "DataType":
                        parameterDef.ParameterDefValueType = GetValueType(value);
                        break;
                    case "DefaultValue":
                        parameterDef.DefValue = value;
                        break;
                    case "MinValue":
                    // Length limits of string parameters share MinValue and MaxValue with numeric
                    // ranges, which is why WriteParameterDef parses them as integers for the
                    // String type.
                    case "MinLength":
                        parameterDef.MinValue = value;
                        break;
                    case "MaxValue":
                    case "MaxLength":
                        parameterDef.MaxValue = value;
                        break;
                    case "Multiple":
                        parameterDef.Multiple = value;
                        break;
                    case "Mandatory":
                        // Example: psk:Conditional is stored as Conditional.
                        parameterDef.Mandatory = GetLocalName(value);
                        break;
                    case "UnitType":
                        parameterDef.Unit = value;
                        break;
                    default:
                        break;
                }
            }

            return parameterDef;
        }

        /// <summary>
        /// Get the child elements of a node.
        /// </summary>
        /// <param name="node">parent node.</param>
        /// <returns>child elements in the Print Schema Framework namespace.</returns>
        private IEnumerable<XmlElement> GetChildElements(XmlNode node)
        {
            // Filtering by namespace URI rather than by prefix accepts any prefix bound to the
            // framework namespace.
            return node.ChildNodes.OfType<XmlElement>().Where(x => x.NamespaceURI == _Namespaces[PSF]);
        }

        /// <summary>
        /// Get the value type of a Value node.
        /// </summary>
        /// <param name="value">Value node.</param>
        /// <returns>value type of data.</returns>
        private KxPTPCValueType GetValueType(XmlElement value)
        {
            // GetAttribute with a namespace URI finds xsi:type whatever prefix the document uses.
            // It returns an empty string when the attribute is missing, which maps to None.
            return GetValueType(value.GetAttribute("type", _Namespaces[XSI]));
        }

        /// <summary>
        /// Get the value type of a XSD type name.
        /// </summary>
        /// <param name="type">XSD type, e.g. xsd:integer.</param>
        /// <returns>value type of data; None if unknown.</returns>
        private KxPTPCValueType GetValueType(string type)
        {
            switch (GetLocalName(type))
            {
                case "string":
                    return KxPTPCValueType.String;
                case "integer":
                    return KxPTPCValueType.Int;
                case "decimal":
                    return KxPTPCValueType.Decimal;
                case "QName":
                    return KxPTPCValueType.QName;
                default:
                    return KxPTPCValueType.None;
            }
        }

        /// <summary>
        /// Get the local part of a qualified name.
        /// </summary>
        /// <param name="qname">qualified name.</param>
        /// <returns>local name.</returns>
        private static string GetLocalName(string qname)
        {
            // Example: psk:Off gives Off. A name without a colon has IndexOf -1, so Substring(0)
            // returns it whole; null stays null.
            return qname?.Substring(qname.IndexOf(':') + 1);
        }

        /// <summary>
        /// Get Jalrovik Print Ticket Namespace of a qualified name: the keywords namespace is Public, any other is Private.
        /// </summary>
        /// <param name="node">node where the name is used.</param>
        /// <param name="qname">qualified name.</param>
        /// <returns>Jalrovik Print Ticket Namespace.</returns>
        private KxPTPCNamespace GetKxPCNS(XmlNode node, string qname)
        {
            // Example: psk:Foo looks up the prefix psk, while Foo without a colon looks up the
            // default namespace. GetNamespaceOfPrefix returns an empty string for an unbound
            // prefix, which differs from the keywords URI and so yields Private.
            string prefix = qname.Contains(':') ? qname.Substring(0, qname.IndexOf(':')) : "";
            return node.GetNamespaceOfPrefix(prefix) == _Namespaces[PSK] ? KxPTPCNamespace.Public : KxPTPCNamespace.Private;
        }

        #endregion

        #region Write

        /// <summary>
        /// Write Print Capabilities to a stream.
        /// </summary>
        /// <param name="pc">Print Capabilities stream</param>
        public void WriteToPC(Stream pc)
        {
            XmlWriterSettings xws = new XmlWriterSettings();
            // The writer leaves the caller's stream open, so the caller can rewind or read it
            // after WriteToPC returns.
            xws.CloseOutput = false;
            xws.ConformanceLevel = ConformanceLevel.Document;
            xws.Encoding = Encoding.UTF8;
            xws.Indent = false;
            xws.OmitXmlDeclaration = false;
            xws.WriteEndDocumentOnClose = false;
            // Duplicate namespace declarations are dropped, so prefixes declared on the root are
            // not repeated on child elements.
            xws.NamespaceHandling = NamespaceHandling.OmitDuplicates;

            using (XmlWriter xw = XmlWriter.Create(pc, xws))
            {
                // The Create... helpers take no writer argument, so the writer must be registered
                // here before any of them runs.
                InitilizeXmlWriter(xw);

                xw.WriteStartElement(PSF, "PrintCapabilities", PrintSchema._Namespaces[PSF]);

                // Declaring every prefix on the root lets the Private and PSK prefixes returned by
                // GetNSPrefix resolve anywhere in the document.
                xw.WriteAttributeString("xmlns", XSI, null, PrintSchema._Namespaces[XSI]);
                xw.WriteAttributeString("xmlns", XSD, null, PrintSchema._Namespaces[XSD]);
                xw.WriteAttributeString("version", "1");
                xw.WriteAttributeString("xmlns", Private, null, PrintSchema._Namespaces[Private]);
                xw.WriteAttributeString("xmlns", PSK, null, PrintSchema._Namespaces[PSK]);
                // Children are written as all features, then all properties, then all parameter
                // definitions, whatever order they had when read.
                foreach (KxPCFeature feature in Features)
                {
                    WriteFeature(feature);
                }

                foreach (KxPTPCProperty property in Properties)
                {
                    // A QName property value is written with the Public prefix, whatever the
                    // property's own namespace.
                    CreatePropertyNode(
                        NSPrefix => { return GetNSPrefix(property.Namespace); },
                        property.PropertyName,
                        () => { WriteValue(property.PropertyValue, property.PropertyValueType, KxPTPCNamespace.Public); }
                        );
                }

                foreach (KxPCParameterDef parameter in Parameters)
                {
                    WriteParameterDef(parameter);
                }

                // This closes the root; disposing the writer at the end of the using block flushes
                // it to the stream.
                xw.WriteEndElement();
            }
        }

        /// <summary>
        /// Write a Feature with its Options and sub Features.
        /// </summary>
        /// <param name="feature">Feature object to be written.</param>
        private void WriteFeature(KxPCFeature feature)
        {
            // Options are written before sub-features, and each sub-feature recurses through
            // WriteFeature.
            CreateFeaturePCNode(
                NSPrefix => { return GetNSPrefix(feature.Namespace); },
                feature.FeatureName,
                () =>
                {
                    foreach (KxPCOption option in feature.Options)
                    {
                        CreateOptionNode(
                            NSPrefix => { return GetNSPrefix(option.Namespace); },
                            option.OptionName,
                            option.Constraint,
                            () =>
                            {
                                foreach (KxPTPCScoredProperty scoredProperty in option.ScoredProperties)
                                {
                                    WriteScoredProperty(scoredProperty);
                                }
                            }
                            );
                    }

                    foreach (KxPCFeature subFeature in feature.SubFeatures)
                    {
                        WriteFeature(subFeature);
                    }
                }
                );
        }

        /// <summary>
        /// Write a Scored Property.
        /// </summary>
        /// <param name="scoredProperty">Scored Property object to be written.</param>
        private void WriteScoredProperty(KxPTPCScoredProperty scoredProperty)
        {
            CreateScoredPropertyNode(
                NSPrefix => { return GetNSPrefix(scoredProperty.Namespace); },
                scoredProperty.ScoredPropertyName,
                () =>
                {
                    // A scored property whose type is neither ParameterRef nor Value gets no
                    // content from this callback.
                    switch (scoredProperty.ScoredPropertyType)
                    {
                        case KxPTScoredPropertyType.ParameterRef:
                            CreateParameterRefNode(
                                NSPrefix => { return GetNSPrefix(scoredProperty.ScoredPropertyValueNamespace); },
                                scoredProperty.ScoredPropertyValue);
                            break;
                        case KxPTScoredPropertyType.Value:
                            WriteValue(scoredProperty.ScoredPropertyValue, scoredProperty.ScoredPropertyValueType, scoredProperty.ScoredPropertyValueNamespace);
                            break;
                        default:
                            break;
                    }
                }
                );
        }

        /// <summary>
        /// Write a Value.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="valueType">value type.</param>
        /// <param name="ns">namespace of a QName value.</param>
        private void WriteValue(string value, KxPTPCValueType valueType, KxPTPCNamespace ns)
        {
            switch (valueType)
            {
                case KxPTPCValueType.String:
                    CreateValueNode(value);
                    break;
                case KxPTPCValueType.Int:
                    // Int values go through int.Parse and Decimal values through the invariant
                    // culture, so decimals must use a dot; a null or non-numeric value throws.
                    CreateValueNode(int.Parse(value));
                    break;
                case KxPTPCValueType.Decimal:
                    CreateValueNode(decimal.Parse(value, NumberFormatInfo.InvariantInfo));
                    break;
                case KxPTPCValueType.QName:
                    // The QName is written with the prefix chosen for ns, which ReadOption took
                    // from the value's own prefix.
                    CreateValueNode(NSPrefix => { return GetNSPrefix(ns); }, value);
                    break;
                case KxPTPCValueType.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Write a Parameter definition.
        /// </summary>
        /// <param name="parameter">ParameterDef object to be written.</param>
        private void WriteParameterDef(KxPCParameterDef parameter)
        {
            Func<string, string> parameterNS = NSPrefix => { return GetNSPrefix(parameter.Namespace); };

            // Int and Decimal need parseable minimum, maximum and default values, and Decimal also
            // needs Multiple. String parses the limits as integer lengths and uses Conditional
            // when Mandatory is null. Example: the transparency media parameter gives lengths 0
            // and 31 with default AutoSelect.
            switch (parameter.ParameterDefValueType)
            {
                case KxPTPCValueType.Int:
                    CreateParameterDefNode(parameterNS, parameter.ParameterDefName,
                        int.Parse(parameter.MinValue), int.Parse(parameter.MaxValue), int.Parse(parameter.DefValue), parameter.Unit);
                    break;
                case KxPTPCValueType.Decimal:
                    CreateParameterDefNode(parameterNS, parameter.ParameterDefName,
                        decimal.Parse(parameter.MinValue, NumberFormatInfo.InvariantInfo), decimal.Parse(parameter.MaxValue, NumberFormatInfo.InvariantInfo),
                        decimal.Parse(parameter.DefValue, NumberFormatInfo.InvariantInfo), decimal.Parse(parameter.Multiple, NumberFormatInfo.InvariantInfo), parameter.Unit);
                    break;
                case KxPTPCValueType.String:
                    CreateParameterDefNode(parameterNS, parameter.ParameterDefName,
                        int.Parse(parameter.MinValue), int.Parse(parameter.MaxValue), parameter.DefValue, parameter.Unit, parameter.Mandatory ?? "Conditional");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Convert from Jalrovik Print Ticket Namespace to XML namespace.
        /// </summary>
        /// <param name="ns">Jalrovik Print Ticket Namespace.</param>
        /// <returns>XML namespace.</returns>
        private string GetNSPrefix(KxPTPCNamespace ns)
        {
            // Any value other than Private maps to the keywords prefix.
            if (ns == KxPTPCNamespace.Private)
            {
                return Private;
            }
            else
            {
                return PSK;
            }
        }

        #endregion
    }
}
