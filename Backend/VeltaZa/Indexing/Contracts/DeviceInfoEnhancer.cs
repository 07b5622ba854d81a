using System.Reflection;

namespace VeltaZa.Indexing.Contracts {
	/// <summary>
	/// 表示 GPU 的内存大小信息。
	/// </summary>
	/// <param name="DeviceId">GPU 在设备队列中的位置。</param>
	/// <param name="DedicatedMemorySize">独立内存大小。</param>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public sealed record GpuResourceInfo(int DeviceId, MemorySize DedicatedMemorySize);
	/// <summary>
	/// 记录当前正在运行的设备的资源信息。
	/// </summary>
	/// <param name="ProcessorCount">处理器数量。</param>
	/// <param name="AvailableMemorySize">目前可用内存大小。</param>
	/// <param name="TotalMemorySize">物理内存大小。</param>
	/// <param name="GpuEnabled">是否启用 GPU 操作。</param>
	/// <param name="WorkGpu">若存在 GPU，使用哪个 GPU 进行计算；否则为 null。</param>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public sealed record DeviceInfoSnapshot(int ProcessorCount, MemorySize AvailableMemorySize, MemorySize TotalMemorySize, bool GpuEnabled, GpuResourceInfo? WorkGpu) {
		/// <summary>
		/// 一个空对象，其中所有项默认为不可用或无效状态。
		/// </summary>
		public static readonly DeviceInfoSnapshot Unknown = new DeviceInfoSnapshot(0, MemorySize.Unknown, MemorySize.Unknown, false, null);

		/// <summary>
		/// 获取设备的可用内存大小。若不可用，则按比率使用物理内存大小替代。
		/// </summary>
		/// <param name="fallbackToTotalRatio">当可用内存大小不可用时，使用的物理内存的比率。</param>
		/// <returns>可用内存大小，或按比率计算的物理内存大小。</returns>
		public MemorySize AvailableOrTotalMemorySize(float fallbackToTotalRatio = .5f) {
			if (AvailableMemorySize.HasValue) return AvailableMemorySize;
			else if (TotalMemorySize.HasValue) return MemorySize.FromByte((long)(TotalMemorySize.Bytes * fallbackToTotalRatio));
			else return MemorySize.Unknown;
		}
	}
	/// <summary>
	/// 表示索引处理所需的资源使用量。
	/// </summary>
	/// <param name="Name">配置名称。</param>
	/// <param name="AiModelMemorySize">AI 模型所需内存大小。</param>
	/// <param name="SessionPolicy">使用会话（AI Predictor）策略。</param>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public sealed record IndexingResourceProfile(string Name, MemorySize AiModelMemorySize, IndexingResourceSessionPolicy SessionPolicy) {
		/// <summary>
		/// 空对象。
		/// </summary>
		public static readonly IndexingResourceProfile Empty = new IndexingResourceProfile(string.Empty, MemorySize.Zero, IndexingResourceSessionPolicy.SharedPredictor);
	}
	/// <summary>
	/// 使用 AI Predictor 的方式。
	/// </summary>
	public enum IndexingResourceSessionPolicy {
		/// <summary>
		/// 共享 AI Predictor。
		/// </summary>
		SharedPredictor = 0,
		/// <summary>
		/// 启用 GPU 时独占会话 AI Predictor。
		/// </summary>
		DedicatedPredictorWhenGpu = 1,
		/// <summary>
		/// One task at a time, which changes the files it indexes (image recognition tagging).
		/// </summary>
		SequentialMutatingTask = 2,
	}
	/// <summary>
	/// 表示对设备信息快照进行增强处理。
	/// </summary>
	public interface IDeviceInfoEnhancer
	{
		/// <summary>
		/// 对设备快照进行后处理。
		/// </summary>
		/// <param name="snapshot"><see cref="DeviceInfoSnapshot"/> 的原始快照值。</param>
		/// <returns>（可选）经过修改的快照。</returns>
        DeviceInfoSnapshot Enhance(DeviceInfoSnapshot snapshot);
	}
	/// <summary>
	/// 表示能获取设备信息。
	/// </summary>
	public interface IDeviceInfoProvider
	{
		/// <summary>
		/// 获取当前运行设备的信息快照。
		/// </summary>
		/// <returns>设备的信息快照。</returns>
        DeviceInfoSnapshot GetCurrent();
	}
}
