/// <summary>
/// Holds two integer counts and a 64-bit total size as plain settable values; nothing checks or
/// links them, so callers must keep them consistent.
/// </summary>
internal sealed class SizeStatistics
{
	public int FirstCount
	{
		get
		{
			return this.firstCount;
		}
		set
		{
			this.firstCount = value;
		}
	}

	public long TotalSize
	{
		get
		{
			return this.totalSize;
		}
		set
		{
			this.totalSize = value;
		}
	}

	public int SecondCount
	{
		get
		{
			return this.secondCount;
		}
		set
		{
			this.secondCount = value;
		}
	}

	private int firstCount;

	private long totalSize;

	private int secondCount;
}
