/*
 * Opens one NHibernate stateless session from the injected factory on first request and returns
 * that same instance on later calls. The typed accessor and the untyped ISessionFactoryShared
 * members both go through InternalGetSession, so creation, the IsCreated flag and any recorded
 * creation failure are handled in one place. SetSession lets a caller supply an existing session
 * instead.
 */
using NHibernate;

namespace Priravio.Data.NHibernate;

internal class NHibernateStatelessSession : ISessionState, ISessionFactoryShared<IStatelessSession>, ISessionFactoryShared, IDisposable
{
    private readonly ISessionFactory _sessionFactory;
    private IStatelessSession? _session;
    private bool _disposed;

    public NHibernateStatelessSession(ISessionFactory sessionFactory)
    {
        _sessionFactory = sessionFactory;
    }

    public IStatelessSession CreateOrGetSession()
    {
        return InternalGetSession();
    }

    private IStatelessSession GetOrCreateSession()
    {
#pragma warning disable CA1859
        var session = _sessionFactory.OpenStatelessSession();
#pragma warning restore CA1859
        return session;
    }

    /// <summary>
    /// Throws once disposed; otherwise opens a session only while none is held. If opening fails,
    /// the exception is kept in CreationException and rethrown, and _session stays null, so a later
    /// call tries again.
    /// </summary>
    public IStatelessSession InternalGetSession()
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(GetType().FullName ?? "");
        }

        if (_session is null)
        {
            try
            {
                _session = GetOrCreateSession();
            }
            catch (Exception ex)
            {
                CreationException = ex;
                throw;
            }

            IsCreated = true;
        }

        return _session;
    }

    public void SetSession(IStatelessSession session)
    {
        _session = session;
    }

    object? ISessionFactoryShared.Create()
    {
        return InternalGetSession();
    }

    void ISessionFactoryShared.Set(object? session)
    {
        SetSession((IStatelessSession)session!);
    }

    public bool IsCreated { get; private set; }

    public Exception? CreationException { get; private set; }

    public void Dispose()
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(
                GetType().FullName ?? "",
                $"{nameof(IStatelessSession)} already disposed, should not dispose twice");
        }

        // Disposes whichever session is held, whether it was opened here or supplied through
        // SetSession; does nothing if none was obtained.
        _session?.Dispose();
    }
}
