/*
 * Kinds of device option. DeviceOption casts the numeric Description of a model data setup record
 * straight to this enum, so member order sets the values: JobSeparator is 0, PunchRear is 1, and
 * so on. That order must match the model data.
 */
namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// What a device option is, as the device preview draws it.
    /// </summary>
    public enum DeviceDescriptionValue
    {
        JobSeparator,
        PunchRear,
        Punch,
        Stapler,
        ZFold,
        PunchBooklet,
        Booklet,
        CenterFold,
        StapleSorter,
        PunchSorter,
        Mailbox,
        JobTimer,
        CmykPrint,
        CmykPrintPrinter,
        CmykPrintScan,
        PaperDelivery,
        CenterFoldPunch,
        CenterFoldStaple,
        MultiTray,
        InnerFinisher,
        InsertSheet,
        DocumentFinisher,
        DocumentFinisher2,
        DocumentFinisher3,
        JobSeparatorTray,
        BookletTray,
        Collator,
        SideTray,
        /// <summary>
        /// This is the last member, with value 28. Appending new members after it keeps every
        /// existing number stable; inserting or reordering earlier members shifts them.
        /// </summary>
        MAILBOX_AND_PUNCH
    }
}
