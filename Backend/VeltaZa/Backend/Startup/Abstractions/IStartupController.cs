using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace VeltaZa.Backend.Startup.Abstractions
{
    /// <summary>
    /// The startup controller's API (the same as 010's IStartupStatusAppService).
    /// </summary>
    internal interface IStartupController
    {
        Task<StartupStatusInformation> GetStartupStatusDetail();

        Task<PerformanceModeModel> GetPerformanceMode();

        Task<ApiActionResult<object>> ChangePerformanceMode(PerformanceModeModel model);
    }
}
