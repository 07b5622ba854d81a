using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.Startup.Abstractions;
using VeltaZa.WebApp;
using DrasaTec.Backend.Application.Host;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// The startup service of the back end's process. The state of the start is the boot that runs beside the host
/// (<see cref="HostInitializationTracker.BootTask" />, whose result is also kept in <see cref="BootStartupResultAccessor" />),
/// then, where the start initialization is registered (<see cref="IStartupInitializeManager" />), that initialization. Stopping the service
/// stops the system service the back end runs as, else the host; terminating ends the process.
/// </summary>
internal class StartupService : IStartupService
{
    private static readonly TimeSpan s_exitDelay = TimeSpan.FromSeconds(10);
    private static readonly TimeSpan s_killDelay = TimeSpan.FromSeconds(20);

    private readonly HostInitializationTracker _tracker;
    private readonly DeferredInitialized<BootStartupResultAccessor> _bootResult;
    private readonly DeferredInitialized<ApplicationStartupOptionInfo> _optionInfo;
    private readonly IShutdownHandler _shutdownHandler;
    private readonly IHostApplicationLifetime _lifetime;
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<StartupService> _logger;

    public StartupService(HostInitializationTracker tracker,
        DeferredInitialized<BootStartupResultAccessor> bootResult,
        DeferredInitialized<ApplicationStartupOptionInfo> optionInfo,
        IShutdownHandler shutdownHandler,
        IHostApplicationLifetime lifetime,
        IServiceProvider serviceProvider,
        ILogger<StartupService> logger)
    {
        _tracker = tracker;
        _bootResult = bootResult;
        _optionInfo = optionInfo;
        _shutdownHandler = shutdownHandler;
        _lifetime = lifetime;
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    public Task<StartupStatusInformation> GetStartupStatus()
    {
        var status = new StartupStatusInformation();
        Fill(status);
        return Task.FromResult(status);
    }

    public Task<StartupDiagnosticInformation> GetStartupDiagnosticInfo()
    {
        var diagnostic = new StartupDiagnosticInformation { RuntimeEnvironment = RuntimeEnvironmentInfo.Instance };
        Fill(diagnostic);
        return Task.FromResult(diagnostic);
    }

    private void Fill(StartupStatusInformation status)
    {
        var initialization = _tracker.BootTask.IsCompletedSuccessfully && _tracker.BootTask.Result.IsSuccess
            ? _serviceProvider.GetService<IStartupInitializeManager>()?.WaitForStartupAsync()
            : null;
        status.StartupState = GetStartupState(_tracker.BootTask, _bootResult.Instance?.Result, initialization);
        status.StartupOptionInfo = _optionInfo.Instance;
        status.IsStopping = _lifetime.ApplicationStopping.IsCancellationRequested;
    }

    /// <summary>
    /// The state of the start: starting while the boot runs; failed when the boot threw or ended with a failure code;
    /// after a successful boot, the state of the start initialization where there is one (failed when it threw, or ended
    /// with an exception or with errors in its trace), else done.
    /// </summary>
    internal static StartupStateInformation GetStartupState(Task<BootStartupResult> bootTask, BootStartupResult bootResult,
        Task<TaskErrorAuditLog> initialization)
    {
        if (!bootTask.IsCompleted)
        {
            return new StartupStateInformation { Status = EngineStartupStatus.Starting };
        }

        if (!bootTask.IsCompletedSuccessfully)
        {
            return new StartupStateInformation
            {
                Status = EngineStartupStatus.Failed,
                Exception = bootTask.Exception?.GetBaseException() ?? new TaskCanceledException(bootTask)
            };
        }

        bootResult ??= bootTask.Result;
        if (!bootResult.IsSuccess)
        {
            return new StartupStateInformation
            {
                Status = EngineStartupStatus.Failed,
                Code = bootResult.Code,
                Message = bootResult.Message
            };
        }

        if (initialization == null)
        {
            return Completed(bootResult);
        }

        if (!initialization.IsCompleted)
        {
            return new StartupStateInformation { Status = EngineStartupStatus.Starting, Code = bootResult.Code, Message = bootResult.Message };
        }

        if (!initialization.IsCompletedSuccessfully)
        {
            return new StartupStateInformation
            {
                Status = EngineStartupStatus.Failed,
                Exception = initialization.Exception?.GetBaseException() ?? new TaskCanceledException(initialization)
            };
        }

        var result = initialization.Result;
        if (result?.Exception != null)
        {
            return new StartupStateInformation { Status = EngineStartupStatus.Failed, Exception = result.Exception };
        }

        if (result?.TraceObject?.HasErrors == true)
        {
            return new StartupStateInformation
            {
                Status = EngineStartupStatus.Failed,
                Message = string.Join(Environment.NewLine, result.TraceObject.Errors.Items.Select(x => x.Message))
            };
        }

        return Completed(bootResult);
    }

    private static StartupStateInformation Completed(BootStartupResult bootResult)
    {
        return new StartupStateInformation { Status = EngineStartupStatus.Completed, Code = bootResult.Code, Message = bootResult.Message };
    }

    public async Task StopServiceAsync(bool wait)
    {
        if (WindowsServiceHelpers.IsWindowsService())
        {
            var serviceName = _optionInfo.Instance?.Option.Backend?.ServiceName;
            _logger.LogInformation("Stop system service {ServiceName}", serviceName);
            var stop = SystemServiceManager.StopServiceAsync(serviceName);
            if (wait)
            {
                await stop;
            }

            return;
        }

        _logger.LogInformation("Stop service...");
        if (wait)
        {
            await _shutdownHandler.GracefulShutdownAsync();
        }

        _lifetime.StopApplication();
    }

    public Task TerminateAppProcessAsync()
    {
        _logger.LogInformation("Application Terminate...");
        _lifetime.StopApplication();
        _ = Task.Delay(s_exitDelay).ContinueWith(_ =>
        {
            _logger.LogInformation("Try exit application...");
            Environment.Exit(0);
        });
        _ = Task.Delay(s_killDelay).ContinueWith(_ =>
        {
            _logger.LogInformation("Force kill application...");
            using var process = Process.GetCurrentProcess();
            process.Kill();
        });
        return Task.CompletedTask;
    }

    public async Task<PerformanceMode> GetPerformanceMode()
    {
        // the performance mode is kept by a state handler of the request scope (PerformanceModeManager)
        using var scope = _serviceProvider.CreateScope();
        return new PerformanceMode(new PerformanceModeModel { Mode = await scope.ServiceProvider.GetRequiredService<IPerformanceModeManager>().GetPerformanceModeAsync() });
    }

    public async Task ChangePerformanceMode(PerformanceMode mode)
    {
        using var scope = _serviceProvider.CreateScope();
        var result = await scope.ServiceProvider.GetRequiredService<IPerformanceModeManager>().ChangePerformanceModeAsync(mode.Mode);
        if (result.ActionStatusCode != 0)
        {
            throw new ArgumentOutOfRangeException(nameof(mode), mode.Mode, result.ActionMessage);
        }
    }
}
