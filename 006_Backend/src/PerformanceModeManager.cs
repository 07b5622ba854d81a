using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// Keeps the performance mode and applies it as a CPU limit (<see cref="CpuLimitHelper"/>: the processors the process may run
/// on). It starts from the limit given on the command line (<c>--cpu-limit</c>), else <see cref="PerformanceModes.Default"/>.
/// </summary>
internal class PerformanceModeManager : IPerformanceModeManager
{
    private readonly ILogger<PerformanceModeManager> _logger;
    private readonly object _lock = new();
    private PerformanceModes _mode;

    public PerformanceModeManager(ILogger<PerformanceModeManager> logger)
    {
        _logger = logger;
        _mode = CpuLimitHelper.CurrentPercentage is { } percentage
            ? CpuLimitHelper.ToPerformanceMode(percentage)
            : PerformanceModes.Default;
    }

    public Task<PerformanceModes> GetPerformanceModeAsync()
    {
        return Task.FromResult(_mode);
    }

    public Task<ApiActionResult<object>> ChangePerformanceModeAsync(PerformanceModes mode)
    {
        if (mode == PerformanceModes.Unset || !Enum.IsDefined(mode))
        {
            return Task.FromResult(ApiActionResult.Failed($"无效的性能模式: {mode}"));
        }

        lock (_lock)
        {
            CpuLimitHelper.SetCpuLimitPercent(CpuLimitHelper.ToPercentage(mode), _logger);
            _mode = mode;
        }

        _logger.LogInformation("Performance mode changed to {Mode}", mode);
        return Task.FromResult(ApiActionResult.Success());
    }
}
