/*
 * Describes one ScoredProperty: a name and namespace set once, plus a writable attribute type,
 * text value, value type and value namespace. Instances come from a name with an explicit
 * namespace, from a name whose namespace a callback derives from that name, or as a copy of
 * another instance.
 */
using System;

namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    /// <summary>ScoredProperty情報</summary>
    internal class KxPTPCScoredProperty
    {
        /// <summary>ScoredProperty名</summary>
        public String ScoredPropertyName { get; private set; } 

        /// <summary>
        /// 名前空間
        /// </summary>
        public KxPTPCNamespace Namespace { get; private set; }

        /// <summary>ScoredProperty要素の属性値</summary>
        public KxPTScoredPropertyType ScoredPropertyType { get; set; }

        /// <summary>ScoredProperty要素の内容値</summary>
        public String ScoredPropertyValue { get; set; }

        /// <summary>Property要素のタイプ</summary>
        public KxPTPCValueType ScoredPropertyValueType { get; set; }

        /// <summary>名前空間</summary>
        public KxPTPCNamespace ScoredPropertyValueNamespace { get; set; }

        #region Constructors

        /// <summary>ScoredProperty名と名前空間を指定してインスタンスを初期化する</summary>
        /// <param name="name">ScoredProperty名</param>
        /// <param name="ns">名前空間</param>
        public KxPTPCScoredProperty(String name, KxPTPCNamespace ns = KxPTPCNamespace.Public)
        {
            this.ScoredPropertyName = name;
            // Only name and namespace are set, so ScoredPropertyValue stays null, not empty, and
            // the three enum members keep their defaults until assigned.
            this.Namespace = ns;
        }

        /// <summary>ScoredProperty名と名前空間を指定してインスタンスを初期化する</summary>
        /// <param name="name">ScoredProperty名</param>
        /// <param name="nsFunc">名前空間</param>
        public KxPTPCScoredProperty(String name, Func<string, KxPTPCNamespace> nsFunc) : this(name, nsFunc(name)) { }

        /// <summary>コピーコンストラクタ</summary>
        /// <param name="scoredProperty">ScoredProperty</param>
        public KxPTPCScoredProperty(KxPTPCScoredProperty scoredProperty)
        {
            // Copies all six members so the copy can be edited alone; the KxPTOption constructor
            // that takes a capabilities option relies on this to duplicate each scored property.
            this.ScoredPropertyName = scoredProperty.ScoredPropertyName;
            this.Namespace = scoredProperty.Namespace;
            this.ScoredPropertyType = scoredProperty.ScoredPropertyType;
            this.ScoredPropertyValue = scoredProperty.ScoredPropertyValue;
            this.ScoredPropertyValueType = scoredProperty.ScoredPropertyValueType;
            this.ScoredPropertyValueNamespace = scoredProperty.ScoredPropertyValueNamespace;
        }

        #endregion
    }
}
