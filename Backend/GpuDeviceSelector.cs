using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using Priravio.ErrorHandling;
using VeltaZa.AI;
using VeltaZa.Backend.AI;

/// <summary>
/// The GPUs of the GPU info service (<see cref="GpuInfoService"/>): whether the machine has one (DXGI lists them on Windows;
/// elsewhere there are none), the GPU to run on, untested or tested with a trial inference, and the trial of one GPU.
/// </summary>
internal static class GpuDeviceSelector
{
    private const int TestBatchSize = 1;

    /// <summary>Whether the machine has a GPU.</summary>
    public static bool HasGpu()
    {
        return GetGpus().Count > 0;
    }

    /// <summary>The GPU to run on, untested: the one with the most memory; none (the CPU) when there is no GPU.</summary>
    public static GpuAllocationResult AllocateUntested(ILogger logger)
    {
        var cpu = CreateCpu();
        var best = GetGpus().OrderByDescending(gpu => gpu.DedicatedVideoMemory).FirstOrDefault();
        var allocated = best == null ? null : new GpuExecutionDevice(new DeviceAvailability(), new GpuExecutionDeviceInfo(best));
        return new GpuAllocationResult(cpu, allocated!, (ExecutionDeviceDescriptor?)allocated ?? cpu, []);
    }

    /// <summary>Each GPU tested with a trial inference; the one that ran it fastest is the one to run on, else the CPU.</summary>
    public static GpuAllocationResult eval_b(IPredicationTester tester, ILogger logger)
    {
        var cpu = CreateCpu();
        var ready = new List<GpuExecutionDevice>();
        foreach (var gpu in GetGpus())
        {
            var device = eval_a(gpu, tester);
            if (device.TestResult?.Exception != null)
            {
                logger.LogWarning(device.TestResult.Exception, "[ExecutionDeviceInit] Gpu {0} test failed", gpu.DeviceId);
                continue;
            }

            ready.Add(device);
        }

        var allocated = ready.OrderBy(device => device.TestResult!.ExecutionTime).FirstOrDefault();
        return new GpuAllocationResult(cpu, allocated!, (ExecutionDeviceDescriptor?)allocated ?? cpu, ready.ToArray());
    }

    /// <summary>The GPU <paramref name="gpu"/> with the time of a trial inference on it, or its error.</summary>
    public static GpuExecutionDevice eval_a(GpuInfo gpu, IPredicationTester? tester)
    {
        if (tester == null)
        {
            throw new BusinessException("PredicationTesterNotFound", "未找到合适的 AI 推理性能测试器", null, null, LogLevel.Warning);
        }

        var info = new GpuExecutionDeviceInfo(gpu);
        var stopwatch = Stopwatch.StartNew();
        try
        {
            tester.Predicate(info, TestBatchSize, () => stopwatch.Restart());
            var elapsed = stopwatch.ElapsedMilliseconds;
            return new GpuExecutionDevice(new DeviceAvailability(), info, new EvalResult(elapsed));
        }
        catch (Exception exception)
        {
            return new GpuExecutionDevice(new DeviceAvailability(exception), info, new EvalResult(exception));
        }
    }

    private static CpuExecutionDevice CreateCpu()
    {
        return new CpuExecutionDevice(new DeviceAvailability(), new CpuExecutionDeviceInfo(new CpuInfo(Environment.ProcessorCount)));
    }

    private static List<GpuInfo> GetGpus()
    {
        if (!OperatingSystem.IsWindows())
        {
            return [];
        }

        return GpuDeviceQuery.GetAvailableDevices(out _) ?? [];
    }
}
