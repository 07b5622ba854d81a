using NHibernate;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.Outbox.Repository;

/// <summary>
/// Hands the background tasks a database session of their own.
/// </summary>
class SessionProvider : IProvider<ISession>
{
    private readonly ISessionFactory _sessionFactory;

    public SessionProvider(ISessionFactory sessionFactory)
    {
        _sessionFactory = sessionFactory;
    }

    ISession IProvider<ISession>.Get() => _sessionFactory.OpenSession();
}
