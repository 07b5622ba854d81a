/// <summary>
/// Exposes one shared instance, built once by the static constructor; the private constructor stops
/// outside code from creating others.
/// </summary>
internal sealed class SingletonMarker
{
	public static SingletonMarker Instance
	{
		get
		{
			return SingletonMarker.instance;
		}
	}

	private SingletonMarker()
	{
	}

	static SingletonMarker()
	{
		SingletonMarker.instance = new SingletonMarker();
	}

	private static readonly SingletonMarker instance;
}
