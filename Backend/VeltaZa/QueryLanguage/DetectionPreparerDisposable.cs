namespace VeltaZa.QueryLanguage;

/// <summary>
/// Ends the block that <see cref="DetectionVisitor.BlockPreparer"/> began, when disposed.
/// </summary>
internal sealed class DetectionPreparerDisposable : IDisposable
{
	private Action? close;

	public DetectionPreparerDisposable(Action close)
	{
		this.close = close;
	}

	public void Dispose()
	{
		Action? action = close;
		close = null;
		action?.Invoke();
	}
}
