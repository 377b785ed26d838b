/*
 * Wraps a printer property bag so callers read and write typed values through status codes instead
 * of exceptions. Each getter first sets its out value to a default (false, -1 or null). It returns
 * STATUS_NG when the bag is null or the bag call throws, and STATUS_OK otherwise.
 * PropertyBagHelperWithWriteAccess adds matching setters over the same bag reference and turns any
 * thrown exception into STATUS_NG. Only GetBool substitutes a value for particular properties when
 * a read fails.
 */
using System;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Types;

namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// カテゴリ：プリンタプロパティバッグ用共通ヘルパークラス
    /// クラス名：PropertyBagHelper
    /// 概念　　：各プロセッサーでの個別プロセスから利用するメソッドをヘルパークラスにおいて、呼び出し処理を共通化し、
    ///           保守性を向上する。 
    /// 責任　　：プリンタプロパティバッグからの値を取得する
    /// </summary>
    public class PropertyBagHelper
    {
        /// <summary>
        /// Protected so the write-access subclass uses the same bag. It may be null, which the
        /// getters report as STATUS_NG.
        /// </summary>
        protected IPrinterPropertyBag propertyBag;

        public PropertyBagHelper(IPrinterPropertyBag bag)
        {
            this.propertyBag = bag;
        }

        /// <summary>
        /// 指定したプロパティ名からプリンタプロパティバッグの値を取得する。
        /// boolean型。
        /// </summary>
        /// <param name="property">プロパティ名為(或いはプロパティキーが)、ドライバプロジェクトから取得。</param>
        /// <param name="data">取得値暫定格納および呼出し元へ返却用変数</param>
        /// <returns>ErrStatus(処理成功・失敗)</returns>
        public ErrStatus GetBool(string property, out bool data)
        {
            // Set before the try so the out value is defined on every return path, including
            // failure.
            data = false;
            try
            {
                if (this.propertyBag == null)
                {
                    return ErrStatus.STATUS_NG;
                }

                data = this.propertyBag.GetBool(property);
            }
            catch (Exception )
            {
                // Compares against the enum member names as strings, so the property argument must
                // match ShowQuickPrint or QuickPrintDefault exactly, case included.
                if (property == Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.ShowQuickPrint) ||
                    property == Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.QuickPrintDefault))
                {
                    // For these two properties, a read that throws yields true instead of false
                    // while still returning STATUS_NG. A null bag returns earlier with false.
                    data = true;
                }
                return ErrStatus.STATUS_NG;
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// 指定したプロパティ名からプリンタプロパティバッグの値を取得する。
        /// int型。
        /// </summary>
        /// <param name="property">プロパティ名(或いはプロパティキー)(ドライバプロジェクトから取得)</param>
        /// <param name="data">取得値暫定格納および呼出し元へ返却用変数</param>
        /// <returns>ErrStatus(処理成功・失敗)</returns>
        public ErrStatus GetInt(string property, out int data)
        {
            // -1 is also a possible stored int, so callers must use the returned status, not the
            // value, to detect failure.
            data = -1;
            try
            {
                if (this.propertyBag == null)
                {
                    return ErrStatus.STATUS_NG;
                }

                data = this.propertyBag.GetInt(property);
            }
            catch (Exception )
            {
                return ErrStatus.STATUS_NG;
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// 指定したプロパティ名からプリンタプロパティバッグの値を取得する。
        /// string型。
        /// </summary>
        /// <param name="property">プロパティ名(又はプロパティキー)(ドライバプロジェクトから取得)</param>
        /// <param name="data">取得値暫定格納および呼出し元へ返却用変数</param>
        /// <returns>ErrStatus(処理成功・失敗)</returns>
        public ErrStatus GetString(string property, out string data)
        {
            data = null;
            try
            {
                if (this.propertyBag == null)
                {
                    return ErrStatus.STATUS_NG;
                }

                data = this.propertyBag.GetString(property);
            }
            catch (Exception )
            {
                return ErrStatus.STATUS_NG;
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// 指定したプロパティ名からプリンタプロパティバッグの値を取得する。
        /// byte型。
        /// </summary>
        /// <param name="property">プロパティ名(又はプロパティキー)(ドライバプロジェクトから取得)</param>
        /// <param name="data">取得値暫定格納および呼出し元へ返却用変数</param>
        /// <returns>ErrStatus(処理成功・失敗)</returns>
        public ErrStatus GetBytes(string property, out byte[] data)
        {
            data = null;
            try
            {
                if (this.propertyBag == null)
                {
                    return ErrStatus.STATUS_NG;
                }

                data = this.propertyBag.GetBytes(property);
            }
            catch (Exception )
            {
                return ErrStatus.STATUS_NG;
            }

            return ErrStatus.STATUS_OK;
        }
    }

    /// <summary>
    /// Adds setters over the same bag. They do not test for a null bag, so a null bag surfaces as a
    /// caught NullReferenceException and STATUS_NG.
    /// </summary>
    public class PropertyBagHelperWithWriteAccess : PropertyBagHelper
    {
        public PropertyBagHelperWithWriteAccess(IPrinterPropertyBag bag) : base(bag) { }

        
        /// <summary>
        /// 指定したプロパティ名でプリンタプロパティバッグへ値を設定する。
        /// boolean型。
        /// </summary>
        /// <param name="property">プロパティ名為(或いはプロパティキーが)、ドライバプロジェクトから取得。</param>
        /// <param name="value">設定値</param>
        /// <returns>ErrStatus(処理成功・失敗)</returns>
        public ErrStatus SetBool(string property, bool value)
        {
            try
            {
                // Any exception from the bag is swallowed and reported only as STATUS_NG, so its
                // cause is not passed on.
                this.propertyBag.SetBool(property, value);
            }
            catch (Exception)
            {
                return ErrStatus.STATUS_NG;
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// 指定したプロパティ名でプリンタプロパティバッグへ値を設定する。
        /// int型。
        /// </summary>
        /// <param name="property">プロパティ名(或いはプロパティキー)(ドライバプロジェクトから取得)</param>
        /// <param name="value">設定値</param>
        /// <returns>ErrStatus(処理成功・失敗)</returns>
        public ErrStatus SetInt(string property, int value)
        {
            try
            {
               this.propertyBag.SetInt(property, value);
            }
            catch (Exception)
            {
                return ErrStatus.STATUS_NG;
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// 指定したプロパティ名でプリンタプロパティバッグへ値を設定する。
        /// string型。
        /// </summary>
        /// <param name="property">プロパティ名(又はプロパティキー)(ドライバプロジェクトから取得)</param>
        /// <param name="value">設定値</param>
        /// <returns>ErrStatus(処理成功・失敗)</returns>
        public ErrStatus SetString(string property, string value)
        {
            try
            {
                this.propertyBag.SetString(property, value);
            }
            catch (Exception)
            {
                return ErrStatus.STATUS_NG;
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// 指定したプロパティ名でプリンタプロパティバッグへ値を設定する。
        /// byte型。
        /// </summary>
        /// <param name="property">プロパティ名(又はプロパティキー)(ドライバプロジェクトから取得)</param>
        /// <param name="value">設定値</param>
        /// <returns>ErrStatus(処理成功・失敗)</returns>
        public ErrStatus SetBytes(string property, byte[] value)
        {
            try
            {
                this.propertyBag.SetBytes(property, value);
            }
            catch (Exception)
            {
                return ErrStatus.STATUS_NG;
            }

            return ErrStatus.STATUS_OK;
        }
    }
}
