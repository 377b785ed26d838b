/*
 * Defines the interop data for a PM client: a connection-parameter struct whose string fields
 * carry explicit marshalling types, and the result codes as a plain int enum.
 */
using System;
using System.Runtime.InteropServices;


namespace PMClientDesktop
{
    //--------------------------------------------------
    // 構造体定義
    //--------------------------------------------------
    #region 構造体定義

    //認証情報接続パラメータ構造体
    public struct PMCLIENT_ConnectionParam
    {
        #region パラメータ接続情報
        /// <summary>
        /// Address and port marshal as ANSI strings, unlike the wide-character user name and
        /// password below.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string address;                           //サーバーアドレス

        [MarshalAs(UnmanagedType.LPStr)]
        public string port;                               //ポート

        [MarshalAs(UnmanagedType.LPWStr)]
        public string userName;                           //ユーザ名

        [MarshalAs(UnmanagedType.LPWStr)]
        public string password;                           //パスワード

        /// <summary>
        /// Without a MarshalAs attribute this bool marshals as a 4-byte Win32 BOOL.
        /// </summary>
        public bool isWindowsAuth;                        //認証タイプ

        public IntPtr attributes;                         //属性情報未使用で良い

        public int attributesCount;                       //属性情報を使用するため０固定
        #endregion
    };
    #endregion

    //PMC用Result定数
    public enum PMCLIENT_Result
    {
        /// <summary>
        /// Zero is the only success value; 1 to 8 each name a failure kind.
        /// </summary>
        KMPMC_RESULT_OK = 0,
        KMPMC_RESULT_CONNECTION_ERROR = 1,
        KMPMC_RESULT_AUTHENTICATION_ERROR = 2,
        KMPMC_RESULT_ACCOUNT_LOCKED_ERROR = 3,
        KMPMC_RESULT_SERVER_LICENSE_INVALID = 4,
        KMPMC_RESULT_SERVER_LICENSE_TRIAL_EXPIRED = 5,
        KMPMC_RESULT_SERVER_INTERNAL_ERROR = 6,
        KMPMC_RESULT_ARGUMENT_ERROR = 7,
        KMPMC_RESULT_INTERNAL_ERROR = 8,
    }
}
