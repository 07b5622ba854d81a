/*
 * Wraps one PerformanceModeSetting as a settable Source, given either at construction or assigned
 * later; the parameterless constructor leaves it unset.
 */
using VeltaZa.FileSystem;
namespace VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

internal class VolumeSourceReference
{
	private PerformanceModeSetting source;

	public VolumeSourceReference()
	{
	}

	public VolumeSourceReference(PerformanceModeSetting source)
	{
		Source = source;
	}

	public PerformanceModeSetting Source
	{
		get
		{
			return source;
		}
		set
		{
			source = value;
		}
	}
}
