using System.Threading.Tasks;

namespace VeltaZa.Backend.Application.Startup;

/// <summary>
///     Tracks the boot that runs beside the host: its task ends with the boot result, or with the boot's exception.
/// </summary>
internal class HostInitializationTracker
{
    private readonly TaskCompletionSource<BootStartupResult> _bootTaskSource;

    public HostInitializationTracker(TaskCompletionSource<BootStartupResult> bootTaskSource)
    {
        _bootTaskSource = bootTaskSource;
    }

    public Task<BootStartupResult> BootTask => _bootTaskSource.Task;
}
