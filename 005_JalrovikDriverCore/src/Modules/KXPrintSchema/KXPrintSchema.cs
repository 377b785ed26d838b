/*
 * Wraps one node of a Print Schema document, either PrintCapabilities or PrintTicket, and hands
 * out its child elements as PS* wrapper objects. The constructor used fixes PSType and which
 * namespace manager, document and root element the lookups use. Feature, option, property and
 * scored-property lookups run XPath relative to the wrapped node, while parameter lookups start
 * from the root element. Overloads that take a URI turn it into a prefix and delegate to the
 * qualified-name version. The CreateNew* helpers map a missing node to null and otherwise build
 * the wrapper for the current mode.
 */
using System.Collections.Generic;

using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    public class KXPrintSchema 
    {
        protected KXPrintSchemaType PSType;

        protected IKXXmlDocument xmlTicket;
        protected IKXXmlDocument xmlCapabilities;
        protected IKXXmlNamespaceManager xmlNSMTicket;
        protected IKXXmlNamespaceManager xmlNSMCapabilities;

        //XpathNsanager, XpathDocument, RooteNode use IN GLOBAL
        protected IKXXmlDocument xmlDocUse;
        /// <summary>
        /// The parameterless constructor leaves these and xmlNode null, so every lookup needs one
        /// of the other constructors.
        /// </summary>
        protected IKXXmlNamespaceManager xmlNSMUse;
        protected IKXXmlNode xmlRootNodeUse;

        protected IKXXmlNode xmlNode;
        protected IKXXmlNode XmlNode
        {
            get
            {
                return xmlNode;
            }
            private set
            {
                xmlNode = value;
            }
        }

        private string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // Assignments are ignored in capabilities mode. Otherwise the cached prefix and
                // local name are refreshed and the new name is written into the node's name
                // attribute, which changes the XML.
                if (PSType != KXPrintSchemaType.PrintSchemaType_PrintCapabilities)
                {
                    _Name = value;
                    _Prefix = KXPSUtil.GetPrefix(value);
                    _LocalName = KXPSUtil.GetLocalName(value);
                    
                    xmlNode.GetAttribute("name").SetInnerText(value);
                }
            }
        }
        private string _LocalName;
        public string LocalName
        {
            get
            {
                return _LocalName;
            }
            private set
            {
                if (PSType != KXPrintSchemaType.PrintSchemaType_PrintCapabilities)
                {
                    _LocalName = value;
                }
            }
        }
        private string _Prefix;
        public string Prefix
        {
            get
            {
                return _Prefix;
            }
            private set
            {
                if (PSType != KXPrintSchemaType.PrintSchemaType_PrintCapabilities)
                {
                    _Prefix = value;
                }
            }
        }

        public KXPrintSchema()
        {
            xmlCapabilities = null;
            xmlTicket = null;
            xmlNode = null;

            xmlNSMCapabilities = null;
            xmlNSMTicket = null;

            PSType = KXPrintSchemaType.PrintSchemaType_None;
        }

        public KXPrintSchema(IKXXmlNode xmlNode, 
                            IKXXmlDocument xmlCapabilities, IKXXmlDocument xmlTicket,
                            IKXXmlNamespaceManager xmlNSMCapabilities,IKXXmlNamespaceManager xmlNSMTicket)
            : this(xmlNode, xmlCapabilities, xmlNSMCapabilities)
        {
            // The chained constructor has already set capabilities mode and queried
            // xmlCapabilities, so a ticket instance still needs a non-null capabilities document.
            // These lines switch the active namespace manager, document and root to the ticket.
            this.xmlTicket = xmlTicket;
            this.xmlNSMTicket = xmlNSMTicket;

            PSType = KXPrintSchemaType.PrintSchemaType_PrintTicket;

            xmlNSMUse = xmlNSMTicket;
            xmlDocUse = xmlTicket;
            xmlRootNodeUse = xmlTicket.SelectSingleNode(PTPCString.GetInstance().PrintTicket, xmlNSMUse);
        }

        public KXPrintSchema(IKXXmlNode xmlNode, IKXXmlDocument xmlCapabilities, IKXXmlNamespaceManager xmlNSMCapabilities)
        {
            this.xmlNode = xmlNode;
            this.xmlCapabilities = xmlCapabilities;
            this.xmlNSMCapabilities = xmlNSMCapabilities;

            xmlNSMTicket = null;
            xmlNSMTicket = null;

            // Name is assigned while PSType still holds its value from before any constructor
            // assignment, so the setter's guard does not yet see PrintCapabilities. Moving the
            // PSType line above this would leave Name, Prefix and LocalName unset.
            if (this.xmlNode.GetAttribute("name") != null)
            {
                Name = this.xmlNode.GetAttribute("name").GetInnerText();
            }

            PSType = KXPrintSchemaType.PrintSchemaType_PrintCapabilities;

            xmlNSMUse = xmlNSMCapabilities;
            xmlDocUse = xmlCapabilities;
            xmlRootNodeUse = xmlCapabilities.SelectSingleNode(PTPCString.GetInstance().PrintCapabilities, xmlNSMUse);
        }

        protected PSFeatureList GetFeatureList()
        {
            var featureList = new List<PSFeature>();

            // Wraps each matching Feature node below this node; if nothing matches, the list is
            // empty.
            var xmlNodeList = xmlNode.SelectNodes(PTPCString.GetInstance().Feature, xmlNSMUse);
            foreach (var subnode in xmlNodeList)
            {
                var feature = CreateNewFeature(subnode);
                featureList.Add(feature);
            }

            return new PSFeatureList(featureList);
        }

        protected PSFeature GetFeature(string featureName,string uri)
        {
            // The prefix always comes from the capabilities namespace manager. In ticket mode the
            // built name matches only if the ticket's name attributes use that same prefix.
            string prefix = xmlNSMCapabilities.LookupPrefix(uri);
            string featureName_ = prefix+":"+featureName;
            return GetFeature(featureName_);
        }

        protected PSFeature GetFeature(string featureName)
        {
            // The name goes into a predicate on the name attribute; for example, psk:PageMediaSize
            // gives the Feature path followed by [@name='psk:PageMediaSize']. No match returns
            // null.
            string xpath = PTPCString.GetInstance().Feature + "[@name='" + featureName + "']";
            var xmlNodeChild = xmlNode.SelectSingleNode(xpath, xmlNSMUse);
            return CreateNewFeature(xmlNodeChild);
        }

        protected PSOptionList GetOptionList()
        {
            var optionList = new List<PSOption>();

            var xmlNodeList = xmlNode.SelectNodes(PTPCString.GetInstance().Option, xmlNSMUse);
            foreach (var subnode in xmlNodeList)
            {
                var option = CreateNewOption(subnode);
                optionList.Add(option);
            }

            return new PSOptionList(optionList);
        }

        protected PSOption GetOption(string optionName,string uri)
        {
            string prefix = xmlNSMCapabilities.LookupPrefix(uri);
            string optionName_ = prefix + ":" + optionName;
            return GetOption(optionName_);
        }

        protected PSOption GetOption(string optionName)
        {
            string xpath = PTPCString.GetInstance().Option + "[@name='" + optionName + "']";
            var xmlNodeChild = xmlNode.SelectSingleNode(xpath, xmlNSMUse);

            return CreateNewOption(xmlNodeChild);
        }

        protected PSOption GetFirstOption()
        {
            // Wraps the first child as an option, whatever its element name.
            var xmlNodeChild = xmlNode.GetFirstChild();
            return CreateNewOption(xmlNodeChild);
        }

        protected PSPropertyList GetPropertyList()
        {
            var propertyList = new List<PSProperty>();

            var xmlNodeList = xmlNode.SelectNodes(PTPCString.GetInstance().Property, xmlNSMUse);
            foreach (var subnode in xmlNodeList)
            {
                var property = CreateNewProperty(subnode);
                propertyList.Add(property);
            }

            return new PSPropertyList(propertyList);
        }

        protected PSProperty GetProperty(string propertyName,string uri)
        {
            string prefix = xmlNSMCapabilities.LookupPrefix(uri);
            string propertyName_ = prefix + ":" + propertyName;

            return GetProperty(propertyName_);
        }

        protected PSProperty GetProperty(string propertyName)
        {
            string xpath = PTPCString.GetInstance().Property + "[@name='" + propertyName + "']";

            var xmlNodeChild = xmlNode.SelectSingleNode(xpath, xmlNSMUse);
            return CreateNewProperty(xmlNodeChild);
        }

        protected PSScoredPropertyList GetScoredPropertyList()
        {
            var scoredPropertyList = new List<PSScoredProperty>();

            var xmlNodeList = xmlNode.SelectNodes(PTPCString.GetInstance().ScoredProperty, xmlNSMUse);
            foreach (var subnode in xmlNodeList)
            {
                var scoredProperty = CreateNewScoredProperty(subnode);
                scoredPropertyList.Add(scoredProperty);
            }

            return new PSScoredPropertyList(scoredPropertyList);
        }

        protected PSScoredProperty GetScoredProperty(string scoredPropertyName,string uri)
        {
            string prefix = xmlNSMCapabilities.LookupPrefix(uri);
            var scoredPropertyName_ = prefix+":"+scoredPropertyName;

            return GetScoredProperty(scoredPropertyName_);
        }

        protected PSScoredProperty GetScoredProperty(string scoredPropertyName)
        {
            string xpath = PTPCString.GetInstance().ScoredProperty + "[@name='" + scoredPropertyName + "']";

            var ScoredPropertyNode = xmlNode.SelectSingleNode(xpath, xmlNSMUse);

            return CreateNewScoredProperty(ScoredPropertyNode);
        }

        protected PSParameterInit GetParameterXxx(string parameterXxxName, string xpathString)
        {
            string xpath = xpathString + "[@name='" + parameterXxxName + "']";
            // Parameter lookups search from the root element chosen in the constructor, not from
            // the wrapped node.
            var parameterXxxNode = xmlRootNodeUse.SelectSingleNode(xpath, xmlNSMUse);

            return CreateNewParameterXxx(parameterXxxNode);
        }

        protected PSParameterInit GetParameterInit(string parameterInitName,string uri)
        {
            string prefix = xmlNSMCapabilities.LookupPrefix(uri);
            string parameterInitName_ = prefix+":"+parameterInitName;
            return GetParameterInit(parameterInitName_);
        }

        protected PSParameterInit GetParameterInit(string parameterInitName)
        {
            // ParameterInit and ParameterRef differ only in the element path, and both come back
            // as PSParameterInit.
            return GetParameterXxx(parameterInitName, PTPCString.GetInstance().ParameterInit);
        }

        protected PSParameterDef GetParameterDef(string parameterDefName, string uri)
        {
            string prefix = xmlNSMCapabilities.LookupPrefix(uri);
            string parameterDefName_ = prefix+":"+parameterDefName;

            return GetParameterDef(parameterDefName_);
        }

        protected PSParameterDef GetParameterDef(string parameterDefName)
        {
            string xpath = PTPCString.GetInstance().ParameterDef + "[@name='" + parameterDefName + "']";

            var parameterDefNode = xmlRootNodeUse.SelectSingleNode(xpath, xmlNSMUse);

            return CreateNewParameterDef(parameterDefNode);
        }

        protected PSParameterInit GetParameterRef(string parameterRefName,string uri)
        {
            string prefix = xmlNSMCapabilities.LookupPrefix(uri);
            string parameterRefName_ = prefix + ":" + parameterRefName;
            return GetParameterRef(parameterRefName_);
        }

        protected PSParameterInit GetParameterRef(string parameterRefName)
        {
            return GetParameterXxx(parameterRefName, PTPCString.GetInstance().ParameterRef);
        }


        protected PSFeature CreateNewFeature(IKXXmlNode xmlNode)
        {
            //xmlNode may be null
            if (xmlNode == null)
            {
                return null;
            }

            // Capabilities mode builds the three-argument wrapper. Any other PSType builds the
            // form that also carries the ticket document and its namespace manager.
            if (PSType == KXPrintSchemaType.PrintSchemaType_PrintCapabilities)
            {
                return new PSFeature(xmlNode, xmlCapabilities, xmlNSMCapabilities);
            }
            else
            {
                return new PSFeature(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket);
            }
        }

        protected PSOption CreateNewOption(IKXXmlNode xmlNode)
        {
            //xmlNode may be null
            if (xmlNode == null)
            {
                return null;
            }

            if (PSType == KXPrintSchemaType.PrintSchemaType_PrintCapabilities)
            {
                return new PSOption(xmlNode, xmlCapabilities, xmlNSMCapabilities);
            }
            else
            {
                return new PSOption(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket);
            }
        }

        protected PSOption CreateNewOption(PSOption option)
        {
            // Rewraps the option's node for this object's mode.
            return CreateNewOption(option.xmlNode);
        }


        protected PSProperty CreateNewProperty(IKXXmlNode xmlNode)
        {
            //xmlNode may be null
            if (xmlNode == null)
            {
                return null;
            }

            if (PSType == KXPrintSchemaType.PrintSchemaType_PrintCapabilities)
            {
                return new PSProperty(xmlNode, xmlCapabilities, xmlNSMCapabilities);
            }
            else
            {
                return new PSProperty(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket);
            }
        }

        protected PSScoredProperty CreateNewScoredProperty(IKXXmlNode xmlNode)
        {
            //subNode may be null
            if (xmlNode == null)
            {
                return null;
            }

            if (PSType == KXPrintSchemaType.PrintSchemaType_PrintCapabilities)
            {
                return new PSScoredProperty(xmlNode, xmlCapabilities, xmlNSMCapabilities);
            }
            else
            {
                return new PSScoredProperty(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket);
            }
        }

        protected PSParameterInit CreateNewParameterXxx(IKXXmlNode xmlNode)
        {
            //subNode may be null
            if (xmlNode == null)
            {
                return null;
            }

            if (PSType == KXPrintSchemaType.PrintSchemaType_PrintCapabilities)
            {
                return new PSParameterInit(xmlNode, xmlCapabilities, xmlNSMCapabilities);
            }
            else
            {
                return new PSParameterInit(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket);
            }
        }

        protected PSParameterDef CreateNewParameterDef(IKXXmlNode xmlNode)
        {
            //subNode may be null
            if (xmlNode == null)
            {
                return null;
            }

            if (PSType == KXPrintSchemaType.PrintSchemaType_PrintCapabilities)
            {
                return new PSParameterDef(xmlNode, xmlCapabilities, xmlNSMCapabilities);
            }
            else
            {
                return new PSParameterDef(xmlNode, xmlCapabilities, xmlTicket, xmlNSMCapabilities, xmlNSMTicket);
            }
        }
    }
    
}
