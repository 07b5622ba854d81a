using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// The performance mode the back end runs in: how much of the machine's CPU it may use.
/// </summary>
public interface IPerformanceModeManager
{
    Task<PerformanceModes> GetPerformanceModeAsync();

    Task<ApiActionResult<object>> ChangePerformanceModeAsync(PerformanceModes mode);
}
