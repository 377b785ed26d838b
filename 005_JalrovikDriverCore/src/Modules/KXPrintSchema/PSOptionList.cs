/*
 * Makes a List<PSOption> usable in foreach without exposing the list's methods for changing it.
 * Both enumerators walk the given list itself, so, as with List<T>, changing the list during a
 * loop throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Jalrovik.Driver.Core.Modules.KXPrintSchema
{
    /// <summary>
    /// デバイスサービス：Optionクラスリスト定義クラス
    /// </summary>
    public class PSOptionList : IEnumerable<PSOption>
    {
        #region フィールド
        /// <summary>
        /// PSOption型のリスト
        /// </summary>
        protected List<PSOption> psList;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// PSOption型のIEnumerable
        /// </summary>
        /// <param name="psList">Option定義リスト</param>
        public PSOptionList(List<PSOption> psList)
        {
            // The caller's list is kept by reference, not copied, so later changes to it appear in
            // enumeration.
            this.psList = psList;

        }
        #endregion

        /// <summary>
        /// PSOption型のリストをForeachで回すためのIEnumerator
        /// </summary>
        /// <returns>PSOption型のIEnumerator</returns>
        public IEnumerator<PSOption> GetEnumerator()
        {
            return this.psList.AsEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.psList.AsEnumerable().GetEnumerator();
        }
    }
}
