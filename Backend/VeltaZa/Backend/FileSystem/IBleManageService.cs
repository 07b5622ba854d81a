using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Files of BLE devices: register a file.
/// </summary>
public interface IBleManageService
{
    Task<ApiActionResult<object>> SubmitFileAsync(SubmitBleFileInput input);
}
