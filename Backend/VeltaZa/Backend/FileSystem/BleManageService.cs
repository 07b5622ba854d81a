// BLE devices are not reachable from this program: this service answers every request failed, saying so.
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Files of BLE devices: no BLE device is available here, so registering a file fails.
/// </summary>
internal class BleManageService : IBleManageService
{
    public Task<ApiActionResult<object>> SubmitFileAsync(SubmitBleFileInput input)
    {
        return Task.FromResult(ApiActionResult.Failed("此环境不支持BLE设备，无法登记BLE文件"));
    }
}
