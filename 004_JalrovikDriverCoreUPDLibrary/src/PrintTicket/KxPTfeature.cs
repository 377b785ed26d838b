/*
 * Models one Feature of a print ticket: a fixed name and namespace, one selected Option and a list
 * of nested sub-features, so features can form a tree.
 */
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    /// <summary>Feature要素情報</summary>
    internal class KxPTFeature
    {
        /// <summary>含まれるFeature要素名</summary>
        public String FeatureName { get; private set; }

        /// <summary>名前空間</summary>
        public KxPTPCNamespace Namespace { get; private set; }        

        /// <summary>含まれるOption要素</summary>
        public KxPTOption Option { get; set; }

        /// <summary>ネストされたサブFeature</summary>
        public List<KxPTFeature> SubFeatures { get; set; }
        #region Constructors

        /// <summary>Feature名と名前空間を指定してインスタンスを初期化する</summary>
        /// <param name="name">Feature名</param>
        /// <param name="ns">名前空間</param>
        public KxPTFeature(String name, KxPTPCNamespace ns = KxPTPCNamespace.Public)
        {
            this.FeatureName = name;
            this.Namespace = ns;
            // SubFeatures starts as an empty list, while Option stays null until a caller assigns
            // it.
            this.SubFeatures = new List<KxPTFeature>();
        }
        #endregion
    }
}
