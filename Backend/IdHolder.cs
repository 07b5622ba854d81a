/// <summary>
/// Holds a single mutable identifier of any type, exposed through Id.
/// </summary>
internal class IdHolder<T>
{
	private T _id;

	public T Id
	{
		get
		{
			return _id;
		}
		set
		{
			_id = value;
		}
	}
}
