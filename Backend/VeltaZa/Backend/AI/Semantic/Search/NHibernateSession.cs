/*
 * Hands out NHibernate sessions from a session factory fetched once from the config factory and
 * then reused.
 */
using System;
using NHibernate;

namespace VeltaZa.Backend.AI.Semantic.Search;

internal class NHibernateSession(NHibernateConfigFactory configHelper) : IDisposable
{
    private ISessionFactory _sessionFactory;

    private ISession _statefulSession;

    private bool _disposed = false;

    public ISessionFactory GetOrBuildSessionFactory()
    {
        return _sessionFactory ??= configHelper.GetSessionFactory();
    }

    /// <summary>
    /// Caches the first session from GetCurrentSession, and later calls return that same session,
    /// which Dispose closes.
    /// </summary>
    public ISession GetOrCreateSession()
    {
        return _statefulSession ??= GetCurrentSession();
    }

    public ISession GetCurrentSession()
    {
        // Opens a new session on every call in manual flush mode, so changes reach the database
        // only on Flush; callers dispose these sessions themselves.
        var session = GetOrBuildSessionFactory().OpenSession();
        session.FlushMode = FlushMode.Manual;
        return session;
    }

    public IStatelessSession OpenStatelessSession()
    {
        return GetOrBuildSessionFactory().OpenStatelessSession();
    }

    public void Dispose()
    {
        _statefulSession?.Dispose();
        _disposed = true;
    }
}
