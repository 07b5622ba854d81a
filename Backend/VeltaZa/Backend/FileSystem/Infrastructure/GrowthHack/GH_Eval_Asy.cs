/*
 * Builds a device snapshot from the processor count and the available and total memory sizes in
 * gigabytes, then passes it through each enhancer in array order, each one receiving the previous
 * one's result.
 */
using System;
using VeltaZa.Indexing.Contracts;

namespace VeltaZa.Backend.FileSystem.Infrastructure.GrowthHack
{
    /// <summary>
    /// 设备信息提供者 — 基础设备信息依次经各增强组件处理
    /// </summary>
    internal class EnhancedDeviceInfoProvider : IDeviceInfoProvider
    {
        private readonly IDeviceInfoEnhancer[] _enhancers;

        public EnhancedDeviceInfoProvider(IDeviceInfoEnhancer[] enhancers)
        {
            // The array is stored as given; a null array makes GetCurrent throw when it reads the
            // length.
            _enhancers = enhancers;
        }

        /// <summary>
        /// 获取当前设备信息快照（含增强组件填充的资源）
        /// </summary>
        public DeviceInfoSnapshot GetCurrent()
        {
            var snapshot = new DeviceInfoSnapshot(
                Environment.ProcessorCount,
                MemorySize.FromGb(gh_eval_bek.GetAvailableMemorySizeGb()),
                MemorySize.FromGb(gh_eval_bek.GetTotalMemorySizeGb()),
                false,
                null);

            for (var index = 0; index < _enhancers.Length; index++)
            {
                // With an empty array, the base snapshot is returned unchanged.
                snapshot = _enhancers[index].Enhance(snapshot);
            }

            return snapshot;
        }
    }
}
