using System.Threading.Tasks;

namespace VeltaZa.Backend.Startup.Abstractions
{
    /// <summary>
    /// The back end's start as its controller sees it: the state of the start, the service's stop and the process's end,
    /// and the performance mode.
    /// </summary>
    internal interface IStartupService
    {
        Task<StartupStatusInformation> GetStartupStatus();

        Task<StartupDiagnosticInformation> GetStartupDiagnosticInfo();

        Task StopServiceAsync(bool wait);

        Task TerminateAppProcessAsync();

        Task<PerformanceMode> GetPerformanceMode();

        Task ChangePerformanceMode(PerformanceMode mode);
    }
}
