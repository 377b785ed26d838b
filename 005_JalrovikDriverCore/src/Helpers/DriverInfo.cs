namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// What kind of driver the settings are for.
    /// </summary>
    public class DriverInfo
    {
        /// <summary>
        /// The universal (UPD) driver, which Windows ships in the box; its model data says "IsUPD".
        /// </summary>
        public bool IsInboxDriver { get; private set; }

        public DriverInfo(HelperContainer helperContainer)
        {
            if (helperContainer != null && helperContainer.MsoContainer != null)
            {
                IsInboxDriver = helperContainer.MsoContainer.IsUPD;
            }
        }
    }
}
