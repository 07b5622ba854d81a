/*
 * Exposes startup-service operations under api/Startup/{action}, and every action accepts both GET
 * and POST. Each action fetches the startup service from AppOptions.Instance on every call and
 * delegates the work to it. The status and diagnostic actions catch any exception and return it
 * inside the response body. The remaining actions let exceptions propagate.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using VeltaZa.Backend.Startup.Abstractions;
using VeltaZa.Common;

namespace VeltaZa.Backend.App.Controllers;

[ApiController]
[Route("api/Startup/[action]")]
internal class StartupController : StartupControllerBase, IStartupController
{
    public StartupController(IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
    }

    [HttpGet]
    [HttpPost]
    public async Task<StartupStatusInformation> GetStartupStatusDetail()
    {
        try
        {
            // If the service lookup or the status call throws, the catch below still produces a
            // normal response.
            return await AppOptions.Instance.GetStartupServiceInstance().GetStartupStatus();
        }
        catch (Exception ex)
        {
            // Returns only the exception inside StartupState, with the other status fields left at
            // their defaults, so callers must check it.
            return new StartupStatusInformation { StartupState = new StartupStateInformation { Exception = ex } };
        }
    }

    [HttpGet]
    [HttpPost]
    public async Task<StartupDiagnosticInformation> GetStartupDiagnosticDetail()
    {
        try
        {
            return await AppOptions.Instance.GetStartupServiceInstance().GetStartupDiagnosticInfo();
        }
        catch (Exception ex)
        {
            return new StartupDiagnosticInformation { StartupState = new StartupStateInformation { Exception = ex } };
        }
    }

    /// <summary>
    /// Hide app console window.
    /// </summary>
    [HttpGet]
    [HttpPost]
    public async Task<IActionResult> HideConsole()
    {
        ConsoleUtility.HideConsole();

        return Result().ToActionResult();
    }

    [HttpPost]
    [HttpGet]
    public async Task<IActionResult> StopService(bool wait = true)
    {
        // The wait argument defaults to true when the request omits it and is passed through
        // unchanged.
        await AppOptions.Instance.GetStartupServiceInstance().StopServiceAsync(wait);
        return Result(T("成功")).ToActionResult();
    }

    /// <summary>
    /// Full process exit.
    /// </summary>
    [HttpGet]
    [HttpPost]
    public async Task<IActionResult> TerminateApplication()
    {
        // The success result is built only after the termination call's task completes.
        await AppOptions.Instance.GetStartupServiceInstance().TerminateAppProcessAsync();
        return Result(T("成功")).ToActionResult();
    }

    [HttpGet]
    [HttpPost]
    public async Task<PerformanceModeModel> GetPerformanceMode()
    {
        return (await AppOptions.Instance.GetStartupServiceInstance().GetPerformanceMode()).ToModel();
    }

    [HttpGet]
    [HttpPost]
    public async Task<ApiActionResult<object>> ChangePerformanceMode([FromBody] PerformanceModeModel model)
    {
        // The incoming model is converted to a PerformanceMode before being handed to the service.
        // The result is returned as ApiActionResult, without the ToActionResult conversion the
        // other actions use.
        await AppOptions.Instance.GetStartupServiceInstance().ChangePerformanceMode(new PerformanceMode(model));
        return Result(T("性能模式已调整，稍后生效"));
    }
}
