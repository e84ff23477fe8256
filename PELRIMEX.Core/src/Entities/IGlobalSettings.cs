/*
 * Read-only application settings: proxy and dialog preferences, four permission flags for
 * updating, installing and changing preferences, and a backup flag.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IGlobalSettings
    {
        IProxySetting Proxy { get; }
        IDialogPreferences DialogPreferences { get; }

        bool HasPermissionUpdateApp { get; }
        bool HasPermissionUpdateLibrary { get; }
        bool HasPermissionInstallLibrary { get; }
        bool HasPermissionChangePreferences { get; }
        bool ShouldBackupLibrary { get; }
    }
}
