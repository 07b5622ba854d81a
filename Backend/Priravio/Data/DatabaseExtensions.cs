/*
 * Adds extension methods to NHibernate's IStatelessSession, where Create and CreateAsync pass the
 * entity to Insert and InsertAsync and return their result.
 */
using NHibernate;
using System.Threading.Tasks;

namespace Priravio.Data
{
    /// <summary>
    /// Contains extension for NH IStatelessSession class to enhance framework.
    /// </summary>
    internal static class DatabaseExtensions
    {
        public static object Create(this IStatelessSession session, object entity)
        {
            return session.Insert(entity);
        }

        public static Task CreateAsync(this IStatelessSession session, object entity)
        {
            // Returned as a plain Task, so callers awaiting it do not receive the inserted
            // identifier.
            return session.InsertAsync(entity);
        }

        public static void Delete(this IStatelessSession session)
        {
        }

        public static void Delete(this IStatelessSession session, object entity)
        {
        }

        public static Task DeleteAsync(this IStatelessSession session)
        {
            return Task.CompletedTask;
        }
    }
}
