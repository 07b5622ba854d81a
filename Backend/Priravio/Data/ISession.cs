/*
 * Declares an internal, disposable session abstraction whose members have the same names and
 * parameter shapes as NHibernate's own session, covering flushing, connection handling, saving,
 * updating, deleting, locking, refreshing, transactions and criteria, QueryOver, HQL, SQL and LINQ
 * queries. Save, Update, SaveOrUpdate, Persist, Delete, Refresh, Get and Evict come in both a
 * synchronous and an async form, and each async form takes an optional cancellation token that
 * defaults to none. Merge exists only in async form and Lock only in synchronous form. Several
 * members return NHibernate types directly, such as the session factory, transactions, the session
 * implementor and statistics, so callers still depend on NHibernate.
 */
using NHibernate;
using NHibernate.Cfg;
using System;
using System.Data;
using System.Linq.Expressions;
using System.Data.Common;
using NHibernate.Stat;
using System.Threading;
using System.Threading.Tasks;
using NHibernate.Criterion;
using NHibernate.Transform;
using NHibernate.Type;
using System.Linq;
using NHibernate.Proxy;
using NHibernate.Engine;


#nullable enable

namespace Priravio.Data
{
    /// <summary>
    /// Extends IDisposable, so every implementation must be disposed, typically with a using block,
    /// to release the session it wraps.
    /// </summary>
    internal interface ISession : IDisposable
    {
        #region NHibernate Session interface

