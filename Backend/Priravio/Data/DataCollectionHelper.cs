/*
 * Lazily opens one NHibernate session per scope with a change-counting interceptor attached, and
 * on disposal hands that session and its change count to UnitOfWorkProvider.Close. ScopedSession
 * owns the session. Instance() opens it on the first call and returns the same one afterwards.
 * Dispose must come last, because Instance and Dispose both throw ObjectDisposedException once
 * disposed. SessionInterceptor counts saves, deletes and collection updates or removals in
 * NumChanges, and the extension methods resolve sessions from a service provider.
 */
using System.Data.Common;
using Priravio.Core;
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Engine;
using NHibernate.SqlCommand;
using NHibernate.Type;
using NHibernate.Util;
using Remotion.Linq.Parsing.ExpressionVisitors.TreeEvaluation;

namespace Priravio.Data;

internal sealed class ScopedSession :
	IScopedSession,
	IScoped<ISession>,
	IScoped,
	IDisposable
{
	private readonly IDependencyResolver? dependencyResolver;
	private readonly ISessionFactory sessionFactory;
	private readonly ILoggerFactory logger;
	/// <summary>
	/// Created together with the session, its NumChanges is read at disposal; it stays null if no
	/// session was ever opened.
	/// </summary>
	private SessionInterceptor? sessionInterceptor;
	private ISession? session;
	private bool disposed;
	public ScopedSession(ISessionFactory sessionFactory, IDependencyResolver? dependencyResolver, ILoggerFactory logger)
	{
		this.sessionFactory = sessionFactory ?? throw new ArgumentNullException(nameof(sessionFactory));
		this.dependencyResolver = dependencyResolver;
		this.logger = logger;
	}

	public ISession Instance()
	{
		switch (disposed)
		{
			// The type name goes into the exception when available; otherwise the object name is
			// empty.
			case true when GetType().FullName is { } typeName:
				throw new ObjectDisposedException(typeName);
			case true:
				throw new ObjectDisposedException("");
			default:
			{
				if (session is not null)
					return session;
				// A fresh interceptor for each opened session, so NumChanges counts only that
				// session's changes.
				var interceptor = (sessionInterceptor = new SessionInterceptor(this.logger));
				try
				{
					var rx = this.sessionFactory.WithOptions();
					session = rx.Interceptor(interceptor).OpenSession();
				}
				catch (Exception ex)
				{
					// Records the failure for callers before rethrowing; session stays null, so a
					// later call tries to open again.
					Exception = ex;
					throw;
				}

				// Set only after a session has opened successfully.
				IsSaved = true;
				return session;
			}
		}
	}

	/// <summary>
	/// The assigned session gets no new interceptor; Dispose still closes it, passing the earlier
	/// interceptor's count, or 0 if there was none.
	/// </summary>
	public void Instance(ISession value)
	{
		session = value;
	}

	object IScoped.Instance()
	{
		return Instance();
	}

	void IScoped.Instance(object value)
	{
		Instance((ISession)value);
	}

	public bool IsSaved { get; private set; }

	public Exception? Exception { get; private set; }

	public void Dispose()
	{
		switch (disposed)
		{
			case true when GetType().FullName is { } typeName:
				throw new ObjectDisposedException(typeName, "Session already disposed, should not dispose twice");
			case true:
				throw new ObjectDisposedException("", "Session already disposed, should not dispose twice");
			default:
			{
				// Marked before closing, so even if Close throws, the object counts as disposed
				// and a second Dispose throws.
				disposed = true;
				if (session is null)
				{
					sessionInterceptor = null;
					break;
				}

				// With no resolver, the session is closed with isSaved false.
				var isSaved = this.dependencyResolver is not null && this.dependencyResolver.CommitOnDispose;
				UnitOfWorkProvider.Close(session, sessionInterceptor?.NumChanges ?? 0, isSaved);
				break;
			}
		}
	}
}

internal static class ServiceProviderExtensions
{
	/// <summary>
	///  Retrieves a required service from the <see cref="IDependencyResolver"/>. 
	/// </summary>
	public static ISession GetSession(this IDependencyResolver serviceProvider)
	{
		// GetRequiredService throws InvalidOperationException when no ISession is registered.
		return Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<ISession>(serviceProvider.ServiceProvider);
	}

	/// <summary>
	///  Retrieves a required service from the <see cref="IServiceProvider"/>.
	/// </summary>
	public static ISession GetSession(this IServiceProvider serviceProvider)
	{
		return Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<ISession>(serviceProvider);
	}

	/// <summary>
	///  Retrieves a required service from the <see cref="IServiceProvider"/>.
	/// </summary>
	public static IStatelessSession GetStatelessSession(this IServiceProvider serviceProvider)
	{
		return
			Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions
				.GetRequiredService<IStatelessSession>(serviceProvider);
	}

	/// <summary>
	///  Retrieves a required service from the <see cref="IDependencyResolver"/>.
	/// </summary>
	public static IStatelessSession GetStatelessSession(this IDependencyResolver serviceProvider)
	{
		return serviceProvider.GetRequiredService<IStatelessSession>();
	}
}

internal sealed class SessionInterceptor :
	EmptyInterceptor,
	IAuditLogInterceptor
{
	private readonly ILogger _logger;
	private readonly bool isDebug;

	public SessionInterceptor(ILoggerFactory logger)
	{
		this._logger = logger.CreateLogger("Priravio.Data.SessionInterceptor");
		this.isDebug = this._logger.IsEnabled(LogLevel.Debug);
		this.isDebug = false;
	}

	public int NumChanges { get; set; }

	public override SqlString
		OnPrepareStatement(
			SqlString sql)
	{
		if (isDebug)
			_logger.LogTrace($"Execute SQL: {sql}");
		return sql;
	}

	public override bool OnSave(object entity, object id, object[] state, string[] propertyNames, IType[] types)
	{
		// Returning false tells NHibernate the state array was not modified.
		NumChanges++;
		if (isDebug) _logger.LogTrace($"OnSave Entity: {entity}#{id}");
		return false;
	}

	public override void OnDelete(object entity, object id, object[] state, string[] propertyNames, IType[] types)
	{
		NumChanges++;
		if (isDebug) _logger.LogTrace($"OnDelete Entity: {entity}#{id}");
	}

	public override void OnCollectionUpdate(object collection, object key)
	{
		NumChanges++;
		if (isDebug) _logger.LogTrace($"OnCollectionUpdate: {collection}#{key}");
	}

	public override void OnCollectionRemove(object collection, object key)
	{
		NumChanges++;
		if (isDebug) _logger.LogTrace($"OnCollectionRemove: {collection}#{key}");
	}
}
