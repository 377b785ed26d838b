/*
 * Lets callers run foreach over a set of PSScoredProperty objects without exposing list mutation
 * through this type. The constructor stores the caller's list, and both GetEnumerator forms
 * enumerate it in its own order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：ScoredPropertyクラスリスト定義クラス
    /// </summary>
    public class PSScoredPropertyList : IEnumerable<PSScoredProperty>
    {
        #region フィールド
        /// <summary>
        /// PSScoredProperty型のリスト
        /// </summary>
        protected List<PSScoredProperty> psList;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// PSScoredProperty型のIEnumerable
        /// </summary>
        /// <param name="psList">ScoredProperty定義リスト</param>
        public PSScoredPropertyList(List<PSScoredProperty> psList)
        {
            // The caller's list is kept by reference, so items added to it later are included in
            // enumeration. A null list is not rejected here; it only fails when enumerated.
            this.psList = psList;

        }
        #endregion

        /// <summary>
        /// PSScoredProperty型のリストをForeachで回すためのIEnumerator
        /// </summary>
        /// <returns>PSScoredProperty型のIEnumerator</returns>
        public IEnumerator<PSScoredProperty> GetEnumerator()
        {
            // This is the List's own enumerator, so modifying the list while a foreach is running
            // throws on the next step.
            return this.psList.AsEnumerable().GetEnumerator();
        }

        /// <summary>
        /// The explicit non-generic implementation satisfies IEnumerable and yields the same items.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.psList.AsEnumerable().GetEnumerator();
        }
    }
}
