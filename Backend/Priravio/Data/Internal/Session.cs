/*
 * Wraps an NHibernate session behind the ISession interface this class implements, passing each
 * call on to the single inner session held in target. Most members forward to the inner member of
 * the same name with the same arguments. Identity tracking, dirty checking, flushing, caching and
 * transactions therefore all live in the inner session, and the wrapper keeps no state beyond that
 * reference. Insert and InsertAsync are routed to the inner Save overloads. Disposing the wrapper
 * disposes the inner session, so callers hold one object to release.
 */
using NHibernate;
using NHibernate.Engine;
using NHibernate.Stat;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Priravio.Data.Internal;

/// <summary>
/// The class has no access modifier, so it is internal; code outside the assembly reaches it only
/// through the interfaces it implements.
/// </summary>
class Session : ISession, IDisposable
{
	/// <summary>
	/// The only field, shared by every member. Its type is spelled with global:: so the name always
	/// binds to NHibernate's interface, whatever other ISession is in scope.
	/// </summary>
	private readonly global::NHibernate.ISession target;

	public Session(global::NHibernate.ISession target)
	{
		// Stored without a null check, so a null target fails only later, as a
		// NullReferenceException on the first forwarded call.
		this.target = target;
	}

	public void Dispose()
	{
		// The wrapper owns the inner session. Any member called after this reaches a disposed
		// NHibernate session and gets that session's behavior.
		target.Dispose();
	}

	public Task FlushAsync(CancellationToken cancellationToken = default)
	{
		// Writes the pending inserts, updates and deletes tracked by the inner session. The token
		// is passed straight through, and the task completes when NHibernate's flush does.
		return target.FlushAsync(cancellationToken);
	}	

	public Task<bool> IsDirtyAsync(CancellationToken cancellationToken = default)
	{
		// Asks the inner session whether a flush would issue any SQL; nothing is written.
		return target.IsDirtyAsync(cancellationToken);
	}

	/// <inheritdoc cref="ISession.EvictAsync(object, CancellationToken)"/>
	public Task EvictAsync(
		object obj,
		CancellationToken cancellationToken = default
	)
	{
		// Detaches obj from the inner session's first-level cache, so later changes to obj are no
		// longer flushed.
		return target.EvictAsync(obj, cancellationToken);
	}

	/// <inheritdoc cref="ISession.LoadAsync(Type,object,LockMode,CancellationToken)"/>
	public Task<object> LoadAsync(
		Type theType,
		object id,
		LockMode lockMode,
		CancellationToken cancellationToken = default
	)
	{
		// Load may hand back a proxy without reading the row, so a missing id can surface only
		// when the proxy is first used; GetAsync returns null instead.
		return target.LoadAsync(theType, id, lockMode, cancellationToken);
	}

	/// <inheritdoc
	///  cref="ISession.LoadAsync(string,object,LockMode,CancellationToken)"
	/// />
	public Task<object> LoadAsync(
		string entityName,
		object id,
		LockMode lockMode,
		CancellationToken cancellationToken = default
	)
	{
		return target.LoadAsync(entityName, id, lockMode, cancellationToken);
	}

	public Task<object> LoadAsync(
		Type theType,
		object id,
		CancellationToken cancellationToken = default
	)
	{
		// Same as the LockMode overload but without a lock request; theType selects the mapped
		// entity.
		return target.LoadAsync(theType, id, cancellationToken);
	}

	/// <inheritdoc cref="ISession.LoadAsync{T}(object,LockMode,CancellationToken)"/>

	public Task<T> LoadAsync<T>(
		object id,
		LockMode lockMode,
		CancellationToken cancellationToken = default
	)
	{
		return target.LoadAsync<T>(id, lockMode, cancellationToken);
	}

	/// <inheritdoc cref="ISession.LoadAsync{T}(object,CancellationToken)"/>
	public Task<T> LoadAsync<T>(object id, CancellationToken cancellationToken = default)
	{
		return target.LoadAsync<T>(id, cancellationToken);
	}

