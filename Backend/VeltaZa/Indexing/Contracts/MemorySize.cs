using System;
using System.Reflection;

namespace VeltaZa.Indexing.Contracts {
	/// <summary>
	/// 表示内存大小。内容示例：1.5GB。
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public readonly struct MemorySize(long bytes) : IEquatable<MemorySize>, IComparable<MemorySize> {
		/// <summary>
		/// 未知内存大小的值。
		/// </summary>
		public static readonly MemorySize Unknown = new MemorySize(-1);
		/// <summary>
		/// 表示内存大小为 0 的值。
		/// </summary>
		public static readonly MemorySize Zero = new MemorySize(0);

		/// <summary>
		/// 实际的字节数。
		/// </summary>
		public long Bytes { get; } = bytes;
		/// <summary>
		/// 千字节大小。
		/// </summary>
		public float KiloBytes => Bytes / 1024f;
		/// <summary>
		/// 兆（MB）字节大小。
		/// </summary>
		public float MegaBytes => KiloBytes / 1024f;
		/// <summary>
		/// 吉（GB）字节大小。
		/// </summary>
		public float GigaBytes => MegaBytes / 1024f;
		/// <summary>
		/// 内存大小是否为有效值。
		/// </summary>
		public bool HasValue => Bytes > 0L;

		/// <summary>
		/// 以字节为单位初始化 <see cref="MemorySize"/>。
		/// </summary>
		/// <param name="bytes">字节数。</param>
		/// <returns>按此字节数构建的 <see cref="MemorySize"/>。</returns>
		public static MemorySize FromByte(long bytes) => new MemorySize(bytes);
		/// <summary>
		/// 以 K（KB）为单位初始化 <see cref="MemorySize"/>。
		/// </summary>
		/// <param name="kb">以 K（KB）为单位的值。</param>
		/// <returns>按此值构建的 <see cref="MemorySize"/>。</returns>
		public static MemorySize FromKb(float kb) => FromByte((long)(kb * 1024));
		/// <summary>
		/// 以 M（MB）为单位初始化 <see cref="MemorySize"/>。
		/// </summary>
		/// <param name="mb">以 M（MB）为单位的值。</param>
		/// <returns>按此值构建的 <see cref="MemorySize"/>。</returns>
		public static MemorySize FromMB(float mb) => FromKb(mb * 1024);
		/// <summary>
		/// 以 G（GB）为单位初始化 <see cref="MemorySize"/>。
		/// </summary>
		/// <param name="gb">以 G（GB）为单位的值。</param>
		/// <returns>按此值构建的 <see cref="MemorySize"/>。</returns>
		public static MemorySize FromGB(float gb) => FromMB(gb * 1024);
		/// <summary>
		/// 以 M（MB）为单位初始化 <see cref="MemorySize"/>。（<see cref="FromMB(float)"/> 的小写 b 写法）
		/// </summary>
		/// <param name="mb">以 M（MB）为单位的值。</param>
		/// <returns>按此值构建的 <see cref="MemorySize"/>。</returns>
		public static MemorySize FromMb(float mb) => FromMB(mb);
		/// <summary>
		/// 以 G（GB）为单位初始化 <see cref="MemorySize"/>。（<see cref="FromGB(float)"/> 的小写 b 写法）
		/// </summary>
		/// <param name="gb">以 G（GB）为单位的值。</param>
		/// <returns>按此值构建的 <see cref="MemorySize"/>。</returns>
		public static MemorySize FromGb(float gb) => FromGB(gb);

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public int CompareTo(MemorySize other) => Bytes.CompareTo(other.Bytes);
		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public bool Equals(MemorySize other) => Bytes == other.Bytes;
		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public override bool Equals(object? obj) => obj is MemorySize o && Equals(o);
		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public override int GetHashCode() => Bytes.GetHashCode();
		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public override string ToString() => HasValue ? $"{GigaBytes:0.##}GB" : "Unknown";
	}
}
