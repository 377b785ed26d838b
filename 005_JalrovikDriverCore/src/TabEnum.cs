namespace Jalrovik.Driver.Core
{
    /// <summary>
    /// Tabs of the printing preferences; features name the tabs they are shown and reset on.
    /// </summary>
    public enum TabEnum
    {
        /// <summary>
        /// Members number from 0: QuickPrint is 0 and Common is 9.
        /// </summary>
        QuickPrint,
        Basic,
        Layout,
        Finishing,
        Imaging,
        Publishing,
        Job,
        Advanced,
        Admin,
        Common
    }
}
