/*
 * Holds one stateless session per holder, opening it from the factory on first access and
 * recording whether that open succeeded or which exception it raised. Session, GetSession and the
 * IDependency Target all go through the same lazy getter.
 */
using System;
using NHibernate;
using NHibernate.Context;
using NHibernate.Linq;
using System.Linq.Expressions;

internal class StatelessSessionHolder : ISessionHolder, IDependency<IStatelessSession>, IDependency, IDisposable
{
    private readonly ISessionFactory _sessionFactory;
    private IStatelessSession _session;
    private bool _disposed;

    public StatelessSessionHolder(ISessionFactory sessionFactory)
    {
        _sessionFactory = sessionFactory;
    }

    public IStatelessSession GetSession()
    {
        return Session;
    }

    public IStatelessSession Session
    {
        get
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);

            // The session is opened once, and later reads return the same instance.
            if (_session == null)
            {
                try
                {
                    _session = OpenSession();
                }

                catch (Exception x)
                {
                    // The exception is kept for callers and rethrown with its original stack;
                    // SessionOpenedSuccessfully stays false and the next access tries to open
                    // again.
                    SessionExceptionThrown = x;
                    throw;
                }

                SessionOpenedSuccessfully = true;
            }

            return _session;
        }
        // The setter replaces the session without opening or disposing the previous one and leaves
        // both status properties unchanged.
        set => this._session = value;
    }

    private IStatelessSession OpenSession()
    {
        return _sessionFactory.OpenStatelessSession();
    }

    public bool SessionOpenedSuccessfully { get; private set; }

    public Exception SessionExceptionThrown { get; private set; }

    object IDependency.Target
    {
        get => this.Session;
        // The cast throws InvalidCastException for a value that is not an IStatelessSession.
        set => this.Session = (IStatelessSession)value;
    }


    public void Dispose()
    {
        if (_disposed)
            throw new ObjectDisposedException(GetType().FullName, "IStatelessSession already disposed, should not dispose twice");

        // Only a session that was opened or assigned is disposed, so a holder that was never read
        // opens nothing here.
        if (this._session != null)
            this._session.Dispose();
    }
}
