using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Jalrovik.Driver.Core.InterfaceLibrary;
using NativeParam = PMClientDesktop.PMCLIENT_ConnectionParam;
using NativeResult = PMClientDesktop.PMCLIENT_Result;

namespace Jalrovik.Driver.DesktopApp.Helpers
{
    /// <summary>
    /// IPMClient over the native NetManager client PmClient2Wrapper.dll (beside the program; DriverAppInitializer
    /// checks that it is there). The native library and the NetManager server it talks to are outside code and are
    /// not rebuilt here; this class is only the P/Invoke wrapper: it logs in with PMCLIENT_ConnectionParam, reads
    /// policy values by name and maps the native KMPMC_RESULT_* codes to PMCLIENT_RESULT_*.
    /// </summary>
    public class PMClientDesktopImpl : IPMClient
    {
        #region Native
        private const string PMClientDll = "PmClient2Wrapper.dll";

        [DllImport(PMClientDll, CallingConvention = CallingConvention.Cdecl)]
        private static extern NativeResult PMCLIENT_Initialize(ref NativeParam param, out IntPtr handle);

        [DllImport(PMClientDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern NativeResult PMCLIENT_Get(IntPtr handle, string policyName, StringBuilder value, ref int valueLength);

        [DllImport(PMClientDll, CallingConvention = CallingConvention.Cdecl)]
        private static extern void PMCLIENT_Destroy(IntPtr handle);
        #endregion

        #region Fields
        private IntPtr _Handle = IntPtr.Zero;
        #endregion

        #region IPMClient Members
        /// <summary>
        /// Logs in to the server. An existing session is kept unless forceInit is set.
        /// </summary>
        public Task<PMCLIENT_Result> Initialize(string serverName, string portNumber, string userName, string password, bool isWindowsAuth, bool forceInit)
        {
            return Task.Run(() =>
            {
                if (_Handle != IntPtr.Zero)
                {
                    if (!forceInit)
                    {
                        return PMCLIENT_Result.PMCLIENT_RESULT_OK;
                    }
                    DestroyHandle();
                }

                NativeParam param = new NativeParam();
                param.address = serverName;
                param.port = portNumber;
                param.userName = userName;
                param.password = password;
                param.isWindowsAuth = isWindowsAuth;
                param.attributes = IntPtr.Zero;
                param.attributesCount = 0;

                IntPtr handle;
                NativeResult result = PMCLIENT_Initialize(ref param, out handle);
                if (result == NativeResult.KMPMC_RESULT_OK)
                {
                    if (handle == IntPtr.Zero)
                    {
                        return PMCLIENT_Result.PMCLIENT_RESULT_INVALID_HANDLE;
                    }
                    _Handle = handle;
                }
                else if (handle != IntPtr.Zero)
                {
                    PMCLIENT_Destroy(handle);
                }
                return MapResult(result);
            });
        }

        /// <summary>
        /// Value of a policy of the logged-in user, or null when there is no session or the server has none
        /// </summary>
        public string Get(string policyName)
        {
            if (_Handle == IntPtr.Zero)
            {
                return null;
            }

            // first call asks for the length (characters, with the terminating null)
            int length = 0;
            NativeResult result = PMCLIENT_Get(_Handle, policyName, null, ref length);
            if (result != NativeResult.KMPMC_RESULT_OK || length <= 0)
            {
                return null;
            }

            StringBuilder value = new StringBuilder(length);
            result = PMCLIENT_Get(_Handle, policyName, value, ref length);
            if (result != NativeResult.KMPMC_RESULT_OK)
            {
                return null;
            }
            return value.ToString();
        }

        public void Destroy()
        {
            DestroyHandle();
        }
        #endregion

        #region Private Methods
        private void DestroyHandle()
        {
            if (_Handle != IntPtr.Zero)
            {
                PMCLIENT_Destroy(_Handle);
                _Handle = IntPtr.Zero;
            }
        }

        private static PMCLIENT_Result MapResult(NativeResult result)
        {
            switch (result)
            {
                case NativeResult.KMPMC_RESULT_OK:
                    return PMCLIENT_Result.PMCLIENT_RESULT_OK;
                case NativeResult.KMPMC_RESULT_CONNECTION_ERROR:
                    return PMCLIENT_Result.PMCLIENT_RESULT_CONNECTION_ERROR;
                case NativeResult.KMPMC_RESULT_AUTHENTICATION_ERROR:
                    return PMCLIENT_Result.PMCLIENT_RESULT_AUTHENTICATION_ERROR;
                case NativeResult.KMPMC_RESULT_ACCOUNT_LOCKED_ERROR:
                    return PMCLIENT_Result.PMCLIENT_RESULT_ACCOUNT_LOCKED_ERROR;
                case NativeResult.KMPMC_RESULT_SERVER_LICENSE_INVALID:
                    return PMCLIENT_Result.PMCLIENT_RESULT_SERVER_LICENSE_INVALID;
                case NativeResult.KMPMC_RESULT_SERVER_LICENSE_TRIAL_EXPIRED:
                    return PMCLIENT_Result.PMCLIENT_RESULT_SERVER_LICENSE_TRIAL_EXPIRED;
                case NativeResult.KMPMC_RESULT_SERVER_INTERNAL_ERROR:
                    return PMCLIENT_Result.PMCLIENT_RESULT_SERVER_INTERNAL_ERROR;
                case NativeResult.KMPMC_RESULT_ARGUMENT_ERROR:
                    return PMCLIENT_Result.PMCLIENT_RESULT_ARGUMENT_ERROR;
                case NativeResult.KMPMC_RESULT_INTERNAL_ERROR:
                    return PMCLIENT_Result.PMCLIENT_RESULT_INTERNAL_ERROR;
                default:
                    return PMCLIENT_Result.PMCLIENT_RESULT_ERROR;
            }
        }
        #endregion
    }
}
