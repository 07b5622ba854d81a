/*
 * Adapts an NHibernate IStatelessSession so that code written against ISession can run over it.
 * Each call is forwarded to the one wrapped session held in a field. Save-style calls become
 * Insert. SaveOrUpdate chooses Insert or Update by reading the entity's current identifier through
 * its entity persister. Overloads that take an explicit id first write that id into the entity
 * through the persister, then insert or update. Calls that depend on a stateful session's cache or
 * proxies throw NotSupportedException, while cache-only calls such as Flush, Evict and Clear do
 * nothing. Where no entity name is given, the object's runtime type full name is used.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Engine;
using NHibernate.Stat;
using NHibernate.Type;

namespace Priravio.Data
{
    /// <summary>
    /// Implements ISession and IStatelessSession at once. A public member whose signature appears
    /// in both interfaces, such as Get, Refresh, Delete, CreateQuery or BeginTransaction, serves
    /// both. The differing Close and SetBatchSize shapes are split between a public member and an
    /// explicit ISession implementation.
    /// </summary>
    internal class StatelessSessionWrapper : IStatelessSessionWrapper, ISession, IDisposable, IStatelessSession
    {
        /// <summary>
        /// The single wrapped session. Every forwarded call and every identifier read or write goes
        /// through it, and Dispose disposes it, so the wrapper owns its lifetime.
        /// </summary>
        private IStatelessSession session;

        [NonSerialized]
        private string entityName;

        /// <summary>
        /// Expects a non-null, open stateless session; it is stored as given without any check.
        /// </summary>
        public StatelessSessionWrapper(IStatelessSession session)
        {
            this.session = session;
        }

        public void Dispose()
        {
            // Disposing the wrapper disposes the wrapped session too, so that session must not be
            // used through any other reference afterwards.
            this.session.Dispose();
        }

        public Task<object> InsertAsync(object entity, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwarded directly; the task yields the identifier the stateless session returns for
            // the inserted row.
            return this.session.InsertAsync(entity, cancellationToken);
        }

        public Task<object> InsertAsync(
            string entityName,
            object entity,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.session.InsertAsync(entityName, entity, cancellationToken);
        }

        public Task FlushAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Completes at once. A stateless session has no session cache to flush, so there is
            // nothing for this call to do.
            return Task.CompletedTask;
        }

        public Task<bool> IsDirtyAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Always reports not dirty, because no entity state is tracked by this wrapper or the
            // stateless session.
            return Task.FromResult(false);
        }

        public Task EvictAsync(object obj, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Nothing is cached per entity, so evicting has no effect and the returned task is
            // already complete.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Every LoadAsync overload throws NotSupportedException; to fetch by id, use GetAsync,
        /// which is forwarded to the wrapped session.
        /// </summary>
        public Task<object> LoadAsync(
            Type theType,
            object id,
            LockMode lockMode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException("Not support in IStatelessSession");
        }

        public Task<object> LoadAsync(
            string entityName,
            object id,
            LockMode lockMode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException("Not support in IStatelessSession");
        }

        public Task<object> LoadAsync(
            Type theType,
            object id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException("Not support in IStatelessSession");
        }

        public Task<T> LoadAsync<T>(object id, LockMode lockMode, CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException("Not support in IStatelessSession");
        }

        public Task<T> LoadAsync<T>(object id, CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException("Not support in IStatelessSession");
        }

        public Task<object> LoadAsync(
            string entityName,
            object id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException("Not support in IStatelessSession");
        }

        public Task LoadAsync(
            object obj,
            object id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException("Not support in IStatelessSession");
        }

        /// <summary>
        /// Both ReplicateAsync overloads reject replication with NotSupportedException.
        /// </summary>
        public Task ReplicateAsync(
            object obj,
            ReplicationMode replicationMode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException("Not support in IStatelessSession");
        }

        public Task ReplicateAsync(
            string entityName,
            object obj,
            ReplicationMode replicationMode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException("Not support in IStatelessSession");
        }

        /// <summary>
        /// Save is mapped onto Insert, so the object is always inserted, never updated, and the
        /// task yields the identifier returned by the insert.
        /// </summary>
        public Task<object> SaveAsync(object obj, CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.session.InsertAsync(obj, cancellationToken);
        }

        public Task SaveAsync(
            object obj,
            object id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Writes id into the entity through the persister found for the object's runtime type
            // full name, so the object already carries that id when it is inserted.
            this.WriteIdentifier(obj, id);
            return this.session.InsertAsync(obj, cancellationToken);
        }

        public Task<object> SaveAsync(
            string entityName,
            object obj,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.session.InsertAsync(entityName, obj, cancellationToken);
        }

        public Task SaveAsync(
            string entityName,
            object obj,
            object id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same order as the overload above, write the id first and insert second, but the
            // persister is looked up by the given entity name.
            WriteIdentifier(entityName, obj, id, this.session.GetSessionImplementation());
            return this.session.InsertAsync(entityName, obj, cancellationToken);
        }

        public Task SaveOrUpdateAsync(
            object obj,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Uses the runtime type's full name as the entity name, so obj must be non-null and
            // its mapping must be registered under that name.
            return this.SaveOrUpdateAsync(obj.GetType().FullName, obj, cancellationToken);
        }

        public Task SaveOrUpdateAsync(
            string entityName,
            object obj,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Reads the id currently held on the entity. A null id, or a primitive value-type id
            // whose text is "0", means new. Example: an int Id of 0 leads to Insert, an Id of 42
            // to Update, and any non-null string Id to Update.
            var current = this.ReadIdentifier(entityName, obj);
            var type = current?.GetType();
            var isNew = current == null || IsUnsaved(type, current);

            if (isNew)
            {
                return this.session.InsertAsync(entityName, obj, cancellationToken);
            }

            return this.session.UpdateAsync(entityName, obj, cancellationToken);
        }

        public Task SaveOrUpdateAsync(
            string entityName,
            object obj,
            object id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The id argument matters only for a new entity. An entity whose current id is neither
            // null nor a primitive "0" is updated as is, and id is ignored.
            var current = this.ReadIdentifier(entityName, obj);
            var type = current?.GetType();
            var isNew = current == null || IsUnsaved(type, current);

            if (!isNew)
            {
                return this.session.UpdateAsync(entityName, obj, cancellationToken);
            }

            // Equals is called on the id argument, so id must be non-null here. Example: current
            // id 0 and id 7 means 7 is written and then the entity is inserted. When id already
            // equals the current value, the write is skipped.
            if (!id.Equals(current))
            {
                WriteIdentifier(entityName, obj, id, this.session.GetSessionImplementation());
            }

            return this.session.InsertAsync(entityName, obj, cancellationToken);
        }

        public Task UpdateAsync(
            object entity,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwarded directly; the update is issued immediately by the stateless session.
            return this.session.UpdateAsync(entity, cancellationToken);
        }

        public Task UpdateAsync(
            object obj,
            object id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Writes id onto the entity before the update, so the update targets that identifier
            // rather than whatever the object held before.
            this.WriteIdentifier(obj, id);
            return this.session.UpdateAsync(obj, cancellationToken);
        }

        public Task UpdateAsync(
            string entityName,
            object entity,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.session.UpdateAsync(entityName, entity, cancellationToken);
        }

        public Task UpdateAsync(
            string entityName,
            object obj,
            object id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same as the overload above, but the persister is resolved by the given entity name
            // rather than the runtime type.
            WriteIdentifier(entityName, obj, id, this.session.GetSessionImplementation());
            return this.session.UpdateAsync(entityName, obj, cancellationToken);
        }

        /// <summary>
        /// Every MergeAsync and PersistAsync overload throws NotSupportedException.
        /// </summary>
        public Task<object> MergeAsync(
            object obj,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException();
        }

        public Task<object> MergeAsync(
            string entityName,
            object obj,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException();
        }

        public Task<T> MergeAsync<T>(T entity, CancellationToken cancellationToken = default(CancellationToken)) where T : class
        {
            throw new NotSupportedException();
        }

        public Task<T> MergeAsync<T>(
            string entityName,
            T entity,
            CancellationToken cancellationToken = default(CancellationToken)) where T : class
        {
            throw new NotSupportedException();
        }

        public Task PersistAsync(
            object obj,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException();
        }

        public Task PersistAsync(
            string entityName,
            object obj,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException();
        }

        public Task DeleteAsync(
            object entity,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Deletes the entity through the stateless session; the entity must carry the
            // identifier of an existing row.
            return this.session.DeleteAsync(entity, cancellationToken);
        }

        public Task DeleteAsync(
            string entityName,
            object entity,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.session.DeleteAsync(entityName, entity, cancellationToken);
        }

        public Task<int> DeleteAsync(
            string query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Runs the string as an executable HQL statement through ExecuteUpdateAsync and
            // returns the affected row count, so the string must be a delete or update statement
            // rather than a select.
            return this.session.CreateQuery(query).ExecuteUpdateAsync(cancellationToken);
        }

        public Task<int> DeleteAsync(
            string query,
            object value,
            IType type,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Binds the single value at positional parameter 0 with the given NHibernate type
            // before executing.
            return this.session.CreateQuery(query).SetParameter(0, value, type).ExecuteUpdateAsync(cancellationToken);
        }

        public Task<int> DeleteAsync(
            string query,
            object[] values,
            IType[] types,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // BuildQuery binds values in order; types must have at least as many entries as
            // values.
            var iquery = this.BuildQuery(query, values, types);
            return iquery.ExecuteUpdateAsync(cancellationToken);
        }

        /// <summary>
        /// Creates the HQL query and binds values[i] with types[i] at position i. Example: values
        /// {5, "x"} with types {Int32, String} binds position 0 to 5 and position 1 to "x". An
        /// empty values array binds nothing, and the query runs without parameters.
        /// </summary>
        private IQuery BuildQuery(string query, object[] values, IType[] types)
        {
            var iquery = this.session.CreateQuery(query);
            for (var i = 0; i < values.Length; i++)
            {
                iquery.SetParameter(i, values[i], types[i]);
            }

            return iquery;
        }

        public Task LockAsync(
            object obj,
            LockMode lockMode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Both LockAsync overloads throw NotSupportedException.
            throw new NotSupportedException();
        }

        public Task LockAsync(
            string entityName,
            object obj,
            LockMode lockMode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new NotSupportedException();
        }

        public Task<object> GetAsync(
            Type clazz,
            object id,
            LockMode lockMode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Converts the type to its full name and calls the entity-name overload, so the entity
            // must be mapped under the class's full name.
            return this.session.GetAsync(clazz.FullName, id, lockMode, cancellationToken);
        }

        public Task<object> GetAsync(
            string entityName,
            object id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwarded by entity name; the task yields null when no row has that id.
            return this.session.GetAsync(entityName, id, cancellationToken);
        }

        public Task<T> GetAsync<T>(
            object id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwarded to the wrapped session's generic Get.
            return this.session.GetAsync<T>(id, cancellationToken);
        }

        public Task<object> GetAsync(
            string entityName,
            object id,
            LockMode lockMode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.session.GetAsync(entityName, id, lockMode, cancellationToken);
        }

        public Task<T> GetAsync<T>(
            object id,
            LockMode lockMode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.session.GetAsync<T>(id, lockMode, cancellationToken);
        }

        public Task<string> GetEntityNameAsync(
            object obj,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns the runtime type's full name without asking the session, so an instance of a
            // subclass yields the subclass name.
            return Task.FromResult(obj.GetType().FullName);
        }

        /// <inheritdoc />
        public ISharedSessionBuilder SessionWithOptions()
        {
            // Shared session builders are not available here and throw NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Flush()
        {
        }

        /// <inheritdoc />
        public DbConnection Disconnect()
        {
            // Closes the underlying ADO.NET connection and returns the same connection object,
            // leaving the wrapped session itself open. Reconnect reopens it.
            this.session.Connection.Close();
            return this.session.Connection;
        }

        /// <inheritdoc />
        public void Reconnect()
        {
            // Reopens the wrapped session's own connection; swapping in another connection is
            // rejected by the overload below.
            this.session.Connection.Open();
        }

        /// <inheritdoc />
        public void Reconnect(DbConnection connection)
        {
            // Supplying a different connection throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        DbConnection ISession.Close()
        {
            // The explicit ISession.Close only closes the connection and returns it; the public
            // Close further down closes the wrapped session itself.
            this.session.Connection.Close();
            return this.session.Connection;
        }

        /// <inheritdoc />
        public void CancelQuery()
        {
            // Query cancellation throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public bool IsDirty()
        {
            // Synchronous dirty checking throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public bool IsReadOnly(object entityOrProxy)
        {
            // Read-only tracking applies to cached entities; both IsReadOnly and SetReadOnly throw
            // NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void SetReadOnly(object entityOrProxy, bool readOnly)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public object GetIdentifier(object obj)
        {
            // Passes a null entity name, so the persister is found by the object's runtime type
            // full name. The result is whatever identifier the entity currently holds, including
            // an unsaved 0.
            return ReadIdentifier(null, obj, this.session.GetSessionImplementation());
        }

        /// <inheritdoc />
        public bool Contains(object obj)
        {
            // There is no session cache to check membership in, so Contains throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Evict(object obj)
        {
        }

        /// <inheritdoc />
        public object Load(Type theType, object id, LockMode lockMode)
        {
            // Every synchronous Load overload throws NotSupportedException; use Get instead.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public object Load(string entityName, object id, LockMode lockMode)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public object Load(Type theType, object id)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public T Load<T>(object id, LockMode lockMode)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public T Load<T>(object id)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public object Load(string entityName, object id)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Load(object obj, object id)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Replicate(object obj, ReplicationMode replicationMode)
        {
            // Both Replicate overloads throw NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Replicate(
            string entityName,
            object obj,
            ReplicationMode replicationMode)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public object Save(object obj)
        {
            // Save maps onto Insert and returns the identifier that Insert returns.
            return this.session.Insert(obj);
        }

        /// <inheritdoc />
        public void Save(
            object obj,
            object id)
        {
            // Writes the id onto the entity first; the identifier returned by the following Insert
            // is discarded.
            this.WriteIdentifier(obj, id);

            this.session.Insert(obj);
        }

        /// <inheritdoc />
        public object Save(
            string entityName,
            object obj)
        {
            // Forwards to Insert by entity name and returns the identifier that Insert returns.
            return this.session.Insert(entityName, obj);
        }

        /// <inheritdoc />
        public void Save(
            string entityName,
            object obj,
            object id)
        {
            // Writes the id through the persister for the given entity name, then inserts the
            // entity under that name.
            WriteIdentifier(entityName, obj, id, this.session.GetSessionImplementation());

            this.session.Insert(entityName, obj);
        }

        /// <inheritdoc />
        public void SaveOrUpdate(
            object obj)
        {
            // Uses the runtime type full name as the entity name; obj must be non-null.
            SaveOrUpdate(obj.GetType().FullName, obj);
        }

        /// <inheritdoc />
        public void SaveOrUpdate(
            string entityName,
            object obj)
        {
            // Makes the same decision as IsUnsaved, written out inline: a null id, or a primitive
            // value-type id whose text is "0", leads to Insert, and anything else leads to Update.
            var val = this.ReadIdentifier(entityName, obj);
            var type = val?.GetType();
            bool isNew;

            if (val is null)
            {
                isNew = true;
            }
            else if (type.IsValueType && global::NHibernate.Util.TypeExtensions.IsPrimitive(type))
            {
                // Compares the value's text against "0". For example, an int id of 0 counts as
                // unsaved, while 5 does not.
                isNew = val.ToString() == "0";
            }
            else
            {
                isNew = false;
            }

            if (isNew)
            {
                this.session.Insert(entityName, obj);
            }
            else
            {
                this.session.Update(entityName, obj);
            }
        }

        /// <inheritdoc />
        public void SaveOrUpdate(
            string entityName,
            object obj,
            object id)
        {
            // Mirrors the async overload. An existing entity is updated and the id argument is
            // ignored; a new entity first gets id written onto it if the value differs.
            var val = this.ReadIdentifier(entityName, obj);
            var type = val?.GetType();
            var isNew = val is null || IsUnsaved(type, val);

            if (!isNew)
            {
                this.session.Update(entityName, obj);
                return;
            }

            // id must be non-null, because Equals is called on it. Example: current id 0 and id 9
            // means 9 is written and the entity is then inserted.
            if (!id.Equals(val))
            {
                WriteIdentifier(entityName, obj, id, this.session.GetSessionImplementation());
            }

            this.session.Insert(entityName, obj);
        }

        /// <summary>
        /// Decides whether a non-null id means not yet saved. Only primitive value types are
        /// checked, and only their text "0" counts. Any other id type returns false, so such
        /// entities are updated. type must be non-null, which holds because every caller handles a
        /// null id first.
        /// </summary>
        private static bool IsUnsaved(Type type, object id)
        {
            if (!type.IsValueType || !global::NHibernate.Util.TypeExtensions.IsPrimitive(type))
            {
                return false;
            }

            return id.ToString() == "0";
        }

        /// <inheritdoc />
        public Task RefreshAsync(
            object entity,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwarded; the stateless session reloads the entity's state from the database.
            return this.session.RefreshAsync(entity, cancellationToken);
        }

        /// <inheritdoc />
        public Task RefreshAsync(
            string entityName,
            object entity,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.session.RefreshAsync(entityName, entity, cancellationToken);
        }

        /// <inheritdoc />
        public Task RefreshAsync(
            object entity,
            LockMode lockMode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.session.RefreshAsync(entity, lockMode, cancellationToken);
        }

        /// <inheritdoc />
        public Task<IQuery> CreateFilterAsync(
            object collection,
            string queryString,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Collection filters throw NotSupportedException, both here and in CreateFilter.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public Task<object> GetAsync(
            Type clazz,
            object id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Like the overload with a lock mode, the entity must be mapped under the class's full
            // name.
            return this.session.GetAsync(clazz.FullName, id, cancellationToken);
        }

        /// <inheritdoc />
        public Task RefreshAsync(
            string entityName,
            object entity,
            LockMode lockMode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Refresh with a lock mode is forwarded by entity name.
            return this.session.RefreshAsync(entityName, entity, lockMode, cancellationToken);
        }

        /// <inheritdoc />
        ISession ISession.SetBatchSize(int batchSize)
        {
            // Applies the batch size to the wrapped session.
            this.session.SetBatchSize(batchSize);

            return null;
        }

        /// <inheritdoc />
        public ISessionImplementor GetSessionImplementation()
        {
            // Returns the wrapped session's implementor; the identifier helpers use the same
            // implementor to resolve entity persisters.
            return this.session.GetSessionImplementation();
        }

        /// <inheritdoc />
        public IMultiCriteria CreateMultiCriteria()
        {
            // Multi-criteria queries throw NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public ISession GetSession(EntityMode entityMode)
        {
            // Switching entity mode throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Close()
        {
            // Serves IStatelessSession.Close and closes the wrapped session itself.
            this.session.Close();
        }

        /// <inheritdoc />
        public object Insert(object entity)
        {
            // Returns the identifier the stateless session produces for the inserted row.
            return this.session.Insert(entity);
        }

        /// <inheritdoc />
        public object Insert(string entityName, object entity)
        {
            return this.session.Insert(entityName, entity);
        }

        /// <inheritdoc />
        public void Update(object entity)
        {
            this.session.Update(entity);
        }

        /// <inheritdoc />
        public void Update(object obj, object id)
        {
            // Writes the id onto the entity before updating, so the update targets that
            // identifier.
            this.WriteIdentifier(obj, id);
            this.session.Update(obj);
        }

        /// <inheritdoc />
        public void Update(string entityName, object entity)
        {
            this.session.Update(entityName, entity);
        }

        /// <inheritdoc />
        public void Update(string entityName, object obj, object id)
        {
            // Writes the id through the persister for the given entity name, then updates the
            // entity under that name.
            WriteIdentifier(entityName, obj, id, this.session.GetSessionImplementation());
            this.session.Update(entityName, obj);
        }

        /// <inheritdoc />
        public object Merge(object obj)
        {
            // Every synchronous Merge and Persist overload throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public object Merge(string entityName, object obj)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public T Merge<T>(T entity) where T : class
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public T Merge<T>(string entityName, T entity) where T : class
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Persist(object obj)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Persist(string entityName, object obj)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Delete(object entity)
        {
            // Deletes the entity immediately through the stateless session.
            this.session.Delete(entity);
        }

        /// <inheritdoc />
        public void Delete(string entityName, object entity)
        {
            this.session.Delete(entityName, entity);
        }

        /// <inheritdoc />
        public int Delete(string query)
        {
            // Executes the string as an HQL delete or update statement and returns the affected
            // row count.
            return this.session.CreateQuery(query).ExecuteUpdate();
        }

        /// <inheritdoc />
        public int Delete(string query, object value, IType type)
        {
            // Binds the value at position 0 with the given type, then executes the statement.
            return this.session.CreateQuery(query).SetParameter(0, value, type).ExecuteUpdate();
        }

        /// <inheritdoc />
        public int Delete(string query, object[] values, IType[] types)
        {
            // Parameters are bound by position through BuildQuery; types must cover every entry in
            // values.
            var iquery = this.BuildQuery(query, values, types);

            return iquery.ExecuteUpdate();
        }

        /// <inheritdoc />
        public void Lock(object obj, LockMode lockMode)
        {
            // Both Lock overloads throw NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Lock(string entityName, object obj, LockMode lockMode)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public object Get(Type clazz, object id, LockMode lockMode)
        {
            // Looks up the entity by the class's full name; the entity must be mapped under that
            // name.
            var task = this.session.Get(clazz.FullName, id, lockMode);

            return task;
        }

        /// <inheritdoc />
        public object Get(string entityName, object id)
        {
            // Returns null when no row has that id.
            var task = this.session.Get(entityName, id);

            return task;
        }

        /// <inheritdoc />
        public T Get<T>(object id)
        {
            var task = this.session.Get<T>(id);

            return task;
        }

        /// <inheritdoc />
        public object Get(string entityName, object id, LockMode lockMode)
        {
            var task = this.session.Get(entityName, id, lockMode);

            return task;
        }

        /// <inheritdoc />
        public T Get<T>(object id, LockMode lockMode)
        {
            var task = this.session.Get<T>(id, lockMode);

            return task;
        }

        /// <inheritdoc />
        public string GetEntityName(object obj)
        {
            // Returns the runtime type full name rather than a name resolved by the session.
            var task = obj.GetType().FullName;

            return task;
        }

        /// <inheritdoc />
        public IFilter EnableFilter(string filterName)
        {
            // Session filters are not available; enabling, reading and disabling filters all throw
            // NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public IFilter GetEnabledFilter(string filterName)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void DisableFilter(string filterName)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public IMultiQuery CreateMultiQuery()
        {
            // Multi-queries throw NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Refresh(object entity)
        {
            // Reloads the entity's state through the wrapped session.
            this.session.Refresh(entity);
        }

        /// <inheritdoc />
        public void Refresh(string entityName, object entity)
        {
            this.session.Refresh(entityName, entity);
        }

        /// <inheritdoc />
        public void Refresh(object entity, LockMode lockMode)
        {
            this.session.Refresh(entity, lockMode);
        }

        /// <inheritdoc />
        public LockMode GetCurrentLockMode(object obj)
        {
            // Always reports LockMode.None, because no locks are tracked on entities.
            var task = LockMode.None;

            return task;
        }

        /// <inheritdoc />
        public void Refresh(string entityName, object entity, LockMode lockMode)
        {
            this.session.Refresh(entityName, entity, lockMode);
        }

        /// <inheritdoc />
        public IQueryOver<T, T> QueryOver<T>(string entityName, Expression<Func<T>> alias)
            where T : class
        {
            // The entity name is not passed on; the query is built from T and the alias alone.
            return this.session.QueryOver<T>(alias);
        }

        /// <inheritdoc />
        public IQuery CreateQuery(string queryString)
        {
            // HQL queries come straight from the wrapped session, so results are not tracked by
            // it.
            return this.session.CreateQuery(queryString);
        }

        /// <inheritdoc />
        public IQuery CreateFilter(object collection, string queryString)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public IQuery GetNamedQuery(string queryName)
        {
            // Named queries are resolved by the wrapped session.
            return this.session.GetNamedQuery(queryName);
        }

        /// <inheritdoc />
        public ICriteria CreateCriteria<T>() where T : class
        {
            // Criteria are created by the wrapped session for T.
            return this.session.CreateCriteria<T>();
        }

        /// <inheritdoc />
        public ICriteria CreateCriteria<T>(string alias) where T : class
        {
            return this.session.CreateCriteria<T>(alias);
        }

        /// <inheritdoc />
        public ICriteria CreateCriteria(Type entityType)
        {
            return this.session.CreateCriteria(entityType);
        }

        /// <inheritdoc />
        public ICriteria CreateCriteria(Type entityType, string alias)
        {
            return this.session.CreateCriteria(entityType, alias);
        }

        /// <inheritdoc />
        public ICriteria CreateCriteria(string entityName)
        {
            return this.session.CreateCriteria(entityName);
        }

        /// <inheritdoc />
        public ICriteria CreateCriteria(string entityName, string alias)
        {
            return this.session.CreateCriteria(entityName, alias);
        }

        /// <inheritdoc />
        public IQueryOver<T, T> QueryOver<T>() where T : class
        {
            // QueryOver is created by the wrapped session for T.
            return this.session.QueryOver<T>();
        }

        /// <inheritdoc />
        public IQueryOver<T, T> QueryOver<T>(Expression<Func<T>> alias) where T : class
        {
            return this.session.QueryOver<T>(alias);
        }

        /// <inheritdoc />
        public IQueryOver<T, T> QueryOver<T>(string entityName) where T : class
        {
            // As with the aliased overload, entity name is dropped and the query is built from T.
            return this.session.QueryOver<T>();
        }

        /// <inheritdoc />
        public ISQLQuery CreateSQLQuery(string queryString)
        {
            // Native SQL queries are created by the wrapped session.
            return this.session.CreateSQLQuery(queryString);
        }

        /// <inheritdoc />
        public void Clear()
        {
        }

        /// <inheritdoc />
        public object Get(Type clazz, object id)
        {
            // Looks up the entity by the class's full name, so the mapping must use that name.
            var task = this.session.Get(clazz.FullName, id);

            return task;
        }

        /// <inheritdoc />
        public ITransaction BeginTransaction()
        {
            // Transactions are opened on the wrapped session and read back through the Transaction
            // property.
            var task = this.session.BeginTransaction();

            return task;
        }

        /// <inheritdoc />
        public ITransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            // Opens a transaction on the wrapped session with the requested isolation level.
            var task = this.session.BeginTransaction(isolationLevel);

            return task;
        }

        /// <inheritdoc />
        public void JoinTransaction()
        {
            // Forwarded to the wrapped session.
            this.session.JoinTransaction();
        }

        /// <inheritdoc />
        public IStatelessSession SetBatchSize(int batchSize)
        {
            // Returns the wrapped session's result rather than this wrapper, so calls chained on
            // it go straight to the wrapped session.
            var task = this.session.SetBatchSize(batchSize);

            return task;
        }

        /// <inheritdoc />
        public IQueryable<T> Query<T>()
        {
            // LINQ queries are created by the wrapped session.
            var task = this.session.Query<T>();

            return task;
        }

        /// <inheritdoc />
        public IQueryable<T> Query<T>(string entityName)
        {
            // LINQ query by entity name, forwarded to the wrapped session.
            var task = this.session.Query<T>(entityName);

            return task;
        }

        /// <inheritdoc />
        public FlushMode FlushMode
        {
            get
            {
                // Reported as Always. The setter throws, so the flush mode cannot be changed.
                FlushMode task = FlushMode.Always;

                return task;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <inheritdoc />
        public CacheMode CacheMode
        {
            get
            {
                // Reported as Ignore, since a stateless session does not use the second-level
                // cache. The setter throws.
                CacheMode task = CacheMode.Ignore;

                return task;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <inheritdoc />
        public ISessionFactory SessionFactory
        {
            get
            {
                // The factory is read from the wrapped session's implementor.
                var task = this.session.GetSessionImplementation().Factory;

                return task;
            }
        }

        /// <inheritdoc />
        public DbConnection Connection => this.session.Connection;

        /// <inheritdoc />
        public ITransaction Transaction
        {
            get
            {
                // Returns the wrapped session's current transaction.
                var task = this.session.Transaction;

                return task;
            }
        }

        /// <inheritdoc />
        public ISessionStatistics Statistics
        {
            get
            {
                // Session statistics throw NotSupportedException.
                throw new NotSupportedException();
            }
        }

        /// <inheritdoc />
        public bool IsOpen
        {
            get
            {
                // Reflects the wrapped session's open state.
                return this.session.IsOpen;
            }
        }

        /// <inheritdoc />
        public bool IsConnected
        {
            get
            {
                // Reflects whether the wrapped session's connection is connected.
                var isConnected = this.session.IsConnected;

                return isConnected;
            }
        }

        /// <inheritdoc />
        public bool DefaultReadOnly
        {
            get
            {
                // Always false. The setter throws, so the default cannot be changed.
                return false;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Passes a null entity name, so the persister is chosen from the object's runtime type
        /// full name.
        /// </summary>
        private void WriteIdentifier(object obj, object id)
        {
            var impl = this.session.GetSessionImplementation();

            WriteIdentifier(null, obj, id, impl);
        }

        private static void WriteIdentifier(
            string entityName,
            object obj,
            object id,
            ISessionImplementor impl)
        {
            // A null entityName falls back to obj's runtime type full name, so obj must be
            // non-null. Example: an instance of Shop.Customer with no entity name looks up the
            // persister for "Shop.Customer". The persister then sets the id on obj in place.
            var persister = impl.GetEntityPersister(entityName ?? obj.GetType().FullName, obj);
            persister.SetIdentifier(obj, id);
        }

        private object ReadIdentifier(string entityName, object obj)
        {
            var task = ReadIdentifier(entityName, obj, this.session.GetSessionImplementation());

            return task;
        }

        /// <summary>
        /// Returns the current value of the entity's identifier as read by its persister.
        /// SaveOrUpdate treats null or a primitive "0" from here as unsaved.
        /// </summary>
        private static object ReadIdentifier(string entityName, object obj, ISessionImplementor impl)
        {
            // Resolves the persister the same way as WriteIdentifier, so reads and writes always
            // use the same persister for a given entity.
            var entityPersister = impl.GetEntityPersister(entityName ?? obj.GetType().FullName, obj);
            var task = entityPersister.GetIdentifier(obj);

            return task;
        }
    }
}
