/*
 * Lists the NetManager policies the driver reads. Their values arrive as a Dictionary<Policies,
 * object> passed to IKNetManagerFeature.PoliciesChanged, so the type of each value depends on
 * which policy it belongs to.
 */
namespace Jalrovik.Driver.Core.Modules.KNetManager
{
    /// <summary>
    /// The NetManager policies the driver reads.
    /// </summary>
    public enum Policies
    {
        UserInfoAccountID,
        UserInfoEmail,
        UserInfoFullName,
        UserInfoLogin,
        DriverAccessUserName,
        DriverAccessPasswordToken,
        JEMonoPrint,
        JEFullColorPrint,
        DREcoPrintRestriction,
        DRDuplexRestriction,
        DRSetA3ToA4Printing,
        DRSetNumberOfPagesAndBWPrinting,
        DRMultiplePagePerSheetRestriction,
        DRLockQuickPrintTabRestriction,
        CreditAccounting,
        CreditRemaining,
        CreditMinimum,
        QuotaAccounting,
        QuotaQuotas,
        OperationTotalPages,
        MonitoredValueTotalPages,
        DisableOperationTotalPages,
        MonitoredValueColor,
        OperationColorPages,
        DisableOperationColor
    }
}