        void Flush();
        Task FlushAsync(CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Only an async dirty check is declared, so synchronous callers have no IsDirty member to
        /// use.
        /// </summary>
        Task<bool> IsDirtyAsync(CancellationToken cancellationToken = default(CancellationToken));
        global::NHibernate.FlushMode FlushMode { get; set; }
        global::NHibernate.CacheMode CacheMode { get; set; }
        global::NHibernate.ISessionFactory SessionFactory { get; }
        DbConnection Connection { get; }
        /// <summary>
        /// Returns a DbConnection; in NHibernate this is the connection the caller supplied when
        /// opening the session, if there was one.
        /// </summary>
        DbConnection Close();
        void Reconnect();
        void CancelQuery();
        object GetIdentifier(object obj);
        bool Contains(object o);
        void Evict(object obj);
        Task EvictAsync(object obj, CancellationToken cancellationToken = default(CancellationToken));
        bool IsOpen { get; }
        bool IsConnected { get; }
        bool DefaultReadOnly { get; set; }
        /// <summary>
        /// Returns the identifier assigned to the saved entity, while the overloads that take an
        /// explicit id return nothing.
        /// </summary>
        object Save(object obj);
        Task<object> SaveAsync(object obj, CancellationToken cancellationToken = default(CancellationToken));
        void Save(object obj, object id);
        Task SaveAsync(object obj, object id, CancellationToken cancellationToken = default(CancellationToken));
        object Save(string entityName, object obj);
        Task<object> SaveAsync(string entityName, object obj, CancellationToken cancellationToken = default(CancellationToken));
        void Save(string entityName, object obj, object id);
        Task SaveAsync(string entityName, object obj, object id, CancellationToken cancellationToken = default(CancellationToken));
        void Update(object obj);
        Task UpdateAsync(object obj, CancellationToken cancellationToken = default(CancellationToken));
        void Update(object obj, object id);
        Task UpdateAsync(object obj, object id, CancellationToken cancellationToken = default(CancellationToken));
        void Update(string entityName, object obj);
        Task UpdateAsync(string entityName, object obj, CancellationToken cancellationToken = default(CancellationToken));
        void Update(string entityName, object obj, object id);
        Task UpdateAsync(string entityName, object obj, object id, CancellationToken cancellationToken = default(CancellationToken));
        void SaveOrUpdate(object obj);
        Task SaveOrUpdateAsync(object obj, CancellationToken cancellationToken = default(CancellationToken));
        void SaveOrUpdate(string entityName, object obj);
        Task SaveOrUpdateAsync(string entityName, object obj, CancellationToken cancellationToken = default(CancellationToken));
        void SaveOrUpdate(string entityName, object obj, object id);
        Task SaveOrUpdateAsync(string entityName, object obj, object id, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// In NHibernate, Merge returns the persistent instance and leaves the object passed in
        /// detached, so callers must use the returned value.
        /// </summary>
        Task<object> MergeAsync(object obj, CancellationToken cancellationToken = default(CancellationToken));
        Task<object> MergeAsync(string entityName, object obj, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Unlike Save, Persist returns no identifier.
        /// </summary>
        void Persist(object obj);
        Task PersistAsync(object obj, CancellationToken cancellationToken = default(CancellationToken));
        void Persist(string entityName, object obj);
        Task PersistAsync(string entityName, object obj, CancellationToken cancellationToken = default(CancellationToken));
        void Delete(object obj);
        Task DeleteAsync(object obj, CancellationToken cancellationToken = default(CancellationToken));
        void Delete(string entityName, object entity);
        Task DeleteAsync(string entityName, object entity, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Deletes what the query string selects and returns the number of entities deleted.
        /// </summary>
        int Delete(string query);
        Task<int> DeleteAsync(string query, CancellationToken cancellationToken = default(CancellationToken));
        int Delete(string query, object value, global::NHibernate.Type.IType type);
        Task<int> DeleteAsync(string query, object value, global::NHibernate.Type.IType type, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Values and types are paired by index, so both arrays must have the same length and
        /// order.
        /// </summary>
        int Delete(string query, object[] values, global::NHibernate.Type.IType[] types);
        Task<int> DeleteAsync(string query, object[] values, global::NHibernate.Type.IType[] types, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Lock has no async counterpart here.
        /// </summary>
        void Lock(object obj, LockMode lockMode);
        void Lock(string entityName, object obj, LockMode lockMode);
        void Refresh(object obj);
        Task RefreshAsync(object obj, CancellationToken cancellationToken = default(CancellationToken));
        void Refresh(object obj, LockMode lockMode);
        Task RefreshAsync(object obj, LockMode lockMode, CancellationToken cancellationToken = default(CancellationToken));
        LockMode GetCurrentLockMode(object obj);
        ITransaction BeginTransaction();
        ITransaction BeginTransaction(System.Data.IsolationLevel isolationLevel);
        ITransaction Transaction { get; }
        void JoinTransaction();
        /// <summary>
        /// CreateCriteria&lt;T&gt; and QueryOver&lt;T&gt; require a reference type, while
        /// Query&lt;T&gt; and Get&lt;T&gt; below have no such constraint.
        /// </summary>
        ICriteria CreateCriteria<T>() where T: class;
        ICriteria CreateCriteria<T>(string alias) where T: class;
        ICriteria CreateCriteria(Type persistentClass);
        ICriteria CreateCriteria(Type persistentClass, string alias);
        ICriteria CreateCriteria(string entityName);
        ICriteria CreateCriteria(string entityName, string alias);
        IQueryOver<T, T> QueryOver<T>() where T : class;
        IQueryOver<T, T> QueryOver<T>(Expression<Func<T>> alias) where T : class;
        IQueryOver<T, T> QueryOver<T>(string entityName) where T : class;
        IQueryOver<T, T> QueryOver<T>(string entityName, Expression<Func<T>> alias) where T : class;
        IQuery CreateQuery(string queryString);
        IQuery CreateFilter(object collection, string queryString);
        IQuery GetNamedQuery(string queryName);
        ISQLQuery CreateSQLQuery(string sql);
        void Clear();
        object Get(Type clazz, object id);
        Task<object> GetAsync(Type clazz, object id, CancellationToken cancellationToken = default(CancellationToken));
        object Get(Type clazz, object id, LockMode lockMode);
        Task<object> GetAsync(Type clazz, object id, LockMode lockMode, CancellationToken cancellationToken = default(CancellationToken));
        object Get(string entityName, object id);
        Task<object> GetAsync(string entityName, object id, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// In NHibernate, Get returns null when no row has the given id. No Load member is
        /// declared, so no proxy-returning lookup is available through this interface.
        /// </summary>
        T Get<T>(object id);
        Task<T> GetAsync<T>(object id, CancellationToken cancellationToken = default(CancellationToken));
        T Get<T>(object id, LockMode lockMode);
        Task<T> GetAsync<T>(object id, LockMode lockMode, CancellationToken cancellationToken = default(CancellationToken));
        string GetEntityName(object entity);
        Task<string> GetEntityNameAsync(object entity, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Returns this interface rather than NHibernate's session, so chained calls stay within
        /// the abstraction.
        /// </summary>
        ISession SetBatchSize(int batchSize);
        /// <summary>
        /// Exposes NHibernate's engine-level session implementor, which goes past the public
        /// session surface.
        /// </summary>
        ISessionImplementor GetSessionImplementation();
        ISessionStatistics Statistics { get; }
        /// <summary>
        /// Query&lt;T&gt; and Query&lt;T&gt;(entityName) return LINQ providers whose queries run
        /// against the database only when they are enumerated.
        /// </summary>
        IQueryable<T> Query<T>();
        IQueryable<T> Query<T>(string entityName);
        #endregion
    }
}
