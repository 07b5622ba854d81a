using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Startup;

/// <summary>
/// 应用生命周期管理：应用停止（宿主停止或登记的停止令牌）时取消全部后台服务
/// </summary>
internal class AppLifetimeManager : IApplicationLifetimeManager, gh_eval_bfw
{
    private readonly IHostApplicationLifetime hostApplicationLifetime;
    private readonly ILogger<AppLifetimeManager> logger;
    private readonly BackgroundServiceContainer backgroundServices = new BackgroundServiceContainer();

    public AppLifetimeManager(IHostApplicationLifetime hostApplicationLifetime, ILogger<AppLifetimeManager> logger)
    {
        this.hostApplicationLifetime = hostApplicationLifetime;
        this.logger = logger;
    }

    public BackgroundServiceContainer GetBackgroundServices() => backgroundServices;

    /// <summary>
    /// 登记停止令牌：令牌取消时停止后台服务
    /// </summary>
    public void RegisterStoppingToken(CancellationToken cancellationToken)
    {
        cancellationToken.Register(backgroundServices.Stop);
    }

    /// <summary>
    /// 监听框架启动：宿主停止时停止后台服务
    /// </summary>
    public Task InitAsync(IServiceScopeContext context)
    {
        hostApplicationLifetime.ApplicationStopping.Register(OnApplicationStopping);
        return Task.CompletedTask;
    }

    private void OnApplicationStopping()
    {
        logger.LogInformation("Application stopping, stop background services");
        backgroundServices.Stop();
    }
}
