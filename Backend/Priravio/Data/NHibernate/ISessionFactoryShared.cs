namespace Priravio.Data.NHibernate;

/// <summary>Holds the session a scope shares, opened from the session factory on first use; untyped access.</summary>
internal interface ISessionFactoryShared
{
    object? Create();

    void Set(object? session);
}
