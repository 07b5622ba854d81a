/*
 * Tracks index entries by key in the store's state: new keys get a fresh entry and existing
 * entries get a new status, both written back through UpdateStateAsync with a record copy whose
 * Entries map is replaced.
 */
using System;
using System.Threading.Tasks;

internal class SemanticIndexStore : StoreBase<SemanticIndexState>
{
	private NHibernate.ISession _session;
	public SemanticIndexStore(IStateHolder<SemanticIndexState> stateHolder, IStoreDispatcher dispatcher, NHibernate.ISession session) : base(stateHolder, dispatcher)
	{
		_session = session;
	}
	public async System.Threading.Tasks.Task UpdateStatusAsync(IndexKey key, IndexStatus status)
	{
		// Status changes are only allowed for keys that already have an entry; a missing key
		// raises InvalidOperationException.
		if (!((IStore<SemanticIndexState>)this).GetState().Entries.TryGetValue(key, out var entry))
		{
			throw ExceptionHelper.Trace(new InvalidOperationException($"{key} not exists"));
		}
		entry.SetStatus(status);
		// The entry's status is set before this call, and SetItem puts that entry back under its
		// key in the new map.
		await UpdateStateAsync(state => state with { Entries = state.Entries.SetItem(key, entry) }, StateChangeKind.None);
	}
	public async System.Threading.Tasks.Task RefreshAsync(IndexKey key)
	{
	}
	public async System.Threading.Tasks.Task AddAsync(IndexKey key)
	{
		// A key that already has an entry is rejected, so an existing entry is never overwritten.
		if (((IStore<SemanticIndexState>)this).GetState().Entries.TryGetValue(key, out _))
		{
			throw ExceptionHelper.Trace(new InvalidOperationException($"{key} already exists"));
		}
		var entry = new IndexEntry(key);
		await UpdateStateAsync(state => state with { Entries = state.Entries.Add(key, entry) }, StateChangeKind.None);
	}
}
