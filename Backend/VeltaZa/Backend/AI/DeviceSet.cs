/*
 * Remote service under "ai/setting" that checks and stores the AI device setting.
 * SetDeviceAutomatically inspects the GPU section only when it is present and enabled. An explicit
 * DeviceId is checked through GetDeviceInfo. Otherwise the GPU picked by AvailableDevice(false) is
 * used, and it is looked up again by id when it has no Result. Any recorded test exception throws
 * before SetAsync runs, so a GPU whose test failed is not saved; GetDevice reads the stored
 * setting back.
 */
using Priravio.AspNetCore.Mvc.Conventions;
using Priravio.DependencyInjection;
using Priravio.Ddd.AppServices;
using Priravio.Ddd.Repositories;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace VeltaZa.Backend.AI;
/// <summary>
/// ai设备配置管理
/// </summary>
[RemoteService(Name = "ai/setting")]
internal class DeviceSet: Priravio.Ddd.AppServices.Service
{
    private readonly IAiSettingRepository _deviceRepository;
    private readonly IDeviceEval _deviceEval;
    private readonly ILogger<DeviceSet> _logger;
    public DeviceSet(IServiceProvider serviceProvider, IAiSettingRepository deviceRepository, IDeviceEval deviceEval, ILogger<DeviceSet> logger)
        : base(serviceProvider)
    {
        _deviceRepository = deviceRepository;
        _deviceEval = deviceEval;
        _logger = logger;
    }
    /// <summary>
    /// 自动配置AI设备
    /// </summary>
    /// <returns></returns>
    public async Task<AISetting> SetDeviceAutomatically(AISetting setting)
    {
        var gpu = setting.Gpu;
        if (gpu != null && gpu.Enabled)
        {
            var deviceId = gpu.DeviceId;
            if (deviceId.HasValue)
            {
                // Eval only throws on a recorded exception; on success the flow falls through to
                // saving.
                Eval(_deviceEval.GetDeviceInfo(deviceId.Value));
            }
            else
            {
                var available = _deviceEval.AvailableDevice(false).Gpu;
                if (available == null)
                {
                    throw Error("未找到合适的GPU设备");
                }
                // A candidate with no test result is evaluated again through GetDeviceInfo before
                // it is accepted.
                if (available.Result == null)
                {
                    Eval(_deviceEval.GetDeviceInfo(available.DeviceId));
                }
                else
                {
                    Eval(available);
                }
            }
        }
        // Reached when the GPU is absent or disabled, or when every check passed; the setting is
        // stored and returned as passed in.
        await _deviceRepository.SetAsync(setting);
        return setting;
    }
    void Eval(DeviceEvalResult2.Gpu info)
    {
        // A null Result or a null Exception both count as a pass; only a recorded exception fails,
        // and it is kept as the inner exception.
        var exception = info.Result?.Exception;
        if (exception != null)
        {
            throw Error($"GPU{info.DeviceId} 测试失败：{exception.Message}", exception);
        }
    }
    /// <summary>
    /// 获取ai设备配置
    /// </summary>
    /// <returns></returns>
    public AISetting GetDevice()
    {
        return _deviceRepository.Get<AISetting>();
    }
}
