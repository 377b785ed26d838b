/*
 * Builds a device option either from a model data setup record plus the queue property bag, or by
 * copying another option with a different installed flag. The name comes from DeviceOptionMap, the
 * kind from a numeric cast, and the installed state from a "Config:" bag entry.
 */
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// A device option of the printer model; installed when the queue's Config: property of its name is "True".
    /// </summary>
    public class DeviceOption : IDeviceOption
    {
        public string DeviceName { get; private set; }

        public DeviceDescriptionValue Description { get; private set; }

        public bool IsInstalled { get; private set; }

        public DeviceOption(MD_PRINTER_SETUP printerSetup, PropertyBagHelper queuePropertyBag)
        {
            string deviceName;
            // A StringID with no entry leaves deviceName null. That skips the bag lookup below, so
            // the option reports not installed.
            MD_PRINTER_SETUP.DeviceOptionMap.TryGetValue(printerSetup.StringID, out deviceName);
            DeviceName = deviceName;
            // The cast does no range check; a number outside DeviceDescriptionValue is kept as an
            // unnamed enum value.
            Description = (DeviceDescriptionValue)printerSetup.Description;

            string installed;
            // For a name N the key read is "Config:N". Only the exact string "True" counts as
            // installed, because the comparison is case-sensitive; "true", any other text or a
            // failed read leaves IsInstalled false.
            if (deviceName != null && queuePropertyBag.GetString("Config:" + deviceName, out installed) == ErrStatus.STATUS_OK)
            {
                IsInstalled = installed == "True";
            }
        }

        /// <summary>
        /// Copies name and kind from any IDeviceOption and takes the installed state from the
        /// caller, ignoring the source's own flag.
        /// </summary>
        public DeviceOption(IDeviceOption deviceOption, bool isInstalled)
        {
            DeviceName = deviceOption.DeviceName;
            Description = deviceOption.Description;
            IsInstalled = isInstalled;
        }
    }
}
