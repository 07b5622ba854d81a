/*
 * Extension helpers for NHibernate sessions, covering sessions from dependency injection or data
 * contexts, attaching entities, eviction, listener registration, closing sessions and reading
 * table names. The stateful and stateless variants mirror each other. The scope overloads delegate
 * to the provider overloads, which require the session to be registered as a service. Closing
 * decides between flushing and discarding based on the change count and rollback flag.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using NHibernate;
using NHibernate.Context;
using NHibernate.Engine;
using NHibernate.Event;
using NHibernate.Impl;
using NHibernate.Persister.Entity;
using Priravio.Diagnostics;
using Priravio.Enterprise.Data.Contexts;
using Priravio.Enterprise.Data.Contexts.SessionContext;
using Priravio.Data;

namespace Priravio.Enterprise.Data
{
	/// <summary>Utility class handling some specific NHibernate tasks.</summary>
	internal static class SessionUtility
	{
		/// <summary>Provides the NHibernate <see cref="ISession" /> from the provided source.</summary>
		/// <param name="serviceProvider">The <see cref="IServiceProvider" />.</param>
		/// <returns>Returns the <see cref="ISession" />.</returns>
		public static ISession GetSession(this IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException(nameof(serviceProvider));
			}

			// GetRequiredService throws when no ISession is registered, so callers never receive
			// null here.
			return serviceProvider.GetRequiredService<ISession>();
		}
		
		public static IStatelessSession GetStatelessSession(this IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException(nameof(serviceProvider));
			}

			return serviceProvider.GetRequiredService<IStatelessSession>();
		}

		public static ISession GetSession(this IServiceScope serviceScope)
		{
			if (serviceScope == null)
			{
				throw new ArgumentNullException(nameof(serviceScope));
			}

			// Delegates to the IServiceProvider overload, so a missing registration fails the same
			// way.
			return serviceScope.ServiceProvider.GetSession();
		}
		
		public static IStatelessSession GetStatelessSession(this IServiceScope serviceScope)
		{
			if (serviceScope == null)
			{
				throw new ArgumentNullException(nameof(serviceScope));
			}

			return serviceScope.ServiceProvider.GetStatelessSession();
		}

		/// <summary>Provides the NHibernate <see cref="ISession" /> from the provided source.</summary>
		/// <param name="context">The <see cref="IDataContext" />.</param>
		/// <returns>Returns the <see cref="ISession" />.</returns>
		public static ISession GetSession(this IDataContext context)
		{
			if (context is null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			// The data context resolves the concrete session type through its own generic lookup.
			return context.GetSession<ISession>();
		}

		public static IStatelessSession GetStatelessSession(this IDataContext context)
		{
			if (context is null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			return context.GetSession<IStatelessSession>();
		}

		public static IStatelessSession SetBatchSize(this IStatelessSession session, int value)
		{
			return session.SetBatchSize(value);
		}

		public static ISession SetBatchSize(this ISession session, int value)
		{
			return session.SetBatchSize(value);
		}

		public static NHibernateStatelessSessionContext GetSessionContext(this IStatelessSession session)
		{
			return new NHibernateStatelessSessionContext(session);
		}

		/// <summary>Checks whether the context works on a stateless session.</summary>
		/// <param name="context">The <see cref="ISessionContext" />.</param>
		public static bool IsStateless(this ISessionContext context)
		{
			// True both for a raw stateless session and for the wrapper built by GetSessionContext
			// on an IStatelessSession.
			return context is IStatelessSession || context is NHibernateStatelessSessionContext;
		}

		/// <summary>Attaches the entity to the session.</summary>
		/// <param name="session">The <see cref="ISession" />.</param>
		/// <param name="entity">The <see cref="object" />.</param>
		public static void Attach(this ISession session, object entity)
		{
			ISessionImplementor implementation = session.GetSessionImplementation();

			// GuessClass resolves the real entity class even when given a proxy, so the persister
			// matches the mapped type.
			IEntityPersister persister = implementation.GetEntityPersister(NHibernate.Proxy.NHibernateProxyHelper.GuessClass(entity).FullName, entity);

			object[] propertyValues = persister.GetPropertyValues(entity);
			object identifier = persister.GetIdentifier(entity);

			Assertion.Debug(!session.Contains(entity), $"Could not Attach, Entity {entity.GetType().FullName} #{identifier} already in Session");

			object version = persister.GetVersion(entity);

			// Registers the entity as already loaded, with its current property values as the
			// loaded state, so dirty checking at flush sees no change until the entity is modified
			// afterwards.
			implementation.PersistenceContext.AddEntry(entity, Status.Loaded, propertyValues, null, identifier, version, LockMode.None, true, persister, true);
		}

		public static NHibernateSessionContext GetSessionContext(this ISession session)
		{
			return new NHibernateSessionContext(session);
		}

		/// <summary>Evicts everything from the given session.</summary>
		/// <param name="sessionFactory">The <see cref="ISession" />.</param>
		public static void Reset(this ISession sessionFactory)
		{
			// Every entity tracked by the persistence context, keyed by entity key, is evicted one
			// by one.
			ICollection<object> collection = sessionFactory.GetSessionImplementation().PersistenceContext.EntitiesByKey.Values;

			foreach (object item in collection)
			{
				sessionFactory.Evict(item);
			}
		}

		/// <summary>
		/// 	<para>Sets the current session via reflection.</para>
		/// </summary>
		/// <param name="session">The <see cref="ISessionFactory" />.</param>
		/// <param name="sessionContext">The <see cref="ICurrentSessionContext" />.</param>
		public static void SetCurrentSessionContext(this ISessionFactory session, ICurrentSessionContext sessionContext)
		{
			// The private field is looked up by name on the factory's runtime type; if it is
			// absent, the call fails with MissingFieldException instead of silently doing nothing.
			FieldInfo field = session.GetType().GetField("currentSessionContext", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

			if (field is null)
			{
				throw new MissingFieldException(session.GetType().FullName, "currentSessionContext");
			}

			field.SetValue(session, sessionContext);
		}

		public static void Append<TListener>(this EventListeners listeners, TListener listener) where TListener : ISaveOrUpdateEventListener, IDeleteEventListener
		{
			// The same instance is registered for delete, save-or-update, save and update events;
			// each result is assigned back because Append returns a new array.
			listeners.DeleteEventListeners = Append<IDeleteEventListener>(listeners.DeleteEventListeners, listener);
			listeners.SaveOrUpdateEventListeners = Append<ISaveOrUpdateEventListener>(listeners.SaveOrUpdateEventListeners, listener);
			listeners.SaveEventListeners = Append<ISaveOrUpdateEventListener>(listeners.SaveEventListeners, listener);
			listeners.UpdateEventListeners = Append<ISaveOrUpdateEventListener>(listeners.UpdateEventListeners, listener);
		}

		internal static TListener[] Append<TListener>(TListener[] listeners, TListener listener)
		{
			if (listeners == null)
			{
				// A null list becomes a one-element array.
				return new TListener[] { listener };
			}

			// Array.Resize allocates a new array and copies; for example, length 2 becomes 3, and
			// the listener lands at index 2, after all existing listeners.
			Array.Resize(ref listeners, listeners.Length + 1);
			listeners[^1] = listener;

			return listeners;
		}

		/// <summary>Flushes or clears the session and disposes of it.</summary>
		/// <param name="session">The <see cref="ISession" />.</param>
		/// <param name="changeCount">Flushes only if greater than zero.</param>
		/// <param name="rollback">If <see langword="true" />, the changes are discarded.</param>
		public static void CloseSession(ISession session, int changeCount, bool rollback)
		{
			if (session == null)
			{
				throw new ArgumentNullException(nameof(session));
			}

			// A session that is neither open nor connected is left alone, so no flush, clear or
			// dispose happens.
			if (!session.IsOpen && !session.IsConnected)
			{
				return;
			}

			try
			{
				// Flushing happens only with real changes and no rollback; for example,
				// changeCount 3 with rollback false flushes, while changeCount 0, or 5 with
				// rollback true, only clears and so discards pending changes.
				bool flush = changeCount > 0 && !rollback;

				if (flush)
				{
					session.Flush();
					session.Clear();
				}
				else
				{
					session.Clear();
				}
			}
			finally
			{
				// Disposal runs even if Flush or Clear throws.
				session.Dispose();
			}
		}

		public static string GetTableName(this ISessionContext context, Type type)
		{
			return GetTableName(context.GetSessionFactory(), type);
		}

		public static string GetTableName(this ISessionFactory sessionFactory, Type type)
		{
			AbstractEntityPersister persister = GetPersister(sessionFactory, type);

			return persister.TableName;
		}

		public static AbstractEntityPersister GetPersister(this ISessionFactory sessionFactory, Type type)
		{
			// The as cast yields null when the metadata is missing or is not an
			// AbstractEntityPersister, which makes GetTableName throw on the dereference.
			return sessionFactory.GetClassMetadata(type) as AbstractEntityPersister;
		}
	}
}
