using System;

/// <summary>
/// 当前进程的 CPU 使用限制
/// </summary>
internal static class ProcessCpuLimit
{
    private static CpuUsageLimit s_current = new CpuUsageLimit(100f, Environment.ProcessorCount);

    public static void SetCurrent(CpuUsageLimit usage) => s_current = usage;

    public static CpuUsageLimit GetCurrent() => s_current;
}
