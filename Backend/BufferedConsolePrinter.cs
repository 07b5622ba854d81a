internal abstract partial class PriravioLoggerBase : ILogContext, ILogWriter
{
	string name;
	/// <summary>
	/// Default indent used by the overloads that take no indent argument; Indent raises it by one
	/// and disposing the returned scope lowers it again.
	/// </summary>
	int indentLevel;
	/// <summary>
	/// When set, every Write and WriteLine overload forwards to this writer instead of its
	/// WriteCore method; Redirect and BeginParagraph set it.
	/// </summary>
	ILogWriter target;

	public abstract void WriteCore(int indent, string text);
	public abstract void WriteCore(int indent, string format, params object[] args);
	public abstract void WriteLineCore(int indent, string text);
	public abstract void WriteLineCore(int indent, string format, params object[] args);

	/// <summary>
	/// A null indentLevel becomes 0 through GetValueOrDefault.
	/// </summary>
	protected PriravioLoggerBase(string name = null, int? indentLevel = default)
	{
		this.name = name;
		this.indentLevel = indentLevel.GetValueOrDefault();
	}

	public virtual void Configure(string name, int indentLevel)
	{
		this.name = name;
		this.indentLevel = indentLevel;
	}

	/// <summary>
	/// Null text is dropped here, before forwarding, so neither the target nor WriteCore ever
	/// receives it.
	/// </summary>
	public virtual void Write(int indent, string text)
	{
		if (text == null)
		{
			return;
		}

		if (target != null)
		{
			target.Write(indent, text);
			return;
		}
		WriteCore(indent, text);
	}

	public virtual void Write(int indent, string format, params object[] args)
	{
		if (target != null)
		{
			target.Write(indent, format, args);
			return;
		}
		WriteCore(indent, format, args);
	}

	public virtual void WriteLine(int indent, string text)
	{
		if (text == null)
		{
			return;
		}

		if (target != null)
		{
			target.WriteLine(indent, text);
			return;
		}
		WriteLineCore(indent, text);
	}

	public virtual void WriteLine(int indent, string format, params object[] args)
	{
		if (target != null)
		{
			target.WriteLine(indent, format, args);
			return;
		}
		WriteLineCore(indent, format, args);
	}

	/// <summary>
	/// Null values write nothing; otherwise the ToString result goes out at the current
	/// indentLevel, so after one Indent scope from level 0 it is written at level 1.
	/// </summary>
	public virtual void Write(object value)
	{
		if (value == null)
		{
			return;
		}
		Write(indentLevel, value.ToString());
	}

	public virtual void Write(string text)
	{
		Write(indentLevel, text);
	}

	public virtual void Write(string format, params object[] args)
	{
		Write(indentLevel, format, args);
	}

	/// <summary>
	/// Same path as Write(object), but ends in WriteLineCore or the target's WriteLine.
	/// </summary>
	public virtual void WriteLine(object value)
	{
		if (value == null)
		{
			return;
		}
		WriteLine(indentLevel, value.ToString());
	}

	public virtual void WriteLine(string text)
	{
		WriteLine(indentLevel, text);
	}

	public virtual void WriteLine(string format, params object[] args)
	{
		WriteLine(indentLevel, format, args);
	}
}
