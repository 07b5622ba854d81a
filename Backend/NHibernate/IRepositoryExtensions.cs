/*
 * Adds null-checked IRepository<T> extensions that expose the NHibernate session and factory and
 * merge an entity by id. Merge returns an entity the session already tracks, otherwise tries
 * SafeMerge, and falls back to Get(id) on conflict.
 */
using System;
using Priravio.Data;

namespace NHibernate
{
    internal static class IRepositoryExtensions
    {
        public static ISession GetSession<T>(this IRepository<T> repository) where T : class
        {
            // Ensuring session is created contextually to repository
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));

            return repository.GetOrCreateSession();
        }

        public static ISessionFactory GetSessionFactory<T>(this IRepository<T> repository) where T : class
        {
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));

            return repository.SessionFactory;
        }

        public static T Merge<T>(this IRepository<T> repository, object id, T entity) where T : class
        {
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));
            if (id == null)
                throw new ArgumentNullException(nameof(id));

            // An attached entity is returned as-is, skipping the merge.
            if (repository.GetOrCreateSession().Contains(entity))
                return entity;

            try
            {
                // In some cases the repository may not contain the entity however
                // it may still exist in the repository session.

                return repository.SafeMerge(id, entity);
            }
            catch (NonUniqueObjectException)
            {
                // NHibernate throws this when a different instance with the same id is already in
                // the session, so that instance is returned instead of the argument.
                return repository.Get(id);
            }
        }
    }
}
