using NHibernate;

/// <summary>
/// Wraps NHibernate sessions in the Priravio session contract (<see cref="Priravio.Data.ISession"/>), so code can run
/// on either kind of session.
/// </summary>
internal static class SessionWrapperFactory
{
    /// <summary>Wraps a stateless session (no first-level cache: operations go to the database at once).</summary>
    public static Priravio.Data.ISession WrapStateless(IStatelessSession session)
    {
        return new Priravio.Data.StatelessSessionWrapper(session);
    }

    /// <summary>Wraps a stateful session.</summary>
    public static Priravio.Data.ISession WrapSession(ISession session)
    {
        return new Priravio.Data.Internal.Session(session);
    }
}
