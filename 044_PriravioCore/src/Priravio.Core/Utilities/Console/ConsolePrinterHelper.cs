using Priravio.Core.logging;
using Priravio.Scripting.Runtime;

internal abstract partial class PriravioLoggerBase
{
	protected static string eval_a(int indent)
	{
		return Indentation.Prefix(indent);
	}

	public System.IDisposable eval_f5(PriravioHook context = null)
	{
		indentLevel++;

		return new DelegateDisposable(Unindent);
	}

	private void Unindent()
	{
		indentLevel--;
	}

	public System.IDisposable eval_f6()
	{
		return this.eval_f7(NullPriravioLogger.Instance);
	}

	public System.IDisposable eval_f7(ILogWriter redirect)
	{
		var scope = new RedirectScope();
		scope.Owner = this;

		if (redirect == null)
		{
			throw new System.ArgumentNullException("redirect");
		}

		scope.Previous = target;
		target = redirect;

		return new DelegateDisposable(scope.Restore);
	}

	sealed class RedirectScope
	{
		public PriravioLoggerBase Owner;
		public ILogWriter Previous;

		internal void Restore()
		{
			Owner.target = Previous;
		}
	}
}
