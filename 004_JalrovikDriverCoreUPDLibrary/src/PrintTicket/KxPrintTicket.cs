/*
 * Reads a Print Schema print ticket from XML into three lists of plain objects and writes those
 * lists back out as a ticket. LoadFromPT walks the XML with a forward-only reader and pushes a
 * PTNode onto a stack for each recognised element. AddNodeData looks at the top of that stack to
 * decide what to create or fill. GetNode replays the stack from the bottom to find which list,
 * sub-feature list, option or scored property list the data belongs in. WriteToPT goes the other
 * way: it recurses through features, options and scored properties and emits each one through node
 * helpers inherited from PrintSchema. Both directions identify namespaces by prefix only, through
 * GetKxPTNS and GetNSPrefix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    /// <summary>
    /// This class represents a Print Ticket, created using IPrintSchema extension.
    /// </summary>
    internal class KxPrintTicket : PrintSchema
    {
        /// <summary>
        /// Print Ticket Features.
        /// </summary>
        public List<KxPTFeature> Features { get; private set; }

        /// <summary>
        /// Print Ticket Properties.
        /// </summary>
        public List<KxPTPCProperty> Properties { get; private set; }

        /// <summary>
        /// Print Ticket Parameters.
        /// </summary>
        public List<KxPTParameterInit> Parameters { get; private set; }

        /// <summary>
        /// Each list starts empty, so writing a ticket that was never loaded produces only the root
        /// element and its namespace declarations.
        /// </summary>
        public KxPrintTicket()
            : base(null)
        {
            Features = new List<KxPTFeature>();
            Properties = new List<KxPTPCProperty>();
            Parameters = new List<KxPTParameterInit>();
        }

        /// <summary>
        /// Reset all information in Print Ticket.
        /// </summary>
        private void Reset()
        {
            Features.Clear();
            Properties.Clear();
            Parameters.Clear();
        }

        /// <summary>
        /// Load a Print Ticket from a stream.
        /// </summary>
        /// <param name="pt">stream of a Print Ticket.</param>
        public void LoadFromPT(Stream pt)
        {
            // Clearing first makes a reload replace the previous contents rather than append to
            // them, and an empty stream leaves an empty ticket.
            Reset();

            // Stream.Length needs a seekable stream; a non-seekable stream throws
            // NotSupportedException here.
            if (pt.Length == 0)
            {
                return;
            }

            // The stack mirrors the path of accepted elements from the current top-level Feature,
            // Property or ParameterInit down to the current node. While it is empty, the reader is
            // directly inside the root.
            Stack<PTNode> tree = new Stack<PTNode>();

            XmlReaderSettings xrs = new XmlReaderSettings();
            xrs.IgnoreComments = true;
            xrs.IgnoreProcessingInstructions = true;
            xrs.IgnoreWhitespace = true;

            using (XmlReader xr = XmlReader.Create(pt, xrs))
            {
                // Element names here and below are matched by qualified name, so the document must
                // use the psf prefix literally. If no root is found, the reader ends at end of
                // file, the loop reads nothing and the lists stay empty.
                xr.ReadToFollowing("psf:PrintTicket");

                while (xr.Read())
                {
                    bool finish = false;
                    switch (xr.NodeType)
                    {
                        case XmlNodeType.Element:
                            // A Feature is pushed at any depth; GetNode later rejects one whose
                            // path is not made only of Features, such as one inside a Property.
                            if (xr.Name == "psf:Feature" && xr.HasAttributes)
                            {
                                tree.Push(PTNode.Feature);
                                AddNodeData(tree, xr["name"]);
                            }
                            else if (xr.Name == "psf:Property" && xr.HasAttributes)
                            {
                                // Properties are accepted only as direct children of the root;
                                // anywhere deeper, the load stops with FormatException.
                                if (tree.Count == 0)
                                {
                                    tree.Push(PTNode.Property);
                                    AddNodeData(tree, xr["name"]);
                                }
                                else
                                {
                                    throw new FormatException();
                                }
                            }
                            else if (xr.Name == "psf:ParameterInit" && xr.HasAttributes)
                            {
                                if (tree.Count == 0)
                                {
                                    tree.Push(PTNode.ParameterInit);
                                    AddNodeData(tree, xr["name"]);
                                }
                                else
                                {
                                    throw new FormatException();
                                }
                            }
                            else if (xr.Name == "psf:Option")
                            {
                                // An Option may lack a name attribute, in which case AddNodeData
                                // records it with a null name in the public namespace.
                                tree.Push(PTNode.Option);
                                AddNodeData(tree, xr.HasAttributes ? xr["name"] : null);
                            }
                            else if (xr.Name == "psf:ScoredProperty" && xr.HasAttributes)
                            {
                                tree.Push(PTNode.ScoredProperty);
                                AddNodeData(tree, xr["name"]);
                            }
                            else if (xr.Name == "psf:ParameterRef" && xr.HasAttributes)
                            {
                                tree.Push(PTNode.ParameterRef);
                                AddNodeData(tree, xr["name"]);
                            }
                            else if (xr.Name == "psf:Value")
                            {
                                tree.Push(PTNode.Value);
                                // Only the Value's xsi:type is recorded here, and its text arrives
                                // later as a Text node. A missing attribute gives null, which
                                // GetValueType rejects.
                                AddNodeData(tree, xr["xsi:type"]);
                            }
                            else
                            {
                                // Any other element aborts the load, and so does a recognised name
                                // that lacks the attributes its branch requires.
                                throw new FormatException();
                            }

                            // Self-closing elements raise no EndElement, so their entry is popped
                            // now to keep the stack in step with the nesting.
                            if (xr.IsEmptyElement)
                            {
                                tree.Pop();
                            }
                            break;
                        case XmlNodeType.EndElement:
                            // Every accepted child pushes an entry, so an end tag that meets an
                            // empty stack can only be the root's closing tag. Reading stops there,
                            // and anything after the root is ignored.
                            if (tree.Count > 0)
                            {
                                tree.Pop();
                            }
                            else
                            {
                                finish = true;
                            }
                            break;
                        case XmlNodeType.Text:
                            // Text is pushed only for the duration of the call, so AddNodeData
                            // sees Text on top while GetNode can still walk the enclosing path.
                            tree.Push(PTNode.Text);
                            AddNodeData(tree, xr.Value);
                            tree.Pop();
                            break;
                        default:
                            break;
                    }

                    if (finish)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Add data with nodeStack.
        /// </summary>
        /// <param name="nodeStack">node hodeStack.</param>
        /// <param name="data">data to be added.</param>
        private void AddNodeData(Stack<PTNode> nodeStack, string data)
        {
            // Acts on the node just pushed. An element node creates an object or sets the field
            // that node stands for, a Value records its type, and Text stores the value string.
            // Names are split at the colon, so "psk:Foo" gives the name "Foo" and the prefix
            // "psk". A name without a colon has no second part, and the [1] index throws
            // IndexOutOfRangeException.
            if (nodeStack.Count > 0)
            {
                // A stack enumerates from the top, so First() is the node most recently pushed.
                switch (nodeStack.First())
                {
                    case PTNode.Feature:
                        // GetNode returns the list the new Feature joins: Features for a top-level
                        // feature, or the SubFeatures of the enclosing feature for a nested one.
                        GetNode<List<KxPTFeature>>(nodeStack).Add(new KxPTFeature(data.Split(':')[1], GetKxPTNS(data.Split(':')[0])));
                        break;
                    case PTNode.Option:
                        // For the stack [Feature, Option], GetNode keeps the feature list because
                        // Option is the last entry. Last() is then the enclosing feature, and its
                        // single Option slot is filled, so a second Option under the same feature
                        // replaces the first.
                        GetNode<List<KxPTFeature>>(nodeStack).Last().Option = new KxPTOption(data?.Split(':')[1], data == null ? KxPTPCNamespace.Public : GetKxPTNS(data?.Split(':')[0]));
                        break;
                    case PTNode.ParameterInit:
                        var ParameterInit = GetNode<List<KxPTParameterInit>>(nodeStack);
                        ParameterInit.Add(new KxPTParameterInit(data.Split(':')[1], GetKxPTNS(data.Split(':')[0])));
                        break;
                    case PTNode.Property:
                        var Property = GetNode<List<KxPTPCProperty>>(nodeStack);
                        Property.Add(new KxPTPCProperty(data.Split(':')[1], GetKxPTNS(data.Split(':')[0])));
                        break;
                    case PTNode.ScoredProperty:
                        // For [Feature, Option, ScoredProperty], GetNode steps from the last
                        // feature into its Option and returns that option's ScoredProperties list.
                        var ScoredProperty = GetNode<List<KxPTPCScoredProperty>>(nodeStack);
                        ScoredProperty.Add(new KxPTPCScoredProperty(data.Split(':')[1], GetKxPTNS(data.Split(':')[0])));
                        break;
                    case PTNode.ParameterRef:
                        // A ParameterRef adds no entry. It turns the most recently added scored
                        // property into a reference, storing the parameter's name as the value and
                        // its prefix as the value namespace.
                        var pScoredProperty = GetNode<List<KxPTPCScoredProperty>>(nodeStack);
                        pScoredProperty.Last().ScoredPropertyType = KxPTScoredPropertyType.ParameterRef;
                        pScoredProperty.Last().ScoredPropertyValue = data.Split(':')[1];
                        pScoredProperty.Last().ScoredPropertyValueNamespace = GetKxPTNS(data.Split(':')[0]);
                        break;
                    case PTNode.Value:
                        // At most one of these three lookups yields a list, because GetNode casts
                        // its result with "as" and a type that does not match the path gives null.
                        // Example: under [Property, Value], only property is non-null, and
                        // "xsd:integer" marks the last property as Int.
                        var scoredProperty = GetNode<List<KxPTPCScoredProperty>>(nodeStack);
                        var property = GetNode<List<KxPTPCProperty>>(nodeStack);
                        var parameterInit = GetNode<List<KxPTParameterInit>>(nodeStack);
                        if (scoredProperty != null)
                        {
                            scoredProperty.Last().ScoredPropertyType = KxPTScoredPropertyType.Value;
                            scoredProperty.Last().ScoredPropertyValueType = GetValueType(data);
                        }
                        else if (property != null)
                        {
                            property.Last().PropertyValueType = GetValueType(data);
                        }
                        else if (parameterInit != null)
                        {
                            parameterInit.Last().ParameterInitValueType = GetValueType(data);
                        }
                        break;
                    case PTNode.Text:
                        // Uses the same lookup as the Value case. Text under a Feature that is not
                        // inside a Value matches none of the three types and is dropped.
                        var scoredPropertyText = GetNode<List<KxPTPCScoredProperty>>(nodeStack);
                        var propertyText = GetNode<List<KxPTPCProperty>>(nodeStack);
                        var parameterInitText = GetNode<List<KxPTParameterInit>>(nodeStack);
                        if (scoredPropertyText != null)
                        {
                            scoredPropertyText.Last().ScoredPropertyValue = data;
                        }
                        else if (propertyText != null)
                        {
                            propertyText.Last().PropertyValue = data;
                        }
                        else if (parameterInitText != null)
                        {
                            parameterInitText.Last().ParameterInitValue = data;
                        }
                        break;
                    default:
                        throw new FormatException();
                }
            }
            else
            {
                throw new FormatException();
            }
        }


        /// <summary>
        /// Get the value type of a data.
        /// </summary>
        /// <param name="type">XSD type.</param>
        /// <returns>value type of data.</returns>
        private KxPTPCValueType GetValueType(string type)
        {
            // Matches the xsi:type string literally, prefix included, so only the xsd prefix is
            // understood. For example, "xsd:decimal" gives Decimal, while null or any other type
            // throws FormatException.
            switch (type)
            {
                case "xsd:string":
                    return KxPTPCValueType.String;
                case "xsd:integer":
                    return KxPTPCValueType.Int;
                case "xsd:decimal":
                    return KxPTPCValueType.Decimal;
                case "xsd:QName":
                    return KxPTPCValueType.QName;
                default:
                    throw new FormatException();
            }
        }

        /// <summary>
        /// Get a node with a nodeStack.
        /// </summary>
        /// <typeparam name="T">type of the node, such as KxPTFeature.</typeparam>
        /// <param name="nodeStack">node stack.</param>
        /// <returns>node object.</returns>
        private T GetNode<T>(Stack<PTNode> nodeStack) where T : class
        {
            // Replays the stack bottom-up, narrowing from a top-level list through nested
            // features, an option and its scored properties, and throws on any path outside that
            // layout. The first non-null candidate among features, parameter inits, properties and
            // scored properties is returned after an "as" cast, so a mismatched T yields null
            // rather than an exception.
            if (nodeStack.Count > 0)
            {
                List<KxPTFeature> features = null;
                List<KxPTParameterInit> parameterInits = null;
                List<KxPTPCProperty> properties = null;
                KxPTOption tempOption = null;
                List<KxPTPCScoredProperty> tempScoredProperty = null;

                // Copying a stack yields top-first order; reversing it puts the outermost node at
                // index 0.
                List<PTNode> nodes = new List<PTNode>(nodeStack);
                nodes.Reverse();

                // The outermost entry must be one of the three root-level kinds, so a stray Option
                // or Value at the root fails here.
                if (nodes[0] == PTNode.Feature)
                {
                    features = Features;
                }
                else if (nodes[0] == PTNode.Property)
                {
                    properties = Properties;
                }
                else if (nodes[0] == PTNode.ParameterInit)
                {

                    parameterInits = Parameters;
                }
                else
                {
                    throw new FormatException();
                }

                for (int i = 1; i < nodes.Count; i++)
                {
                    switch (nodes[i])
                    {
                        case PTNode.Feature:
                            if (features != null)
                            {
                                // Each nested Feature descends one level; for example, [Feature,
                                // Feature, Feature] ends at
                                // Features.Last().SubFeatures.Last().SubFeatures.
                                features = features.Last().SubFeatures;
                            }
                            else
                            {
                                throw new FormatException();
                            }
                            break;
                        case PTNode.Option:
                            if (features != null)
                            {
                                // When Option is the last entry, the caller is adding the option
                                // itself and needs the feature list. Otherwise the walk moves into
                                // that feature's option and clears features, so the feature list
                                // cannot be returned.
                                if (i + 1 < nodes.Count)
                                {
                                    tempOption = features.Last().Option;
                                    features = null;
                                }
                            }
                            else
                            {
                                throw new FormatException();
                            }
                            break;
                        case PTNode.ScoredProperty:
                            // A ScoredProperty is valid only directly after an Option the walk has
                            // stepped into.
                            if (tempOption != null)
                            {
                                tempScoredProperty = tempOption.ScoredProperties;
                                tempOption = null;
                            }
                            else
                            {
                                throw new FormatException();
                            }
                            break;
                        case PTNode.ParameterRef:
                            if (tempScoredProperty == null)
                            {
                                throw new FormatException();
                            }
                            break;
                        case PTNode.Value:
                            // A Value needs a value-bearing parent. Directly under an Option, all
                            // three candidates are null and the walk throws.
                            if (tempScoredProperty == null && properties == null && parameterInits == null)
                            {
                                throw new FormatException();
                            }
                            break;
                        case PTNode.Text:
                            break;
                        default:
                            throw new FormatException();
                    }
                }

                if (features != null)
                {
                    return features as T;
                }
                else if (parameterInits != null)
                {
                    return parameterInits as T;
                }
                else if (properties != null)
                {
                    return properties as T;
                }
                else if (tempScoredProperty != null)
                {
                    return tempScoredProperty as T;
                }

                // Reached, for example, by text directly inside an Option, where the walk has left
                // the feature list but found no scored property.
                throw new FormatException();
            }
            else
            {
                throw new FormatException();
            }
        }

        /// <summary>
        /// Get Jalrovik Print Ticket Namespace.
        /// </summary>
        /// <param name="prefix">prefix of the Namespace.</param>
        /// <returns>Jalrovik Print Ticket Namespace.</returns>
        private KxPTPCNamespace GetKxPTNS(string prefix)
        {
            // Compares the literal prefix with the base class's PSK and Private prefixes rather
            // than the namespace URI. A document that binds those URIs to other prefixes therefore
            // fails with InvalidDataException.
            if (prefix == PSK)
            {
                return KxPTPCNamespace.Public;
            }
            else if (prefix == Private)
            {
                return KxPTPCNamespace.Private;
            }
            throw new InvalidDataException();
        }

        /// <summary>
        /// Write a Print Ticket to a stream.
        /// </summary>
        /// <param name="pt">Print Ticket stream</param>
        public void WriteToPT(Stream pt)
        {
            XmlWriterSettings xws = new XmlWriterSettings();
            // Leaves the caller's stream open after the writer is disposed.
            xws.CloseOutput = false;
            xws.ConformanceLevel = ConformanceLevel.Document;
            xws.Encoding = Encoding.UTF8;
            xws.Indent = false;
            xws.OmitXmlDeclaration = false;
            xws.WriteEndDocumentOnClose = false;
            // Drops namespace declarations that repeat one already in scope.
            xws.NamespaceHandling = NamespaceHandling.OmitDuplicates;

            using (XmlWriter xw = XmlWriter.Create(pt, xws))
            {
                // Called before any Create...Node helper. Those helpers take no writer argument,
                // so this call is where xw is handed to the base class.
                InitilizeXmlWriter(xw);

                xw.WriteStartElement(PSF, "PrintTicket", PrintSchema._Namespaces[PSF]);

                // Declaring every prefix on the root lets all descendant names and QName values
                // use these prefixes without further declarations.
                xw.WriteAttributeString("xmlns", XSI, null, PrintSchema._Namespaces[XSI]);
                xw.WriteAttributeString("xmlns", XSD, null, PrintSchema._Namespaces[XSD]);
                xw.WriteAttributeString("version", "1");
                xw.WriteAttributeString("xmlns", Private, null, PrintSchema._Namespaces[Private]);
                xw.WriteAttributeString("xmlns", PSK, null, PrintSchema._Namespaces[PSK]);
                // Output groups all features first, then properties, then parameters, whatever
                // order they had in the source.
                foreach (KxPTFeature feature in Features)
                {
                    WriteFeature(xw, feature);
                }

                foreach (KxPTPCProperty property in Properties)
                {
                    WriteProperty(xw, property);
                }

                foreach (KxPTParameterInit parameter in Parameters)
                {
                    WriteParameter(xw, parameter);
                }

                xw.WriteEndElement();
            }
        }

        /// <summary>
        /// Write a Feature to a Print Ticket stream.
        /// </summary>
        /// <param name="xw">Xml writer.</param>
        /// <param name="feature">Feature object to be written.</param>
        private void WriteFeature(XmlWriter xw, KxPTFeature feature)
        {
            // Null features are skipped. Each feature's option is written before its sub-features,
            // and the recursion emits nested features of any depth. The lambda ignores its
            // NSPrefix argument.
            if (feature != null)
            {
                CreateFeaturePTNode(
                    NSPrefix => { return GetNSPrefix(feature.Namespace); },
                    feature.FeatureName,
                    () =>
                    {
                        WriteOption(xw, feature.Option);
                        foreach (KxPTFeature subfeature in feature.SubFeatures)
                        {
                            WriteFeature(xw, subfeature);
                        }
                    }
                    );
            }
        }

        /// <summary>
        /// Write a Option to a Print Ticket stream.
        /// </summary>
        /// <param name="xw">Xml writer.</param>
        /// <param name="option">Option object to be written.</param>
        private void WriteOption(XmlWriter xw, KxPTOption option)
        {
            if (option != null)
            {
                CreateOptionNode(
                    NSPrefix => { return GetNSPrefix(option.Namespace); },
                    option.OptionName,
                    null,
                    () =>
                    {
                        // Scored properties are written in list order, which is their order in the
                        // loaded document.
                        foreach (KxPTPCScoredProperty scoredProperty in option.ScoredProperties)
                        {
                            WriteScoredProperty(xw, scoredProperty);
                        }
                    }
                    );
            }
        }

        /// <summary>
        /// Write a Scored Property to a Print Ticket stream.
        /// </summary>
        /// <param name="xw">Xml writer.</param>
        /// <param name="scoredProperty">Scored Property object to be written.</param>
        private void WriteScoredProperty(XmlWriter xw, KxPTPCScoredProperty scoredProperty)
        {
            if (scoredProperty != null)
            {
                CreateScoredPropertyNode(
                    NSPrefix => { return GetNSPrefix(scoredProperty.Namespace); },
                    scoredProperty.ScoredPropertyName,
                    () =>
                    {
                        // ParameterRef writes a reference to the stored parameter name, and Value
                        // writes a typed value. Any other type leaves the ScoredProperty element
                        // without children.
                        switch (scoredProperty.ScoredPropertyType)
                        {
                            case KxPTScoredPropertyType.ParameterRef:
                                CreateParameterRefNode(
                                    NSPrefix => { return GetNSPrefix(scoredProperty.ScoredPropertyValueNamespace); },
                                    scoredProperty.ScoredPropertyValue);
                                break;
                            case KxPTScoredPropertyType.Value:
                                WriteValue(xw, scoredProperty.ScoredPropertyValue, scoredProperty.ScoredPropertyValueType, scoredProperty.ScoredPropertyValueNamespace);
                                break;
                            default:
                                break;
                        }
                    }
                    );
            }
        }

        /// <summary>
        /// Write a Value to a Print Ticket stream.
        /// </summary>
        /// <param name="xw">Xml writer.</param>
        /// <param name="value">value </param>
        /// <param name="valueType">value type.</param>
        private void WriteValue(XmlWriter xw, string value, KxPTPCValueType valueType, KxPTPCNamespace ns)
        {
            // The stored string is parsed back to its declared type before writing. Int uses
            // int.Parse with the current culture, while Decimal uses the invariant culture, so
            // "0.5" parses the same everywhere. A string that does not parse throws. QName writes
            // the value under the prefix chosen from ns, and None or any unlisted type writes
            // nothing.
            switch (valueType)
            {
                case KxPTPCValueType.String:
                    CreateValueNode(value);
                    break;
                case KxPTPCValueType.Int:
                    CreateValueNode(int.Parse(value));
                    break;
                case KxPTPCValueType.Decimal:
                    CreateValueNode(decimal.Parse(value, NumberFormatInfo.InvariantInfo));
                    break;
                case KxPTPCValueType.QName:
                    CreateValueNode(NSPrefix => { return GetNSPrefix(ns); }, value);
                    break;
                case KxPTPCValueType.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Write a Property to a Print Ticket stream.
        /// </summary>
        /// <param name="xw">Xml writer.</param>
        /// <param name="property">Property object to be written.</param>
        private void WriteProperty(XmlWriter xw, KxPTPCProperty property)
        {
            if (property != null)
            {
                // The QName prefix for a property value is always PSK, whatever namespace the
                // property itself has.
                CreatePropertyNode(
                    NSPrefix => { return GetNSPrefix(property.Namespace); },
                    property.PropertyName,
                    () => { WriteValue(xw, property.PropertyValue, property.PropertyValueType, KxPTPCNamespace.Public); }
                    );
            }
        }

        /// <summary>
        /// Write a Parameter to a Print Ticket stream.
        /// </summary>
        /// <param name="xw">Xml writer.</param>
        /// <param name="parameter">Parameter object to be written.</param>
        private void WriteParameter(XmlWriter xw, KxPTParameterInit parameter)
        {
            if (parameter != null)
            {
                // As with properties, a QName parameter value is always written under the PSK
                // prefix, whatever the parameter's own namespace is.
                CreateParameterInitNode(
                    NSPrefix => { return GetNSPrefix(parameter.Namespace); },
                    parameter.ParameterInitName,
                    () => { WriteValue(xw, parameter.ParameterInitValue, parameter.ParameterInitValueType, KxPTPCNamespace.Public); }
                    );
            }
        }

        /// <summary>
        /// Convert from Jalrovik Print Ticket Namespace to XML namespace.
        /// </summary>
        /// <param name="ns">Jalrovik Print Ticket Namespace.</param>
        /// <returns>XML namespace.</returns>
        private string GetNSPrefix(KxPTPCNamespace ns)
        {
            // Anything other than Private, including Public, maps to the PSK prefix.
            if (ns == KxPTPCNamespace.Private)
            {
                return Private;
            }
            else
            {
                return PSK;
            }
        }

        /// <summary>
        /// One entry for each element kind the loader tracks on its stack; Text marks character
        /// data inside the current element.
        /// </summary>
        private enum PTNode
        {
            Feature,
            Property,
            ParameterInit,
            Option,
            ScoredProperty,
            ParameterRef,
            Value,
            Text,
        }
    }
}
