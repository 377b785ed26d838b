namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// A device option of the printer model (finisher, feeder, ...).
    /// </summary>
    public interface IDeviceOption
    {
        string DeviceName { get; }

        DeviceDescriptionValue Description { get; }

        bool IsInstalled { get; }
    }
}
