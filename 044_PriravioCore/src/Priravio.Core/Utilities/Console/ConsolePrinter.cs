internal class PriravioConsoleLogger : PriravioLoggerBase
{
	public PriravioConsoleLogger(string name = null, int? indentLevel = default)
	: base(name, indentLevel)
	{
	}

	public override void eval_fq(int indent, string text)
	{
		if (text == null)
		{
			return;
		}

		System.Console.Write(PriravioLoggerBase.eval_a(indent) + text);
	}

	public override void eval_fr(int indent, string format, params object[] args)
	{
		System.Console.Write(PriravioLoggerBase.eval_a(indent) + string.Format(format, args));
	}

	public override void eval_fs(int indent, string text)
	{
		if (text == null)
		{
			return;
		}

		System.Console.WriteLine(PriravioLoggerBase.eval_a(indent) + text);
	}

	public override void eval_ft(int indent, string format, params object[] args)
	{
		System.Console.WriteLine(PriravioLoggerBase.eval_a(indent) + string.Format(format, args));
	}
}
