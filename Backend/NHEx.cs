/*
 * Extension helpers for NHibernate sessions. They resolve ISession and IStatelessSession instances
 * from a service provider, service scope or DbContext, wrap sessions in batchers, evict or flush
 * and dispose session state, and read table metadata through the session factory. The scope
 * overloads forward to the provider overloads, and the batcher table lookup forwards to the
 * factory overload, which reads the entity persister. AddAuditListener and Add place a listener
 * after the existing ones in NHibernate's listener arrays, and
 * SetCurrentSessionContextConfiguration writes the factory's current-session context through
 * reflection.
 */
using System;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Context;
using NHibernate.Event;
using NHibernate.Persister.Entity;
using NHibernate.Proxy;

internal static class NHEx
{
    public static ISession GetSession(this IServiceProvider serviceProvider)
    {
        // A null provider throws ArgumentNullException, and GetRequiredService throws when no
        // session is registered instead of returning null.
        if (serviceProvider == null)
            throw new ArgumentNullException(nameof(serviceProvider));

        return serviceProvider.GetRequiredService<ISession>();
    }
    public static IStatelessSession GetStatelessSession(this IServiceProvider serviceProvider)
    {
        if (serviceProvider == null)
            throw new ArgumentNullException(nameof(serviceProvider));

        return serviceProvider.GetRequiredService<IStatelessSession>();
    }



    public static ISession GetSession(this IServiceScope serviceScope)
    {
        // Scope overloads check the scope and then reuse the provider overloads on its
        // ServiceProvider.
        if (serviceScope == null)
            throw new ArgumentNullException(nameof(serviceScope));

        return serviceScope.ServiceProvider.GetSession();
    }
    public static IStatelessSession GetStatelessSession(this IServiceScope serviceScope)
    {
        if (serviceScope == null)
            throw new ArgumentNullException(nameof(serviceScope));

        return serviceScope.ServiceProvider.GetStatelessSession();
    }



    public static ISession GetSession(this DbContext context)
    {
        if (context == null)
            throw new ArgumentNullException(nameof(context));

        return context.GetRequiredService<ISession>();
    }
    public static IStatelessSession GetStatelessSession(this DbContext context)
    {
        if (context == null)
            throw new ArgumentNullException(nameof(context));

        return context.GetRequiredService<IStatelessSession>();
    }



    public static IStatelessSession SetBatchSize(this IStatelessSession s, int batchSize)
    {
        return s.SetBatchSize(batchSize);
    }
    public static ISession SetBatchSize(this ISession s, int batchSize)
    {
        return s.SetBatchSize(batchSize);
    }


    public static StatelessSessionBatcher GetBatcher(this IStatelessSession session)
    {
        return new StatelessSessionBatcher(session);
    }

    public static bool IsStatelessSession(this IBatcher b)
    {
        // True only when the batcher object itself is a stateless session or a
        // StatelessSessionBatcher, so a SessionBatcher gives false.
        return b is IStatelessSession || b is StatelessSessionBatcher;
    }
    public static SessionBatcher GetBatcher(this ISession session)
    {
        return new SessionBatcher(session);
    }

    public static void EvictAll(this ISession session)
    {
        // Each entity tracked by key in the session's persistence context is detached, so later
        // flushes no longer track its changes.
        foreach (var entity in session.GetSessionImplementation().PersistenceContext.EntitiesByKey.Values)
        {
            session.Evict(entity);
        }
    }

    public static void SetCurrentSessionContextConfiguration(this ISessionFactory factory, ICurrentSessionContext context)
    {
        // Looks up the field on the factory's runtime type, public or not, and throws a
        // MissingFieldException naming that type when the field is absent.
        var field = factory.GetType().GetField("currentSessionContext", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        if (field == null)
            throw new MissingFieldException(factory.GetType().FullName, "currentSessionContext");

        field.SetValue(factory, context);
    }

    /// <summary>
    /// join the listener as the last to handle
    /// </summary>
    public static void AddAuditListener<T>(EventListeners listeners, T listener)
        where T : IDeleteEventListener, ISaveOrUpdateEventListener
    {
        // The same listener goes into the delete, save-or-update, save and update arrays, and each
        // array is reassigned because Add can return a new array.
        listeners.DeleteEventListeners = Add(listeners.DeleteEventListeners, listener);
        listeners.SaveOrUpdateEventListeners = Add(listeners.SaveOrUpdateEventListeners, listener);
        listeners.SaveEventListeners = Add(listeners.SaveEventListeners, listener);
        listeners.UpdateEventListeners = Add(listeners.UpdateEventListeners, listener);
    }

    internal static T[] Add<T>(T[] listeners, T listener)
    {
        // A null array yields a one-element array holding just the listener.
        if (listeners == null)
            return new T[] { listener };

        // Array.Resize copies into a longer array that keeps the earlier listeners in order, so
        // with two existing listeners the new one lands at index 2.
        Array.Resize(ref listeners, listeners.Length + 1);
        listeners[listeners.Length - 1] = listener;

        return listeners;
    }


    public static void ClearAndDispose(ISession session, int count, bool skipFlush)
    {
        if (session is not null)
        {
            // A session that is neither open nor connected is left as it is and is not disposed.
            if (session.IsOpen || session.IsConnected)
            {
                try
                {
                    // Flush runs only when count is positive and skipFlush is false, so with count
                    // 0 pending changes are cleared without being written.
                    if (count > 0 && !skipFlush)
                    {
                        session.Flush();
                    }

                    session.Clear();
                }
                finally
                {
                    // Dispose runs even when Flush or Clear throws, and that exception still
                    // propagates.
                    session.Dispose();
                }
            }
        }
        else
        {
            throw new ArgumentNullException(nameof(session));
        }
    }


    public static string GetTableName(this IBatcher batcher, Type type)
    {
        return GetTableName(batcher.GetSessionFactory(), type);
    }

    public static string GetTableName(this ISessionFactory sessionFactory, Type type)
    {
        return GetEntityPersister(sessionFactory, type).TableName;
    }

    public static AbstractEntityPersister? GetEntityPersister(this ISessionFactory sessionFactory, Type type)
    {
        // The result is null when the class metadata is not an AbstractEntityPersister.
        return sessionFactory.GetClassMetadata(type) as AbstractEntityPersister;
    }

}
