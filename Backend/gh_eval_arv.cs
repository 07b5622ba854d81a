/*
 * Collects items into a pending list and cuts them into numbered batches, where Add returns a
 * batch only once a threshold is hit and Flush emits whatever remains. Each batch takes over the
 * current list and gets RecycleList as a callback, so its list can go back into a pool that
 * RentList draws from first.
 */
using System;
using System.Collections.Generic;

internal sealed class ContentBatcher<TItem, TData> where TItem : class, gh_eval_oo
{
	private readonly gh_eval_axl _settings;

	private readonly gh_eval_ast _limits;

	private readonly int _listCapacity;

	private List<gh_eval_ar3<TItem, TData>> _pending;


	private readonly Stack<List<gh_eval_ar3<TItem, TData>>> _listPool;

	private int _pendingUnits;

	private long _pendingBytes;

	private int _unknownCount;

	private int _nextSequence;

	private const int MaxBatchCount = 500;

	private const int ResolveBatchCount = 100;

	[global::System.NonSerialized]
	private string? _label;

	public ContentBatcher(gh_eval_axl settings, gh_eval_ast limits, int firstSequence = 0, int listCapacity = 0)
	{
		_listPool = new Stack<List<gh_eval_ar3<TItem, TData>>>();
		_settings = settings;
		_limits = limits;
		// Sequences start at the larger of 1 and firstSequence, so 0 gives 1 and 7 gives 7.
		_nextSequence = Math.Max(1, firstSequence);
		_listCapacity = listCapacity;
		_pending = RentList();
	}

	public gh_eval_ar4<TItem, TData> Add(gh_eval_ar3<TItem, TData> item)
	{
		int units = item.eval_e();
		long bytes = item.eval_d.eval_c();
		this.Append(item, units, bytes);
		if (this.IsBatchReady())
		{
			return this.BuildBatch();
		}
		return null;
	}

	public gh_eval_ar4<TItem, TData> Flush()
	{
		if (_pending.Count == 0)
		{
			return null;
		}
		return this.BuildBatch();
	}

	private void Append(gh_eval_ar3<TItem, TData> item, int units, long bytes)
	{
		_pending.Add(item);
		// A negative unit count is tallied as unknown and left out of the unit total.
		if (units >= 0)
		{
			_pendingUnits += units;
		}
		else
		{
			_unknownCount++;
		}
		_pendingBytes += bytes;
	}

	private gh_eval_ar4<TItem, TData> BuildBatch()
	{
		int sequence = _nextSequence;
		_nextSequence = sequence + 1;
		// The batch takes ownership of _pending, which is why ResetPending must rent a fresh list
		// before any further Append.
		gh_eval_ar4<TItem, TData> batch = CreateBatch(_settings, _limits, _pending, sequence, _pendingUnits, _pendingBytes, _unknownCount, new Action<List<gh_eval_ar3<TItem, TData>>>(RecycleList));
		ResetPending();
		return batch;
	}

	private void ResetPending()
	{
		_pending = RentList();
		_pendingUnits = 0;
		_pendingBytes = 0L;
		_unknownCount = 0;
	}

	private bool IsBatchReady()
	{
		if (_pending.Count == 0)
		{
			return false;
		}
		// The count caps and the byte cap apply even when some item sizes are unknown.
		if (_pending.Count >= MaxBatchCount)
		{
			return true;
		}
		if (_settings.ContentResolveOptions.eval_e() && _pending.Count >= ResolveBatchCount)
		{
			return true;
		}
		if (_limits.eval_c > 0L && _pendingBytes >= _limits.eval_c)
		{
			return true;
		}
		// Any unknown-size item disables the unit cap. For example, with a cap of 10, 12 pending
		// units plus one unknown item waits for a count or byte cap, or for Flush.
		if (_unknownCount > 0)
		{
			return false;
		}
		if (_limits.eval_b > 0)
		{
			return _pendingUnits >= _limits.eval_b;
		}
		return false;
	}

	private static gh_eval_ar4<TItem, TData> CreateBatch(gh_eval_axl settings, gh_eval_ast limits, List<gh_eval_ar3<TItem, TData>> items, int sequence, int units, long bytes, int unknownCount, Action<List<gh_eval_ar3<TItem, TData>>> recycle)
	{
		gh_eval_ar0 stats = new gh_eval_ar0();
		stats.eval_e(units);
		stats.eval_d(bytes);
		stats.eval_d(unknownCount);
		return new gh_eval_ar4<TItem, TData>(sequence, settings, limits, items, stats, recycle);
	}

	private List<gh_eval_ar3<TItem, TData>> RentList()
	{
		if (_listPool.Count > 0)
		{
			return _listPool.Pop();
		}
		if (_listCapacity > 0)
		{
			return new List<gh_eval_ar3<TItem, TData>>(_listCapacity);
		}
		return new List<gh_eval_ar3<TItem, TData>>();
	}

	private void RecycleList(List<gh_eval_ar3<TItem, TData>> list)
	{
		// Clearing before pooling means RentList always hands out an empty list.
		list.Clear();
		_listPool.Push(list);
	}
}
