namespace Jalrovik.Driver.Core
{
    /// <summary>
    /// Why a view model restores its state from a VMCPropertyStorage.
    /// </summary>
    public enum RestoreStateTypeEnum
    {
        /// <summary>
        /// Members number from 0: SubDialog is 0 and EXTENTION_IMPORT is 4.
        /// </summary>
        SubDialog,
        TabReset,
        Profile,
        Registry,
        EXTENTION_IMPORT
    }
}
