/*
 * Wraps one NHibernate ISession so it can be handed out as INHibernateSession, as a full ISession
 * or as an IStatelessSession. Every method and property forwards to that wrapped session, so all
 * state (first-level cache, flush mode, connection, transaction, enabled filters) lives there and
 * is shared by the three views. Stateless-style calls do not open a separate stateless session:
 * Insert and InsertAsync go to Save and SaveAsync, so inserted entities become tracked like any
 * other saved entity. Disposing or closing the wrapper disposes or closes the wrapped session, so
 * whoever holds the wrapper controls that session's lifetime.
 */
using System;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Engine;
using NHibernate.Stat;

namespace Priravio.Data.NHibernate.Internals;

/// <summary>
/// Several interfaces are backed by one object. A caller that casts an IStatelessSession reference
/// back to ISession gets the same stateful session, including everything already in its cache.
/// </summary>
internal class NHibernateSessionDecorator :
    INHibernateSession, global::NHibernate.ISession, IStatelessSession
{
    /// <summary>
    /// The single session every call forwards to. It is set once in the constructor and never
    /// replaced, so all work done through this wrapper runs on one session for the wrapper's whole
    /// life.
    /// </summary>
    private readonly global::NHibernate.ISession _session;
    [field: NonSerialized]
    private string _toString;

    /// <summary>
    /// The session is stored as given, with no null check. A null argument is accepted here, and
    /// the first forwarded call then throws NullReferenceException.
    /// </summary>
    public NHibernateSessionDecorator(global::NHibernate.ISession session)
    {
        _session = session;
    }

    /// <summary>
    /// Disposes the wrapped session rather than only releasing the wrapper. Code that built the
    /// wrapper around a session it still needs must not dispose the wrapper.
    /// </summary>
    public void Dispose() => _session.Dispose();

    public Task FlushAsync(CancellationToken cancellationToken = default) => _session.FlushAsync(cancellationToken);
    public Task<bool> IsDirtyAsync(CancellationToken cancellationToken = default) => _session.IsDirtyAsync(cancellationToken);
    public Task EvictAsync(object obj, CancellationToken cancellationToken = default) => _session.EvictAsync(obj, cancellationToken);
    public Task<object> LoadAsync(Type theType, object id, LockMode lockMode, CancellationToken cancellationToken = default) => _session.LoadAsync(theType, id, lockMode, cancellationToken);
    public Task<object> LoadAsync(string entityName, object id, LockMode lockMode, CancellationToken cancellationToken = default) => _session.LoadAsync(entityName, id, lockMode, cancellationToken);
    public Task<object> LoadAsync(Type theType, object id, CancellationToken cancellationToken = default) => _session.LoadAsync(theType, id, cancellationToken);
    public Task<T> LoadAsync<T>(object id, LockMode lockMode, CancellationToken cancellationToken = default) => _session.LoadAsync<T>(id, lockMode, cancellationToken);
    public Task<T> LoadAsync<T>(object id, CancellationToken cancellationToken = default) => _session.LoadAsync<T>(id, cancellationToken);
    public Task<object> LoadAsync(string entityName, object id, CancellationToken cancellationToken = default) => _session.LoadAsync(entityName, id, cancellationToken);
    public Task LoadAsync(object obj, object id, CancellationToken cancellationToken = default) => _session.LoadAsync(obj, id, cancellationToken);
    public Task ReplicateAsync(object obj, ReplicationMode replicationMode, CancellationToken cancellationToken = default) => _session.ReplicateAsync(obj, replicationMode, cancellationToken);
    public Task ReplicateAsync(string entityName, object obj, ReplicationMode replicationMode, CancellationToken cancellationToken = default) => _session.ReplicateAsync(entityName, obj, replicationMode, cancellationToken);
    /// <summary>
    /// Returns the identifier assigned to the entity, which callers may need right away. With
    /// database-generated identifiers this can cause an INSERT before any flush.
    /// </summary>
    public Task<object> SaveAsync(object obj, CancellationToken cancellationToken = default) => _session.SaveAsync(obj, cancellationToken);
    public Task SaveAsync(object obj, object id, CancellationToken cancellationToken = default) => _session.SaveAsync(obj, id, cancellationToken);
    public Task<object> SaveAsync(string entityName, object obj, CancellationToken cancellationToken = default) => _session.SaveAsync(entityName, obj, cancellationToken);
    public Task SaveAsync(string entityName, object obj, object id, CancellationToken cancellationToken = default) => _session.SaveAsync(entityName, obj, id, cancellationToken);
    public Task SaveOrUpdateAsync(object obj, CancellationToken cancellationToken = default) => _session.SaveOrUpdateAsync(obj, cancellationToken);
    public Task SaveOrUpdateAsync(string entityName, object obj, CancellationToken cancellationToken = default) => _session.SaveOrUpdateAsync(entityName, obj, cancellationToken);
    public Task SaveOrUpdateAsync(string entityName, object obj, object id, CancellationToken cancellationToken = default) => _session.SaveOrUpdateAsync(entityName, obj, id, cancellationToken);
    /// <summary>
    /// Stateless-style insert runs as a stateful SaveAsync. The entity enters the session cache,
    /// later changes to it are picked up at the next flush, and the Task result is the identifier
    /// that SaveAsync returns.
    /// </summary>
    public Task<object> InsertAsync(object entity, CancellationToken cancellationToken = default) => _session.SaveAsync(entity, cancellationToken);
    public Task<object> InsertAsync(string entityName, object entity, CancellationToken cancellationToken = default) => _session.SaveAsync(entityName, entity, cancellationToken);
    public Task UpdateAsync(object obj, CancellationToken cancellationToken = default) => _session.UpdateAsync(obj, cancellationToken);
    public Task UpdateAsync(object obj, object id, CancellationToken cancellationToken = default) => _session.UpdateAsync(obj, id, cancellationToken);
    public Task UpdateAsync(string entityName, object obj, CancellationToken cancellationToken = default) => _session.UpdateAsync(entityName, obj, cancellationToken);
    public Task UpdateAsync(string entityName, object obj, object id, CancellationToken cancellationToken = default) => _session.UpdateAsync(entityName, obj, id, cancellationToken);
    /// <summary>
    /// Copies the given instance's state onto the persistent instance with the same identifier and
    /// returns that persistent instance. The object passed in stays detached, so callers should
    /// keep using the returned one.
    /// </summary>
    public Task<object> MergeAsync(object obj, CancellationToken cancellationToken = default) => _session.MergeAsync(obj, cancellationToken);
    public Task<object> MergeAsync(string entityName, object obj, CancellationToken cancellationToken = default) => _session.MergeAsync(entityName, obj, cancellationToken);
    public Task<T> MergeAsync<T>(T entity, CancellationToken cancellationToken = default) where T : class => _session.MergeAsync(entity, cancellationToken);
    public Task<T> MergeAsync<T>(string entityName, T entity, CancellationToken cancellationToken = default) where T : class => _session.MergeAsync(entityName, entity, cancellationToken);
    /// <summary>
    /// Unlike SaveAsync, this returns no identifier, so callers that need the id must read it from
    /// the entity or ask the session afterwards.
    /// </summary>
    public Task PersistAsync(object obj, CancellationToken cancellationToken = default) => _session.PersistAsync(obj, cancellationToken);
    public Task PersistAsync(string entityName, object obj, CancellationToken cancellationToken = default) => _session.PersistAsync(entityName, obj, cancellationToken);
    public Task DeleteAsync(object obj, CancellationToken cancellationToken = default) => _session.DeleteAsync(obj, cancellationToken);
    public Task DeleteAsync(string entityName, object obj, CancellationToken cancellationToken = default) => _session.DeleteAsync(entityName, obj, cancellationToken);
    /// <summary>
    /// The string is a query that selects the objects to delete, and the Task result is how many
    /// objects were deleted. Passing zero matching rows gives 0, not an error.
    /// </summary>
    public Task<int> DeleteAsync(string query, CancellationToken cancellationToken = default) => _session.DeleteAsync(query, cancellationToken);
    public Task<int> DeleteAsync(string query, object value, global::NHibernate.Type.IType type, CancellationToken cancellationToken = default) => _session.DeleteAsync(query, value, type, cancellationToken);
    public Task<int> DeleteAsync(string query, object[] values, global::NHibernate.Type.IType[] types, CancellationToken cancellationToken = default) => _session.DeleteAsync(query, values, types, cancellationToken);
    public Task LockAsync(object obj, LockMode lockMode, CancellationToken cancellationToken = default) => _session.LockAsync(obj, lockMode, cancellationToken);
    public Task LockAsync(string entityName, object obj, LockMode lockMode, CancellationToken cancellationToken = default) => _session.LockAsync(entityName, obj, lockMode, cancellationToken);
    public Task RefreshAsync(object obj, CancellationToken cancellationToken = default) => _session.RefreshAsync(obj, cancellationToken);
    public Task RefreshAsync(string entityName, object entity, CancellationToken cancellationToken = default) => _session.RefreshAsync(entity, cancellationToken);
    public Task RefreshAsync(object obj, LockMode lockMode, CancellationToken cancellationToken = default) => _session.RefreshAsync(obj, lockMode, cancellationToken);
    public Task RefreshAsync(string entityName, object entity, LockMode lockMode, CancellationToken cancellationToken = default) => _session.RefreshAsync(entity, lockMode, cancellationToken);
    public Task<IQuery> CreateFilterAsync(object collection, string queryString, CancellationToken cancellationToken = default) => _session.CreateFilterAsync(collection, queryString, cancellationToken);
    public Task<object> GetAsync(Type clazz, object id, CancellationToken cancellationToken = default) => _session.GetAsync(clazz, id, cancellationToken);
    public Task<object> GetAsync(Type clazz, object id, LockMode lockMode, CancellationToken cancellationToken = default) => _session.GetAsync(clazz, id, lockMode, cancellationToken);
    public Task<object> GetAsync(string entityName, object id, CancellationToken cancellationToken = default) => _session.GetAsync(entityName, id, cancellationToken);
    public Task<T> GetAsync<T>(object id, CancellationToken cancellationToken = default) => _session.GetAsync<T>(id, cancellationToken);
    public Task<object> GetAsync(string entityName, object id, LockMode lockMode, CancellationToken cancellationToken = default) => _session.GetAsync(entityName, id, lockMode, cancellationToken);
    public Task<T> GetAsync<T>(object id, LockMode lockMode, CancellationToken cancellationToken = default) => _session.GetAsync<T>(id, lockMode, cancellationToken);
    public Task<string> GetEntityNameAsync(object obj, CancellationToken cancellationToken = default) => _session.GetEntityNameAsync(obj, cancellationToken);

    /// <summary>
    /// Builds a new session that shares this session's connection and transaction context. The
    /// returned session is not wrapped, so calls on it go straight to NHibernate.
    /// </summary>
    public ISharedSessionBuilder SessionWithOptions() => _session.SessionWithOptions();

    /// <summary>
    /// Empties the wrapped session's first-level cache. Pending changes that have not been flushed
    /// are lost, so flush first if they must reach the database.
    /// </summary>
    public void Clear()
    {
        _session.Clear();
    }

    /// <summary>
    /// Get reaches the database, or the session cache, and yields null when no row has the
    /// identifier. Load, further down, may return an uninitialized proxy instead and only fails
    /// once that proxy is used.
    /// </summary>
    public object Get(Type clazz, object id) => _session.Get(clazz, id);
    public object Get(Type clazz, object id, LockMode lockMode) => _session.Get(clazz, id, lockMode);
    public object Get(string entityName, object id) => _session.Get(entityName, id);
    public T Get<T>(object id) => _session.Get<T>(id);
    public object Get(string entityName, object id, LockMode lockMode) => _session.Get(entityName, id, lockMode);
    public T Get<T>(object id, LockMode lockMode) => _session.Get<T>(id, lockMode);

    public string GetEntityName(object obj) => _session.GetEntityName(obj);

    /// <summary>
    /// Filters are enabled on the wrapped session, so a filter turned on through any of the three
    /// views affects queries issued through every view.
    /// </summary>
    public IFilter EnableFilter(string filterName) => _session.EnableFilter(filterName);

    public IFilter GetEnabledFilter(string filterName) => _session.GetEnabledFilter(filterName);

    public void DisableFilter(string filterName) => _session.DisableFilter(filterName);

    public IMultiQuery CreateMultiQuery() => _session.CreateMultiQuery();

    /// <summary>
    /// Returns whatever the wrapped session returns, which is an ISession and not this wrapper.
    /// Calls chained on that result no longer pass through the decorator.
    /// </summary>
    public global::NHibernate.ISession SetBatchSize(int batchSize) => _session.SetBatchSize(batchSize);

    /// <summary>
    /// The explicit stateless version discards the inner return value, an ISession, and returns
    /// this. Chained calls therefore keep the IStatelessSession view of the same wrapper.
    /// </summary>
    IStatelessSession IStatelessSession.SetBatchSize(int batchSize)
    {
        _session.SetBatchSize(batchSize);
        return this;
    }

    public ISessionImplementor GetSessionImplementation() => _session.GetSessionImplementation();

    /// <summary>
    /// The stateless Close has no return value, so the DbConnection that the inner Close hands back
    /// is dropped. Callers who need that connection must use the public Close instead.
    /// </summary>
    void IStatelessSession.Close() => _session.Close();

    public IMultiCriteria CreateMultiCriteria() => _session.CreateMultiCriteria();

    public global::NHibernate.ISession GetSession(EntityMode entityMode) => _session.GetSession(entityMode);

    /// <summary>
    /// The LINQ provider runs against the wrapped session, so results are attached to its cache,
    /// honour its enabled filters and respect its flush mode.
    /// </summary>
    public IQueryable<T> Query<T>() => _session.Query<T>();

    public IQueryable<T> Query<T>(string entityName) => _session.Query<T>(entityName);

    /// <summary>
    /// Setting this changes the wrapped session's flush mode, which then applies to every view of
    /// it, including work done through the stateless interface.
    /// </summary>
    public FlushMode FlushMode { get => _session.FlushMode; set => _session.FlushMode = value; }
    public CacheMode CacheMode { get => _session.CacheMode; set => _session.CacheMode = value; }
    public ISessionFactory SessionFactory => _session.SessionFactory;
    public DbConnection Connection => _session.Connection;
    public bool IsOpen => _session.IsOpen;
    public bool IsConnected => _session.IsConnected;
    /// <summary>
    /// Changing this affects entities loaded from now on through any view. Entities already in the
    /// session keep their current read-only state.
    /// </summary>
    public bool DefaultReadOnly { get => _session.DefaultReadOnly; set => _session.DefaultReadOnly = value; }
    public ITransaction Transaction => _session.Transaction;
    public ISessionStatistics Statistics => _session.Statistics;
    public void Flush() => _session.Flush();
    /// <summary>
    /// Releases the wrapped session's connection and returns it. Reconnect must be called before
    /// the session can issue more SQL, either with no argument or with a connection supplied by the
    /// caller.
    /// </summary>
    public DbConnection Disconnect() => _session.Disconnect();
    public void Reconnect() => _session.Reconnect();
    public void Reconnect(DbConnection connection) => _session.Reconnect(connection);
    /// <summary>
    /// Returns the connection the session was using, if any. After this call IsOpen reports false
    /// for every view.
    /// </summary>
    public DbConnection Close() => _session.Close();
    /// <summary>
    /// Same mapping as InsertAsync: the entity is saved and tracked by the stateful session, and
    /// the identifier returned is the one Save produces.
    /// </summary>
    public object Insert(object entity) => _session.Save(entity);
    public object Insert(string entityName, object entity) => _session.Save(entityName, entity);
    public void CancelQuery() => _session.CancelQuery();
    public bool IsDirty() => _session.IsDirty();
    public bool IsReadOnly(object entityOrProxy) => _session.IsReadOnly(entityOrProxy);
    public void SetReadOnly(object entityOrProxy, bool readOnly) => _session.SetReadOnly(entityOrProxy, readOnly);
    public object GetIdentifier(object obj) => _session.GetIdentifier(obj);
    public bool Contains(object obj) => _session.Contains(obj);
    public void Evict(object obj) => _session.Evict(obj);
    /// <summary>
    /// With a LockMode the row has to be read so that the lock can be taken; the forms without one
    /// may return a proxy without any SQL.
    /// </summary>
    public object Load(Type theType, object id, LockMode lockMode) => _session.Load(theType, id, lockMode);
    public object Load(string entityName, object id, LockMode lockMode) => _session.Load(entityName, id, lockMode);
    public object Load(Type theType, object id) => _session.Load(theType, id);
    public T Load<T>(object id, LockMode lockMode) => _session.Load<T>(id, lockMode);
    public T Load<T>(object id) => _session.Load<T>(id);
    public object Load(string entityName, object id) => _session.Load(entityName, id);
    public void Load(object obj, object id) => _session.Load(obj, id);
    public void Replicate(object obj, ReplicationMode replicationMode) => _session.Replicate(obj, replicationMode);
    public void Replicate(string entityName, object obj, ReplicationMode replicationMode) => _session.Replicate(entityName, obj, replicationMode);
    /// <summary>
    /// Save and its async form share the same session cache, so mixing them on one entity does not
    /// insert it twice.
    /// </summary>
    public object Save(object obj) => _session.Save(obj);
    public void Save(object obj, object id) => _session.Save(obj, id);
    public object Save(string entityName, object obj) => _session.Save(entityName, obj);
    public void Save(string entityName, object obj, object id) => _session.Save(entityName, obj, id);
    public void SaveOrUpdate(object obj) => _session.SaveOrUpdate(obj);
    public void SaveOrUpdate(string entityName, object obj) => _session.SaveOrUpdate(entityName, obj);
    public void SaveOrUpdate(string entityName, object obj, object id) => _session.SaveOrUpdate(entityName, obj, id);
    public void Update(object obj) => _session.Update(obj);
    public void Update(object obj, object id) => _session.Update(obj, id);
    public void Update(string entityName, object obj) => _session.Update(entityName, obj);
    public void Update(string entityName, object obj, object id) => _session.Update(entityName, obj, id);
    /// <summary>
    /// The generic forms return the merged persistent instance typed as T. The argument itself is
    /// not attached to the session.
    /// </summary>
    public object Merge(object obj) => _session.Merge(obj);
    public object Merge(string entityName, object obj) => _session.Merge(entityName, obj);
    public T Merge<T>(T entity) where T : class => _session.Merge(entity);
    public T Merge<T>(string entityName, T entity) where T : class => _session.Merge(entityName, entity);
    public void Persist(object obj) => _session.Persist(obj);
    public void Persist(string entityName, object obj) => _session.Persist(entityName, obj);
    /// <summary>
    /// Deletion of a single instance is scheduled and happens at flush. The query-string overloads
    /// below first load the matching objects, then delete each one.
    /// </summary>
    public void Delete(object obj) => _session.Delete(obj);
    public void Delete(string entityName, object obj) => _session.Delete(entityName, obj);
    public int Delete(string query) => _session.Delete(query);
    public int Delete(string query, object value, global::NHibernate.Type.IType type) => _session.Delete(query, value, type);
    /// <summary>
    /// Values and types are matched by position, so both arrays need the same length and order as
    /// the query's parameters.
    /// </summary>
    public int Delete(string query, object[] values, global::NHibernate.Type.IType[] types) => _session.Delete(query, values, types);
    public void Lock(object obj, LockMode lockMode) => _session.Lock(obj, lockMode);
    public void Lock(string entityName, object obj, LockMode lockMode) => _session.Lock(entityName, obj, lockMode);
    public void Refresh(object obj) => _session.Refresh(obj);
    /// <summary>
    /// The entity name is accepted for interface compatibility; the forwarded call passes only the
    /// entity.
    /// </summary>
    public void Refresh(string entityName, object entity) => _session.Refresh(entity);
    public void Refresh(object obj, LockMode lockMode) => _session.Refresh(obj, lockMode);
    public void Refresh(string entityName, object entity, LockMode lockMode) => _session.Refresh(entity, lockMode);
    public LockMode GetCurrentLockMode(object obj) => _session.GetCurrentLockMode(obj);
    /// <summary>
    /// The transaction belongs to the wrapped session, so commit or rollback through the returned
    /// object also covers work done through the stateless view.
    /// </summary>
    public ITransaction BeginTransaction() => _session.BeginTransaction();
    public ITransaction BeginTransaction(System.Data.IsolationLevel isolationLevel) => _session.BeginTransaction(isolationLevel);
    /// <summary>
    /// Enlists the wrapped session in the ambient system transaction, if there is one.
    /// </summary>
    public void JoinTransaction() => _session.JoinTransaction();
    public ICriteria CreateCriteria<T>() where T : class => _session.CreateCriteria<T>();
    public ICriteria CreateCriteria<T>(string alias) where T : class => _session.CreateCriteria<T>(alias);
    public ICriteria CreateCriteria(Type persistentClass) => _session.CreateCriteria(persistentClass);
    public ICriteria CreateCriteria(Type persistentClass, string alias) => _session.CreateCriteria(persistentClass, alias);
    public ICriteria CreateCriteria(string entityName) => _session.CreateCriteria(entityName);
    public ICriteria CreateCriteria(string entityName, string alias) => _session.CreateCriteria(entityName, alias);
    public IQueryOver<T, T> QueryOver<T>() where T : class => _session.QueryOver<T>();

    /// <summary>
    /// The alias expression names a variable whose type gives the root entity; QueryOver uses it
    /// only as a name in later criteria and does not evaluate it.
    /// </summary>
    public IQueryOver<T, T> QueryOver<T>(Expression<Func<T>> alias) where T : class =>
        _session.QueryOver<T>(alias);

    public IQueryOver<T, T> QueryOver<T>(string entityName) where T : class => _session.QueryOver<T>(entityName);

    public IQueryOver<T, T> QueryOver<T>(string entityName, Expression<Func<T>> alias) where T : class =>
        _session.QueryOver<T>(entityName, alias);

    /// <summary>
    /// Parses the query against the wrapped session's mappings. Results are tracked in its cache
    /// like any other loaded entity.
    /// </summary>
    public IQuery CreateQuery(string queryString) => _session.CreateQuery(queryString);
    public IQuery CreateFilter(object collection, string queryString) => _session.CreateFilter(collection, queryString);
    public IQuery GetNamedQuery(string queryName) => _session.GetNamedQuery(queryName);
    /// <summary>
    /// Raw SQL bypasses the session cache when it runs, so unflushed changes are only seen by it if
    /// the flush mode flushes before queries.
    /// </summary>
    public ISQLQuery CreateSQLQuery(string queryString) => _session.CreateSQLQuery(queryString);
}
