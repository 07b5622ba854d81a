/*
 * An ABP module that passes the application configuration to ThirdPartyConfiguration before
 * services are configured. DependsOn makes the three listed modules load first.
 */
namespace DrasaTec.Backend.Application.Host;

/// <summary>
/// 第三方引用启动
/// </summary>
[DependsOn(typeof(PriravioStartupConfigurationModule), typeof(RefLibraryModule), typeof(PriravioDataNhibernateModule))]
public class AppThirdPartyStartup : AbpModule
{
    public override void PreConfigureServices(ServiceConfigurationContext context)
    {
        ThirdPartyConfiguration.Configure(context.GetConfiguration());
    }

    /// <summary>
    /// Adds nothing beyond the base module behaviour.
    /// </summary>
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
    }
}
