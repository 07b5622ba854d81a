using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio.ErrorHandling;

namespace VeltaZa.Backend.AI;

/// <summary>
/// The machine's AI devices: the CPU, and the GPUs DXGI lists (on Windows; elsewhere there are none and inference runs on
/// the CPU). A test runs one trial inference through the program's <see cref="IPredicationTester"/> on the device and
/// takes its time.
/// </summary>
internal class DeviceEval : IDeviceEval
{
    private const int TestBatchSize = 1;

    private readonly IPredicationTester? _predicationTester;
    private readonly ILogger<DeviceEval> _logger;

    public DeviceEval(IServiceProvider provider, ILogger<DeviceEval> logger)
    {
        _predicationTester = provider.GetService<IPredicationTester>();
        _logger = logger;
    }

    public DeviceEvalReport AvailableDevice(bool runTest)
    {
        var gpus = GetGpus()
            .Select(gpu => new DeviceEvalResult2.Gpu(ToHardware(gpu), runTest ? Test(new GpuExecutionDeviceInfo(gpu)) : null))
            .ToArray();
        var cpuInfo = new CpuInfo(Environment.ProcessorCount);
        var cpu = new DeviceEvalResult2.Cpu(new CpuHardware(cpuInfo.ProcessorCount),
            runTest ? Test(new CpuExecutionDeviceInfo(cpuInfo)) : null);
        var available = gpus
            .Where(gpu => gpu.Result?.Exception == null)
            .OrderByDescending(gpu => gpu.Hardware.DedicatedVideoMemory)
            .FirstOrDefault();
        return new DeviceEvalReport(cpu, available, gpus);
    }

    public DeviceEvalReport? TestAvailableDevice()
    {
        if (GetGpus().Count == 0)
        {
            return null;
        }

        var report = AvailableDevice(true);
        return report.Gpu == null ? null : report;
    }

    public DeviceEvalReport TestBestDevice()
    {
        return AvailableDevice(true);
    }

    public DeviceEvalResult2.Gpu GetDeviceInfo(int deviceId)
    {
        var gpu = OperatingSystem.IsWindows() ? GpuDeviceQuery.TryGetDevice(deviceId) : null;
        if (gpu == null)
        {
            throw new BusinessException("SpecifiedGpuDeviceNotFound", "指定的GPU设备不存在", null, null, LogLevel.Warning);
        }

        return new DeviceEvalResult2.Gpu(ToHardware(gpu), Test(new GpuExecutionDeviceInfo(gpu)));
    }

    private static List<VeltaZa.AI.GpuInfo> GetGpus()
    {
        if (!OperatingSystem.IsWindows())
        {
            return [];
        }

        return GpuDeviceQuery.GetAvailableDevices(out _) ?? [];
    }

    private static GpuHardware ToHardware(VeltaZa.AI.GpuInfo gpu)
    {
        return new GpuHardware(gpu.DeviceId, gpu.DedicatedVideoMemory);
    }

    private EvalResult Test(ExecutionDeviceInfo deviceInfo)
    {
        var predicationTester = _predicationTester;
        if (predicationTester == null)
        {
            throw new BusinessException("PredicationTesterNotFound", "未找到合适的 AI 推理性能测试器", null, null, LogLevel.Warning);
        }

        var stopwatch = Stopwatch.StartNew();
        try
        {
            predicationTester.Predicate(deviceInfo, TestBatchSize, () => stopwatch.Restart());
            var elapsed = stopwatch.ElapsedMilliseconds;
            _logger.LogInformation("[DeviceEval] {DeviceType} 测试推理耗时：{Elapsed}ms", deviceInfo.Type, elapsed);
            return new EvalResult(elapsed);
        }
        catch (Exception exception)
        {
            _logger.LogWarning(exception, "[DeviceEval] {DeviceType} 测试失败", deviceInfo.Type);
            return new EvalResult(exception);
        }
    }
}
