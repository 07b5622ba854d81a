/// <summary>
/// The session under a session wrapper: the NHibernate session's own implementation.
/// </summary>
internal static class SessionUnwrapper
{
    public static object Unwrap(NHibernate.ISession session)
    {
        return session.GetSessionImplementation();
    }
}
