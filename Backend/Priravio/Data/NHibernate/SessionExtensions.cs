using NHibernate;
using System;


namespace Priravio.Data.NHibernate;
using ISession = global::NHibernate.ISession;

/// <summary>
/// Extension methods for <see cref="ISession" />.
/// </summary>
static class SessionExtensions
{
	/// <summary>
	/// Sets <see cref="ISession.FlushMode" /> to <see cref="FlushMode.Never" /> and returns a disposable action that triggers upon dispose to restore old value.
	/// </summary>
	/// <param name="session">NHibernate session.</param>
	/// <returns>Scoped disposer.</returns>
	public static IDisposable DisallowingFlushUntilDisposed(this ISession session)
	{
		FlushMode oldFlushMode = session.FlushMode;
		session.FlushMode = FlushMode.Never;

		return new DisposableScope(() => session.FlushMode = oldFlushMode);
	}

	/// <summary>
	/// Sets the flush mode of <paramref name="context" /> to <see cref="FlushMode.Never" /> and returns a disposable action that triggers upon dispose to restore old value.
	/// </summary>
	/// <param name="context">Priravio NHibernate persist data context.</param>
	/// <returns>Scoped disposer.</returns>
	public static IDisposable DisallowingFlushUntilDisposed(this INHibernatePersistDataContext context)
	{
		FlushMode oldFlushMode = context.GetFlushMode();
		context.SetFlushMode(FlushMode.Never);

		return new DisposableScope(() => context.SetFlushMode(oldFlushMode));
	}
}
