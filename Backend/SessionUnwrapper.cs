/// <summary>
/// The NHibernate session under a session the program hands out (its own sessions are NHibernate's: they come back as they are).
/// </summary>
internal static class SessionUnwrapper
{
    public static NHibernate.ISession Unwrap(NHibernate.ISession session)
    {
        return session;
    }
}
