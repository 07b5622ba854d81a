/*
 * Gives an IStatelessSession the calls a stateful session offers. Save and SaveAsync forward to
 * Insert, while Flush, FlushAsync and Evict do nothing, since a stateless session keeps no tracked
 * entities to write out or detach.
 */
using NHibernate;

namespace Priravio.Data.NHibernate;

internal static class NHibernateStatelessSessionExtensions
{
    public static void Flush(this IStatelessSession session)
    {
    }

    public static object Save(this IStatelessSession session, object obj)
    {
        return session.Insert(obj);
    }

    public static Task SaveAsync(this IStatelessSession session, object obj)
    {
        return session.InsertAsync(obj);
    }

    public static void Evict(this IStatelessSession session, object obj)
    {
    }

    public static ValueTask FlushAsync(this IStatelessSession session)
    {
        return ValueTask.CompletedTask;
    }
}
