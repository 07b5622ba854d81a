using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Priravio.Ddd.Infrastructure.Aop;
using VeltaZa.Backend.Startup;

namespace VeltaZa.Backend.App.Controllers;

/// <summary>
/// Structured crash report endpoint.
/// </summary>
[Route("api/crash")]
[ApiController]
public class CrashReportController : ControllerBase
{
    /// <summary>
    /// Stores structured crash report.
    /// </summary>
    /// <param name="request">Crash report request.</param>
    /// <returns>Store result.</returns>
    [HttpPost("store")]
    public ApiActionResult<object> Store(CrashReport request)
    {
        // The report goes to the static CrashReporter, not an injected service. Unlike the other
        // endpoints, this action has no tracking attribute.
        CrashReporter.Store(request);

        // Success is returned whenever Store returns without throwing, and the report is not
        // echoed back.
        return ApiActionResult.Success();
    }
}
