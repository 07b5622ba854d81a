/*
 * Remote service under "ai/device" that reports device evaluations. Each endpoint delegates to
 * IDeviceEval and wraps the result with DeviceEvalInfo2.Create; the endpoints differ in which
 * evaluation they request and in how they handle a missing device.
 */
using Priravio.AspNetCore.Mvc.Conventions;
using Priravio.DependencyInjection;
using Priravio.Ddd.AppServices;
using System;

namespace VeltaZa.Backend.AI;
[RemoteService(Name = "ai/device")]
internal class Device: Priravio.Ddd.AppServices.Service
{
    private readonly IAiSettingRepository _deviceRepository;
    private readonly IDeviceEval _deviceEval;
    public Device(IServiceProvider serviceProvider, IAiSettingRepository deviceRepository, IDeviceEval deviceEval)
        : base(serviceProvider)
    {
        _deviceRepository = deviceRepository;
        _deviceEval = deviceEval;
    }
    /// <summary>
    /// 获取一个可用的GPU设备用于执行AI计算，若无可用GPU则返回空
    /// </summary>
    /// <returns></returns>
    [Obsolete]
    public DeviceEvalInfo2? GpuDeviceEval(bool runTest = false)
    {
        // runTest is forwarded to AvailableDevice, and its result goes straight to Create, unlike
        // GpuEval, which checks for null first.
        return DeviceEvalInfo2.Create(_deviceEval.AvailableDevice(runTest));
    }
    /// <summary>
    /// 获取GPU设备用于执行AI计算，若无可用GPU则返回空
    /// </summary>
    /// <returns></returns>
    public DeviceEvalInfo2? GpuEval()
    {
        var dev = _deviceEval.TestAvailableDevice();
        // A null from TestAvailableDevice becomes a null response, and Create is not called.
        return dev == null ? null : DeviceEvalInfo2.Create(dev);
    }
    /// <summary>
    /// 获取用于执行AI计算的最佳设备
    /// </summary>
    /// <returns></returns>
    public DeviceEvalInfo2 Eval()
    {
        // Create is always called here, so the return type is non-nullable.
        var dev = _deviceEval.TestBestDevice();
        return DeviceEvalInfo2.Create(dev);
    }
}
