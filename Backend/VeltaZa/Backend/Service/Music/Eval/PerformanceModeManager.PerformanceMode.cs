using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using VeltaZa.FileSystem;

namespace VeltaZa.Backend.Service.Music.Eval
{
    /// <summary>
    /// 性能模式（<see cref="IPerformanceModeManager"/>）：读取当前生效的模式；切换时应用并保存到 tz_PerformanceSetting。
    /// </summary>
    partial class PerformanceModeManager
    {
        public Task<PerformanceModes> GetPerformanceModeAsync()
        {
            return Task.FromResult(GetCurrentSettings().Mode);
        }

        public async Task<ApiActionResult<object>> ChangePerformanceModeAsync(PerformanceModes mode)
        {
            await ApplySettingAsync(new PerformanceModeSetting(mode));
            return ApiActionResult.Success();
        }
    }
}
