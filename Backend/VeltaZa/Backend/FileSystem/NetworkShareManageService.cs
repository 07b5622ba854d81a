// Network shares (outside servers) are not reachable from this program: this service answers every request failed, saying so.
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Files of network shares: no network share is available here, so registering a file fails.
/// </summary>
internal class NetworkShareManageService : INetworkShareManageService
{
    public Task<ApiActionResult<object>> SubmitFileAsync(SubmitNetFileInput input)
    {
        return Task.FromResult(ApiActionResult.Failed("此环境不支持网络共享，无法登记网络文件"));
    }
}
