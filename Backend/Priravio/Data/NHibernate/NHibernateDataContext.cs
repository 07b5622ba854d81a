/*
 * Opens one NHibernate session per instance on first request and attaches a new
 * SessionInterceptor, which counts saves, deletes and collection changes while the session is
 * used. GetSession opens the session lazily and records either success or the exception thrown
 * while opening. SetSession can inject an existing session instead. Dispose may run only once.
 * When both a session and an interceptor exist, it hands the session and the interceptor's count
 * to PriravioCommon.AddDataObjects.
 */
using Microsoft.Extensions.Logging;
using NHibernate;
using System;


namespace Priravio.Data.NHibernate;
using ISession = global::NHibernate.ISession;

/// <summary>
/// NHibernate parallel to <see cref="EntityFramework.EntityFrameworkPersistDataContext" />.
/// </summary>
sealed class NHibernateDataContext : INHibernateDataContext, IDataContextBinder<ISession>, IDataContextBinder, IDisposable
{
	private readonly IDataContext context;
	private readonly ISessionFactory sessionFactory;
	private readonly ILoggerFactory loggerFactory;

	private SessionInterceptor? interceptor;
	private ISession? session;
	private bool disposed;

	public NHibernateDataContext(ISessionFactory sessionFactory, IDataContext context, ILoggerFactory loggerFactory)
	{
		this.sessionFactory = sessionFactory ?? throw new ArgumentNullException(nameof(sessionFactory));
		this.context = context;
		this.loggerFactory = loggerFactory;
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Design",
		"CA1031:Do not catch general exception types",
		Justification = "Catch-all for error notification.")]
	public ISession GetSession()
	{
		if (this.disposed)
		{
			throw new ObjectDisposedException(GetType().FullName ?? "");
		}

		// The session is created only once. If opening throws, the session stays null, so the next
		// call builds a new interceptor and tries again.
		if (this.session == null)
		{
			this.interceptor = new SessionInterceptor(this.loggerFactory);

			try
			{
				ISessionBuilder builder = this.sessionFactory.WithOptions();
				builder.Interceptor(this.interceptor);

				this.session = builder.OpenSession();
			}
			catch (Exception ex)
			{
				// Recorded before rethrowing so callers can see why opening failed; SessionOpened
				// stays false in that case.
				this.SessionOpenException = ex;

				throw;
			}

			this.SessionOpened = true;
		}

		return this.session;
	}

	/// <summary>
	/// Replaces the session without creating an interceptor. If GetSession never created one,
	/// Dispose takes the early return and reports no count.
	/// </summary>
	public void SetSession(ISession session)
	{
		this.session = session;
	}

	public void Dispose()
	{
		string name = GetType().FullName ?? "";
		if (this.disposed)
		{
			throw new ObjectDisposedException(name, "Session already disposed, should not dispose twice");
		}

		this.disposed = true;

		if (this.session == null || this.interceptor == null)
		{
			this.interceptor = null;
			return;
		}

		PriravioCommon.AddDataObjects(this.session, this.interceptor!.DataObjects, disposing: false);
	}

	object? IDataContextBinder.Object
	{
		get => GetSession();
		set => SetSession((ISession) value!);
	}

	/// <summary>
	/// Whether a session has been opened successfully.
	/// </summary>
	public bool SessionOpened { get; private set; }

	/// <summary>
	/// Exception thrown while opening the session.
	/// </summary>
	public Exception? SessionOpenException { get; private set; }
}
