namespace Priravio.Data.NHibernate;

/// <summary>Holds the <typeparamref name="TSession" /> a scope shares, opened from the session factory on first use.</summary>
internal interface ISessionFactoryShared<TSession> : ISessionFactoryShared
{
    TSession CreateOrGetSession();

    void SetSession(TSession session);
}
