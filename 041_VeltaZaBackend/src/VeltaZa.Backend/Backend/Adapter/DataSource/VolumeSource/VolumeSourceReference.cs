using VeltaZa.FileSystem;
namespace VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

internal class VolumeSourceReference
{
	private gh_eval_ou source;

	public VolumeSourceReference()
	{
	}

	public VolumeSourceReference(gh_eval_ou source)
	{
		Source = source;
	}

	public gh_eval_ou Source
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
