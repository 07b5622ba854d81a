/*
 * Exposes account operations by forwarding each call to the injected gh_eval_cz instance and
 * returning its result unchanged, while GetTest alone just echoes its input. The only state is
 * that reference, which the constructor stores while it passes the service provider on to the base
 * class.
 */
using System;
using VeltaZa.Clients;

namespace VeltaZa.Backend;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json.Linq;
using VeltaZa.Backend.Redux.Eval;

/// <summary>
/// 课堂评估实时计算API控制器
/// </summary>
class AccountAppService : ApplicationServiceBase
{
    /// <summary>
    /// Assigned once in the constructor and read by every account method below.
    /// </summary>
    private readonly gh_eval_cz _evalAppService;

    public AccountAppService(gh_eval_cz evalAppService, IServiceProvider serviceProvider) : base(serviceProvider)
    {
        _evalAppService = evalAppService;
    }
    public string GetTest(string value)
    {
        return value;
    }
    /// <summary>
    /// 获取当前实时评估的数据
    /// </summary>
    /// <param name="request">实时评估查询请求，可包含时间戳用于获取历史截面数据</param>
    /// <returns>当前评估数据</returns>
    public async Task<UserInfo> SignUpAsync(SignUpRequest request)
    {
        return await _evalAppService.eval_a(request);
    }

    /// <summary>
    /// 获取指定任务的完成率列表
    /// </summary>
    /// <param name="request">任务完成率查询请求，可包含时间戳用于获取历史截面数据</param>
    /// <returns>任务完成率列表</returns>
    public async Task<StartupPair> SignInAsync(PasswordTokenRequest request)
    {
        // Uses the same eval_a name as SignUpAsync and GetCurrentUserAsync, and the argument type
        // picks which overload runs.
        return await _evalAppService.eval_a(request);
    }

    /// <summary>
    /// 获取当前实时评估的数据
    /// </summary>
    /// <param name="value">传递给评估服务的标志</param>
    /// <returns>当前评估数据</returns>
    public async Task<UserInfo> GetCurrentUserAsync(bool value = false)
    {
        return await _evalAppService.eval_a(value);
    }

    /// <summary>
    /// 获取所有任务的平均答题时间
    /// </summary>
    /// <returns>平均答题时间结果</returns>
    public Task<TokenResponse> RefreshTokenAsync()
    {
        // Not async, so the task from eval_h is handed back without being awaited here.
        return _evalAppService.eval_h();
    }

    /// <summary>
    /// 获取所有任务的完成率列表
    /// </summary>
    /// <returns>任务完成率列表</returns>
    public async Task<StartupPair> SignOut()
    {
        return await _evalAppService.eval_g();
    }
}