	/// <inheritdoc cref="ISession.LoadAsync(string,object,CancellationToken)"/>
	public Task<object> LoadAsync(
		string entityName,
		object id,
		CancellationToken cancellationToken = default
	)
	{
		return target.LoadAsync(entityName, id, cancellationToken);
	}    



	/// <inheritdoc cref="ISession.LoadAsync(object,object,CancellationToken)"/>
	public Task LoadAsync(
		object obj,
		object id,
		CancellationToken cancellationToken = default
	)
	{
		// Fills the caller's obj in place with the row for id, which is why this task carries no
		// value.
		return target.LoadAsync(obj, id, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.ReplicateAsync(object,ReplicationMode,CancellationToken)"
	/// />
	public Task ReplicateAsync(
		object obj,
		ReplicationMode replicationMode,
		CancellationToken cancellationToken = default
	)
	{
		// Copies obj while keeping its current identifier; replicationMode decides what happens
		// when a row with that id already exists.
		return target.ReplicateAsync(obj, replicationMode, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.ReplicateAsync(string,object,ReplicationMode,CancellationToken)"
	/// />
	public Task ReplicateAsync(
		string entityName,
		object obj,
		ReplicationMode replicationMode,
		CancellationToken cancellationToken = default
	)
	{
		return target.ReplicateAsync(entityName, obj, replicationMode, cancellationToken);
	}

	/// <inheritdoc cref="ISession.SaveAsync(object,CancellationToken)"/>
	public Task<object> SaveAsync(object obj, CancellationToken cancellationToken = default)
	{
		// The result is the identifier the inner session assigned, typed as object, so callers
		// cast it to the mapped id type.
		return target.SaveAsync(obj, cancellationToken);
	}

	/// <inheritdoc cref="ISession.SaveAsync(object,object,CancellationToken)"/>
	public Task SaveAsync(object obj, object id, CancellationToken cancellationToken = default)
	{
		// Uses the caller-supplied id instead of one the inner session would generate.
		return target.SaveAsync(obj, id, cancellationToken);
	}

	/// <inheritdoc cref="ISession.SaveAsync(string,object,CancellationToken)"/>
	public Task<object> SaveAsync(
		string entityName,
		object obj,
		CancellationToken cancellationToken = default
	)
	{
		return target.SaveAsync(entityName, obj, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.SaveAsync(string,object,object,CancellationToken)"
	/// />
	public Task SaveAsync(
		string entityName,
		object obj,
		object id,
		CancellationToken cancellationToken = default
	)
	{
		return target.SaveAsync(entityName, obj, id, cancellationToken);
	}    

	/// <inheritdoc cref="ISession.SaveOrUpdateAsync(object,CancellationToken)"/>
	public Task SaveOrUpdateAsync(
		object obj,
		CancellationToken cancellationToken = default
	)
	{
		// NHibernate chooses between save and update from the object's identifier state.
		return target.SaveOrUpdateAsync(obj, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.SaveOrUpdateAsync(string,object,CancellationToken)"
	/// />
	public Task SaveOrUpdateAsync(
		string entityName,
		object obj,
		CancellationToken cancellationToken = default
	)
	{
		return target.SaveOrUpdateAsync(entityName, obj, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.SaveOrUpdateAsync(string,object,object,CancellationToken)"
	/// />
	public Task SaveOrUpdateAsync(
		string entityName,
		object obj,
		object id,
		CancellationToken cancellationToken = default
	)
	{
		return target.SaveOrUpdateAsync(entityName, obj, id, cancellationToken);
	}

	public Task<object> InsertAsync(object obj, CancellationToken cancellationToken = default)
	{
		// The inner session has no separate insert, so InsertAsync forwards to SaveAsync and
		// yields the same generated identifier SaveAsync would.
		return target.SaveAsync(obj, cancellationToken);
	}

	public Task<object> InsertAsync(
		string entityName,
		object obj,
		CancellationToken cancellationToken = default
	)
	{
		// Entity-name variant of the same routing onto SaveAsync.
		return target.SaveAsync(entityName, obj, cancellationToken);
	}

	/// <inheritdoc cref="ISession.UpdateAsync(object,CancellationToken)"/>
	public Task UpdateAsync(object obj, CancellationToken cancellationToken = default)
	{
		// Reattaches a detached obj so its state is written at the next flush.
		return target.UpdateAsync(obj, cancellationToken);
	}

	/// <inheritdoc cref="ISession.UpdateAsync(object,object,CancellationToken)"/>
	public Task UpdateAsync(
		object obj,
		object id,
		CancellationToken cancellationToken = default
	)
	{
		return target.UpdateAsync(obj, id, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.UpdateAsync(string,object,CancellationToken)"
	/// />
	public Task UpdateAsync(
		string entityName,
		object obj,
		CancellationToken cancellationToken = default
	)
	{
		return target.UpdateAsync(entityName, obj, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.UpdateAsync(string,object,object,CancellationToken)"
	/// />
	public Task UpdateAsync(
		string entityName,
		object obj,
		object id,
		CancellationToken cancellationToken = default
	)
	{
		return target.UpdateAsync(entityName, obj, id, cancellationToken);
	}

	/// <inheritdoc cref="ISession.MergeAsync(object,CancellationToken)"/>
	public Task<object> MergeAsync(object obj, CancellationToken cancellationToken = default)
	{
		// Copies obj's state onto the persistent instance and returns that instance; obj itself
		// stays detached, so callers must keep using the result.
		return target.MergeAsync(obj, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.MergeAsync(string,object,CancellationToken)"
	/// />
	public Task<object> MergeAsync(
		string entityName,
		object obj,
		CancellationToken cancellationToken = default
	)
	{
		return target.MergeAsync(entityName, obj, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.MergeAsync{T}(T,CancellationToken)"
	/// />
	public Task<T> MergeAsync<T>(T obj, CancellationToken cancellationToken = default) 
		where T : class
	{
		// The generic form returns the merged instance already typed as T.
		return target.MergeAsync<T>(obj, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.MergeAsync{T}(string,T,CancellationToken)"
	/// />
	public Task<T> MergeAsync<T>(
		string entityName,
		T obj,
		CancellationToken cancellationToken = default
	)
		where T : class
	{
		return target.MergeAsync<T>(entityName, obj, cancellationToken);
	}    

	/// <inheritdoc cref="ISession.PersistAsync(object,CancellationToken)"/>
	public Task PersistAsync(object obj, CancellationToken cancellationToken = default)
	{
		// Makes obj persistent. Unlike SaveAsync, the task carries no identifier.
		return target.PersistAsync(obj, cancellationToken);
	}    

	/// <inheritdoc 
	/// 	cref="ISession.PersistAsync(string,object,CancellationToken)"
	/// />
	public Task PersistAsync(
		string entityName,
		object obj,
		CancellationToken cancellationToken = default
	)
	{
		return target.PersistAsync(entityName, obj, cancellationToken);
	}

	public Task DeleteAsync(object obj, CancellationToken cancellationToken = default)
	{
		// Schedules removal of obj's row; the delete runs at flush.
		return target.DeleteAsync(obj, cancellationToken);
	}

	public Task DeleteAsync(
		string entityName,
		object obj,
		CancellationToken cancellationToken = default
	)
	{
		return target.DeleteAsync(entityName, obj, cancellationToken);
	}

	public Task<int> DeleteAsync(
		string query,
		CancellationToken cancellationToken = default
	)
	{
		// Here the string is a query, not an entity name, and the result counts the entities
		// deleted. A lone string argument binds to this overload rather than DeleteAsync(object),
		// because string is the closer match.
		return target.DeleteAsync(query, cancellationToken);
	}

	public Task<int> DeleteAsync(
		string query,
		object value,
		global::NHibernate.Type.IType type,
		CancellationToken cancellationToken = default
	)
	{
		// value is bound to the query's single parameter using type.
		return target.DeleteAsync(query, value, type, cancellationToken);
	}

	public Task<int> DeleteAsync(
		string query,
		object[] values,
		global::NHibernate.Type.IType[] types,
		CancellationToken cancellationToken = default
	)
	{
		// values and types pair up by position, one type per value.
		return target.DeleteAsync(query, values, types, cancellationToken);
	}
	
	/// <inheritdoc cref="ISession.LockAsync(object,LockMode,CancellationToken)"/>    
	public Task LockAsync(
		object obj,
		LockMode lockMode,
		CancellationToken cancellationToken = default
	)
	{
		// Applies lockMode to an entity the caller already holds.
		return target.LockAsync(obj, lockMode, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.LockAsync(string,object,LockMode,CancellationToken)"
	/// />
	public Task LockAsync(
		string entityName,
		object obj,
		LockMode lockMode,
		CancellationToken cancellationToken = default
	)
	{
		return target.LockAsync(entityName, obj, lockMode, cancellationToken);
	}

	/// <inheritdoc cref="ISession.RefreshAsync(object,CancellationToken)"/>
	public Task RefreshAsync(object obj, CancellationToken cancellationToken = default)
	{
		// Rereads obj's state from the database, overwriting any unflushed changes made to it.
		return target.RefreshAsync(obj, cancellationToken);
	}

	/// <inheritdoc cref="ISession.RefreshAsync(string,object,CancellationToken)"/>
	public Task RefreshAsync(
		string entityName,
		object obj,
		CancellationToken cancellationToken = default
	)
	{
		return target.RefreshAsync(obj, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.RefreshAsync(object,LockMode,CancellationToken)"
	/// />
	public Task RefreshAsync(
		object obj,
		LockMode lockMode,
		CancellationToken cancellationToken = default
	)
	{
		return target.RefreshAsync(obj, lockMode, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.RefreshAsync(string,object,LockMode,CancellationToken)"
	/// />
	public Task RefreshAsync(
		string entityName,
		object obj,
		LockMode lockMode,
		CancellationToken cancellationToken = default
	)
	{
		return target.RefreshAsync(obj, lockMode, cancellationToken);
	}        

	/// <inheritdoc 
	/// 	cref="ISession.CreateFilterAsync(object,string,CancellationToken)"
	/// />
	public Task<IQuery> CreateFilterAsync(
		object collection,
		string queryString,
		CancellationToken cancellationToken = default
	)
	{
		// Builds a query over the elements of a persistent collection. The task yields the query
		// object, which has not been executed yet.
		return target.CreateFilterAsync(collection, queryString, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.GetAsync(Type,object,CancellationToken)"
	/// />
	public Task<object> GetAsync(
		Type clazz,
		object id,
		CancellationToken cancellationToken = default
	)
	{
		// Unlike LoadAsync, the result is null when no row has this id.
		return target.GetAsync(clazz, id, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.GetAsync(Type,object,LockMode,CancellationToken)"
	/// />
	public Task<object> GetAsync(
		Type clazz,
		object id,
		LockMode lockMode,
		CancellationToken cancellationToken = default
	)
	{
		return target.GetAsync(clazz, id, lockMode, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.GetAsync(string,object,CancellationToken)"
	/// />
	public Task<object> GetAsync(
		string entityName,
		object id,
		CancellationToken cancellationToken = default
	)
	{
		return target.GetAsync(entityName, id, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.GetAsync{T}(object,CancellationToken)"
	/// />
	public Task<T> GetAsync<T>(object id, CancellationToken cancellationToken = default)
	{
		return target.GetAsync<T>(id, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.GetAsync(string,object,LockMode,CancellationToken)"
	/// />
	public Task<object> GetAsync(
		string entityName,
		object id,
		LockMode lockMode,
		CancellationToken cancellationToken = default
	)
	{
		return target.GetAsync(entityName, id, lockMode, cancellationToken);
	}

	/// <inheritdoc
	///  cref="ISession.GetAsync{T}(object,LockMode,CancellationToken)"
	/// />
	public Task<T> GetAsync<T>(
		object id,
		LockMode lockMode,
		CancellationToken cancellationToken = default
	)
	{
		return target.GetAsync<T>(id, lockMode, cancellationToken);
	}

	/// <inheritdoc 
	/// 	cref="ISession.GetEntityNameAsync(object,CancellationToken)"
	/// />
	public Task<string> GetEntityNameAsync(
		object obj,
		CancellationToken cancellationToken = default
	)
	{
		// Resolves the mapped entity name for an instance or proxy held by the inner session.
		return target.GetEntityNameAsync(obj, cancellationToken);
	}    

	/// <summary>
	/// Returns NHibernate's builder for opening another session that can share this one's settings.
	/// Sessions it opens are plain NHibernate sessions, not instances of this class.
	/// </summary>
	public ISharedSessionBuilder SessionWithOptions() => target.SessionWithOptions();

	public void Flush()
	{
		// Synchronous counterpart of FlushAsync.
		target.Flush();
	}

	/// <inheritdoc cref="ISession.Disconnect"/>
	public DbConnection Disconnect()
	{
		// Releases the inner session's connection and passes back what NHibernate returns; the
		// session keeps its cache and can be reattached with Reconnect.
		return target.Disconnect();
	}

	public void Reconnect()
	{
		// Has the inner session obtain a connection again after Disconnect.
		target.Reconnect();
	}

	/// <inheritdoc cref="ISession.Reconnect(DbConnection)"/>
	public void Reconnect(DbConnection connection)
	{
		// Reattaches using the caller's connection, such as the one Disconnect returned.
		target.Reconnect(connection);
	}

	public DbConnection Close()
	{
		// Ends the inner session and passes back NHibernate's return value unchanged.
		return target.Close();
	}	    

	public object Save(object obj)
	{
		// Result is the generated identifier, as with SaveAsync.
		return target.Save(obj);
	}

	public object Save(string entityName, object obj)
	{
		return target.Save(entityName, obj);
	}

	public void CancelQuery()
	{
		// Cancels the query the inner session is running at the moment.
		target.CancelQuery();
	}

	public bool IsDirty()
	{
		// Synchronous counterpart of IsDirtyAsync.
		return target.IsDirty();
	}

	public bool IsReadOnly(object entityOrProxy)
	{
		// Accepts an entity or a proxy. Read-only entities are not dirty-checked, so their changes
		// are not flushed.
		return target.IsReadOnly(entityOrProxy);
	}

	public void SetReadOnly(object entityOrProxy, bool readOnly)
	{
		target.SetReadOnly(entityOrProxy, readOnly);
	}

	public object GetIdentifier(object obj)
	{
		// Asks the inner session for obj's identifier.
		return target.GetIdentifier(obj);
	}

	public bool Contains(object obj)
	{
		// True only when this exact instance is in the inner session's first-level cache; an equal
		// but detached copy gives false.
		return target.Contains(obj);
	}

	public void Evict(object obj)
	{
		target.Evict(obj);
	}

	public object Load(Type theType, object id, LockMode lockMode)
	{
		// Synchronous Load; the same proxy behavior as LoadAsync applies.
		return target.Load(theType, id, lockMode);
	}

	public object Load(string entityName, object id, LockMode lockMode)
	{
		return target.Load(entityName, id, lockMode);
	}

	public object Load(Type theType, object id)
	{
		return target.Load(theType, id);
	}

	public T Load<T>(object id, LockMode lockMode)
	{
		return target.Load<T>(id, lockMode);
	}

	public T Load<T>(object id)
	{
		return target.Load<T>(id);
	}

	public object Load(string entityName, object id)
	{
		return target.Load(entityName, id);
	}

	public void Load(object obj, object id)
	{
		// Fills obj in place, matching the asynchronous overload.
		target.Load(obj, id);
	}

	public void Replicate(object obj, ReplicationMode replicationMode)
	{
		// Same replication rules as ReplicateAsync.
		target.Replicate(obj, replicationMode);
	}

	public void Replicate(string entityName, object obj, ReplicationMode replicationMode)
	{
		target.Replicate(entityName, obj, replicationMode);
	}

	public object Insert(object obj)
	{
		// Synchronous counterpart of InsertAsync, also routed to Save.
		return target.Save(obj);
	}

	/// <inheritdoc cref="ISession.Save(object,object)"/>
	public void Save(object obj, object id)
	{
		target.Save(obj, id);
	}

	public object Insert(string entityName, object obj)
	{
		// Entity-name form of Insert, again forwarded to Save.
		return target.Save(entityName, obj);
	}

	public void Save(string entityName, object obj, object id)
	{
		target.Save(entityName, obj, id);
	}

	/// <inheritdoc cref="ISession.SaveOrUpdate(object)"/>
	public void SaveOrUpdate(object obj)
	{
		// Save or update is chosen from the object's identifier state.
		target.SaveOrUpdate(obj);
	}

	/// <inheritdoc cref="ISession.SaveOrUpdate(string,object)"/>
	public void SaveOrUpdate(string entityName, object obj)
	{
		target.SaveOrUpdate(entityName, obj);
	}

	public void SaveOrUpdate(string entityName, object obj, object id)
	{
		target.SaveOrUpdate(entityName, obj, id);
	}

	/// <inheritdoc cref="ISession.Update(object)"/>
	public void Update(object obj)
	{
		// Reattaches a detached obj for writing at the next flush.
		target.Update(obj);
	}

	public void Update(object obj, object id)
	{
		target.Update(obj, id);
	}

	/// <inheritdoc cref="ISession.Update(string,object)"/>
	public void Update(string entityName, object obj)
	{
		target.Update(entityName, obj);
	}

	public void Update(string entityName, object obj, object id)
	{
		target.Update(entityName, obj, id);
	}

	public object Merge(object obj)
	{
		// As with MergeAsync, the returned instance is the persistent one, not obj.
		return target.Merge(obj);
	}

	public object Merge(string entityName, object obj)
	{
		return target.Merge(entityName, obj);
	}

	/// <inheritdoc cref="ISession.Merge{T}(T)"/>
	public T Merge<T>(T obj)
		where T : class
	{
		// Type inference selects the inner generic Merge, since T matches exactly, so the result
		// comes back typed with no cast.
		return target.Merge(obj);
	}

	/// <inheritdoc cref="ISession.Merge{T}(string,T)"/>
	public T Merge<T>(string entityName, T obj)
		where T : class
	{
		// Binds to the generic Merge(string, T) over Merge(string, object) for the same reason.
		return target.Merge(entityName, obj);
	}

	public void Persist(object obj)
	{
		// Makes obj persistent without returning an identifier.
		target.Persist(obj);
	}

	/// <inheritdoc cref="ISession.Persist(string,object)"/>
	public void Persist(string entityName, object obj)
	{
		target.Persist(entityName, obj);
	}

	public void Delete(object obj)
	{
		// Scheduled removal that runs at flush.
		target.Delete(obj);
	}

	/// <inheritdoc cref="ISession.Delete(string,object)"/>
	public void Delete(string entityName, object obj)
	{
		target.Delete(entityName, obj);
	}

	/// <inheritdoc cref="ISession.Delete(string)"/>
	public int Delete(string query)
	{
		// Query-based delete that returns the number of entities removed.
		return target.Delete(query);
	}

	/// <inheritdoc cref="ISession.Delete(string,object,IType)"/>
	public int Delete(string query, object value, global::NHibernate.Type.IType type)
	{
		return target.Delete(query, value, type);
	}

	public int Delete(
		string query,
		object[] values,
		global::NHibernate.Type.IType[] types
	)
	{
		// values and types must pair up by position.
		return target.Delete(query, values, types);
	}

	/// <inheritdoc cref="ISession.Lock(object,LockMode)"/>
	public void Lock(object obj, LockMode lockMode)
	{
		// Applies lockMode to obj within the inner session.
		target.Lock(obj, lockMode);
	}

	/// <inheritdoc cref="ISession.Lock(string,object,LockMode)"/>
	public void Lock(string entityName, object obj, LockMode lockMode)
	{
		target.Lock(entityName, obj, lockMode);
	}

	/// <inheritdoc cref="ISession.Refresh(object)"/>
	public void Refresh(object obj)
	{
		// Overwrites obj's unflushed changes with the stored row.
		target.Refresh(obj);
	}

	/// <inheritdoc cref="ISession.Refresh(string,object)"/>
	public void Refresh(string entityName, object obj)
	{
		target.Refresh(obj);
	}

	/// <inheritdoc cref="ISession.Refresh(object,LockMode)"/>
	public void Refresh(object obj, LockMode lockMode)
	{
		target.Refresh(obj, lockMode);
	}

	/// <inheritdoc cref="ISession.Refresh(string,object,LockMode)"/>
	public void Refresh(string entityName, object obj, LockMode lockMode)
	{
		target.Refresh(obj, lockMode);
	}

	/// <inheritdoc cref="ISession.GetCurrentLockMode(object)"/>
	public LockMode GetCurrentLockMode(object obj)
	{
		// Reports the lock mode the inner session currently holds for obj.
		return target.GetCurrentLockMode(obj);
	}

	/// <inheritdoc cref="ISession.BeginTransaction()"/>
	public ITransaction BeginTransaction()
	{
		// Hands back NHibernate's own transaction object, so commit and rollback go straight to
		// the inner session.
		return target.BeginTransaction();
	}

	/// <inheritdoc cref="ISession.BeginTransaction(IsolationLevel)"/>
	public ITransaction BeginTransaction(IsolationLevel isolationLevel)
	{
		// The System.Data isolation level is applied to the transaction the inner session starts.
		return target.BeginTransaction(isolationLevel);
	}

	public void JoinTransaction()
	{
		// Enlists the inner session in the ambient System.Transactions transaction, if one exists.
		target.JoinTransaction();
	}

	public ICriteria CreateCriteria<T>() where T : class
	{
		// Criteria rooted at the entity mapped for T.
		return target.CreateCriteria<T>();
	}

	public ICriteria CreateCriteria<T>(string alias) where T : class
	{
		return target.CreateCriteria<T>(alias);
	}

	public ICriteria CreateCriteria(System.Type persistentClass)
	{
		return target.CreateCriteria(persistentClass);
	}

	public ICriteria CreateCriteria(System.Type persistentClass, string alias)
	{
		// alias names the root in later criteria expressions.
		return target.CreateCriteria(persistentClass, alias);
	}

	public ICriteria CreateCriteria(string entityName)
	{
		// Selects the root by mapped entity name instead of by type.
		return target.CreateCriteria(entityName);
	}

	public ICriteria CreateCriteria(string entityName, string alias)
	{
		return target.CreateCriteria(entityName, alias);
	}

	public IQueryOver<T, T> QueryOver<T>() where T : class
	{
		// Root and result types both start as T; joins change the second type argument.
		return target.QueryOver<T>();
	}

	public IQueryOver<T, T> QueryOver<T>(Expression<Func<T>> alias)
		where T : class
	{
		// alias is an expression naming a variable whose name becomes the query alias.
		return target.QueryOver<T>(alias);
	}

	public IQueryOver<T, T> QueryOver<T>(string entityName)
		where T : class
	{
		return target.QueryOver<T>(entityName);
	}

	public IQueryOver<T, T> QueryOver<T>(
		string entityName,
		Expression<Func<T>> alias
	)
		where T : class
	{
		return target.QueryOver<T>(entityName, alias);
	}

	public IQuery CreateQuery(string queryString)
	{
		// The HQL string is only parsed into a query here; nothing runs until the returned query
		// is listed or executed.
		return target.CreateQuery(queryString);
	}

	public IQuery CreateFilter(object collection, string queryString)
	{
		// Synchronous counterpart of CreateFilterAsync.
		return target.CreateFilter(collection, queryString);
	}

	public IQuery GetNamedQuery(string queryName)
	{
		// Looks up a query by name among those mapped in the session factory.
		return target.GetNamedQuery(queryName);
	}

	public ISQLQuery CreateSQLQuery(string queryString)
	{
		// Native SQL that is sent to the database as written.
		return target.CreateSQLQuery(queryString);
	}

	public void Clear()
	{
		// Empties the first-level cache and drops pending changes without flushing them.
		target.Clear();
	}

	public object Get(Type entityClass, object id)
	{
		// Returns null for a missing row instead of a proxy.
		return target.Get(entityClass, id);
	}

	public object Get(Type clazz, object id, LockMode lockMode)
	{
		return target.Get(clazz, id, lockMode);
	}

	public object Get(string entityName, object id)
	{
		return target.Get(entityName, id);
	}

	public TResult Get<TResult>(object id)
	{
		// Typed Get; a missing id gives no instance.
		return target.Get<TResult>(id);
	}

	public object Get(string entityName, object id, LockMode lockMode)
	{
		return target.Get(entityName, id, lockMode);
	}

	public TResult Get<TResult>(object id, LockMode lockMode)
	{
		return target.Get<TResult>(id, lockMode);
	}

	/// <inheritdoc cref="ISession.GetEntityName(object)"/>
	public string GetEntityName(object obj)
	{
		return target.GetEntityName(obj);
	}

	public IFilter EnableFilter(string filterName)
	{
		// Turns on a mapped filter for this session's later queries and returns it so its
		// parameters can be set.
		return target.EnableFilter(filterName);
	}

	public IFilter GetEnabledFilter(string filterName)
	{
		// Null when the named filter is not enabled.
		return target.GetEnabledFilter(filterName);
	}

	public void DisableFilter(string filterName)
	{
		target.DisableFilter(filterName);
	}

	public ISession SetBatchSize(int batchSize)
	{
		// The inner session's return value is discarded.
		target.SetBatchSize(batchSize);
		// Returning the wrapper keeps chained calls going through this class instead of the raw
		// NHibernate session.
		return this;
	}

	/// <summary>
	/// Exposes NHibernate's internal implementor of the inner session; calls made on it bypass this
	/// wrapper.
	/// </summary>
	public ISessionImplementor GetSessionImplementation() => target.GetSessionImplementation();

	/// <summary>
	/// LINQ queries over the inner session run when they are enumerated.
	/// </summary>
	public IQueryable<T> Query<T>() => target.Query<T>();

	public IQueryable<T> Query<T>(string entityName)
	{
		// Chooses the entity by mapped name for the LINQ root.
		return target.Query<T>(entityName);
	}

	public FlushMode FlushMode
	{
		get
		{
			// Reads and writes go straight to the inner session, so a change here affects every
			// later flush it performs.
			return target.FlushMode;
		}
		set
		{
			target.FlushMode = value;
		}
	}

	public CacheMode CacheMode
	{
		get
		{
			// Controls how the inner session reads from and writes to the second-level cache.
			return target.CacheMode;			
		}
		set
		{
			target.CacheMode = value;			
		}
	}

	public ISessionFactory SessionFactory
	{
		get
		{
			// The factory that created the inner session. Sessions opened from it are not wrapped.
			return target.SessionFactory;
		}
	}

	public DbConnection Connection
	{
		get
		{
			// The database connection the inner session is currently using.
			return target.Connection;
		}
	}

	public bool IsOpen
	{
		get
		{
			// Reports whether the inner session has been closed.
			return target.IsOpen;
		}
	}

	/// <summary>
	/// False after Disconnect until Reconnect.
	/// </summary>
	public bool IsConnected => target.IsConnected;

	public bool DefaultReadOnly
	{
		get
		{
			// Applies to entities loaded after the change; entities already loaded keep their
			// current setting.
			return target.DefaultReadOnly;
		}
		set
		{
			target.DefaultReadOnly = value;
		}
	}

	/// <summary>
	/// Uses NHibernate's GetCurrentTransaction, so the value is the transaction active on the inner
	/// session, or null when there is none.
	/// </summary>
	public ITransaction Transaction => target.GetCurrentTransaction();	

	/// <summary>
	/// Counts of the entities and collections the inner session currently tracks.
	/// </summary>
	public ISessionStatistics Statistics => target.Statistics;
}
