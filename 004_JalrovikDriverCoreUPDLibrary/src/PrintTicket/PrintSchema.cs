/*
 * Serves as a base for classes that write Print Schema XML through one XmlWriter. It maps short
 * prefixes (psf, psk, xsi, xsd and a private one) to namespace URIs, and each Create method writes
 * one psf element using them. Nested content comes from callbacks: a builder opens its element,
 * writes the name attribute and any fixed children, runs the callback, then closes the element, so
 * callers build a tree by nesting calls. The writer must be set through the constructor or
 * InitilizeXmlWriter before any Create method runs. A static helper skips an element's subtree
 * when reading.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    /// <summary>
    /// PrintTicketスキーマ基本クラス
    /// </summary>
    internal abstract class PrintSchema
    {
        /// <summary>XMLスキーマ参照先"http://www.w3.org/2001/XMLSchema-instance" XSI</summary>
        internal const string XSI = "xsi";            

        /// <summary>"http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords" PSK</summary>
        internal const string PSK = "psk";

        /// <summary>"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework" PSF </summary>
        internal const string PSF = "psf";

        /// <summary>独自名前空間 Private</summary>
        internal const string Private = "ns0000";

        /// <summary>"http://www.w3.org/2001/XMLSchema" XSD</summary>
        internal const string XSD = "xsd";

        #region Node名

        /// <summary>Feature Node</summary>
        private const string Feature = "Feature";

        #endregion

        #region Value定数

        /// <summary>共通定数値</summary>
        protected static class Common
        {
            /// <summary>Off定数値</summary>
            internal const string Off = "Off";

            /// <summary>On定数値</summary>
            internal const string On = "On";

            /// <summary>None定数値</summary>
            internal const string None = "None";

            /// <summary>定数から名前空間文字列を取得する</summary>
            /// <param name="s">定数</param>
            /// <returns>名前空間文字列</returns>
            public static string GetNS(string s)
            {
                // Only the three shared keywords Off, On and None map to the psk prefix; any other
                // string yields null, so callers must resolve prefixes for other values
                // themselves. Example: GetNS("On") gives "psk", which a builder turns into
                // "psk:On".
                if ((s == Common.Off) || (s == Common.On) || (s == Common.None))
                {
                    return PSK;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        /// <summary>PTの名前空間</summary>
        protected internal static readonly Dictionary<string, string> _Namespaces = new Dictionary<string, string>()
        {
            {XSI, "http://www.w3.org/2001/XMLSchema-instance"}, 
            {PSK, "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords"},
            {PSF, "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework"},
            {Private, "http://schemas.jalrovik.com/printers/KxDriver/v_1_0"},
            {XSD, "http://www.w3.org/2001/XMLSchema"}
        };

        #region Property
        /// <summary>出力ストリーム</summary>
        protected Stream _XmlStream { get; private set; }
        /// <summary>出力先XmlWriter</summary>
        protected XmlWriter _XmlWriter { get; private set; }

        #endregion

        #region 初期化、設定

        /// <summary>コンストラクタ</summary>
        public PrintSchema()
            : base()
        {
        }

        /// <summary>コンストラクタ</summary>
        /// <param name="xw">出力先XmlWriter</param>
        public PrintSchema(XmlWriter xw)
        {
            // With this constructor the writer is ready at once; the parameterless one leaves
            // _XmlWriter null, so InitilizeXmlWriter must be called first or every Create method
            // throws a NullReferenceException.
            _XmlWriter = xw;
        }

        /// <summary>出力先XmlWriterを設定</summary>
        /// <param name="xw">出力先XmlWriter</param>
        protected void InitilizeXmlWriter(XmlWriter xw)
        {
            // Replaces the target writer; later Create calls write to xw, while anything already
            // written stays in the previous writer.
            _XmlWriter = xw;
        }

        #endregion

        #region class追加メソッド

        /// <summary>Feature PrintCapabilities Nodeを追加</summary>
        /// <param name="featureNS">プレフィックス名を取得するメソッド</param>
        /// <param name="featureName">Featureの名前</param>
        /// <param name="nodeContentAction">Feature PrintCapabilities Node内部を作成するメソッド</param>
        protected virtual void CreateFeaturePCNode(System.Func<string, string> featureNS, string featureName, System.Action nodeContentAction)
        {
            // Passing the psf prefix and its URI emits psf:Feature, and the writer declares
            // xmlns:psf itself if that prefix is not already in scope.
            _XmlWriter.WriteStartElement(PSF, Feature, _Namespaces[PSF]);
            // The name attribute is unprefixed and in no namespace; its value is prefix, colon and
            // name, e.g. featureNS returning "psk" for "PageMediaSize" gives the value
            // psk:PageMediaSize.
            _XmlWriter.WriteAttributeString(null, "name", null, featureNS(featureName) + ":" + featureName);

            // The capabilities form writes a SelectionType property before any callback content,
            // so it is always the Feature's first child.
            CreateSelectionNode();
            
            // A null callback leaves a Feature whose only child is the SelectionType property.
            if (nodeContentAction != null) nodeContentAction();

            // Closes psf:Feature; the callback must close every element it opened, or this call
            // closes the wrong element.
            _XmlWriter.WriteEndElement();
        }

        /// <summary>Feature PrintTicket Nodeを追加</summary>
        /// <param name="featureNS">プレフィックス名を取得するメソッド</param>
        /// <param name="featureName">Featureの名前</param>
        /// <param name="nodeContentAction">Feature PrintTicket Node内部を作成するメソッド</param>
        protected virtual void CreateFeaturePTNode(System.Func<string, string> featureNS, string featureName, System.Action nodeContentAction)
        {
            // Same as the capabilities form but without SelectionType, so the Feature holds only
            // what the callback writes, and a null callback leaves it empty.
            _XmlWriter.WriteStartElement(PSF, Feature, _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, featureNS(featureName) + ":" + featureName);
            
            if (nodeContentAction != null) nodeContentAction();

            _XmlWriter.WriteEndElement();
        }

        /// <summary>Option Node追加メソッド</summary>
        /// <param name="optionNS">プレフィックス名を取得するメソッド</param>
        /// <param name="optionName">Optionの名前</param>
        /// <param name="constraint">制約</param>
        /// <param name="nodeContentAction">Option Node内部を作成するメソッド</param>
        protected virtual void CreateOptionNode(System.Func<string, string> optionNS, string optionName, KxPTPCConstraint? constraint, System.Action nodeContentAction)
        {
            // The element is opened first; the name and constrained attributes must follow before
            // any child content is written.
            _XmlWriter.WriteStartElement(PSF, "Option", _Namespaces[PSF]);
            // A blank or whitespace-only name omits the name attribute entirely, and optionNS is
            // then not called.
            if (!string.IsNullOrWhiteSpace(optionName))
            {
                _XmlWriter.WriteAttributeString(null, "name", null, optionNS(optionName) + ":" + optionName);
            }

            // A null constraint reaches default and writes no constrained attribute. Locked and
            // DeviceSettings share one branch and both write psk:DeviceSettings.
            switch (constraint)
            {
                case KxPTPCConstraint.Locked: //未装着のオプション
                case KxPTPCConstraint.DeviceSettings: //デバイス設定
                    _XmlWriter.WriteAttributeString(null, "constrained", null, PSK + ":DeviceSettings");
                    break;
                case KxPTPCConstraint.PrintSettings: //印刷設定
                    _XmlWriter.WriteAttributeString(null, "constrained", null, PSK + ":PrintSettings");
                    break;
                case KxPTPCConstraint.None: //なし
                    // Concatenating the enum uses its member name, so this writes psk:None.
                    _XmlWriter.WriteAttributeString(null, "constrained", null, PSK + ":" + KxPTPCConstraint.None);
                    break;
                default: break;
            }

            // The callback runs after the attributes, since XmlWriter accepts attributes only
            // before an element's child content.
            if (nodeContentAction != null) nodeContentAction();

            _XmlWriter.WriteEndElement();
        }

        /// <summary>ScoredProperty Node追加メソッド</summary>
        /// <param name="propertyNS">プレフィックス名を取得するメソッド</param>
        /// <param name="propertyName">Scored Propertyの名前</param>
        /// <param name="nodeContentAction">ScoredProperty Node内部を作成するメソッド</param>
        protected virtual void CreateScoredPropertyNode(System.Func<string, string> propertyNS, string propertyName, System.Action nodeContentAction)
        {
            // Same pattern as Option without the constraint: open psf:ScoredProperty, add the name
            // if any, let the callback fill it, close.
            _XmlWriter.WriteStartElement(PSF, "ScoredProperty", _Namespaces[PSF]);

            // A whitespace-only name drops the attribute, and propertyNS is not called.
            if (!string.IsNullOrWhiteSpace(propertyName))
            {
                _XmlWriter.WriteAttributeString(null, "name", null, propertyNS(propertyName) + ":" + propertyName);
            }

            if (nodeContentAction != null) nodeContentAction();

            _XmlWriter.WriteEndElement();
        }

        /// <summary>Property Node追加メソッド</summary>
        /// <param name="propertyNS">プレフィックス名を取得するメソッド</param>
        /// <param name="propertyName">Propertyの名前</param>
        /// <param name="nodeContentAction">Property Node内部を作成するメソッド</param>
        protected virtual void CreatePropertyNode(System.Func<string, string> propertyNS, string propertyName, System.Action nodeContentAction)
        {
            // Writes psf:Property; the callback usually adds a Value node through one of the
            // CreateValueNode overloads.
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);

            if (!string.IsNullOrWhiteSpace(propertyName))
            {
                _XmlWriter.WriteAttributeString(null, "name", null, propertyNS(propertyName) + ":" + propertyName);
            }

            if (nodeContentAction != null) nodeContentAction();

            _XmlWriter.WriteEndElement();
        }

        /// <summary>ParameterRef Node追加メソッド</summary>
        /// <param name="parameterNS">プレフィックス名を取得するメソッド</param>
        /// <param name="parameterName">Parameter Refの名前</param>
        protected virtual void CreateParameterRefNode(System.Func<string, string> parameterNS, string parameterName)
        {
            // ParameterRef takes no callback: it is always an element with at most a name
            // attribute, closed straight after.
            _XmlWriter.WriteStartElement(PSF, "ParameterRef", _Namespaces[PSF]);

            if (!string.IsNullOrWhiteSpace(parameterName))
            {
                _XmlWriter.WriteAttributeString(null, "name", null, parameterNS(parameterName) + ":" + parameterName);
            }

            _XmlWriter.WriteEndElement();
        }

        /// <summary>ParameterDef Node追加メソッド int型用</summary>
        /// <param name="parameterNS">プレフィックス名を取得するメソッド</param>
        /// <param name="parameterName">Parameter def名</param>
        /// <param name="min">Number最小値</param>
        /// <param name="max">Number最大値</param>
        /// <param name="def">Numberデフォルト値</param>
        /// <param name="unit">単位</param>
        protected virtual void CreateParameterDefNode(System.Func<string, string> parameterNS, string parameterName, int min, int max, int def, string unit)
        {
            // Writes a ParameterDef whose children come in a fixed order: DataType, DefaultValue,
            // UnitType, MinValue, MaxValue, Multiple, Mandatory. Each child is a psf:Property
            // holding one psf:Value typed by xsi:type.
            _XmlWriter.WriteStartElement(PSF, "ParameterDef", _Namespaces[PSF]);

            if (!string.IsNullOrWhiteSpace(parameterName))
            {
                _XmlWriter.WriteAttributeString(null, "name", null, parameterNS(parameterName) + ":" + parameterName);
            }

            //DataType．integer
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            // Child property names are fixed psf keywords such as psf:DataType; parameterNS
            // applies only to the ParameterDef's own name.
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "DataType");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            // xsi:type is written with its prefix and URI, so the writer declares xmlns:xsi when
            // needed; the type is xsd:QName because the content xsd:integer is itself a qualified
            // name.
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "QName");
            _XmlWriter.WriteString(XSD + ":" + "integer");
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //DefaultValue
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "DefaultValue");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":integer");
            // def, min and max are written as plain integer text, e.g. a default of 300 gives
            // "300".
            _XmlWriter.WriteString(def.ToString());
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //UnitType
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "UnitType");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":string");
            // unit must not be null: ToString on a null unit throws here, after ParameterDef and
            // this Property are already open.
            _XmlWriter.WriteString(unit.ToString());
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //MinValue
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "MinValue");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "integer");
            _XmlWriter.WriteString(min.ToString());
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //MaxValue
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "MaxValue");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":integer");
            _XmlWriter.WriteString(max.ToString());
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //Multiple ここは常に1
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "Multiple");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":integer");
            // The integer form has no step argument, so Multiple is always 1.
            _XmlWriter.WriteString("1");
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //Mandatory．psk:Conditionalのみ
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "Mandatory");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "QName");
            // The integer and decimal forms always write psk:Conditional as Mandatory; only the
            // string form lets the caller choose the keyword.
            _XmlWriter.WriteString(PSK + ":" + "Conditional");
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            _XmlWriter.WriteEndElement();
        }

        /// <summary>ParameterDef Node追加メソッド decimal型用</summary>
        /// <param name="parameterNS">プレフィックス名を取得するメソッド</param>
        /// <param name="parameterName">Parameter def名</param>
        /// <param name="min">Number最小値</param>
        /// <param name="max">Number最大値</param>
        /// <param name="def">Numberデフォルト値</param>
        /// <param name="multiple">Numberステップ値</param>
        /// <param name="unit">単位</param>
        protected virtual void CreateParameterDefNode(System.Func<string, string> parameterNS, string parameterName, decimal min, decimal max, decimal def, decimal multiple, string unit)
        {
            // Decimal form: same child order as the integer one, but every value is xsd:decimal
            // and Multiple comes from the caller.
            _XmlWriter.WriteStartElement(PSF, "ParameterDef", _Namespaces[PSF]);

            if (!string.IsNullOrWhiteSpace(parameterName))
            {
                _XmlWriter.WriteAttributeString(null, "name", null, parameterNS(parameterName) + ":" + parameterName);
            }

            //DataType．decimal
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "DataType");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "QName");
            _XmlWriter.WriteString(XSD + ":" + "decimal");
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //DefaultValue
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "DefaultValue");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":decimal");
            // The "0.00" pattern with InvariantInfo always gives two decimals and a dot whatever
            // the culture, e.g. 2.5 gives "2.50" and 1234.5 gives "1234.50", with no group
            // separator.
            _XmlWriter.WriteString(def.ToString("0.00", NumberFormatInfo.InvariantInfo));
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //UnitType
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "UnitType");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":string");
            _XmlWriter.WriteString(unit.ToString());
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //MinValue
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "MinValue");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "decimal");
            _XmlWriter.WriteString(min.ToString("0.00", NumberFormatInfo.InvariantInfo));
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //MaxValue
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "MaxValue");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "decimal");
            _XmlWriter.WriteString(max.ToString("0.00", NumberFormatInfo.InvariantInfo));
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //Multiple ステップ値
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "Multiple");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "decimal");
            // multiple is the step between allowed values, formatted the same way, e.g. 0.1 gives
            // "0.10".
            _XmlWriter.WriteString(multiple.ToString("0.00", NumberFormatInfo.InvariantInfo));
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //Mandatory．psk:Conditionalのみ
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "Mandatory");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "QName");
            _XmlWriter.WriteString(PSK + ":" + "Conditional");
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            _XmlWriter.WriteEndElement();
        }

        /// <summary>ParameterDef Node追加メソッド string型用</summary>
        /// <param name="parameterNS">プレフィックス名を取得するメソッド</param>
        /// <param name="parameterName">Parameter def名</param>
        /// <param name="mincharcount">String最小値</param>
        /// <param name="maxcharcount">String最大値</param>
        /// <param name="def">Stringデフォルト値</param>
        /// <param name="unit">単位</param>
        protected virtual void CreateParameterDefNode(System.Func<string, string> parameterNS, string parameterName, int mincharcount, int maxcharcount, string def, string unit)
        {
            // Delegates with "Conditional", so Mandatory becomes psk:Conditional as in the numeric
            // forms.
            CreateParameterDefNode(parameterNS, parameterName, mincharcount, maxcharcount, def, unit, "Conditional");
        }

        /// <summary>ParameterDef Node追加メソッド string型用</summary>
        /// <param name="parameterNS">プレフィックス名を取得するメソッド</param>
        /// <param name="parameterName">Parameter def名</param>
        /// <param name="mincharcount">String最小値</param>
        /// <param name="maxcharcount">String最大値</param>
        /// <param name="def">Stringデフォルト値</param>
        /// <param name="unit">単位</param>
        /// <param name="mandatory">mandatory属性定数</param>
        protected virtual void CreateParameterDefNode(System.Func<string, string> parameterNS, string parameterName, int mincharcount, int maxcharcount, string def, string unit, string mandatory)
        {
            // String form child order: DataType, DefaultValue, MinLength, MaxLength, Mandatory,
            // UnitType; the limits are character counts written as xsd:integer.
            _XmlWriter.WriteStartElement(PSF, "ParameterDef", _Namespaces[PSF]);

            if (!string.IsNullOrWhiteSpace(parameterName))
            {
                _XmlWriter.WriteAttributeString(null, "name", null, parameterNS(parameterName) + ":" + parameterName);
            }

            //DataType．string
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "DataType");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "QName");
            _XmlWriter.WriteString(XSD + ":" + "string");
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //DefaultValue
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "DefaultValue");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":string");
            // def becomes element text; XmlWriter escapes characters such as an ampersand or a
            // less-than sign.
            _XmlWriter.WriteString(def);
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //MinLength
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "MinLength");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "integer");
            // The two counts are not compared, so a minimum larger than the maximum is written as
            // given.
            _XmlWriter.WriteString(mincharcount.ToString());
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //MaxLength
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "MaxLength");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "integer");
            _XmlWriter.WriteString(maxcharcount.ToString());
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //Mandatory
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "Mandatory");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":" + "QName");
            // mandatory gets the psk prefix as given, e.g. "Conditional" yields psk:Conditional;
            // the text is not checked against any list.
            _XmlWriter.WriteString(PSK + ":" + mandatory);
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            //UnitType
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "UnitType");
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":string");
            // As in the numeric forms, a null unit throws here with several elements still open.
            _XmlWriter.WriteString(unit.ToString());
            _XmlWriter.WriteEndElement();
            _XmlWriter.WriteEndElement();

            // Closes ParameterDef after UnitType, so in the string form UnitType is the last
            // child, whereas Mandatory is last in the numeric forms.
            _XmlWriter.WriteEndElement();
        }

        /// <summary>ParameterInit Node追加メソッド</summary>
        /// <param name="propertyNS">プレフィックス名を取得するメソッド</param>
        /// <param name="paramaterName">Parameter initの名前</param>
        /// <param name="nodeContentAction">ParameterInit Node内部を作成するメソッド</param>
        protected virtual void CreateParameterInitNode(System.Func<string, string> propertyNS, string paramaterName, System.Action nodeContentAction)
        {
            // ParameterInit holds a name and whatever the callback writes, normally one Value node
            // from a CreateValueNode overload.
            _XmlWriter.WriteStartElement(PSF, "ParameterInit", _Namespaces[PSF]);
                       
            // A whitespace-only name drops the attribute and propertyNS is not called.
            if (!string.IsNullOrWhiteSpace(paramaterName))
            {
                _XmlWriter.WriteAttributeString(null, "name", null, propertyNS(paramaterName) + ":" + paramaterName);
            }

            if (nodeContentAction != null) nodeContentAction();

            _XmlWriter.WriteEndElement();
        }

        /// <summary>Value Node追加メソッド int型用</summary>
        /// <param name="value">Value Nodeの内容（int）</param>
        protected virtual void CreateValueNode(int value)
        {
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":integer");
            // The integer is written as plain text under xsd:integer, e.g. 600 gives "600".
            _XmlWriter.WriteString(value.ToString());
            _XmlWriter.WriteEndElement();
        }

        /// <summary>Value Node追加メソッド decimal型用</summary>
        /// <param name="value">Value Nodeの内容（decimal）</param>
        protected virtual void CreateValueNode(decimal value)
        {
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":decimal");
            // Uses the same two-decimal invariant format as the decimal ParameterDef, so a value
            // and its limits render alike, e.g. 0.5 gives "0.50".
            _XmlWriter.WriteString(value.ToString("0.00", NumberFormatInfo.InvariantInfo));
            _XmlWriter.WriteEndElement();
        }

        /// <summary>Value Node追加メソッド string型用</summary>
        /// <param name="value">Value Nodeの内容（string）</param>
        protected virtual void CreateValueNode(string value)
        {
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":string");
            // The string is written as element text under xsd:string, escaped by the writer.
            _XmlWriter.WriteString(value);
            _XmlWriter.WriteEndElement();
        }

        /// <summary>Value Node追加メソッド</summary>
        /// <param name="parameterNS">プレフィックス名を取得するメソッド</param>
        /// <param name="value">Value Nodeの内容（Qualified Name）</param>
        protected virtual void CreateValueNode(System.Func<string, string> parameterNS, string value)
        {
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":QName");
            // The content is a qualified name built from the callback's prefix, e.g. value "On"
            // with Common.GetNS gives psk:On; xsi:type is xsd:QName to match.
            _XmlWriter.WriteString(parameterNS(value) + ":" + value);
            _XmlWriter.WriteEndElement();
        }

        /// <summary>SelectionType Nodeをデフォルト（PickOne）で作成</summary>
        protected virtual void CreateSelectionNode()
        {
            // Writes a Property named psf:SelectionType containing the QName value psk:PickOne;
            // CreateFeaturePCNode calls it right after the Feature's name attribute.
            _XmlWriter.WriteStartElement(PSF, "Property", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(null, "name", null, PSF + ":" + "SelectionType");
            
            _XmlWriter.WriteStartElement(PSF, "Value", _Namespaces[PSF]);
            _XmlWriter.WriteAttributeString(XSI, "type", _Namespaces[XSI], XSD + ":QName");
            _XmlWriter.WriteString(PSK + ":" + "PickOne");
            _XmlWriter.WriteEndElement();

            _XmlWriter.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Skips one subtree. Call it with the reader on a non-empty start element; it reads
        /// forward until that element's end tag. Each non-empty child element is consumed by a
        /// recursive call, so nested end tags never stop the outer loop, and text, comments and
        /// empty elements are passed over. Example: for element a holding b (which holds empty c)
        /// and then text, the loop reaches b and recurses; c is ignored; b's end tag ends the inner
        /// call; the text is skipped; a's end tag ends the outer call, leaving the reader on it.
        /// </summary>
        public static void ReadNode(XmlReader xr)
        {
            // Read returning false at end of input also ends the loop.
            while (xr.Read())
            {
                // end is reset for each node and set only on an EndElement, which always belongs
                // to the element this call started in, because deeper end tags are consumed by
                // recursive calls.
                bool end = false;
                switch (xr.NodeType)
                {
                    case XmlNodeType.Element:
                        // An empty element such as x written as a self-closing tag has no
                        // EndElement node, so recursing on it would swallow the parent's end tag;
                        // it is skipped without recursion.
                        if (!xr.IsEmptyElement)
                            ReadNode(xr);
                        break;

                    case XmlNodeType.EndElement:
                        end = true;
                        break;
                }
                if (end)
                    break;
            }
        }
    }
}
