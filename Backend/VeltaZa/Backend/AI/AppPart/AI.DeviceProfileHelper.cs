/*
 * Converts the AI device model into its DTO counterparts through static ToDto overloads.
 * AllDeviceInfo fans out to profile conversions, and each of those converts its identity and its
 * device. The base-type overloads test the runtime type and hand off to the GPU or CPU overload.
 * An object of neither type falls back to a base DTO that carries only the shared fields.
 */
using System.Linq;
using VeltaZa.AI;

namespace VeltaZa.Backend.AI.AppPart
{
	internal static class DeviceProfileHelper
	{
		public static AllDeviceInfoDto ToDto(AllDeviceInfo info)
		{
			CpuDeviceProfileDto cpu = ToDto(info.Cpu);
			// PreferredGpu and the Gpus array may be null and stay null in the DTO; Cpu and
			// Current are passed on without a check.
			GpuDeviceProfileDto preferredGpu = info.PreferredGpu != null ? ToDto(info.PreferredGpu) : null;
			DeviceProfileDto current = ToDto(info.Current);
			GpuDeviceProfileDto[] gpus = info.Gpus?.Select(gpu => ToDto(gpu)).ToArray();
			return new AllDeviceInfoDto(cpu, preferredGpu, current, gpus);
		}

		public static DeviceProfileDto ToDto(DeviceProfile profile)
		{
			// GPU is tested before CPU, so an object matching both types gets the GPU form.
			if (profile is GpuDeviceProfile gpu)
			{
				return ToDto(gpu);
			}
			if (profile is CpuDeviceProfile cpu)
			{
				return ToDto(cpu);
			}
			return new DeviceProfileDto(ToDto(profile.Identity), profile.IsAvailable);
		}

		public static CpuDeviceProfileDto ToDto(CpuDeviceProfile profile)
		{
			return new CpuDeviceProfileDto(ToDto(profile.Identity), ToDto(profile.Device));
		}

		public static GpuDeviceProfileDto ToDto(GpuDeviceProfile profile)
		{
			return new GpuDeviceProfileDto(ToDto(profile.Identity), ToDto(profile.Device));
		}

		public static DeviceIdentityDto ToDto(DeviceIdentity identity)
		{
			// A non-null Name wins, even an empty one; Id is used only when Name is null.
			if (identity.Name != null)
			{
				return new DeviceIdentityDto(identity.Name);
			}
			return new DeviceIdentityDto(identity.Id);
		}

		public static CpuExecutionDeviceDto ToDto(CpuExecutionDeviceInfo info)
		{
			return new CpuExecutionDeviceDto(info.Type, ToDto(info.Hardware));
		}

		public static GpuExecutionDeviceDto ToDto(GpuExecutionDeviceInfo info)
		{
			return new GpuExecutionDeviceDto(info.Type, ToDto(info.Hardware));
		}

		public static ExecutionDeviceDto ToDto(ExecutionDeviceInfo info)
		{
			if (info is GpuExecutionDeviceInfo gpu)
			{
				return ToDto(gpu);
			}
			if (info is CpuExecutionDeviceInfo cpu)
			{
				return ToDto(cpu);
			}
			return new ExecutionDeviceDto(info.Type);
		}

		public static CpuInfoDto ToDto(CpuInfo cpu)
		{
			return new CpuInfoDto(cpu.ProcessorCount);
		}

		public static GpuInfoDto ToDto(GpuInfo gpu)
		{
			return new GpuInfoDto(gpu.DeviceId, gpu.DedicatedVideoMemory);
		}
	}
}
