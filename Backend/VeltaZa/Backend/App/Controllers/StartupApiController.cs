using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using Priravio.Ddd.Infrastructure.Aop;
using VeltaZa.Backend.Startup;

namespace VeltaZa.Backend.App.Controllers;

/// <summary>
/// API controller handling backend shutdown operations.
/// </summary>
[Route("api/startup")]
[ApiController]
public class StartupApiController : ControllerBase
{
    private readonly IHostApplicationLifetime _hostApplicationLifetime;
    private readonly IShutdownHandler _shutdownHandler;
    private readonly IPerformanceModeManager _performanceModeManager;

    public StartupApiController(IHostApplicationLifetime hostApplicationLifetime, IShutdownHandler shutdownHandler, IPerformanceModeManager performanceModeManager)
    {
        _hostApplicationLifetime = hostApplicationLifetime;
        _shutdownHandler = shutdownHandler;
        _performanceModeManager = performanceModeManager;
    }

    /// <summary>
    /// Shuts down the backend application gracefully.
    /// </summary>
    /// <returns>The API response indicating the operation has been accepted.</returns>
    [TrackingBehavior]
    [MethodName("关闭服务")]
    [HttpPost("shutdown")]
    public async Task<ApiActionResult<object>> ShutdownAsync()
    {
        _ = await _shutdownHandler.GracefulShutdownAsync();
        _hostApplicationLifetime.StopApplication();

        return ApiActionResult.Success();
    }

    /// <summary>
    /// Gets the current performance mode.
    /// </summary>
    [TrackingBehavior]
    [HttpPost("get-performance-mode")]
    [MethodName("获取电源模式")]
    public async Task<PerformanceModes> GetPerformanceMode()
    {
        return await _performanceModeManager.GetPerformanceModeAsync();
    }

    /// <summary>
    /// Changes the performance mode.
    /// </summary>
    [TrackingBehavior]
    [HttpPost("change-performance-mode")]
    [MethodName("切换电源模式")]
    public Task<ApiActionResult<object>> ChangePerformanceMode(PerformanceModes input)
    {
        return _performanceModeManager.ChangePerformanceModeAsync(input);
    }
}
