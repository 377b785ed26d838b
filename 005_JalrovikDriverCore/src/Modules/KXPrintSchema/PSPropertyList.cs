/*
 * Lets callers run foreach over a set of PSProperty objects without exposing Add or Remove through
 * this type. The list handed to the constructor is used directly, and both enumerator methods read
 * from it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：Propertyクラスリスト定義クラス
    /// </summary>
    public class PSPropertyList : IEnumerable<PSProperty>
    {
        #region フィールド
        /// <summary>
        /// PSProperty型のリスト
        /// </summary>
        protected List<PSProperty> psList;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// PSProperty型のIEnumerable
        /// </summary>
        /// <param name="psList">Property定義リスト</param>
        public PSPropertyList(List<PSProperty> psList)
        {
            // Only the reference is stored, not a copy, so later changes the caller makes to this
            // list show up when it is enumerated.
            this.psList = psList;

        }
        #endregion

        /// <summary>
        /// PSProperty型のリストをForeachで回すためのIEnumerator
        /// </summary>
        /// <returns>PSProperty型のIEnumerator</returns>
        public IEnumerator<PSProperty> GetEnumerator()
        {
            // The enumerator still comes from the List, so changing the list during a foreach
            // throws InvalidOperationException on the next step.
            return this.psList.AsEnumerable().GetEnumerator();
        }

        /// <summary>
        /// The non-generic form required by IEnumerable returns the same sequence as the generic
        /// one.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.psList.AsEnumerable().GetEnumerator();
        }
    }
}
