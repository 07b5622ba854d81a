using Microsoft.AspNetCore.SignalR;

/// <summary>
/// 后端推送给前端的 SignalR 集线器：调试、提示和后台任务的消息
/// </summary>
internal class AutoStartupHub : Hub
{
}
