/// <summary>
/// Pairs a previous value with its replacement, as carried by ObservableValue change notifications.
/// </summary>
internal class ValueChange<T>
{
	private T _newValue;

	private T _oldValue;

	public T NewValue
	{
		get
		{
			return _newValue;
		}
		set
		{
			_newValue = value;
		}
	}

	public T OldValue
	{
		get
		{
			return _oldValue;
		}
		set
		{
			_oldValue = value;
		}
	}
}
