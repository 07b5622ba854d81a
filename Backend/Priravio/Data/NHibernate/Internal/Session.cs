/*
 * Adapts an NHibernate session to the program's own ISession contract by holding one inner
 * NHibernate session and forwarding members to it. Nearly every method passes its arguments
 * straight through and returns the inner result unchanged. The departures are few: Insert and
 * InsertAsync map onto Save, SetBatchSize returns the wrapper itself, and Transaction reads the
 * inner session's current transaction. The inner session is set once in the constructor and shared
 * by all members. Calls made through the wrapper and through that session therefore see the same
 * first-level cache, connection and transaction. Disposing the wrapper disposes the inner session,
 * and later forwarded calls act on that disposed session.
 */
namespace Priravio.Data.NHibernate.Internal
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Threading.Tasks;
    using global::NHibernate;
    using global::NHibernate.Engine;
    using global::NHibernate.Linq;
    using global::NHibernate.Stat;
    using global::NHibernate.Transaction;

    [SuppressMessage( "ReSharper", "AsyncConverter.AsyncWait" )]
    [SuppressMessage( "ReSharper", "AsyncConverter.AsyncMethodNamingHighlighting" )]
    internal sealed class Session
        : ISession, IDisposable
    {
        /// <summary>
        /// Inner NHibernate session that every member delegates to; it is assigned only in the
        /// constructor, so the wrapper and anyone else holding this session share one first-level
        /// cache, connection and transaction state.
        /// </summary>
        private global::NHibernate.ISession session;

        [NonSerialized]
        private string isolationLevel;

        /// <summary>
        /// Wraps the given NHibernate session and takes over its lifetime, since Dispose disposes
        /// it. The argument is not checked, so a null only surfaces as a NullReferenceException on
        /// the first forwarded call.
        /// </summary>
        public Session( global::NHibernate.ISession session )
        {
            this.session = session;
        }

        #region ISession Members

        /// <summary>
        /// Disposes the inner session, which closes it and releases its connection; members called
        /// afterwards reach a disposed session.
        /// </summary>
        public void Dispose()
        {
            this.session.Dispose();
        }

        /// <summary>
        /// Writes pending changes to the database asynchronously. Like every Task-returning member
        /// here, it hands back the inner task without async or await, so no extra state machine is
        /// allocated and the caller observes the inner task's own completion, fault or
        /// cancellation.
        /// </summary>
        public Task FlushAsync( CancellationToken cancellationToken = default )
        {
            return this.session.FlushAsync( cancellationToken );
        }

        /// <summary>
        /// Resolves to true when a flush of the inner session would write changes.
        /// </summary>
        public Task<bool> IsDirtyAsync( CancellationToken cancellationToken = default )
        {
            return this.session.IsDirtyAsync( cancellationToken );
        }

        /// <summary>
        /// Detaches one entity from the inner session so later changes to it are neither tracked
        /// nor flushed.
        /// </summary>
        public Task EvictAsync( object obj, CancellationToken cancellationToken = default )
        {
            return this.session.EvictAsync( obj, cancellationToken );
        }

        /// <summary>
        /// The LoadAsync overloads map one to one onto the inner session; Load may return an
        /// uninitialized proxy without touching the database, so a missing row surfaces only when
        /// the proxy is first used, unlike GetAsync.
        /// </summary>
        public Task<object> LoadAsync( Type type, object id, LockMode lockMode, CancellationToken cancellationToken = default )
        {
            return this.session.LoadAsync( type, id, lockMode, cancellationToken );
        }

        public Task<object> LoadAsync( string entityName, object id, LockMode lockMode, CancellationToken cancellationToken = default )
        {
            return this.session.LoadAsync( entityName, id, lockMode, cancellationToken );
        }

        public Task<object> LoadAsync( Type type, object id, CancellationToken cancellationToken = default )
        {
            return this.session.LoadAsync( type, id, cancellationToken );
        }

        public Task<T> LoadAsync<T>( object id, LockMode lockMode, CancellationToken cancellationToken = default )
        {
            return this.session.LoadAsync<T>( id, lockMode, cancellationToken );
        }

        public Task<T> LoadAsync<T>( object id, CancellationToken cancellationToken = default )
        {
            return this.session.LoadAsync<T>( id, cancellationToken );
        }

        public Task<object> LoadAsync( string entityName, object id, CancellationToken cancellationToken = default )
        {
            return this.session.LoadAsync( entityName, id, cancellationToken );
        }

        /// <summary>
        /// This overload fills the given instance with the state of the row with the given id
        /// instead of returning a new object.
        /// </summary>
        public Task LoadAsync( object obj, object id, CancellationToken cancellationToken = default )
        {
            return this.session.LoadAsync( obj, id, cancellationToken );
        }

        /// <summary>
        /// Copies a detached instance into the database, with the replication mode deciding what
        /// happens when a row with the same id already exists.
        /// </summary>
        public Task ReplicateAsync( object obj, ReplicationMode replicationMode, CancellationToken cancellationToken = default )
        {
            return this.session.ReplicateAsync( obj, replicationMode, cancellationToken );
        }

        public Task ReplicateAsync( string entityName, object obj, ReplicationMode replicationMode, CancellationToken cancellationToken = default )
        {
            return this.session.ReplicateAsync( entityName, obj, replicationMode, cancellationToken );
        }

        /// <summary>
        /// Resolves to the identifier assigned to the new instance; the overloads that take an id
        /// save with that id instead and resolve to nothing.
        /// </summary>
        public Task<object> SaveAsync( object obj, CancellationToken cancellationToken = default )
        {
            return this.session.SaveAsync( obj, cancellationToken );
        }

        public Task SaveAsync( object obj, object id, CancellationToken cancellationToken = default )
        {
            return this.session.SaveAsync( obj, id, cancellationToken );
        }

        public Task<object> SaveAsync( string entityName, object obj, CancellationToken cancellationToken = default )
        {
            return this.session.SaveAsync( entityName, obj, cancellationToken );
        }

        public Task SaveAsync( string entityName, object obj, object id, CancellationToken cancellationToken = default )
        {
            return this.session.SaveAsync( entityName, obj, id, cancellationToken );
        }

        /// <summary>
        /// The inner session chooses between save and update from the instance's identifier and
        /// version state.
        /// </summary>
        public Task SaveOrUpdateAsync( object obj, CancellationToken cancellationToken = default )
        {
            return this.session.SaveOrUpdateAsync( obj, cancellationToken );
        }

        public Task SaveOrUpdateAsync( string entityName, object obj, CancellationToken cancellationToken = default )
        {
            return this.session.SaveOrUpdateAsync( entityName, obj, cancellationToken );
        }

        public Task SaveOrUpdateAsync( string entityName, object obj, object id, CancellationToken cancellationToken = default )
        {
            return this.session.SaveOrUpdateAsync( entityName, obj, id, cancellationToken );
        }

        /// <summary>
        /// InsertAsync has no counterpart of its own on the NHibernate session and is served by
        /// SaveAsync, so it resolves to the identifier Save assigned, for example a key generated
        /// by the database.
        /// </summary>
        public Task<object> InsertAsync( object obj, CancellationToken cancellationToken = default )
        {
            return this.session.SaveAsync( obj, cancellationToken );
        }

        public Task<object> InsertAsync( string entityName, object obj, CancellationToken cancellationToken = default )
        {
            return this.session.SaveAsync( entityName, obj, cancellationToken );
        }

        /// <summary>
        /// Reattaches a detached instance so its state is written on the next flush; the overloads
        /// with an id use that id rather than the one read from the object.
        /// </summary>
        public Task UpdateAsync( object obj, CancellationToken cancellationToken = default )
        {
            return this.session.UpdateAsync( obj, cancellationToken );
        }

        public Task UpdateAsync( object obj, object id, CancellationToken cancellationToken = default )
        {
            return this.session.UpdateAsync( obj, id, cancellationToken );
        }

        public Task UpdateAsync( string entityName, object obj, object id, CancellationToken cancellationToken = default )
        {
            return this.session.UpdateAsync( entityName, obj, id, cancellationToken );
        }

        public Task UpdateAsync( string entityName, object obj, CancellationToken cancellationToken = default )
        {
            return this.session.UpdateAsync( entityName, obj, cancellationToken );
        }

        /// <summary>
        /// Merge copies the state of the given object onto the persistent instance with the same id
        /// and resolves to that persistent instance, not to the argument, so callers must continue
        /// with the returned object.
        /// </summary>
        public Task<object> MergeAsync( object obj, CancellationToken cancellationToken = default )
        {
            return this.session.MergeAsync( obj, cancellationToken );
        }

        public Task<object> MergeAsync( string entityName, object obj, CancellationToken cancellationToken = default )
        {
            return this.session.MergeAsync( entityName, obj, cancellationToken );
        }

        /// <summary>
        /// The generic overloads only give the result the argument's static type; they call the
        /// generic inner MergeAsync inferred from T.
        /// </summary>
        public Task<T> MergeAsync<T>( T entity, CancellationToken cancellationToken = default ) where T : class
        {
            return this.session.MergeAsync( entity, cancellationToken );
        }

        public Task<T> MergeAsync<T>( string entityName, T entity, CancellationToken cancellationToken = default ) where T : class
        {
            return this.session.MergeAsync( entityName, entity, cancellationToken );
        }

        /// <summary>
        /// Persist makes a transient instance persistent without returning an identifier.
        /// </summary>
        public Task PersistAsync( object obj, CancellationToken cancellationToken = default )
        {
            return this.session.PersistAsync( obj, cancellationToken );
        }

        public Task PersistAsync( string entityName, object obj, CancellationToken cancellationToken = default )
        {
            return this.session.PersistAsync( entityName, obj, cancellationToken );
        }

        /// <summary>
        /// Schedules the entity's row for deletion at the next flush.
        /// </summary>
        public Task DeleteAsync( object obj, CancellationToken cancellationToken = default )
        {
            return this.session.DeleteAsync( obj, cancellationToken );
        }

        public Task DeleteAsync( string entityName, object obj, CancellationToken cancellationToken = default )
        {
            return this.session.DeleteAsync( entityName, obj, cancellationToken );
        }

        /// <summary>
        /// These overloads run a query string and resolve to the number of entities deleted; the
        /// values and types arrays are positional parameters and are passed through unchanged.
        /// </summary>
        public Task<int> DeleteAsync( string query, CancellationToken cancellationToken = default )
        {
            return this.session.DeleteAsync( query, cancellationToken );
        }

        public Task<int> DeleteAsync( string query, object[] values, global::NHibernate.Type.IType[] types, CancellationToken cancellationToken = default )
        {
            return this.session.DeleteAsync( query, values, types, cancellationToken );
        }

        public Task<int> DeleteAsync( string query, object value, global::NHibernate.Type.IType type, CancellationToken cancellationToken = default )
        {
            return this.session.DeleteAsync( query, value, type, cancellationToken );
        }

        /// <summary>
        /// Reattaches an unmodified detached instance under the given lock mode, which may issue a
        /// version check or a locking select.
        /// </summary>
        public Task LockAsync( object obj, LockMode lockMode, CancellationToken cancellationToken = default )
        {
            return this.session.LockAsync( obj, lockMode, cancellationToken );
        }

        public Task LockAsync( string entityName, object obj, LockMode lockMode, CancellationToken cancellationToken = default )
        {
            return this.session.LockAsync( entityName, obj, lockMode, cancellationToken );
        }

        /// <summary>
        /// Rereads the instance's state from the database, overwriting in-memory changes that were
        /// not flushed.
        /// </summary>
        public Task RefreshAsync( object obj, CancellationToken cancellationToken = default )
        {
            return this.session.RefreshAsync( obj, cancellationToken );
        }

        public Task RefreshAsync( string entityName, object obj, CancellationToken cancellationToken = default )
        {
            return this.session.RefreshAsync( obj, cancellationToken );
        }

        public Task RefreshAsync( object obj, LockMode lockMode, CancellationToken cancellationToken = default )
        {
            return this.session.RefreshAsync( obj, lockMode, cancellationToken );
        }

        public Task RefreshAsync( string entityName, object obj, LockMode lockMode, CancellationToken cancellationToken = default )
        {
            return this.session.RefreshAsync( obj, lockMode, cancellationToken );
        }

        /// <summary>
        /// Builds a query over the elements of an already loaded persistent collection, with the
        /// query string applied to those elements.
        /// </summary>
        public Task<IQuery> CreateFilterAsync( object collection, string queryString, CancellationToken cancellationToken = default )
        {
            return this.session.CreateFilterAsync( collection, queryString, cancellationToken );
        }

        /// <summary>
        /// Get resolves to null when no row has the given id, unlike Load; with a lock mode it
        /// reads the row under that lock.
        /// </summary>
        public Task<object> GetAsync( Type type, object id, CancellationToken cancellationToken = default )
        {
            return this.session.GetAsync( type, id, cancellationToken );
        }

        public Task<object> GetAsync( Type type, object id, LockMode lockMode, CancellationToken cancellationToken = default )
        {
            return this.session.GetAsync( type, id, lockMode, cancellationToken );
        }

        public Task<object> GetAsync( string entityName, object id, CancellationToken cancellationToken = default )
        {
            return this.session.GetAsync( entityName, id, cancellationToken );
        }

        public Task<T> GetAsync<T>( object id, CancellationToken cancellationToken = default )
        {
            return this.session.GetAsync<T>( id, cancellationToken );
        }

        public Task<T> GetAsync<T>( object id, LockMode lockMode, CancellationToken cancellationToken = default )
        {
            return this.session.GetAsync<T>( id, lockMode, cancellationToken );
        }

        public Task<object> GetAsync( string entityName, object id, LockMode lockMode, CancellationToken cancellationToken = default )
        {
            return this.session.GetAsync( entityName, id, lockMode, cancellationToken );
        }

        /// <summary>
        /// Resolves to the mapped entity name of the object, which can differ from its CLR type
        /// name when one class is mapped under several names.
        /// </summary>
        public Task<string> GetEntityNameAsync( object obj, CancellationToken cancellationToken = default )
        {
            return this.session.GetEntityNameAsync( obj, cancellationToken );
        }

        /// <summary>
        /// Returns a builder for a new session that can share this session's connection or
        /// transaction; the builder comes from the inner session, so sessions built from it are
        /// plain NHibernate sessions, not this wrapper.
        /// </summary>
        public ISharedSessionBuilder SessionWithOptions()
        {
            return this.session.SessionWithOptions();
        }

        /// <summary>
        /// Synchronous twin of FlushAsync; it blocks the calling thread until the pending changes
        /// are written.
        /// </summary>
        public void Flush()
        {
            this.session.Flush();
        }

        /// <summary>
        /// Detaches the inner session from its connection and returns the connection it held; a
        /// later Reconnect is needed before further database work.
        /// </summary>
        public DbConnection Disconnect()
        {
            return this.session.Disconnect();
        }

        /// <summary>
        /// Reconnect without arguments lets the inner session obtain a connection again, while the
        /// overload reattaches a connection the caller supplies, such as the one Disconnect
        /// returned.
        /// </summary>
        public void Reconnect()
        {
            this.session.Reconnect();
        }

        public void Reconnect( DbConnection connection )
        {
            this.session.Reconnect( connection );
        }

        /// <summary>
        /// Closes the inner session without disposing the wrapper.
        /// </summary>
        public void Close()
        {
            this.session.Close();
        }

        /// <summary>
        /// Synchronous Insert behaves like InsertAsync: it is served by Save and returns the
        /// identifier Save assigned.
        /// </summary>
        public object Insert( object obj )
        {
            return this.session.Save( obj );
        }

        public object Insert( string entityName, object obj )
        {
            return this.session.Save( entityName, obj );
        }

        /// <summary>
        /// Asks the inner session to cancel the query it is currently executing.
        /// </summary>
        public void CancelQuery()
        {
            this.session.CancelQuery();
        }

        /// <summary>
        /// Blocking version of IsDirtyAsync.
        /// </summary>
        public bool IsDirty()
        {
            return this.session.IsDirty();
        }

        /// <summary>
        /// Read-only entities are not dirty-checked, so changes to them are not written on flush;
        /// SetReadOnly switches that per entity or proxy.
        /// </summary>
        public bool IsReadOnly( object entityOrProxy )
        {
            return this.session.IsReadOnly( entityOrProxy );
        }

        public void SetReadOnly( object entityOrProxy, bool readOnly )
        {
            this.session.SetReadOnly( entityOrProxy, readOnly );
        }

        /// <summary>
        /// Returns the identifier of an entity associated with the inner session; for an instance
        /// it does not track, the inner session raises an exception.
        /// </summary>
        public object GetIdentifier( object obj )
        {
            return this.session.GetIdentifier( obj );
        }

        /// <summary>
        /// True only when this exact instance is in the inner session's first-level cache, not
        /// merely when a row with its id exists.
        /// </summary>
        public bool Contains( object obj )
        {
            return this.session.Contains( obj );
        }

        public void Evict( object obj )
        {
            this.session.Evict( obj );
        }

        /// <summary>
        /// Blocking Load overloads; they share the proxy behavior of LoadAsync, and the overload
        /// with an object argument populates that object instead of returning one.
        /// </summary>
        public object Load( Type type, object id, LockMode lockMode )
        {
            return this.session.Load( type, id, lockMode );
        }

        public object Load( string entityName, object id, LockMode lockMode )
        {
            return this.session.Load( entityName, id, lockMode );
        }

        public object Load( Type type, object id )
        {
            return this.session.Load( type, id );
        }

        public T Load<T>( object id, LockMode lockMode )
        {
            return this.session.Load<T>( id, lockMode );
        }

        public T Load<T>( object id )
        {
            return this.session.Load<T>( id );
        }

        public object Load( string entityName, object id )
        {
            return this.session.Load( entityName, id );
        }

        public void Load( object obj, object id )
        {
            this.session.Load( obj, id );
        }

        /// <summary>
        /// Blocking counterpart of ReplicateAsync, with the same handling of rows that already
        /// exist.
        /// </summary>
        public void Replicate( object obj, ReplicationMode replicationMode )
        {
            this.session.Replicate( obj, replicationMode );
        }

        public void Replicate( string entityName, object obj, ReplicationMode replicationMode )
        {
            this.session.Replicate( entityName, obj, replicationMode );
        }

        /// <summary>
        /// Save returns the assigned identifier; the overloads that take an id use it instead and
        /// return nothing.
        /// </summary>
        public object Save( object obj )
        {
            return this.session.Save( obj );
        }

        public void Save( object obj, object id )
        {
            this.session.Save( obj, id );
        }

        public object Save( string entityName, object obj )
        {
            return this.session.Save( entityName, obj );
        }

        public void Save( string entityName, object obj, object id )
        {
            this.session.Save( entityName, obj, id );
        }

        /// <summary>
        /// The inner session decides per instance whether it is new and must be inserted or
        /// detached and must be updated.
        /// </summary>
        public void SaveOrUpdate( object obj )
        {
            this.session.SaveOrUpdate( obj );
        }

        public void SaveOrUpdate( string entityName, object obj )
        {
            this.session.SaveOrUpdate( entityName, obj );
        }

        public void SaveOrUpdate( string entityName, object obj, object id )
        {
            this.session.SaveOrUpdate( entityName, obj, id );
        }

        /// <summary>
        /// Update reattaches a detached instance; if the inner session already holds another
        /// instance with the same id it raises an exception, and Merge handles that case instead.
        /// </summary>
        public void Update( object obj )
        {
            this.session.Update( obj );
        }

        public void Update( object obj, object id )
        {
            this.session.Update( obj, id );
        }

        public void Update( string entityName, object obj )
        {
            this.session.Update( entityName, obj );
        }

        public void Update( string entityName, object obj, object id )
        {
            this.session.Update( entityName, obj, id );
        }

        /// <summary>
        /// Blocking Merge returns the persistent instance; a detached argument itself stays
        /// detached.
        /// </summary>
        public object Merge( object obj )
        {
            return this.session.Merge( obj );
        }

        public object Merge( string entityName, object obj )
        {
            return this.session.Merge( entityName, obj );
        }

        public T Merge<T>( T entity ) where T : class
        {
            return this.session.Merge( entity );
        }

        public T Merge<T>( string entityName, T entity ) where T : class
        {
            return this.session.Merge( entityName, entity );
        }

        public void Persist( object obj )
        {
            this.session.Persist( obj );
        }

        public void Persist( string entityName, object obj )
        {
            this.session.Persist( entityName, obj );
        }

        /// <summary>
        /// Delete with an entity schedules its row for removal at flush time; the single-string
        /// overload and those with values and types treat the string as a query and return the
        /// number of deleted entities.
        /// </summary>
        public void Delete( object obj )
        {
            this.session.Delete( obj );
        }

        public void Delete( string entityName, object obj )
        {
            this.session.Delete( entityName, obj );
        }

        public int Delete( string query )
        {
            return this.session.Delete( query );
        }

        public int Delete( string query, object value, global::NHibernate.Type.IType type )
        {
            return this.session.Delete( query, value, type );
        }

        public int Delete( string query, object[] values, global::NHibernate.Type.IType[] types )
        {
            return this.session.Delete( query, values, types );
        }

        /// <summary>
        /// Lock reattaches an unmodified detached instance under the given lock mode.
        /// </summary>
        public void Lock( object obj, LockMode lockMode )
        {
            this.session.Lock( obj, lockMode );
        }

        public void Lock( string entityName, object obj, LockMode lockMode )
        {
            this.session.Lock( entityName, obj, lockMode );
        }

        /// <summary>
        /// Blocking Refresh overloads reload state from the database and discard unflushed edits to
        /// the instance.
        /// </summary>
        public void Refresh( object obj )
        {
            this.session.Refresh( obj );
        }

        public void Refresh( string entityName, object obj )
        {
            this.session.Refresh( obj );
        }

        public void Refresh( object obj, LockMode lockMode )
        {
            this.session.Refresh( obj, lockMode );
        }

        public void Refresh( string entityName, object obj, LockMode lockMode )
        {
            this.session.Refresh( obj, lockMode );
        }

        /// <summary>
        /// Reports the lock mode the inner session currently holds for the instance.
        /// </summary>
        public LockMode GetCurrentLockMode( object obj )
        {
            return this.session.GetCurrentLockMode( obj );
        }

        /// <summary>
        /// Starts a transaction on the inner session and returns NHibernate's transaction object
        /// directly, so commit and rollback are not routed through this wrapper; the overload sets
        /// the ADO.NET isolation level for that transaction.
        /// </summary>
        public ITransaction BeginTransaction()
        {
            return this.session.BeginTransaction();
        }

        public ITransaction BeginTransaction( IsolationLevel isolationLevel )
        {
            return this.session.BeginTransaction( isolationLevel );
        }

        /// <summary>
        /// Enlists the inner session in the ambient System.Transactions transaction if it has not
        /// already joined it.
        /// </summary>
        public void JoinTransaction()
        {
            this.session.JoinTransaction();
        }

        /// <summary>
        /// Criteria, QueryOver and the query factories below return NHibernate objects bound to the
        /// inner session; the queries they build run against it and not through this wrapper.
        /// </summary>
        public ICriteria CreateCriteria<T>() where T : class
        {
            return this.session.CreateCriteria<T>();
        }

        public ICriteria CreateCriteria<T>( string alias ) where T : class
        {
            return this.session.CreateCriteria<T>( alias );
        }

        public ICriteria CreateCriteria( Type persistentClass )
        {
            return this.session.CreateCriteria( persistentClass );
        }

        public ICriteria CreateCriteria( Type persistentClass, string alias )
        {
            return this.session.CreateCriteria( persistentClass, alias );
        }

        public ICriteria CreateCriteria( string entityName )
        {
            return this.session.CreateCriteria( entityName );
        }

        public ICriteria CreateCriteria( string entityName, string alias )
        {
            return this.session.CreateCriteria( entityName, alias );
        }

        public IQueryOver<T, T> QueryOver<T>() where T : class
        {
            return this.session.QueryOver<T>();
        }

        public IQueryOver<T, T> QueryOver<T>( Expression<Func<T>> alias ) where T : class
        {
            return this.session.QueryOver( alias );
        }

        public IQueryOver<T, T> QueryOver<T>( string entityName ) where T : class
        {
            return this.session.QueryOver<T>( entityName );
        }

        public IQueryOver<T, T> QueryOver<T>( string entityName, Expression<Func<T>> alias ) where T : class
        {
            return this.session.QueryOver( entityName, alias );
        }

        public IQuery CreateQuery( string queryString )
        {
            return this.session.CreateQuery( queryString );
        }

        public IQuery CreateFilter( object collection, string queryString )
        {
            return this.session.CreateFilter( collection, queryString );
        }

        public IQuery GetNamedQuery( string queryName )
        {
            return this.session.GetNamedQuery( queryName );
        }

        public ISQLQuery CreateSQLQuery( string queryString )
        {
            return this.session.CreateSQLQuery( queryString );
        }

        /// <summary>
        /// Evicts every instance from the inner session and drops pending saves, updates and
        /// deletes that were not flushed.
        /// </summary>
        public void Clear()
        {
            this.session.Clear();
        }

        public object Get( Type type, object id )
        {
            return this.session.Get( type, id );
        }

        public object Get( Type type, object id, LockMode lockMode )
        {
            return this.session.Get( type, id, lockMode );
        }

        public object Get( string entityName, object id )
        {
            return this.session.Get( entityName, id );
        }

        public T Get<T>( object id )
        {
            return this.session.Get<T>( id );
        }

        public T Get<T>( object id, LockMode lockMode )
        {
            return this.session.Get<T>( id, lockMode );
        }

        public object Get( string entityName, object id, LockMode lockMode )
        {
            return this.session.Get( entityName, id, lockMode );
        }

        public string GetEntityName( object obj )
        {
            return this.session.GetEntityName( obj );
        }

        /// <summary>
        /// Filters are per session: enabling one here affects every later query of the inner
        /// session until DisableFilter, and the returned IFilter is used to set the filter's
        /// parameters.
        /// </summary>
        public IFilter EnableFilter( string filterName )
        {
            return this.session.EnableFilter( filterName );
        }

        public IFilter GetEnabledFilter( string filterName )
        {
            return this.session.GetEnabledFilter( filterName );
        }

        public void DisableFilter( string filterName )
        {
            this.session.DisableFilter( filterName );
        }

        /// <summary>
        /// Forwards the batch size but ignores the inner call's return value.
        /// </summary>
        public ISession SetBatchSize( int batchSize )
        {
            this.session.SetBatchSize( batchSize );

            // Returning the wrapper keeps chained calls on this wrapper instead of on the inner
            // NHibernate session, which lacks members of this contract such as Insert.
            return this;
        }

        /// <summary>
        /// Exposes the inner session's engine-level implementor, bypassing the wrapper entirely.
        /// </summary>
        public ISessionImplementor GetSessionImplementation()
        {
            return this.session.GetSessionImplementation();
        }

        /// <summary>
        /// Returns a LINQ queryable whose provider is bound to the inner session; the query runs
        /// when it is enumerated or executed.
        /// </summary>
        public IQueryable<T> Query<T>()
        {
            return this.session.Query<T>();
        }

        public IQueryable<T> Query<T>( string entityName )
        {
            return this.session.Query<T>( entityName );
        }

        /// <summary>
        /// Accessors forward straight to the inner session, so a value set here is seen by every
        /// other holder of the same NHibernate session and the reverse.
        /// </summary>
        public FlushMode FlushMode
        {
            // DebuggerStepThrough makes the debugger step over these one-line accessors instead of
            // into them.
            [DebuggerStepThrough]
            get
            {
                return this.session.FlushMode;
            }

            [DebuggerStepThrough]
            set
            {
                this.session.FlushMode = value;
            }
        }

        /// <summary>
        /// Controls how the inner session reads from and writes to the second-level cache.
        /// </summary>
        public CacheMode CacheMode
        {
            [DebuggerStepThrough]
            get
            {
                return this.session.CacheMode;
            }

            [DebuggerStepThrough]
            set
            {
                this.session.CacheMode = value;
            }
        }

        public ISessionFactory SessionFactory
        {
            [DebuggerStepThrough]
            get
            {
                return this.session.SessionFactory;
            }
        }

        /// <summary>
        /// The connection belongs to the inner session; the wrapper neither opens nor closes it.
        /// </summary>
        public DbConnection Connection
        {
            [DebuggerStepThrough]
            get
            {
                return this.session.Connection;
            }
        }

        public bool IsOpen
        {
            [DebuggerStepThrough]
            get
            {
                return this.session.IsOpen;
            }
        }

        public bool IsConnected
        {
            [DebuggerStepThrough]
            get
            {
                return this.session.IsConnected;
            }
        }

        /// <summary>
        /// Sets whether entities loaded afterwards start out read-only; entities already loaded
        /// keep their current setting.
        /// </summary>
        public bool DefaultReadOnly
        {
            [DebuggerStepThrough]
            get
            {
                return this.session.DefaultReadOnly;
            }

            [DebuggerStepThrough]
            set
            {
                this.session.DefaultReadOnly = value;
            }
        }

        /// <summary>
        /// Reads through the GetCurrentTransaction extension, so it reports the transaction the
        /// inner session is tracking and is null when none is ongoing.
        /// </summary>
        public ITransaction Transaction
        {
            [DebuggerStepThrough]
            get
            {
                return this.session.GetCurrentTransaction();
            }
        }

        /// <summary>
        /// Counts the entities and collections the inner session currently holds.
        /// </summary>
        public ISessionStatistics Statistics
        {
            [DebuggerStepThrough]
            get
            {
                return this.session.Statistics;
            }
        }

        #endregion ISession Members
    }
}
