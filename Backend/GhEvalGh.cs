/*
 * Maps CPU-limit settings between three forms: a percentage, a PerformanceMode level, and values
 * derived from a level (factor, thread priority, processor count, JobObject rate).
 * SetCpuLimitPercent records the percentage, then Apply turns it into a processor count. Apply
 * stores that count as the process-wide CpuUsageLimit through ProcessCpuLimit and, on Windows or
 * Linux, sets processor affinity to it. ToMaxCpuPercentage reads that stored limit back, so its
 * result depends on what Apply last set. The two conversions are not exact inverses:
 * ToPercentage(Low) gives 25, which ToPerformanceMode maps to BelowNormal.
 */
using System;
using System.Threading;
using Microsoft.Extensions.Logging;
using VeltaZa.FileSystem;

/// <summary>
/// CPU 限制配置服务
/// </summary>
internal static class CpuLimitHelper
{
    public const bool DefaultEnabled = true;

    /// <summary>
    /// Stays null until SetCpuLimitPercent runs; Apply alone never writes it.
    /// </summary>
    private static float? currentPercentage;

    /// <summary>
    /// 启用 CPU 限制的配置键
    /// </summary>
    public const string EnabledKey = "cpu-limit";

    /// <summary>
    /// 允许的 CPU 百分比的配置键
    /// </summary>
    public const string PercentageKey = "cpu-limit-percentage";

    /// <summary>
    /// 当前配置的 CPU 百分比
    /// </summary>
    public static float? CurrentPercentage
    {
        get { return currentPercentage; }
        private set { currentPercentage = value; }
    }

    /// <summary>
    /// 将 CPU 百分比转换为对应的性能模式
    /// </summary>
    public static PerformanceMode ToPerformanceMode(float allowedCpuPercentage)
    {
        // Thresholds are checked in rising order, so the first bound that holds wins; for example
        // 15 maps to Low and 45 maps to Normal.
        if (allowedCpuPercentage <= 10f)
        {
            return PerformanceMode.Lowest;
        }
        if (allowedCpuPercentage <= 20f)
        {
            return PerformanceMode.Low;
        }
        if (allowedCpuPercentage <= 40f)
        {
            return PerformanceMode.BelowNormal;
        }
        if (allowedCpuPercentage <= 50f)
        {
            return PerformanceMode.Normal;
        }
        // This bound is strict while the others are inclusive, so exactly 60 maps to High, and
        // 59.9 maps to AboveNormal.
        if (allowedCpuPercentage < 60f)
        {
            return PerformanceMode.AboveNormal;
        }
        if (allowedCpuPercentage <= 70f)
        {
            return PerformanceMode.High;
        }
        if (allowedCpuPercentage <= 80f)
        {
            return PerformanceMode.Full;
        }
        // Any value above 80 lands here, including 100, so ToPercentage(Full) = 100 maps back to
        // Auto rather than Full.
        return PerformanceMode.Auto;
    }

    /// <summary>
    /// 配置 CPU 限制（记录百分比后应用）
    /// </summary>
    /// <param name="allowedCpuPercentage">CPU 限制级别（百分比）</param>
    /// <param name="logger">日志记录器</param>
    public static void SetCpuLimitPercent(float allowedCpuPercentage, ILogger logger = null)
    {
        // The percentage is recorded before applying, so CurrentPercentage holds the value even if
        // Apply throws later.
        CurrentPercentage = new float?(allowedCpuPercentage);
        Apply(allowedCpuPercentage, logger);
    }

    /// <summary>
    /// 按百分比应用 CPU 限制
    /// </summary>
    public static void Apply(float allowedCpuPercentage, ILogger logger = null)
    {
        // Unlike ToUsageLimit, there is no range check and no lower bound of 1 here; the count is
        // passed on exactly as GetProcessorCount returns it.
        int num = ProcessorAffinityHelper.GetProcessorCount((double)allowedCpuPercentage);
        // Replaces the process-wide limit that ToMaxCpuPercentage later reads.
        ProcessCpuLimit.SetCurrent(new CpuUsageLimit(allowedCpuPercentage, num));
        if (logger != null)
        {
            logger.LogInformation("[CpuLimit] usageLimit: {usageLimit}%, allowedProcessorCount: {allowedProcessorCount}", allowedCpuPercentage, num);
        }
        // On other platforms only the stored limit changes and affinity is left as it is.
        if (OperatingSystemInfo.IsRunningOnWindows() || OperatingSystemInfo.IsRunningOnLinux())
        {
            ProcessorAffinityHelper.SetProcessorAffinity(num);
        }
    }

    /// <summary>
    /// 将 CPU 使用率（0-100）转换为允许的处理器数量（下限 1）
    /// </summary>
    public static CpuUsageLimit ToUsageLimit(float allowedCpuPercentage)
    {
        // Only values above 100 throw; values at or below 0 are treated as "no limit" in the next
        // branch.
        if (allowedCpuPercentage > 100f)
        {
            throw new ArgumentOutOfRangeException("allowedCpuPercentage", "允许的 CPU 百分比必须在 0 到 100 之间");
        }
        // Values within 0.1 of 100 (for example 99.95) are snapped to exactly 100 with every
        // processor allowed.
        if (allowedCpuPercentage <= 0f || Math.Abs(allowedCpuPercentage - 100f) < 0.1)
        {
            int processorCount = Environment.ProcessorCount;
            return new CpuUsageLimit(100f, processorCount);
        }
        int num = ProcessorAffinityHelper.GetProcessorCount((double)allowedCpuPercentage);
        // Keeps at least one processor, so a small percentage such as 1 still yields a limit of 1.
        num = Math.Max(1, num);
        return new CpuUsageLimit(allowedCpuPercentage, num);
    }

