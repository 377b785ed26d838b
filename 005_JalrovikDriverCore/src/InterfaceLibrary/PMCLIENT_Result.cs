namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// Result of an IPMClient call. The first values are those of the native client (KMPMC_RESULT_*).
    /// </summary>
    public enum PMCLIENT_Result
    {
        PMCLIENT_RESULT_OK = 0,
        PMCLIENT_RESULT_CONNECTION_ERROR = 1,
        PMCLIENT_RESULT_AUTHENTICATION_ERROR = 2,
        PMCLIENT_RESULT_ACCOUNT_LOCKED_ERROR = 3,
        PMCLIENT_RESULT_SERVER_LICENSE_INVALID = 4,
        PMCLIENT_RESULT_SERVER_LICENSE_TRIAL_EXPIRED = 5,
        PMCLIENT_RESULT_SERVER_INTERNAL_ERROR = 6,
        PMCLIENT_RESULT_ARGUMENT_ERROR = 7,
        PMCLIENT_RESULT_INTERNAL_ERROR = 8,
        PMCLIENT_RESULT_INVALID_HANDLE,
        PMCLIENT_RESULT_ERROR
    }
}
