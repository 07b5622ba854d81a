/*
 * Keeps one USN index per local NTFS volume, builds each at startup, and adds or rebuilds entries
 * as volumes appear. InitAsync takes the mounted volumes from the drive monitor and creates an
 * entry for each one. It starts each entry loading on the thread pool, then fills the live map and
 * a read snapshot before it subscribes to volume changes. Lookups read only the snapshot, which is
 * replaced whole under a lock when a volume is added. When the process is elevated, loads may be
 * followed by rebuilds, and a background task rebuilds every volume in repeated passes.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.Indexing;
using VeltaZa.Backend.Startup;
using VeltaZa;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.FileSystem.Actions;
using VeltaZa.Backend.FileSystem.Entities;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;
using VeltaZa.Core;
using VeltaZa.Backend.FileSystem.Services;
using VeltaZa.QueryLanguage;

#nullable enable

namespace DordeTo;

internal partial class VolumeProvider : IAsyncInitService, IEntrySource
{
	/// <summary>
	/// Pairs a volume with its index and the accessor that wraps the index. CreateEntry sets
	/// Volume, Indexer and Accessor, and the caller sets LoadTask right after.
	/// </summary>
	private class VolumeEntry
	{
		public VolumeInfo Volume = null!;

		public UsnIndex Indexer = null!;

		public VolumeIndexAccessor Accessor = null!;

		public Task LoadTask = null!;

		public Task? UpdateTask;
	}

	private readonly VolumeService _driveMonitor;

	private readonly IDataDirectory _store;

	private readonly LastModifierStore _indexService;

	private readonly IServiceScopeFactory _scopeFactory;

	private readonly NtfsIndexSettings _settings;

	private readonly IStore<FileSystemFilterState> _eventBus;

	private readonly ILogger<VolumeProvider> _logger;

	/// <summary>
	/// Live map keyed by volume name. It is written only inside OnDriveChanged under the lock and
	/// is enumerated by RebuildAllAsync.
	/// </summary>
	private ConcurrentDictionary<string, VolumeEntry> _volumes = null!;

	/// <summary>
	/// Copy used by every lookup. It is swapped as a whole and never mutated, so reads take no
	/// lock.
	/// </summary>
	private Dictionary<string, VolumeEntry> _snapshot = null!;

	/// <summary>
	/// Captured once in InitAsync, and every rebuild path checks it.
	/// </summary>
	private bool _isElevated;

	public VolumeProvider(VolumeService driveMonitor, IDataDirectory store, LastModifierStore indexService, IServiceScopeFactory scopeFactory, ILogger<VolumeProvider> logger, NtfsIndexSettings settings, IStore<FileSystemFilterState> eventBus)
	{
		_logger = logger;
		_settings = settings;
		_eventBus = eventBus;
		_driveMonitor = driveMonitor;
		_store = store;
		_indexService = indexService;
		_scopeFactory = scopeFactory;
	}

	public Task InitAsync(IServiceScopeContext context)
	{
		_isElevated = VolumeHelper.IsElevated();
		// CreateAndStart runs lazily when the Dictionary constructor enumerates the entries, so
		// each volume starts loading once. A duplicate volume name would make that constructor
		// throw.
		IEnumerable<VolumeEntry> entries = _driveMonitor.Select(ListMountedVolumes.Reducer)
			.Where(volume => volume.DriveFormat == "NTFS" && volume.DriveType != DriveType.Network)
			.Select(CreateAndStart);
		_snapshot = new Dictionary<string, VolumeEntry>(entries.Select(entry => new KeyValuePair<string, VolumeEntry>(GetKey(entry.Volume), entry)));
		_volumes = new ConcurrentDictionary<string, VolumeEntry>(_snapshot);
		// Subscribing only after both maps exist means the handler never finds them null.
		_driveMonitor.Subscribe<VolumeChanged>(new Action<VolumeChanged>(OnDriveChanged));
		return Task.CompletedTask;
	}

	private void OnDriveChanged(VolumeChanged change)
	{
		VolumeInfo volume = change.Volume;
		string key = GetKey(change.Volume);
		// Volumes that are not ready or not NTFS are dropped before the lock is taken.
		if (!volume.Drive.IsReady)
		{
			return;
		}
		if (!VolumeHelper.IsNtfs(volume.Drive))
		{
			return;
		}
		lock (this)
		{
			// Only Added and Mounted go on; Updated and Ready are ignored, and any other kind
			// throws.
			switch (change.Change)
			{
				case VolumeChangeKind.Updated:
				case VolumeChangeKind.Ready:
					return;
				case VolumeChangeKind.Added:
				case VolumeChangeKind.Mounted:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			// A known volume is not replaced. When the process is elevated, a rebuild is chained
			// to the entry's existing load task.
			if (_volumes.TryGetValue(key, out VolumeEntry? existing))
			{
				if (!_isElevated)
				{
					return;
				}
				existing.UpdateTask = gh_eval_wr.ContinueWithTask<Task>(existing.LoadTask, async () => await existing.Indexer.StartRebuildAsync(), TaskContinuationOptions.None);
				return;
			}
			VolumeEntry entry = CreateEntry(volume);
			entry.LoadTask = Task.Run(async () => await entry.Indexer.InitializeAsync());
			if (_isElevated)
			{
				entry.UpdateTask = gh_eval_wr.ContinueWithTask<Task>(entry.LoadTask, async () => await entry.Indexer.StartRebuildAsync(), TaskContinuationOptions.None);
			}
			_volumes.TryAdd(key, entry);
			// Publishes a fresh snapshot so lookups can see the new volume.
			Interlocked.Exchange(ref _snapshot, new Dictionary<string, VolumeEntry>(_volumes));
		}
	}

	public UsnIndex? FindIndex(string name)
	{
		return FindEntry(name)?.Indexer;
	}

	public UsnIndex? FindIndex(VolumeInfo volume)
	{
		return FindEntry(volume)?.Indexer;
	}

	public VolumeIndexAccessor? FindAccessor(VolumeInfo volume)
	{
		return FindEntry(volume)?.Accessor;
	}

	public VolumeIndexAccessor[] GetAccessors()
	{
		return _snapshot.Values.Select(entry => entry.Accessor).ToArray();
	}

	public UsnIndex[] GetIndexes()
	{
		return _snapshot.Values.Select(entry => entry.Indexer).ToArray();
	}

	private VolumeEntry? FindEntry(string name)
	{
		if (_snapshot.TryGetValue(name, out VolumeEntry? entry))
		{
			return entry;
		}
		return null;
	}

	private VolumeEntry? FindEntry(VolumeInfo volume)
	{
		if (_snapshot.TryGetValue(GetKey(volume), out VolumeEntry? entry))
		{
			return entry;
		}
		return null;
	}

	/// <summary>
	/// The volume name keys both dictionaries and FindIndex(string).
	/// </summary>
	private static string GetKey(VolumeInfo volume)
	{
		return volume.Name;
	}

	private VolumeEntry CreateEntry(VolumeInfo volume)
	{
		UsnIndex indexer = new UsnIndex(volume, _store, _scopeFactory, _indexService, _settings, _eventBus, _logger);
		VolumeIndexAccessor accessor = new VolumeIndexAccessor(indexer);
		return new VolumeEntry
		{
			Volume = volume,
			Indexer = indexer,
			Accessor = accessor
		};
	}

	public async IAsyncEnumerable<ITaskOperation> GetTasksAsync(IServiceScopeContext context, BackgroundTaskOwner options)
	{
		// Stops task enumeration before InitAsync has set the snapshot.
		if (_snapshot == null)
		{
			throw new InvalidOperationException(GetType().Name + " not initialized!");
		}
		if (_isElevated)
		{
			yield return new DelegateTaskOperation<NtfsVolumeHandle[]>("BuildNtfsFor_All_NTFS_Volume", TaskName.FromShortName("定期重新生成所有 NTFS 表"), RebuildAllAsync);
		}
	}

	private VolumeEntry CreateAndStart(VolumeInfo volume)
	{
		VolumeEntry entry = CreateEntry(volume);
		entry.LoadTask = Task.Run(async () =>
		{
			await entry.Indexer.InitializeAsync();
			// After the load, an elevated process rebuilds only when GetVolumeState returns null
			// or its eval_a is null.
			if (_isElevated && entry.Indexer.GetVolumeState()?.eval_a == null)
			{
				await entry.Indexer.StartRebuildAsync();
			}
		});
		return entry;
	}

	private async Task<NtfsVolumeHandle[]> RebuildAllAsync(TaskContext job)
	{
		// The first pass waits 60 seconds. Each pass walks _volumes rather than the snapshot, so
		// it includes volumes added later.
		await Task.Delay(TimeSpan.FromSeconds(60));
		List<NtfsVolumeHandle> results = new List<NtfsVolumeHandle>();
		while (!job.GetOwner().IsCancelled())
		{
			foreach (KeyValuePair<string, VolumeEntry> pair in _volumes)
			{
				if (job.GetOwner().IsCancelled())
				{
					return results.ToArray();
				}
				// A failure on one volume is logged, and the loop goes on to the next volume.
				try
				{
					NtfsVolumeHandle? result = await pair.Value.Indexer.StartRebuildAsync();
					if (result != null)
					{
						results.Add(result);
					}
				}
				catch (Exception e)
				{
					_logger.LogError(e, "Error RebuildNewAsync:{Message}", e.Message);
				}
			}
			// Cancellation is checked only between volumes and after this 30-minute wait, which is
			// not tied to the job.
			await Task.Delay(TimeSpan.FromMinutes(30));
		}
		return results.ToArray();
	}
}
