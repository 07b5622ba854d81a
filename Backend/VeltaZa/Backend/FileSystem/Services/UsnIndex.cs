/*
 * Keeps an on-disk index of one volume's file records in a set of block files under a per-volume
 * directory, and swaps in a freshly built copy when a rebuild is asked for. InitializeAsync
 * reopens the version recorded in the LastModifierStore. StartRebuildAsync reads the volume
 * through MftVolumeReader, writes new files under a new timestamped version directory, saves that
 * version through a scoped LastModifierTask and then replaces _currentDatabase. The first usable
 * database completes _firstDatabase, which GetDatabaseAsync exposes only once it has succeeded. A
 * replaced database is disposed and its directory deleted only when its pool has no references
 * left, and in an elevated process ignore-rule events on the store schedule a debounced rebuild.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Win32.SafeHandles;
using Polly;
using Priravio.Common;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.ContentExtract;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.FileSystem.Entities;
using VeltaZa.Backend.FileSystem.Eval;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.Models;
using Azi2_Backend_v2_ExternalDependencies;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks;
using VeltaZa.Common.Core;
using VeltaZa.QueryLanguage;

namespace VeltaZa.Backend.FileSystem.Services;

[DebuggerDisplay("Volume={_drive.Name}")]
internal partial class UsnIndex : IDisposable
{
   private readonly ILogger _logger;
   private readonly LastModifierStore _entryStore;
   private readonly VolumeInfo _volume;
   private readonly IServiceScopeFactory _scopeFactory;
   private readonly DriveInfo _drive;
   private readonly string _dbBaseDirectory;
   private const double NtfsDbVersion = 5d;
   /// <summary>
   /// Completed with the first database that is loaded or built. It stays pending while an elevated
   /// process has no saved database yet, so GetDatabaseAsync returns null until a build finishes.
   /// It is cancelled when an unelevated process finds nothing to load.
   /// </summary>
   private readonly TaskCompletionSource<NtfsVolumeHandle> _firstDatabase = new();
   /// <summary>
   /// Set from VolumeHelper.IsElevated in LoadAsync. The raw volume handle is opened and the
   /// rebuild subscriptions are registered only when this is true.
   /// </summary>
   private bool _hasVolumeAccess;
   /// <summary>
   /// Both handle fields are volatile because rebuilds on the thread pool swap them while readers
   /// take them without a lock. _previousDatabase keeps the last replaced handle so Dispose can
   /// release it as well.
   /// </summary>
   private volatile NtfsVolumeHandle _previousDatabase;
   private volatile NtfsVolumeHandle _currentDatabase;
   private SafeFileHandle _volumeHandle;
   private VolumeMonitor _volumeMonitor;
   private readonly NtfsIndexSettings _options;
   /// <summary>
   /// Cast to IActionObservable in LoadAsync to subscribe to the ignore-rule events that trigger a
   /// reload.
   /// </summary>
   private readonly IStore<FileSystemFilterState> _eventBus;
   internal static uint bah;
   internal static long bai;
   /// <summary>
   /// Wait before each of the two attempts in ReplaceDatabaseAsync to dispose and delete the
   /// replaced database.
   /// </summary>
   private const int RetryDelayMilliseconds = 1000;
   internal bool Disposed;

   public UsnIndex(VolumeInfo volume, IDataDirectory diskDbBaseDirectory, IServiceScopeFactory scopeFactory, LastModifierStore entryStore, NtfsIndexSettings options, IStore<FileSystemFilterState> eventBus, ILogger logger)
   {
      _volume = volume;
      _scopeFactory = scopeFactory;
      _logger = logger;
      _options = options;
      _eventBus = eventBus;
      _entryStore = entryStore;
      _drive = volume.Drive;
      _dbBaseDirectory = GetDatabaseBaseDirectory(diskDbBaseDirectory, volume);
   }

   /// <summary>
   /// When set, any instance whose drive name differs skips both loading and rebuilding, so only
   /// that drive is indexed. Null means every drive is handled.
   /// </summary>
   public static string OnlyDriveName { get; set; }

   /// <summary>
   /// Combines the store directory for the "Ntfs" store at NtfsDbVersion with the drive id. Each
   /// version's files then live in a subdirectory of this path named by the version Id.
   /// </summary>
   internal static string GetDatabaseBaseDirectory(IDataDirectory diskDbBaseDirectory, VolumeInfo volume)
   {
      return Path.Combine(diskDbBaseDirectory.GetStoreDirectory("Ntfs", NtfsDbVersion), VolumeHelper.GetDriveId(volume.Name));
   }

   public Task InitializeAsync()
   {
      return LoadAsync();
   }

   /// <summary>
   /// Runs synchronously and returns an already completed task. A drive filtered out by
   /// OnlyDriveName returns before anything is opened, which leaves _firstDatabase pending.
   /// </summary>
   private Task LoadAsync()
   {
      if (_drive == null) throw new ArgumentNullException(nameof(_drive));

      if (Disposed) throw new ObjectDisposedException(GetType().FullName);

      if (OnlyDriveName != null && _drive.Name != OnlyDriveName) return Task.CompletedTask;

      _hasVolumeAccess = VolumeHelper.IsElevated();
      if (_hasVolumeAccess)
      {
         var handlePointer = VolumeHelper.OpenVolumeHandle(DriveName);
         // The SafeFileHandle owns the raw handle, so closing it in Dispose releases the volume.
         // The monitor receives both the pointer and the wrapper.
         var handle = new SafeFileHandle(handlePointer, true);
         _volumeHandle = handle;
         var monitor = new VolumeMonitor { HandlePointer = handlePointer, Handle = handle };
         monitor.SetDriveName(DriveName);
         _volumeMonitor = monitor;

         // One debouncer with a 60-second window is shared by both subscriptions. Additions and
         // removals of ignore rules therefore feed the same pending reload, which ends in
         // StartRebuildAsync.
         var debouncer = new ReloadDebouncer(TimeSpan.FromSeconds(60));

         ((IActionObservable)_eventBus).eval_ao<FileSystemIgnoreAddedEvent>(_ => ScheduleReload(debouncer));
         ((IActionObservable)_eventBus).eval_ao<FileSystemIgnoreRemovedEvent>(_ => ScheduleReload(debouncer));
      }

      // The saved volume state names the last built version. LoadDatabase returns null when that
      // version has no entries, its directory is gone or its main file will not open, and
      // _currentDatabase then stays null until a rebuild.
      var entry = GetVolumeState();
      var version = entry?.eval_a;
      var database = version != null ? LoadDatabase(_logger, entry.eval_a) : null;
      _currentDatabase = database;

      // Elevated with nothing loaded, _firstDatabase is left pending for the first build to
      // complete. Unelevated with nothing loaded, it is cancelled, so GetDatabaseAsync returns
      // null from then on.
      if (_hasVolumeAccess)
      {
         if (database != null)
         {
            _firstDatabase.SetResult(database);
         }
      }
      else if (database == null)
      {
         _firstDatabase.SetCanceled();
      }
      else
      {
         _firstDatabase.SetResult(database);
      }

      // Removes every version directory under the base except the one just loaded. With nothing
      // loaded, keep is null and all of them are deleted.
      DeleteOldDatabases(database != null ? new[] { database.State } : null);
      return Task.CompletedTask;
   }

   public Task<NtfsVolumeHandle> StartRebuildAsync()
   {
      // A drive filtered out by OnlyDriveName gets a completed task with a null result. Every
      // other drive rebuilds on the thread pool.
      if (OnlyDriveName != null && _drive.Name != OnlyDriveName) return Task.FromResult<NtfsVolumeHandle>(null);

      return Task.Run<NtfsVolumeHandle>(RebuildInBackgroundAsync);
   }

   private async Task<NtfsVolumeHandle> RebuildAsync()
   {
      // A volume with no saved state starts from an empty LastModifierVolumeState, which
      // SaveVersionAsync then fills in.
      var entry = GetVolumeState() ?? new LastModifierVolumeState();
      return await CreateOrReplaceDatabaseAsync(entry);
   }

   private async Task<NtfsVolumeHandle> CreateOrReplaceDatabaseAsync(LastModifierVolumeState entry)
   {
      var now = DateTime.UtcNow;
      var version = CreateVersion(now);
      var current = _currentDatabase;
      // With a current database this is a replacement. Otherwise it is the first build, which also
      // completes _firstDatabase if it is still pending.
      if (current != null)
      {
         return await ReplaceDatabaseAsync(entry, version, current);
      }

      NtfsVolumeHandle database;
      try
      {
         database = CreateDatabase(version);
         await SaveVersionAsync(entry, version);
         _currentDatabase = database;
         if (!_firstDatabase.Task.IsCompleted)
         {
            _firstDatabase.SetResult(database);
         }
      }
      catch (Exception ex)
      {
         // A failed first build hands the exception to gh_eval_wr.TrySetException together with
         // _firstDatabase before rethrowing.
         if (!_firstDatabase.Task.IsCompleted)
         {
            gh_eval_wr.TrySetException(_firstDatabase, ex);
         }

         throw;
      }

      return database;
   }

   /// <summary>
   /// Returns the first database only after _firstDatabase has succeeded; while pending, cancelled
   /// or faulted the result is null, so this never waits. After a rebuild it still yields that
   /// first handle, not _currentDatabase.
   /// </summary>
   public Task<NtfsVolumeHandle> GetDatabaseAsync()
   {
      if (_firstDatabase.Task.IsCompletedSuccessfully)
      {
         return _firstDatabase.Task;
      }

      return Task.FromResult<NtfsVolumeHandle>(null);
   }

   public LastModifierVolumeState GetVolumeState()
   {
      return _entryStore.GetVolumeState(Volume.Name);
   }

   /// <summary>
   /// Builds a new version and replaces _currentDatabase whether or not one exists. Unlike
   /// CreateOrReplaceDatabaseAsync, it never completes _firstDatabase.
   /// </summary>
   internal async Task<NtfsVolumeHandle> eval_a(IServiceScopeContext request)
   {
      var now = DateTime.UtcNow;
      var entry = GetVolumeState() ?? new LastModifierVolumeState();
      var version = CreateVersion(now);
      return await ReplaceDatabaseAsync(entry, version, _currentDatabase);
   }

   /// <summary>
   /// The version is built from the timestamp as formatted by NtfsDatabaseState.FormatDate, the
   /// volume name and the raw timestamp. Its Id names the version directory and the file prefix.
   /// </summary>
   private NtfsDatabaseState CreateVersion(DateTime timeStamp)
   {
      return new NtfsDatabaseState(NtfsDatabaseState.FormatDate(timeStamp), _volume.Name, timeStamp);
   }

   /// <summary>
   /// Records the version on the in-memory volume state first, then persists it through a
   /// LastModifierTask resolved from a fresh DI scope. The scope is disposed once the save has
   /// completed.
   /// </summary>
   private async ValueTask SaveVersionAsync(LastModifierVolumeState entry, NtfsDatabaseState version)
   {
      entry.eval_a = version;
      using var scope = _scopeFactory.CreateScope();
      var store = ServiceLookupHelper.GetRequiredService<LastModifierTask>(scope);
      var command = new NtfsDatabaseStateHolder();
      command.SetState(version);
      await store.SaveVersionAsync(command);
   }

   /// <summary>
   /// The order matters: the new database is fully built and its version saved before it becomes
   /// current, so readers keep the old one until the swap. The old handle is then tried up to
   /// twice, each time after a blocking one-second sleep. If both attempts fail, it remains only in
   /// _previousDatabase and its directory is left for DeleteOldDatabases at the next load.
   /// </summary>
   private async Task<NtfsVolumeHandle> ReplaceDatabaseAsync(LastModifierVolumeState entry, NtfsDatabaseState version, NtfsVolumeHandle oldDatabase)
   {
      var database = CreateDatabase(version);
      await SaveVersionAsync(entry, version);
      _currentDatabase = database;
      _previousDatabase = oldDatabase;

      if (oldDatabase != null)
      {
         for (var attempt = 0; attempt < 2; attempt++)
         {
            Thread.Sleep(RetryDelayMilliseconds);
            if (TryDeleteOldDatabase(oldDatabase, entry))
            {
               break;
            }
         }
      }

      return database;
   }

   /// <summary>
   /// Disposes the old database only when its pool reports no references; a missing pool counts as
   /// zero. Deletion goes ahead only once the handle reports disposed, and any failure returns
   /// false so the caller can retry. The result is true only when the version directory existed and
   /// was deleted.
   /// </summary>
   private bool TryDeleteOldDatabase(NtfsVolumeHandle oldDatabase, LastModifierVolumeState entry)
   {
      var references = oldDatabase.Pool?.GetReferenceCount() ?? 0;
      if (references == 0)
      {
         try
         {
            oldDatabase.Dispose();
         }
         catch (Exception ex)
         {
            _logger.LogError(ex, "Error Dispose old database {OldDbDirectory}: {EMessage}", oldDatabase?.GetName(), ex.Message);
            return false;
         }
      }

      if (!oldDatabase.IsDisposed())
      {
         return false;
      }

      try
      {
         return DeleteDatabaseDirectory(_dbBaseDirectory, oldDatabase.State);
      }
      catch (Exception ex)
      {
         _logger.LogWarning(ex, "Error Delete old database {OldDbDirectory}: {EMessage}", oldDatabase?.GetName(), ex.Message);
         return false;
      }
   }

   /// <summary>
   /// keep lists the versions to preserve by Id, and a null or empty array deletes every
   /// subdirectory. For example, with subdirectories A and B and keep holding A, only B is removed.
   /// Each failed delete is logged and skipped, and a failure listing the base is logged without
   /// throwing.
   /// </summary>
   private void DeleteOldDatabases(NtfsDatabaseState[] keep)
   {
      try
      {
         var baseDirectory = new DirectoryInfo(_dbBaseDirectory);
         if (!baseDirectory.Exists)
         {
            return;
         }

         var directories = baseDirectory.GetDirectories();
         for (var i = 0; i < directories.Length; i++)
         {
            var directory = directories[i];
            if (keep == null || keep.Length <= 0 || keep.All(_ => _.Id != directory.Name))
            {
               try
               {
                  directory.Delete(true);
               }
               catch (Exception ex)
               {
                  _logger.LogInformation(ex, "Error delete old NTFS db: {DriveName}, {Path},{Message}", _drive.Name, directory.FullName, ex.Message);
               }
            }
         }
      }
      catch (Exception ex)
      {
         _logger.LogInformation(ex, "Error delete old NTFS db: {DriveName}, {Message}", _drive.Name, ex.Message);
      }
   }

   private NtfsVolumeHandle CreateDatabase(NtfsDatabaseState version)
   {
      // Builds into the version's own subdirectory, with recreate always set.
      var dbDirectory = GetDatabaseDirectory(_dbBaseDirectory, version);
      return BuildDatabase(version, dbDirectory, true);
   }

   /// <summary>
   /// Returns false without throwing when the directory is already gone. The delete is recursive.
   /// </summary>
   private bool DeleteDatabaseDirectory(string baseDirectory, NtfsDatabaseState version)
   {
      var dbDirectory = GetDatabaseDirectory(baseDirectory, version);

      if (!Directory.Exists(dbDirectory))
      {
         return false;
      }

      Directory.Delete(dbDirectory, true);
      return true;
   }

   /// <summary>
   /// Reopens the files of a saved version. A version with EntryCount zero, a missing directory or
   /// a main file that TryOpen rejects each return null rather than throwing. The files are wrapped
   /// together with a ReferenceCountedValue over them.
   /// </summary>
   private NtfsVolumeHandle LoadDatabase(ILogger logger, NtfsDatabaseState version)
   {
      var dbDirectory = GetDatabaseDirectory(_dbBaseDirectory, version);
      if (version.EntryCount == 0)
      {
         return null;
      }

      if (!Directory.Exists(dbDirectory))
      {
         return null;
      }

      var state = OpenDatabaseFiles(version, dbDirectory, null);
      if (state == null)
      {
         return null;
      }

      return new NtfsVolumeHandle(state, new ReferenceCountedValue<VolumeIndexFiles>(state), version);
   }

   /// <summary>
   /// A capacity switches between two modes. With a capacity, the four files are created with sizes
   /// derived from the record count; without one, existing files are opened and a main file that
   /// cannot be opened yields null. Any exception logs the path, disposes the files already in
   /// opened and is rethrown.
   /// </summary>
   private unsafe VolumeIndexFiles OpenDatabaseFiles(NtfsDatabaseState version, string dbDirectory, GdbCapacity? capacity)
   {
      var prefix = GetFilePrefix(version.Id);
      var opened = new List<IDisposable>();
      MainBlockFile mainDb;
      NameBlockFile nameDb;
      LineBlockFile pinyinFullDb;
      MetaBlockFile pinyinAcronymDb;

      if (capacity.HasValue)
      {
         var size = capacity.GetValueOrDefault();
         var mainDirectory = GetMainDirectory(dbDirectory);
         try
         {
            // One more main record than the volume's record count is allocated.
            mainDb = MainBlockFile.Create(mainDirectory, prefix + ".main", size.RecordCount + 1u);
            opened.Add(mainDb);
         }
         catch (Exception ex)
         {
            ReportFailure(ex, mainDirectory);
            throw;
         }

         var nameCapacity = size.RecordCount * (sizeof(MainBlockRecord) - 10);
         var nameDirectory = GetNameDirectory(dbDirectory);
         try
         {
            nameDb = new NameBlockFile(nameDirectory, prefix + ".name", nameCapacity);
            opened.Add(nameDb);
         }
         catch (Exception ex)
         {
            ReportFailure(ex, nameDirectory);
            throw;
         }

         // The full pinyin file gets 128 bytes per record with a 4096 KB floor. 10,000 records
         // give 1,280,000, which is below the floor, so the floor is used; 100,000 records give
         // 12,800,000, which exceeds it.
         var pinyinFullCapacity = (uint)Math.Max(SizeUnits.KilobytesToBytes(4096d), size.RecordCount * 128d);
         var pinyinFullDirectory = GetPinyinFullDirectory(dbDirectory);
         try
         {
            pinyinFullDb = new LineBlockFile(pinyinFullDirectory, prefix + ".PinyinFull", pinyinFullCapacity);
         }
         catch (Exception ex)
         {
            ReportFailure(ex, pinyinFullDirectory);
            throw;
         }

         // The acronym file has a fixed 2048 KB capacity, whatever the record count.
         var pinyinAcronymCapacity = (uint)SizeUnits.KilobytesToBytes(2048d);
         var pinyinAcronymDirectory = GetPinyinAcronymDirectory(dbDirectory);
         try
         {
            pinyinAcronymDb = new MetaBlockFile(pinyinAcronymDirectory, prefix + ".PinyinAcronym", pinyinAcronymCapacity);
         }
         catch (Exception ex)
         {
            ReportFailure(ex, pinyinAcronymDirectory);
            throw;
         }
      }
      else
      {
         var mainDirectory = GetMainDirectory(dbDirectory);
         try
         {
            // In open mode this is the one case that returns null instead of throwing, and
            // LoadDatabase maps that null to no database.
            if (!MainBlockFile.TryOpen(new FileInfo(mainDirectory), prefix + ".main", out mainDb))
            {
               return null;
            }

            opened.Add(mainDb);
         }
         catch (Exception ex)
         {
            ReportFailure(ex, mainDirectory);
            throw;
         }

         var nameDirectory = GetNameDirectory(dbDirectory);
         try
         {
            nameDb = new NameBlockFile(new FileInfo(nameDirectory), prefix + ".name");
            opened.Add(nameDb);
         }
         catch (Exception ex)
         {
            ReportFailure(ex, nameDirectory);
            throw;
         }

         var pinyinFullDirectory = GetPinyinFullDirectory(dbDirectory);
         try
         {
            pinyinFullDb = new LineBlockFile(new FileInfo(pinyinFullDirectory), prefix + ".PinyinFull");
         }
         catch (Exception ex)
         {
            ReportFailure(ex, pinyinFullDirectory);
            throw;
         }

         var pinyinAcronymDirectory = GetPinyinAcronymDirectory(dbDirectory);
         try
         {
            pinyinAcronymDb = new MetaBlockFile(new FileInfo(pinyinAcronymDirectory), prefix + ".PinyinAcronym");
         }
         catch (Exception ex)
         {
            ReportFailure(ex, pinyinAcronymDirectory);
            throw;
         }
      }

      // The slot before the pinyin files is always passed as null here.
      return new VolumeIndexFiles(dbDirectory, mainDb, nameDb, null, pinyinFullDb, pinyinAcronymDb);

      // The error is logged as a create or an open failure, depending on whether a capacity was
      // given.
      void ReportFailure(Exception exception, string path)
      {
         for (var i = 0; i < opened.Count; i++)
         {
            opened[i].Dispose();
         }

         if (capacity.HasValue)
         {
            _logger.LogError(exception, "Error create GDB file '{DbPath}' {ExMessage}", path, exception.Message);
         }
         else
         {
            _logger.LogError(exception, "Error open GDB file '{DbPath}' {ExMessage}", path, exception.Message);
         }
      }
   }

   private static string GetDatabaseDirectory(string baseDirectory, NtfsDatabaseState version)
   {
      return Path.Combine(baseDirectory, version.Id);
   }

   /// <summary>
   /// Reads the volume's records, creates the directory and files sized to the record count, and
   /// fills them. It then flushes each non-empty store and stores the counts on the version before
   /// wrapping everything in a new handle. The reader is disposed on every path, and a failure
   /// while filling disposes the partly built files and rethrows.
   /// </summary>
   private NtfsVolumeHandle BuildDatabase(NtfsDatabaseState version, string dbDirectory, bool recreate)
   {
      if (recreate)
      {
         DestroyDirectory(_logger, GetDatabaseDirectory(dbDirectory, version));
      }

      using var volume = CreateVolumeReader();
      var reader = volume.OpenReader();
      try
      {
         var recordCount = reader.RecordCount;

         try
         {
            Directory.CreateDirectory(dbDirectory);
         }
         catch (Exception ex)
         {
            _logger.LogError(ex, "Error create new GDB directory '{DbDir}'  {ExMessage}", dbDirectory, ex.Message);
            throw;
         }

         var state = OpenDatabaseFiles(version, dbDirectory, new GdbCapacity { RecordCount = recordCount });
         if (state == null)
         {
            throw new InvalidOperationException("Could not create NTFS database '" + dbDirectory + "' version: " + version.Id);
         }

         try
         {
            // The tuple holds files, directories and entries in that order, as the assignments
            // below show. EntryCount must end up nonzero, or LoadDatabase will refuse this version
            // at the next load.
            var counts = FillFromMasterFileTable(state, reader, recordCount);

            if (state.Names.GetSize() > 0)
            {
               state.Names.Flush();
            }

            // Paths may be null, unlike the other stores, so it is checked before flushing.
            var nameDb = state.Paths;
            if (nameDb != null && nameDb.GetSize() > 0)
            {
               state.Paths.Flush();
            }

            if (state.PinyinFull.GetSize() > 0)
            {
               state.PinyinFull.Flush();
            }

            if (state.PinyinAcronym.GetSize() > 0)
            {
               state.PinyinAcronym.Flush();
            }

            version.DirectoryCount = counts.Item2;
            version.FileCount = counts.Item1;
            version.EntryCount = counts.Item3;
            return new NtfsVolumeHandle(state, new ReferenceCountedValue<VolumeIndexFiles>(state), version);
         }
         catch (Exception ex)
         {
            _logger.LogError(ex, "Error ReBuild DB {DbDir}: {EMessage}", dbDirectory, ex.Message);
            state?.Dispose();
            state = null;
            throw;
         }
      }
      finally
      {
         reader.Dispose();
      }
   }

   /// <summary>
   /// Copies source into destination without its spaces and returns the number of characters
   /// written. When source has no space, nothing is copied and 0 is returned. For example, "a b c"
   /// copies "a", then appends "b" and "c", returning 3. destination must hold at least
   /// source.Length characters.
   /// </summary>
   private static int RemoveSpaces(Span<char> source, Span<char> destination)
   {
      var firstSpace = source.IndexOf(' ');
      if (firstSpace == -1)
      {
         return 0;
      }

      source.Slice(0, firstSpace).CopyTo(destination);
      var written = firstSpace;
      for (var i = firstSpace; i < source.Length; i++)
      {
         if (source[i] != ' ')
         {
            destination[written++] = source[i];
         }
      }

      return written;
   }

   /// <summary>
   /// Deletes a directory recursively, and a missing directory is a no-op. An IOException from the
   /// delete is caught by the inner fallback, which logs it and renames the directory with a
   /// timestamp suffix instead. The outer Retry(0) adds no retries, and a failed rename is logged
   /// rather than thrown.
   /// </summary>
   public static void DestroyDirectory(ILogger logger, string directory)
   {
      Policy.Handle<IOException>().Retry(0).Wrap(Policy.Handle<IOException>().Fallback(
         () =>
         {
            var renamed = directory + "(delete fail " + DateTime.Now.ToString("yyyyMMddHHmmss") + ")";
            try
            {
               Directory.Move(directory, renamed);
               logger?.LogDebug("Rename done, renamed to {Dest}", renamed);
            }
            catch (Exception ex)
            {
               logger?.LogError(ex, "Rename failed {Dir} {ExMessage}", directory, ex.Message);
            }
         },
         ex => logger?.LogError("Failed Destroy DbDirectory '{Dir}', {ObjMessage}, try rename it...", directory, ex.Message)))
         .Execute(() =>
         {
            if (Directory.Exists(directory))
            {
               Directory.Delete(directory, true);
            }
         });
   }

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   private static bool HasRules(VolumeIndexFilterRules rules)
   {
      if (rules == null)
      {
         return false;
      }

      var pathPatterns = rules.GetPathPatterns();
      if (pathPatterns != null && pathPatterns.Length > 0)
      {
         return true;
      }

      var prefixes = rules.GetPrefixes();
      if (prefixes != null && prefixes.Length > 0)
      {
         return true;
      }

      var directoryPatterns = rules.GetDirectoryPatterns();
      return directoryPatterns != null && directoryPatterns.Length > 0;
   }

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   private byte MatchesPathRules(in Span<char> path, in int nameStart, VolumeIndexFilterRules rules)
   {
      byte matched = 0;
      var exactPaths = rules.GetPaths();
      var names = rules.GetNames();
      var patterns = rules.GetNamePatterns();

      if (exactPaths != null && exactPaths.Length > 0)
      {
         for (var i = 0; i < exactPaths.Length; i++)
         {
            if (exactPaths[i].Text.AsSpan().SequenceEqual(path))
            {
               matched = 1;
               break;
            }
         }
      }

      if (matched == 0 && nameStart != -1 && names != null && names.Length > 0)
      {
         ReadOnlySpan<char> name = path.Slice(nameStart, path.Length - nameStart);
         for (var i = 0; i < names.Length; i++)
         {
            if (names[i].Text.AsSpan().Equals(name, StringComparison.OrdinalIgnoreCase))
            {
               matched = 1;
               break;
            }
         }
      }

      if (matched != 0)
      {
         return matched;
      }

      if (patterns == null || patterns.Length <= 0)
      {
         return matched;
      }

      var text = new string(path);
      for (var i = 0; i < patterns.Length; i++)
      {
         if (patterns[i].Pattern.IsMatch(text))
         {
            matched = 1;
            break;
         }
      }

      return matched;
   }

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   private unsafe byte MatchesEntryRules(in MainBlockRecord entry, in char* path, in int length, VolumeIndexFilterRules rules)
   {
      byte matched = 0;
      var directoryPatterns = rules?.GetDirectoryPatterns();
      var prefixes = rules?.GetPrefixes()?.Where(IsOnThisVolume).ToArray();
      var pathPatterns = rules?.GetPathPatterns();

      if (prefixes != null && prefixes.Length > 0)
      {
         var span = new ReadOnlySpan<char>(path, length);
         for (var i = 0; i < prefixes.Length; i++)
         {
            if (span.StartsWith(prefixes[i].Text.AsSpan()))
            {
               matched = 1;
               break;
            }
         }
      }

      if (matched == 0 && pathPatterns != null && pathPatterns.Length > 0)
      {
         var text = new string(path, 0, length);
         for (var i = 0; i < pathPatterns.Length; i++)
         {
            if (pathPatterns[i].Pattern.IsMatch(text))
            {
               matched = 1;
               break;
            }
         }
      }

      if (matched != 0)
      {
         return matched;
      }

      if (directoryPatterns == null || directoryPatterns.Length <= 0)
      {
         return matched;
      }

      if (((int)entry.Attributes & 16) == 0)
      {
         return matched;
      }

      var directoryText = new string(path, 0, length);
      for (var i = 0; i < directoryPatterns.Length; i++)
      {
         if (directoryPatterns[i].Pattern.IsMatch(directoryText))
         {
            matched = 1;
            break;
         }
      }

      return matched;
   }

   private MftVolumeReader CreateVolumeReader()
   {
      // Construction failures are logged and then rethrown.
      try
      {
         return new MftVolumeReader(_drive, 1);
      }
      catch (Exception ex)
      {
         _logger.LogError(ex, "Error create r:{EMessage}", ex.Message);
         throw;
      }
   }

   /// <summary>
   /// Copies length UTF-16 characters of two bytes each to the name file's base pointer at offset,
   /// so 5 characters copy 10 bytes. The caller must keep the copied range inside the file's area.
   /// </summary>
   private static unsafe void CopyChars(NameBlockFile nameDb, int offset, char* chars, uint length)
   {
      Unsafe.CopyBlockUnaligned(&nameDb.BasePointer[offset], chars, length * 2u);
   }

   /// <summary>
   /// For example, drive id D and version Id V give "VolumeD_V", and the file names add suffixes
   /// such as ".main".
   /// </summary>
   private string GetFilePrefix(string versionName)
   {
      return "Volume" + VolumeHelper.GetDriveId(_drive.Name) + "_" + versionName;
   }

   private static string GetMainDirectory(string dbDirectory)
   {
      return Path.Combine(dbDirectory, "Main.gdb");
   }

   private static string GetNameDirectory(string dbDirectory)
   {
      return Path.Combine(dbDirectory, "Name.gdb");
   }

   private static string GetPathDirectory(string dbDirectory)
   {
      return Path.Combine(dbDirectory, "Path.gdb");
   }

   private static string GetPinyinFullDirectory(string dbDirectory)
   {
      return Path.Combine(dbDirectory, "PinyinFull.gdb");
   }

   private static string GetPinyinAcronymDirectory(string dbDirectory)
   {
      return Path.Combine(dbDirectory, "PinyinAcronym.gdb");
   }

   public VolumeIndexNodeResolver CreateNodeResolver()
   {
      // Requires a current database and takes its handle through Acquire at call time.
      return new VolumeIndexNodeResolver(_volume, _currentDatabase.Acquire());
   }

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public VolumeIndexReadScope OpenRead(VolumeIndexReadOptions option)
   {
      if (Disposed) throw new ObjectDisposedException(GetType().FullName);

      if (option == null) throw new ArgumentNullException(nameof(option));

      var database = _currentDatabase;
      if (database == null) throw new InvalidOperationException("No NTFS entry database");

      // A range of 0 to 0 means unset and is widened to every record, so 500 main records give 0
      // to 499. As a result, a request for record 0 alone reads the whole range. The option object
      // is changed in place.
      if (option.GetRange().First == 0 && option.GetRange().Last == 0)
      {
         option.SetRange(new RecordNumberRange(0, (int)database.Volume.Main.RecordCount - 1));
      }

      return new VolumeIndexReadScope(option, _volume, database.Acquire());
   }

   public string DriveName => _drive.Name;

   public DriveInfo Drive => _drive;

   public VolumeInfo Volume => _volume;

   /// <summary>
   /// 0 when no database is loaded.
   /// </summary>
   public int EntryCount => _currentDatabase?.State?.EntryCount ?? 0;

   public bool IsDisposed => Disposed;

   public void Dispose()
   {
      this.Dispose(true);
   }

   /// <summary>
   /// Closes the volume handle, drops the monitor and disposes both database handles. The previous
   /// handle is skipped when it is the same object as the current one, so no handle is disposed
   /// twice. Disposed is written last, so a later call returns early.
   /// </summary>
   protected virtual void Dispose(bool disposing)
   {
      if (!disposing)
      {
         return;
      }

      if (Disposed)
      {
         return;
      }

      if (Volatile.Read(in Disposed))
      {
         return;
      }

      var handle = _volumeHandle;
      if (handle != null && !handle.IsClosed)
      {
         _volumeHandle.Close();
      }

      _volumeMonitor = null;

      if (!ReferenceEquals(_previousDatabase, _currentDatabase))
      {
         _previousDatabase?.Dispose();
      }

      _currentDatabase?.Dispose();

      Volatile.Write(ref Disposed, true);
   }

   /// <summary>
   /// eval_b requires Windows, an NTFS drive and elevation together. Anything else, including a
   /// null volume, gives eval_c.
   /// </summary>
   public static NtfsIndexSupport GetIndexSupport(VolumeInfo volume, IDiagnostics settings = null)
   {
      if (!VolumeHelper.IsWindowsPlatform())
      {
         return NtfsIndexSupport.eval_c;
      }

      var driveFormat = volume?.Drive.DriveFormat;
      if (driveFormat != "NTFS")
      {
         return NtfsIndexSupport.eval_c;
      }

      return VolumeHelper.IsElevated() ? NtfsIndexSupport.eval_b : NtfsIndexSupport.eval_c;
   }

   private void ScheduleReload(ReloadDebouncer debouncer)
   {
      debouncer.Schedule(ReloadAsync);
   }

   private async Task ReloadAsync(CancellationToken cancellationToken)
   {
      // Each debounced reload starts a full rebuild and waits for it.
      await StartRebuildAsync();
   }

   private async Task<NtfsVolumeHandle> RebuildInBackgroundAsync()
   {
      return await RebuildAsync();
   }

   private bool IsOnThisVolume(FilterDefinition prefix)
   {
      // Keeps only filter prefixes that DirectoryPathHelper places under this volume's name.
      return DirectoryPathHelper.IsInFilterDirectory(_volume.Name, prefix.Text);
   }

   private struct NameCursor
   {
      public unsafe char* Chars;
      public byte Flag;
      public uint Offset;
   }

   /// <summary>
   /// Passing this to OpenDatabaseFiles selects create mode, with sizes scaled by RecordCount.
   /// </summary>
   private struct GdbCapacity
   {
      public uint RecordCount;
   }
}
