using System;
using System.Diagnostics;

/// <summary>
/// 处理器数量与进程处理器亲和性
/// </summary>
internal static class ProcessorAffinityHelper
{
    /// <summary>
    /// 允许的 CPU 百分比对应的处理器数量（下限 1）
    /// </summary>
    public static int GetProcessorCount(double allowedCpuPercentage)
    {
        var count = (int)Math.Round(Environment.ProcessorCount * allowedCpuPercentage / 100d);
        return Math.Clamp(count, 1, Environment.ProcessorCount);
    }

    /// <summary>
    /// 将当前进程限制在前 processorCount 个处理器上
    /// </summary>
    public static void SetProcessorAffinity(int processorCount)
    {
        var count = Math.Clamp(processorCount, 1, Math.Min(Environment.ProcessorCount, IntPtr.Size * 8));
        var mask = count >= IntPtr.Size * 8 ? -1L : (1L << count) - 1;
        if (OperatingSystem.IsWindows() || OperatingSystem.IsLinux())
        {
            Process.GetCurrentProcess().ProcessorAffinity = new IntPtr(mask);
        }
    }
}
