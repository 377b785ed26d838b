namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// Names of the queue and user property-bag entries the features read.
    /// </summary>
    public enum PrinterPropertyFeature
    {
        ShowQuickPrint,
        QuickPrintDefault,
        HideOtherTabs,
        NotifyPrintCompleted,
        EmailAddress,
        LockBWMode,
        LockPassword,
        LockJobTab,
        LockDuplex,
        ChinaRedInstalled
    }
}
