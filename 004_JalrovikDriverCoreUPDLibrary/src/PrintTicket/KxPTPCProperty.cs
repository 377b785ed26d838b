/*
 * Stores one Property as a name, a namespace, a text value and a value type; name and namespace
 * are fixed after construction while value and type stay writable.
 */
using System;

namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    /// <summary>Property情報</summary>
    internal class KxPTPCProperty
    {        
        /// <summary>Property名</summary>
        public String PropertyName { get; private set; }

        /// <summary>
        /// 名前空間
        /// </summary>
        public KxPTPCNamespace Namespace { get; private set; }

        /// <summary>Property要素の内容値</summary>
        public String PropertyValue { get; set; }

        /// <summary>Property要素のタイプ</summary>
        public KxPTPCValueType PropertyValueType { get; set; }

        #region Constructors

        /// <summary>Property名と名前空間を指定してインスタンスを初期化する</summary>
        /// <param name="name">Property名</param>
        /// <param name="ns">名前空間</param>
        public KxPTPCProperty(String name, KxPTPCNamespace ns = KxPTPCNamespace.Public) 
        {
            this.PropertyName = name;
            this.Namespace = ns;
            // The value starts as an empty string rather than null; PropertyValueType keeps its
            // enum default until a caller sets it.
            this.PropertyValue = "";
        }

        /// <summary>コピーコンストラクタ</summary>
        /// <param name="property">Property</param>
        public KxPTPCProperty(KxPTPCProperty property)
        {
            // Copies all four members into a separate object whose value and type can then change
            // without affecting property.
            this.PropertyName = property.PropertyName;
            this.Namespace = property.Namespace;
            this.PropertyValue = property.PropertyValue;
            this.PropertyValueType = property.PropertyValueType;
        }

        #endregion
    }
}
