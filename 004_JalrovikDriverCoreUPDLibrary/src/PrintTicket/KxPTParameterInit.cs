/*
 * Holds the initial value of one ParameterInit: a fixed name and namespace plus a writable text
 * value and value type. It is built either empty from a name or from a parameter definition, whose
 * default becomes the starting value.
 */
using System;

namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    /// <summary>ParameterInitの初期値情報</summary>
    internal class KxPTParameterInit 
    {
        /// <summary>ParameterInitの名前</summary>       
        public String ParameterInitName { get; private set; }

        /// <summary>
        /// 名前空間
        /// </summary>
        public KxPTPCNamespace Namespace { get; private set; }

        /// <summary>ValueのText文字列</summary>
        public String ParameterInitValue { get; set; }

        /// <summary>Valueの要素タイプ</summary>
        public KxPTPCValueType ParameterInitValueType { get; set; }
        #region Constructors

        /// <summary>ParameterInit名と名前空間を指定してインスタンスを初期化する</summary>
        /// <param name="name">ParameterInit名</param>
        /// <param name="ns">名前空間</param>
        public KxPTParameterInit(String name, KxPTPCNamespace ns = KxPTPCNamespace.Public)
        {
            this.ParameterInitName = name;
            this.Namespace = ns;
            // The value starts as an empty string, not null; ParameterInitValueType keeps its enum
            // default.
            this.ParameterInitValue = "";
        }

        /// <summary>ParameterDef情報でパラメータを生成する</summary>
        /// <param name="parameterDef">ParameterDef情報</param>
        public KxPTParameterInit(KxPCParameterDef parameterDef)
        {
            // Name, namespace, value type and the definition's DefValue carry over, so a new
            // ParameterInit holds the definition's default until a caller overwrites
            // ParameterInitValue.
            this.ParameterInitName = parameterDef.ParameterDefName;
            this.Namespace = parameterDef.Namespace;
            this.ParameterInitValue = parameterDef.DefValue;
            this.ParameterInitValueType = parameterDef.ParameterDefValueType;
        }

        #endregion
    }
}
