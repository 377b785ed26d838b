/*
 * Holds one Option of a print ticket: its name, its namespace and a list of scored properties. It
 * can be built empty from a name, or filled from a capabilities option, in which case each scored
 * property is duplicated so the ticket side owns separate objects.
 */
using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    /// <summary>Option情報</summary>
    internal class KxPTOption
    {
        /// <summary>Option名</summary>
        public String OptionName { get; private set; }

        /// <summary>
        /// 名前空間
        /// </summary>
        public KxPTPCNamespace Namespace { get; private set; }

        /// <summary>ScoredProperty情報のコレクション</summary>
        public List<KxPTPCScoredProperty> ScoredProperties { get; private set; }
        #region Constructors

        /// <summary>Option名と名前空間を指定してインスタンスを初期化する</summary>
        /// <param name="name">Option名</param>
        /// <param name="ns">名前空間</param>
        public KxPTOption(String name, KxPTPCNamespace ns = KxPTPCNamespace.Public)
        {
            this.OptionName = name;
            this.Namespace = ns;
            this.ScoredProperties = new List<KxPTPCScoredProperty>();
        }
        /// <summary>PC情報でパラメータを生成する</summary>
        /// <param name="pcOption">PC情報</param>
        public KxPTOption(KxPCOption pcOption)
        {
            this.OptionName = pcOption.OptionName;
            this.Namespace = pcOption.Namespace;
            // Starts empty, then receives one new KxPTPCScoredProperty per entry of pcOption,
            // built with the copy constructor, so later edits to these entries leave the source
            // objects unchanged.
            this.ScoredProperties = new List<KxPTPCScoredProperty>();
            // ScoredPropertyをコピー
            foreach (var sp in pcOption.ScoredProperties) this.ScoredProperties.Add(new KxPTPCScoredProperty(sp));
        }
        #endregion
    }
}
