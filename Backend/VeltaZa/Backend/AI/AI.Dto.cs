/*
 * Data types that describe the outcome of evaluating devices for AI execution. A DeviceEvalInfo2
 * groups one CPU evaluation, an optional selected GPU evaluation, every GPU evaluation and the
 * best overall evaluation. Each evaluation pairs an EvalResult, which holds an execution time or
 * an exception, with a device. The generic EvalInfo<TDevice> takes its device type from the
 * device, so CPU and GPU results can be compared through the base EvalInfo. Devices likewise put
 * an ExecutionDeviceType on top of typed hardware details: processor count for CPUs, and device id
 * plus dedicated video memory for GPUs.
 */
using System;

namespace VeltaZa.Backend.AI;
partial class DeviceEvalInfo2
{
    public DeviceEvalInfo2(CpuEvalInfo cpu, GpuEvalInfo? gpu, EvalInfo best, GpuEvalInfo[] gpus)
    {
        Cpu = cpu;
        Gpu = gpu;
        Best = best;
        Gpus = gpus;
    }
    public CpuEvalInfo Cpu { get; init; }
    public GpuEvalInfo? Gpu { get; init; }
    public GpuEvalInfo[] Gpus { get; init; }
    /// <summary>
    /// Typed as the non-generic EvalInfo so it can hold either a CPU or a GPU evaluation.
    /// </summary>
    public EvalInfo Best { get; init; }
}
class CpuEvalInfo : EvalInfo<CpuDevice>
{
    public CpuEvalInfo(EvalResult result, CpuDevice device) : base(result, device)
    {
    }
}
class GpuEvalInfo : EvalInfo<GpuDevice>
{
    public GpuEvalInfo(EvalResult result, GpuDevice device) : base(result, device)
    {
    }
}
class EvalInfo<TDevice> : EvalInfo where TDevice : HardwareDevice
{
    public TDevice Device { get; }
    /// <summary>
    /// The base call reads device.Type, so a null device throws NullReferenceException before
    /// Device is assigned.
    /// </summary>
    public EvalInfo(EvalResult result, TDevice device) : base(result, device.Type)
    {
        Device = device;
    }
}
class EvalInfo
{
    public EvalInfo(EvalResult result, ExecutionDeviceType deviceType)
    {
        Result = result;
        DeviceType = deviceType;
    }
    public EvalResult Result { get; }
    public ExecutionDeviceType DeviceType { get; }
}
class EvalResult
{
    /// <summary>
    /// The exception constructor leaves ExecutionTime at 0 as well, so check Exception before
    /// treating a zero time as a measured result.
    /// </summary>
    public EvalResult(long executionTime = 0)
    {
        ExecutionTime = executionTime;
    }
    public EvalResult(Exception exception)
    {
        Exception = exception;
    }
    public long ExecutionTime { get; }
    public Exception? Exception { get; }
}
class HardwareDevice
{
    public HardwareDevice(ExecutionDeviceType type)
    {
        Type = type;
    }
    public ExecutionDeviceType Type { get; init; }
}
class HardwareDevice<THardware> : HardwareDevice
{
    public HardwareDevice(ExecutionDeviceType type, THardware hardware) : base(type)
    {
        Hardware = hardware;
    }
    public THardware Hardware { get; init; }
}
class CpuDevice : HardwareDevice<CpuHardware>
{
    public CpuDevice(ExecutionDeviceType type, CpuHardware hardware) : base(type, hardware)
    {
    }
}
class GpuDevice : HardwareDevice<GpuHardware>
{
    public GpuDevice(ExecutionDeviceType type, GpuHardware hardware) : base(type, hardware)
    {
    }
}
class CpuHardware
{
    public CpuHardware(int processorCount)
    {
        ProcessorCount = processorCount;
    }
    public int ProcessorCount { get; set; }
}
class GpuHardware
{
    public GpuHardware(int deviceId, ulong dedicatedVideoMemory)
    {
        DeviceId = deviceId;
        DedicatedVideoMemory = dedicatedVideoMemory;
    }
    public int DeviceId { get; set; }
    public ulong DedicatedVideoMemory { get; set; }
    public override string ToString()
    {
        // For example, id 0 with 8589934592 bytes formats as "deviceId:0,
        // DedicatedVideoMemory:8589934592".
        return $"deviceId:{DeviceId}, DedicatedVideoMemory:{DedicatedVideoMemory}";
    }
}