    /// <summary>
    /// 将 <see cref="T:VeltaZa.FileSystem.PerformanceMode" /> 枚举值转换为对应的 CPU 百分比（0-100）
    /// </summary>
    public static float ToPercentage(PerformanceMode mode)
    {
        switch (mode)
        {
            case PerformanceMode.Lowest:
                return 10f;
            case PerformanceMode.Low:
                return 25f;
            case PerformanceMode.BelowNormal:
                return 40f;
            case PerformanceMode.Normal:
                return 50f;
            case PerformanceMode.AboveNormal:
                return 60f;
            case PerformanceMode.High:
                return 70f;
            case PerformanceMode.Full:
                return 100f;
            case PerformanceMode.Auto:
                // Auto and any unlisted value both fall back to the same 50 as Normal.
                return 50f;
            default:
                return 50f;
        }
    }

    /// <summary>
    /// 将 <see cref="T:VeltaZa.Configuration.Config.CpuLimitMode" /> 枚举值转换为对应的 CPU 百分比（0-100）
    /// </summary>
    public static float ToPercentage(PerformanceModeSetting policy)
    {
        // Only the on-battery mode of the setting is used here.
        return ToPercentage(GetBatteryMode(policy));
    }

    /// <summary>
    /// 将 <see cref="T:VeltaZa.FileSystem.PerformanceMode" /> 转换为 CPU 百分比浮点系数
    /// </summary>
    public static float ToFactor(this PerformanceMode mode)
    {
        switch (mode)
        {
            case PerformanceMode.High:
                return 1f;
            case PerformanceMode.Normal:
                return 0.5f;
            case PerformanceMode.Auto:
                return 0.5f;
            case PerformanceMode.Full:
                // Full is the only level with a factor above 1; unlisted values fall back to 1,
                // the same as High.
                return 1.5f;
            case PerformanceMode.AboveNormal:
                return 0.6f;
            case PerformanceMode.Low:
                return 0.2f;
            case PerformanceMode.Lowest:
                return 0.1f;
            case PerformanceMode.BelowNormal:
                return 0.3f;
            default:
                return 1f;
        }
    }

    /// <summary>
    /// 将 CPU 节流模式转换为最大 CPU 百分比整数
    /// </summary>
    public static int ToMaxCpuPercentage(PerformanceMode mode)
    {
        // Scales the processor count of the limit last stored by Apply, so calling this before any
        // limit is set gives whatever ProcessCpuLimit holds by default.
        CpuUsageLimit usage = ProcessCpuLimit.GetCurrent();
        int value = usage.GetProcessorCount();
        float result;
        switch (mode)
        {
            case PerformanceMode.Lowest:
                result = value * 0.1f;
                break;
            case PerformanceMode.Low:
                result = value * 0.2f;
                break;
            case PerformanceMode.BelowNormal:
                result = value * 0.3f;
                break;
            case PerformanceMode.Normal:
            // Auto shares Normal's 0.4 factor here, although ToFactor gives both levels 0.5.
            case PerformanceMode.Auto:
                result = value * 0.4f;
                break;
            case PerformanceMode.AboveNormal:
                result = value * 0.5f;
                break;
            case PerformanceMode.High:
                result = value * 0.7f;
                break;
            // Full and unlisted values keep the whole processor count.
            default:
                result = value;
                break;
        }
        // Results under 1 are raised to 1; for example, Lowest on 8 processors gives 0.8, which
        // becomes 1.
        if (result < 1f)
        {
            return 1;
        }
        // The cast truncates: High on 8 processors gives 5.6, which becomes 5.
        return (int)result;
    }

    /// <summary>
    /// 将 CPU 节流模式转换为 Windows 10+ JobObject CpuRate 单位（1/100）
    /// </summary>
    public static int ToJobObjectCpuRate(PerformanceMode mode)
    {
        switch (mode)
        {
            case PerformanceMode.Lowest:
                return 10;
            case PerformanceMode.Low:
                return 20;
            case PerformanceMode.BelowNormal:
                return 100;
            // Only the three lowest levels get a nonzero rate; every other level returns 0.
            default:
                return 0;
        }
    }

    /// <summary>
    /// 将 <see cref="T:VeltaZa.FileSystem.PerformanceMode" /> 转换为对应的 <see cref="T:System.Threading.ThreadPriority" />
    /// </summary>
    public static ThreadPriority ToThreadPriority(PerformanceMode mode)
    {
        switch (mode)
        {
            case PerformanceMode.BelowNormal:
                return ThreadPriority.BelowNormal;
            case PerformanceMode.AboveNormal:
                return ThreadPriority.AboveNormal;
            case PerformanceMode.Auto:
                return ThreadPriority.Normal;
            case PerformanceMode.Low:
                return ThreadPriority.BelowNormal;
            case PerformanceMode.Normal:
                return ThreadPriority.Normal;
            case PerformanceMode.Lowest:
                return ThreadPriority.Lowest;
            case PerformanceMode.High:
                return ThreadPriority.AboveNormal;
            case PerformanceMode.Full:
                // Full is the only level that maps to Highest, and Lowest is the only level that
                // maps to Lowest.
                return ThreadPriority.Highest;
            default:
                return ThreadPriority.Normal;
        }
    }

    /// <summary>
    /// 取电池策略中电池供电时使用的 CPU 模式
    /// </summary>
    public static PerformanceMode GetBatteryMode(this PerformanceModeSetting policy)
    {
        return policy.OnBattery;
    }
}
