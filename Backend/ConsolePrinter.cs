/// <summary>
/// Writes log text to the console: each core overload puts the indent prefix for the given level in
/// front of the text, then calls Console.Write or Console.WriteLine. Null plain text is skipped,
/// and the format overloads run string.Format first. The base class calls these only when no
/// redirect target is set.
/// </summary>
internal class PriravioConsoleLogger : PriravioLoggerBase
{
	public PriravioConsoleLogger(string name = null, int? indentLevel = default)
	: base(name, indentLevel)
	{
	}

	public override void WriteCore(int indent, string text)
	{
		if (text == null)
		{
			return;
		}

		System.Console.Write(PriravioLoggerBase.GetIndentPrefix(indent) + text);
	}

	public override void WriteCore(int indent, string format, params object[] args)
	{
		System.Console.Write(PriravioLoggerBase.GetIndentPrefix(indent) + string.Format(format, args));
	}

	public override void WriteLineCore(int indent, string text)
	{
		if (text == null)
		{
			return;
		}

		System.Console.WriteLine(PriravioLoggerBase.GetIndentPrefix(indent) + text);
	}

	public override void WriteLineCore(int indent, string format, params object[] args)
	{
		System.Console.WriteLine(PriravioLoggerBase.GetIndentPrefix(indent) + string.Format(format, args));
	}
}
