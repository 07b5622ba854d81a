/*
 * Fills in a device info snapshot's GPU fields from the configured GPU, returning a copy that
 * either turns GPU use off or names that GPU's id and dedicated memory.
 */
using Microsoft.Extensions.Logging;
using System.Runtime.Versioning;
using VeltaZa.AI;
using VeltaZa.Indexing.Contracts;

internal class GpuDeviceInfoEnhancer : IDeviceInfoEnhancer
{
	private readonly GpuInfoService _gpuInfoProvider;

	public GpuDeviceInfoEnhancer(GpuInfoService gpuInfoProvider)
	{
		_gpuInfoProvider = gpuInfoProvider;
	}

	public DeviceInfoSnapshot Enhance(DeviceInfoSnapshot snapshot)
	{
		GpuInfo gpuInfo = _gpuInfoProvider.GetConfiguredGpuInfo();
		// With no configured GPU, the copy turns GPU use off and clears WorkGpu.
		if (gpuInfo == null)
		{
			return snapshot with
			{
				GpuEnabled = false,
				WorkGpu = null
			};
		}

		// Dedicated memory is unsigned, so values above long.MaxValue are capped to keep the cast
		// to long from wrapping negative.
		ulong dedicatedMemory = gpuInfo.DedicatedVideoMemory > long.MaxValue
			? long.MaxValue
			: gpuInfo.DedicatedVideoMemory;
		long memoryBytes = (long)dedicatedMemory;

		return snapshot with
		{
			GpuEnabled = true,
			WorkGpu = new GpuResourceInfo(gpuInfo.DeviceId, MemorySize.FromByte(memoryBytes))
		};
	}
}
