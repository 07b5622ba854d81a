/// <summary>
/// Immutable value that pairs a piece of text with two integer positions, printed by ToString as
/// [text, (start, end)].
/// </summary>
internal readonly struct WordSpan
{
	public readonly string Text;

	public readonly int Start;

	public readonly int End;

	public WordSpan(string text, int start, int end)
	{
		Text = text;
		Start = start;
		End = end;
	}

	public override string ToString()
	{
		return string.Format("[{0}, ({1}, {2})]", Text, Start, End);
	}
}
