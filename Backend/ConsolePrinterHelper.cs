/*
 * Adds scoping helpers to the logger. Indent raises the default indent level, and Redirect swaps
 * the forwarding target. Each returns a disposable that undoes its change, so nested scopes unwind
 * correctly when they are disposed in reverse order.
 */
using Priravio.Core.logging;
using Priravio.Scripting.Runtime;

internal abstract partial class PriravioLoggerBase
{
	protected static string GetIndentPrefix(int indent)
	{
		return Indentation.Prefix(indent);
	}

	public System.IDisposable Indent(PriravioHook context = null)
	{
		indentLevel++;

		return new DelegateDisposable(Unindent);
	}

	private void Unindent()
	{
		indentLevel--;
	}

	public System.IDisposable Suppress()
	{
		return this.Redirect(NullPriravioLogger.Instance);
	}

	public System.IDisposable Redirect(ILogWriter redirect)
	{
		var scope = new RedirectScope();
		scope.Owner = this;

		if (redirect == null)
		{
			throw new System.ArgumentNullException("redirect");
		}

		// Keeping the old target lets each nested redirect restore the one before it.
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
