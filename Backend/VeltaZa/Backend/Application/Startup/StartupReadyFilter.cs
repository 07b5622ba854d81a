/*
 * Holds each MVC action until the startup manager's wait task finishes, except two status and
 * diagnostic actions on the Startup controller, which run at once. A static flag shared by all
 * filter instances skips the wait check once any request has passed it. An exception from the wait
 * is rethrown, so that request fails and the flag stays unset.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.Application.Startup;

internal class StartupReadyFilter : IAsyncActionFilter
{
    private readonly IStartupInitializeManager _startupService;
    private readonly ILogger<StartupReadyFilter> _logger;
    /// <summary>
    /// Set only after a successful wait and never reset, so later requests skip the startup check
    /// entirely.
    /// </summary>
    private static bool s_isReady;

    public StartupReadyFilter(IStartupInitializeManager startupService, ILogger<StartupReadyFilter> logger)
    {
        _startupService = startupService;
        _logger = logger;
    }

    public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        // Bypassing the wait keeps startup status and diagnostics reachable while startup is still
        // running.
        if (IsStartupStatusRequest(context))
        {
            await next();
            return;
        }
        if (!s_isReady && !_startupService.WaitForStartupAsync().IsCompleted)
        {
            try
            {
                await _startupService.WaitForStartupAsync();
            }
            catch (Exception)
            {
                throw;
            }
        }
        s_isReady = true;
        await next();
    }

    /// <summary>
    /// Matching is case-insensitive, so controller "startup" with action "getstartupstatusdetail"
    /// also matches; a missing controller or action route value means no match.
    /// </summary>
    private static bool IsStartupStatusRequest(ActionExecutingContext context)
    {
        var routeValues = context.ActionDescriptor.RouteValues;
        if (!routeValues.TryGetValue("controller", out var controller))
        {
            return false;
        }
        if (!routeValues.TryGetValue("action", out var action))
        {
            return false;
        }
        if (!string.Equals(controller, "Startup", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }
        return string.Equals(action, "GetStartupStatusDetail", StringComparison.OrdinalIgnoreCase)
            || string.Equals(action, "GetStartupDiagnosticDetail", StringComparison.OrdinalIgnoreCase);
    }
}
