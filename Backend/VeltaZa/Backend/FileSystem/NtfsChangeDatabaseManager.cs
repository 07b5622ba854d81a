/*
 * Keeps one in-memory change database per NTFS volume, keyed by volume name. InitAsync must run
 * first: on a 64-bit OS it builds an entry for each NTFS volume, then subscribes to volume changes
 * and to expiry of NtfsDatabaseStateHolder state. New volumes are added to a concurrent map under
 * a monitor lock, and each addition publishes a fresh plain dictionary copy that GetVolumes and
 * FindVolume read without locking. Expiry disposes a volume's current database and installs an
 * empty one, while Dispose releases the record lists of all entries.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.FileSystem.Actions;
using VeltaZa.Backend.FileSystem.Entities;
using VeltaZa.QueryLanguage;

namespace VeltaZa.Backend.FileSystem;

internal class NtfsChangeDatabaseManager : IAsyncInitService, IDisposable
{
    private readonly VolumeService
        driveStore;

    private readonly IDataDirectory
        context;

    private readonly IStore<NtfsChangeDatabaseState>
        eventBus;

    private readonly IServiceScopeFactory
        scopeFactory;

    private readonly ILoggerFactory
        loggerFactory;

    private readonly IServiceScopeFactory
        serviceScopeFactory;

    private readonly ILogger<NtfsChangeDatabaseManager>
        logger;

    /// <summary>
    /// Main map from volume key to entry. It is written only under the lock in OnDriveChanged and
    /// is read by OnChangeDbExpired and Dispose.
    /// </summary>
    private ConcurrentDictionary<string, eval_a>
        volumes;

    /// <summary>
    /// Copy replaced as a whole through Interlocked.Exchange, so readers without the lock see
    /// either the old or the new complete dictionary.
    /// </summary>
    private Dictionary<string, eval_a>
        volumeSnapshot;

    internal bool
        Disposed;

    public NtfsChangeDatabaseManager(VolumeService driveStore, IDataDirectory context, IStore<NtfsChangeDatabaseState> eventBus,
        IServiceScopeFactory scopeFactory, ILoggerFactory loggerFactory, ILogger<NtfsChangeDatabaseManager> logger)
    {
        this.loggerFactory = loggerFactory;
        this.logger = logger;
        this.driveStore = driveStore;
        this.context = context;
        this.eventBus = eventBus;
        serviceScopeFactory = scopeFactory;
        this.scopeFactory = scopeFactory;
    }

    public Task InitAsync(IServiceScopeContext startupContext)
    {
        // On a 32-bit OS nothing is tracked, no subscriptions are made, and both maps stay null.
        if (!Environment.Is64BitOperatingSystem)
        {
            return Task.CompletedTask;
        }

        // Only volumes whose DriveFormat is exactly "NTFS" get an entry, each with a fresh empty
        // change database.
        var entries = this.driveStore.Select(ListMountedVolumes.Reducer)
            .Where(drive => drive.DriveFormat == "NTFS")
            .Select(ToEntry);
        // Keys are volume names, and the Dictionary constructor throws if two volumes share a
        // name.
        this.volumeSnapshot = new Dictionary<string, eval_a>(entries.Select(entry => new KeyValuePair<string, eval_a>(GetVolumeKey(entry.axq), entry)));
        this.volumes = new ConcurrentDictionary<string, eval_a>(this.volumeSnapshot);
        // Subscriptions are made after both maps exist, so the handlers find them populated.
        this.driveStore.Subscribe<VolumeChanged>(OnDriveChanged);
        ((IActionObservable)this.eventBus).eval_ao<NtfsDatabaseStateHolder>(OnChangeDbExpired);
        return Task.CompletedTask;
    }

    private void OnDriveChanged(VolumeChanged change)
    {
        var drive = change.Volume;
        var key = GetVolumeKey(change.Volume);
        // A volume that is not ready is ignored whatever the change kind.
        if (!drive.Drive.IsReady)
        {
            return;
        }

        var lockTaken = false;
        try
        {
            // The lockTaken flag makes the finally block call Exit only if the lock was acquired.
            Monitor.Enter(this, ref lockTaken);
            // Updated and Ready change nothing. Added and Mounted create an entry only for a new
            // key, so a remounted volume keeps its existing database, and any other kind throws.
            switch (change.Change)
            {
                case VolumeChangeKind.Updated:
                case VolumeChangeKind.Ready: return;
                default: throw new ArgumentOutOfRangeException();
                case VolumeChangeKind.Added:
                case VolumeChangeKind.Mounted:
                    if (!this.volumes.TryGetValue(key, out var entry))
                    {
                        entry = this.CreateEntry(drive);
                        this.volumes.TryAdd(key, entry);
                        // Republishes the snapshot so GetVolumes and FindVolume see the added
                        // volume.
                        Interlocked.Exchange(ref this.volumeSnapshot, new Dictionary<string, eval_a>(this.volumes));
                    }

                    return;
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(this);
            }
        }
    }

    private eval_a CreateEntry(VolumeInfo drive)
    {
        return new eval_a
        {
            axq = drive,
            eval_b = this.CreateChangeDb(drive.Name)
        };
    }

    /// <summary>
    /// Every database starts empty and is stamped with the current UTC time; the volume name is not
    /// used.
    /// </summary>
    private gp CreateChangeDb(string volumeName)
    {
        return new gp(DateTime.UtcNow, []);
    }

    public eval_a[] GetVolumes()
    {
        // Reads the snapshot, so the returned array does not include volumes added later.
        return this.volumeSnapshot.Values.ToArray();
    }

    /// <summary>
    /// The argument must already be a key, that is a volume Name; returns null when there is no
    /// entry.
    /// </summary>
    internal eval_a FindVolume(string volumeName)
    {
        if (this.volumeSnapshot.TryGetValue(volumeName, out var entry))
        {
            return entry;
        }

        return null;
    }

    internal eval_a FindVolume(VolumeInfo drive)
    {
        if (this.volumeSnapshot.TryGetValue(GetVolumeKey(drive), out var entry))
        {
            return entry;
        }

        return null;
    }

    /// <summary>
    /// Initialization, change handling and both lookups derive keys here, so they stay consistent
    /// with each other.
    /// </summary>
    private static string GetVolumeKey(VolumeInfo drive)
    {
        return drive.Name;
    }

    [System.Runtime.CompilerServices.SpecialName] public bool IsDisposed() => this.Disposed;

    public void Dispose()
    {
        this.Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
        {
            return;
        }

        if (this.Disposed)
        {
            return;
        }

        if (Volatile.Read(ref this.Disposed))
        {
            return;
        }

        // Null when InitAsync never ran or returned early on a 32-bit OS.
        if (this.volumes != null)
        {
            using (var enumerator = this.volumes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    if (current.Value.eval_b != null)
                    {
                        // Releases each entry's record list, but the entries stay in the map.
                        current.Value.eval_b.Records.Dispose();
                    }
                }
            }
        }

        // The object counts as disposed only after every entry has been released.
        Volatile.Write(ref this.Disposed, true);
    }

    private eval_a ToEntry(VolumeInfo drive)
    {
        return this.CreateEntry(drive);
    }

    private void OnChangeDbExpired(NtfsDatabaseStateHolder expired)
    {
        var volumeName = expired.GetState().VolumeName;
        // Looks in volumes, not the snapshot, so VolumeName must match the form GetVolumeKey
        // produces.
        if (!this.volumes.TryGetValue(volumeName, out var entry))
        {
            this.logger.LogWarning("Could not find match ChangeDB for NTFS Volume {VolumeName}", volumeName);
            return;
        }

        var changeDb = entry.eval_b;
        if (changeDb != null)
        {
            try
            {
                // Releases the reference-counted holder, then disposes the list itself if it
                // implements IDisposable. Any failure is logged.
                changeDb.Records?.Dispose();
                (changeDb.Records?.Value as IDisposable)?.Dispose();
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex, "Error Dispose/Delete expired ChangeDB '{Date}', {Message}",
                    changeDb.b, ex.Message);
            }
        }

        // Runs even when the old database was null or its disposal threw, so the volume always
        // ends up with a fresh empty database.
        entry.eval_b = this.CreateChangeDb(volumeName);
    }

    /// <summary>
    /// Per-volume entry: axq holds the volume and eval_b its current change database, which
    /// OnChangeDbExpired replaces in place.
    /// </summary>
    internal class eval_a
    {
        public VolumeInfo
            axq;

        public gp
            eval_b;
    }

    /// <summary>
    /// Change database made of a reference-counted list of change records plus b, the UTC time it
    /// was created.
    /// </summary>
    internal class gp
    {
        public readonly ReferenceCountedValue<List<NtfsChangeRecord>>
            Records;

        public DateTime
            b;

        public gp(DateTime createdAtUtc, List<NtfsChangeRecord> records)
        {
            b = createdAtUtc;
            Records = new ReferenceCountedValue<List<NtfsChangeRecord>>(records);
        }
    }
}
