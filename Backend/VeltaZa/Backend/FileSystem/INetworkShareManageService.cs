using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Files of network shares: register a file.
/// </summary>
public interface INetworkShareManageService
{
    Task<ApiActionResult<object>> SubmitFileAsync(SubmitNetFileInput input);
}
