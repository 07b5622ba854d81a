/// <summary>
/// Mutable on/off flag, starting disabled, read and written through two methods.
/// </summary>
internal class ToggleFlag
{
	private bool _enabled;

	public bool IsEnabled()
	{
		return _enabled;
	}

	public void SetEnabled(bool enabled)
	{
		_enabled = enabled;
	}
}
