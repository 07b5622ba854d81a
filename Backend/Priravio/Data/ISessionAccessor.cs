/*
 * Exposes read-only access to an NHibernate session, its session factory and an
 * INHibernateDataContext.
 */
#nullable enable

using Priravio.Data.NHibernate;

namespace Priravio.Data
{
    internal interface ISessionAccessor
    {
        global::NHibernate.ISession Session { get; }

        INHibernateDataContext Context { get; }

        global::NHibernate.ISessionFactory SessionFactory { get; }
    }
}
