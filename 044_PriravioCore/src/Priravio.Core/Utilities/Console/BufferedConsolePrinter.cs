internal abstract partial class PriravioLoggerBase : ILogContext, ILogWriter
{
	string name;
	int indentLevel;
	ILogWriter target;

	public abstract void eval_fq(int indent, string text);
	public abstract void eval_fr(int indent, string format, params object[] args);
	public abstract void eval_fs(int indent, string text);
	public abstract void eval_ft(int indent, string format, params object[] args);

	protected PriravioLoggerBase(string name = null, int? indentLevel = default)
	{
		this.name = name;
		this.indentLevel = indentLevel.GetValueOrDefault();
	}

	public virtual void eval_a(string name, int indentLevel)
	{
		this.name = name;
		this.indentLevel = indentLevel;
	}

	public virtual void eval_f1(int indent, string text)
	{
		if (text == null)
		{
			return;
		}

		if (target != null)
		{
			target.eval_f1(indent, text);
			return;
		}
		eval_fq(indent, text);
	}

	public virtual void eval_f2(int indent, string format, params object[] args)
	{
		if (target != null)
		{
			target.eval_f2(indent, format, args);
			return;
		}
		eval_fr(indent, format, args);
	}

	public virtual void eval_f3(int indent, string text)
	{
		if (text == null)
		{
			return;
		}

		if (target != null)
		{
			target.eval_f3(indent, text);
			return;
		}
		eval_fs(indent, text);
	}

	public virtual void eval_f4(int indent, string format, params object[] args)
	{
		if (target != null)
		{
			target.eval_f4(indent, format, args);
			return;
		}
		eval_ft(indent, format, args);
	}

	public virtual void fv(object value)
	{
		if (value == null)
		{
			return;
		}
		eval_f1(indentLevel, value.ToString());
	}

	public virtual void fw(string text)
	{
		eval_f1(indentLevel, text);
	}

	public virtual void fx(string format, params object[] args)
	{
		eval_f2(indentLevel, format, args);
	}

	public virtual void eval_fy(object value)
	{
		if (value == null)
		{
			return;
		}
		eval_f3(indentLevel, value.ToString());
	}

	public virtual void eval_fz(string text)
	{
		eval_f3(indentLevel, text);
	}

	public virtual void eval_f0(string format, params object[] args)
	{
		eval_f4(indentLevel, format, args);
	}
}
