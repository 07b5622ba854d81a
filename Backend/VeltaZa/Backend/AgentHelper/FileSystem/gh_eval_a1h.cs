/*
 * Builds the business errors raised when a path on a mapped network drive is used in service mode.
 * The string-message overload of EnsureUsableInServiceMode does the check, and the language
 * overload only prepares the message and forwards to it.
 */
using Priravio.ErrorHandling;
using VeltaZa.Core;

namespace VeltaZa.Backend.AgentHelper.FileSystem;

internal static class NetworkDriveGuard
{
    public static BusinessException CreateMappedDriveNotFoundException(string path)
    {
        return new BusinessException(string.Format(VeltaZa.Properties.Resources.Network_mapping_disk_not_exists_use_ip_retry, path));
    }

    public static void EnsureUsableInServiceMode(string path, gh_eval_bc7? settings, gh_eval_ah9? language)
    {
        // The service-mode resource text is formatted with the path through gh_eval_aih.a before
        // the check runs.
        EnsureUsableInServiceMode(path, settings, gh_eval_aih.a(language, gh_eval_aih.a(language, VeltaZa.Properties.Resources.Network_mapping_disk_on_system_service_mode_cannot_use, new object[] { path })));
    }

    public static void EnsureUsableInServiceMode(string path, gh_eval_bc7? settings, string? message)
    {
        gh_eval_bc5? backend = null;
        if (settings != null)
        {
            backend = settings.Backend;
        }
        // This throws only when settings has a Backend, InstallAsService is set and
        // gh_eval_oj.eval_e returns true for the path; a null settings or Backend returns
        // silently.
        if (backend != null && backend.InstallAsService && gh_eval_oj.eval_e(path))
        {
            throw new BusinessException(message);
        }
    }
}
