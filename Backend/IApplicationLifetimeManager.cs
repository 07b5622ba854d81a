using VeltaZa.Backend.Startup;

/// <summary>
/// 应用生命周期管理：应用的后台服务
/// </summary>
internal interface IApplicationLifetimeManager
{
    BackgroundServiceContainer GetBackgroundServices();
}
