using System.IO;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Modularity;
using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.Backend.AI;

/// <summary>
/// The AI device layer: the devices inference runs on and their test (<see cref="IDeviceEval"/>), and the AI settings,
/// kept in the profile's <c>settings</c> folder (<see cref="IAiSettingRepository"/>). The app services of the AI app part
/// (ai/device, ai/setting) answer from them. The GPU info service (<see cref="GpuInfoService"/>) checks the GPU the setting names at
/// startup and tries a GPU newly set.
/// </summary>
internal class AIModule : PriravioModule
{
    public const string SettingsFolderName = "settings";

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var profileDirectory = EnvironmentInfo.GetProfileDirectory(context.Configuration);
        var settingsDirectory = Path.Combine(profileDirectory.Path, SettingsFolderName);
        context.Services.AddSingleton<IAiSettingRepository>(new AiSettingRepository(settingsDirectory));
        context.Services.AddSingleton<IDeviceEval, DeviceEval>();
        context.Services.AddSingleton<IAISettingProvider, AiSettingsAccessor>();
        context.Services.AddSingleton<GpuInfoService>();
        context.Services.AddSingleton<IAsyncInitService>(provider => provider.GetRequiredService<GpuInfoService>());
        context.Services.AddSingleton<VeltaZa.Indexing.Contracts.IDeviceInfoEnhancer, GpuDeviceInfoEnhancer>();
    }
}
