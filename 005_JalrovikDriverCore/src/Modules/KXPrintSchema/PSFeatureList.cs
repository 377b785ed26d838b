/*
 * Read-only enumerable over PSFeature objects. It keeps the caller's list reference instead of
 * copying it, so later changes to that list show up during enumeration, and it has no Add or
 * Remove of its own.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：Featureクラスリスト定義クラス
    /// </summary>
    public class PSFeatureList : IEnumerable<PSFeature>
    {
        #region フィールド
        /// <summary>
        /// PSFeature型のリスト
        /// </summary>
        protected List<PSFeature> psList;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// PSFeature型のIEnumerable
        /// </summary>
        /// <param name="psList">Feature定義リスト</param>
        public PSFeatureList(List<PSFeature> psList)
        {
            this.psList = psList;

        }
        #endregion

        /// <summary>
        /// PSFeature型のリストをForeachで回すためのIEnumerator
        /// </summary>
        /// <returns>PSFeature型のIEnumerator</returns>
        public IEnumerator<PSFeature> GetEnumerator()
        {
            return this.psList.AsEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.psList.AsEnumerable().GetEnumerator();
        }
    }
}
