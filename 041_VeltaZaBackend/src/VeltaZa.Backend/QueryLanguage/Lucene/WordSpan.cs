internal readonly struct WordSpan
{
	public readonly string a;

	public readonly int eval_b;

	public readonly int eval_c;

	public WordSpan(string text, int start, int end)
	{
		a = text;
		eval_b = start;
		eval_c = end;
	}

	public override string ToString()
	{
		return string.Format("[{0}, ({1}, {2})]", a, eval_b, eval_c);
	}
}
