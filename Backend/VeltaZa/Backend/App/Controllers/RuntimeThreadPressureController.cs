using Microsoft.AspNetCore.Mvc;
using Priravio.Ddd.Infrastructure.Aop;
using VeltaZa.Backend.Startup.Runtime;

namespace VeltaZa.Backend.App.Controllers;

/// <summary>
/// Runtime thread pressure endpoint.
/// </summary>
[Route("api/runtime")]
[ApiController]
public class RuntimeThreadPressureController : ControllerBase
{
    private readonly IRuntimeStatisticsProvider _runtimeStatisticsProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="RuntimeThreadPressureController"/> class.
    /// </summary>
    /// <param name="runtimeStatisticsProvider">Runtime statistics provider.</param>
    public RuntimeThreadPressureController(IRuntimeStatisticsProvider runtimeStatisticsProvider)
    {
        _runtimeStatisticsProvider = runtimeStatisticsProvider;
    }

    /// <summary>
    /// Gets current runtime thread pressure.
    /// </summary>
    /// <returns>Runtime thread pressure.</returns>
    [TrackingBehavior]
    [MethodName("获取线程压力")]
    [HttpPost("get-thread-pressure")]
    public ApiActionResult<RuntimeThreadPressureStatistic> GetThreadPressure()
    {
        // This is a read-only snapshot, but like the other endpoints it is exposed as POST. The
        // statistic is wrapped in Success without any check on its contents.
        return ApiActionResult.Success(_runtimeStatisticsProvider.GetThreadPressureStatistic());
    }
}
