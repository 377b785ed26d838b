using System.Windows.Input;

namespace Jalrovik.Driver.Core.Features.ViewModel.QuickPrintTab
{
    /// <summary>
    /// A feature view model that can be shown on the Quick Print tab as a toggle.
    /// </summary>
    public interface IQuickPrintable
    {
        string QuickPrintName { get; }

        string QuickPrintNameWithColon { get; }

        bool IsMarkedForQuickPrint { get; set; }

        int QuickSettingIndex { get; }

        int QuickSettingToggleCount { get; }

        bool IsDeviceConstrained { get; }

        ICommand ToggleSettingsCommand { get; }
    }
}
