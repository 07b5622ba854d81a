/*
 * Restricts the current process to a share of its logical processors by turning a percentage into
 * a processor count and that count into an affinity bitmask. The double overload checks the range,
 * gets a count from ComputeAffinityForCpu and passes it to the int overload, which sets that many
 * low bits and assigns them to ProcessorAffinity. HasCpuCore stores its first answer in a static
 * field.
 */
using System.Runtime.Versioning;
using System.Diagnostics;

namespace VeltaZa.Backend.Library
{
    /// <summary>
    /// CPU 限制
    /// </summary>
	internal partial class CpuLimiter
	{
        private static int? cachedThreadCount;

        /// <summary>
        /// Null until HasCpuCore first runs; after that it holds the first comparison result.
        /// </summary>
        private static bool? hasCpuCore;

		/// <summary>
		/// 设置 CPU 限制
		/// </summary>
		/// <param name="allowedCpuPercentage">允许的 CPU 百分比 (0-100)</param>
        [SupportedOSPlatform("windows")]
        [SupportedOSPlatform("linux")]
        public static void LimitCpu(double allowedCpuPercentage)
        {
            if (allowedCpuPercentage > 100)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(allowedCpuPercentage), "允许的 CPU 百分比必须在 0 到 100 之间"
                );
            }

            LimitCpu(ComputeAffinityForCpu(allowedCpuPercentage));
        }

        /// <summary>
        /// 设置 CPU 限制
        /// </summary>
        /// <param name="allowedCpuPercentage">允许使用的处理器数量</param>
        [SupportedOSPlatform("windows")]
        [SupportedOSPlatform("linux")]
        public static void LimitCpu(int allowedCpuPercentage)
        {
            var currentProcess = Process.GetCurrentProcess();
            var threadCount = GetThreadCount();
            var totalProcessors = Environment.ProcessorCount;
            var affinityMaskUsed = totalProcessors / threadCount;

            IntPtr processAffinity = IntPtr.Zero;
            // The argument is a processor count, not a percentage, so one bit is set per allowed
            // processor.
            for (int i = 0; i < allowedCpuPercentage; i++)
            {
                // Arithmetically this yields i itself; with affinityMaskUsed 2 and i 3, 3/2*2 +
                // 3%2 = 2 + 1 = 3.
                var processorIndex = i / affinityMaskUsed * affinityMaskUsed + i % affinityMaskUsed;
                if (processorIndex >= totalProcessors)
                {
                    // Indices past the last processor fold onto the highest one, so a count above
                    // ProcessorCount sets no extra bits.
                    processorIndex = totalProcessors - 1;
                }
                // The 1L shift sets bit processorIndex in a 64-bit value.
                processAffinity = (IntPtr)(processAffinity | (1L << processorIndex));
            }
            currentProcess.ProcessorAffinity = processAffinity;
        }

        /// <summary>
        /// 计算 CPU 亲和性
        /// </summary>
        /// <param name="allowedCpuPercentage">允许的 CPU 百分比 (0-100)</param>
        /// <returns>计算出的处理器数量</returns>
        public static int ComputeAffinityForCpu(double allowedCpuPercentage)
	    {
            if (allowedCpuPercentage > 100)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(allowedCpuPercentage), "允许的 CPU 百分比必须在 0 到 100 之间"
                );
            }

		    var logicalProcessors = Environment.ProcessorCount;

		    var threadCount = GetThreadCount();
            // Zero or below and anything within 0.1 of 100 (such as 99.95) both mean every logical
            // processor.
            if (allowedCpuPercentage <= 0)
            {
                return logicalProcessors;
            }
            else if (Math.Abs(allowedCpuPercentage - 100.0) < 0.1)
            {
                return logicalProcessors;
            }
		    else if (HasCpuCore() && threadCount < logicalProcessors)
            {
                var overCommitFactor = 1.5; // 默认为1.5倍过分配
                // With threadCount 4 at 50%, ceil(4 × 1.5 × 0.5) = 3, then clamped to between 1
                // and the logical count.
                var overCommittedProcessors = (int)Math.Ceiling(threadCount * overCommitFactor * (allowedCpuPercentage / 100.0));
                return Math.Max(1, Math.Min(overCommittedProcessors, logicalProcessors));
            }
            else
            {
                // With 8 logical processors at 30%, ceil(8 × 0.3) = ceil(2.4) = 3.
                var processorCount = (int)Math.Ceiling(logicalProcessors * (allowedCpuPercentage / 100));

                return Math.Max(1, processorCount); // 确保至少返回1
            }
	    }

        /// <summary>
        /// 逻辑处理器数是否多于线程数
        /// </summary>
        public static bool HasCpuCore()
        {
            // Later calls return the cached value even if GetThreadCount would now give a
            // different answer.
            if (hasCpuCore.HasValue)
            {
                return hasCpuCore.Value;
            }

            var logicalProcessors = Environment.ProcessorCount;
            var threadCount = GetThreadCount();

            hasCpuCore = logicalProcessors > threadCount;
            return hasCpuCore.Value;
        }
	}
}
