/*
 * Accepts an ApplicationReport on POST api/report/send, passes it to the static MicroReport.Send,
 * and answers with an empty success result once Send returns.
 */
using Microsoft.AspNetCore.Mvc;
using Priravio.Ddd.Infrastructure.Aop;
using VeltaZa.Backend.Startup;

namespace VeltaZa.Backend.App.Controllers;

/// <summary>
/// Structured application entries endpoint.
/// </summary>
[Route("api/report")]
[ApiController]
public class ReportController : ControllerBase
{
    [TrackingBehavior]
    [MethodName("上报")]
    [HttpPost("send")]
    public ApiActionResult<object> Send(ApplicationReport request)
    {
        MicroReport.Send(request);
        return ApiActionResult.Success();
    }
}
