namespace Jalrovik.Driver.Core
{
    /// <summary>
    /// Result of the view models, modules and helpers.
    /// The parts spell success and the KX-NetManager results in several ways; the spellings of one meaning are one value.
    /// </summary>
    public enum ErrStatus
    {
        STATUS_OK = 0,
        OK = STATUS_OK,
        Success = STATUS_OK,
        SUCCESS = STATUS_OK,
        STATUS_NG,
        STATUS_NOT_AVAILABLE,
        STATUS_NOT_NEEDED,
        STATUS_PROPERTY_CHANGED,
        STATUS_LIST_CHANGED,
        STATUS_LIST_FULL,
        STATUS_INVALID,

        // Communication results the host application reports
        COMM_NOT_CARRIED_OUT,
        COMM_ERROR,
        AUTH_ERROR,
        COMM_TIMEOUT_ERROR,
        ESSENTIAL_APP_NOT_FOUND,
        PRINTER_MODEL_NOT_SUPPORTED,
        INVALID_CONFIGURATION,
        PRINTER_NOT_FOUND,

        // KX-NetManager client results
        KMPMC_RESULT_OK = STATUS_OK,
        KMPMC_RESULT_CONNECTION_ERROR = COMM_ERROR,
        KMPMC_RESULT_AUTHENTICATION_ERROR = AUTH_ERROR,
        KMPMC_RESULT_ACCOUNT_LOCKED_ERROR = PRINTER_NOT_FOUND + 1,
        KMPMC_RESULT_INTERNAL_ERROR,
        KMPMC_RESULT_ARGUMENT_ERROR,
        KMPMC_RESULT_SERVER_INTERNAL_ERROR,
        KMPMC_RESULT_SERVER_LICENSE_INVALID,
        KMPMC_RESULT_SERVER_LICENSE_TRIAL_EXPIRED
    }
}
