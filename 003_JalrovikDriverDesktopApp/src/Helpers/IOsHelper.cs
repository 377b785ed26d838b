/*
 * Abstracts operating-system version checks and typed registry reads, letting callers query
 * Windows version details and registry values with a caller-supplied default.
 */
using Microsoft.Win32;

namespace Jalrovik.Driver.DesktopApp.Helpers
{
    public interface IOsHelper
    {
        bool IsWin10 { get; }

        bool IsWin81 { get; }

        int VersionMajor { get; }

        int VersionMinor { get; }

        int VersionBuild { get; }

        string VersionString { get; }

        T GetRegistryValue<T>(string keyName, string valueName, T defaultValue);
    }
}
