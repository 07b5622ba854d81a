using System.Collections.Immutable;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Priravio.Globalization;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.ChangeScan;
using VeltaZa.FileSystem.FileChange;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// Change detection (003): the watcher of a source's folder (SourceFolderWatcher, started by FileSystemChangeWatchService), its
/// ignore rules (FileSystemChangeIgnoreRules over the filter rule store FileSystemFilterStore) and the change queue that hands the changes to the
/// change processors.
/// </summary>
public class ChangeDetectionTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("watch-test-").FullName;
    private readonly ServiceProvider _services;
    private readonly RecordingProcessor _processor = new();
    private readonly CancellationTokenSource _stop = new();

    public ChangeDetectionTests()
    {
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddGlobalization(Directory.CreateTempSubdirectory("watch-l10n-").FullName, typeof(ChangeDetectionTests).Assembly);
        services.AddScoped(_ => System.Reflection.DispatchProxy.Create<NHibernate.ISession, NoSession>());
        _services = services.BuildServiceProvider();
    }

    public void Dispose()
    {
        _stop.Cancel();
        _services.Dispose();
        try { Directory.Delete(_root, true); } catch (IOException) { }
    }

    private FileSystemFilterStore FilterStore(params FileSystemIgnore[] rules)
    {
        var scope = _services.CreateScope();
        var store = new FileSystemFilterStore(NullLogger<FileSystemFilterStore>.Instance, scope.ServiceProvider.GetRequiredService<ILocalize<FileSystemFilterStore>>());
        store.SetState(new FileSystemFilterState { Rules = rules.ToImmutableArray() });
        return store;
    }

    private (FileSystemChangeWatchService Service, FileSystemChangeWatchQueue Queue, TestSubscriptions Subscriptions, FileSystemSource Source, FileSystemSourceRegistry Registry) Watching(FileSystemFilterStore filters)
    {
        var source = new FileSystemSource { Id = "src1", Directory = _root };
        var registry = new FileSystemSourceRegistry(new FileSystemDispatcher(), null!, null!, null!, null!, NullLogger<FileSystemSourceRegistry>.Instance);
        registry.SetState(new FileSystemSourceState { AllSources = [source], Sources = [source] });
        var queue = new FileSystemChangeWatchQueue(() => [_processor], NullLogger<FileSystemChangeWatchQueue>.Instance);
        var ids = ChangeIds();
        var subscriptions = new TestSubscriptions();
        var service = new FileSystemChangeWatchService(registry, new FileSystemChangeIgnoreRules(filters), queue, new BackendActivity(), Gate(subscriptions), ids,
            new PathSourceResolver(registry), () => [], _services.GetRequiredService<ILoggerFactory>());
        _ = queue.RunAsync(_stop.Token); // the queue's task (FileSystemChangeProcess)
        return (service, queue, subscriptions, source, registry);
    }

    private async Task<List<FileSystemChangeItem>> WaitForChanges(FileSystemChangeWatchQueue queue, Func<List<FileSystemChangeItem>, bool> done)
    {
        for (var i = 0; i < 100 && !done(_processor.Snapshot()); i++)
        {
            await Task.Delay(100);
        }

        return _processor.Snapshot();
    }

    [Fact]
    public async Task A_file_created_in_a_watched_source_reaches_the_change_processors_as_a_created_change()
    {
        var (service, queue, _, source, _) = Watching(FilterStore());
        using var lifetime = new VeltaZa.BackgroundTaskOwner();
        service.UpdateWatchers(lifetime);

        var path = Path.Combine(_root, "note.txt");
        await File.WriteAllTextAsync(path, "hello");

        var items = await WaitForChanges(queue, x => x.Any(c => c.Key == path && c.Context == FileSystemChangeType.Created));
        var created = Assert.Single(items, c => c.Key == path && c.Context == FileSystemChangeType.Created);
        Assert.Same(source, created.Entry);
        Assert.Equal(path, created.Info.FullName);
        service.Dispose();
    }

    [Fact]
    public void A_source_at_the_file_system_root_is_the_source_of_the_files_below_it()
    {
        var source = new FileSystemSource { Id = "root", Directory = Path.GetPathRoot(_root) };
        var registry = new FileSystemSourceRegistry(new FileSystemDispatcher(), null!, null!, null!, null!, NullLogger<FileSystemSourceRegistry>.Instance);
        registry.SetState(new FileSystemSourceState { AllSources = [source], Sources = [source] });

        Assert.Same(source, new PathSourceResolver(registry).FindSource(Path.Combine(_root, "note.txt"), false));
    }

    [Fact]
    public async Task Renamed_and_deleted_files_come_as_renamed_and_deleted_changes()
    {
        var path = Path.Combine(_root, "a.txt");
        await File.WriteAllTextAsync(path, "a");
        var (service, queue, _, _, _) = Watching(FilterStore());
        using var lifetime = new VeltaZa.BackgroundTaskOwner();
        service.UpdateWatchers(lifetime);

        var renamed = Path.Combine(_root, "b.txt");
        File.Move(path, renamed);
        await WaitForChanges(queue, x => x.Any(c => c.Context == FileSystemChangeType.Renamed));
        File.Delete(renamed);

        var items = await WaitForChanges(queue, x => x.Any(c => c.Context == FileSystemChangeType.Deleted));
        var rename = Assert.Single(items, c => c.Context == FileSystemChangeType.Renamed);
        Assert.Equal(path, rename.Key);
        Assert.Equal(renamed, rename.Name);
        Assert.Contains(items, c => c.Context == FileSystemChangeType.Deleted && c.Key == renamed);
        service.Dispose();
    }

    [Fact]
    public async Task No_change_comes_while_the_subscription_has_expired_or_the_rules_exclude_the_file()
    {
        var rule = new FileSystemIgnore { Id = "r1", FilterType = "ExtensionName", Expression = ".log", FilterFlags = FilterFlags.Exclude };
        var (service, queue, subscriptions, _, _) = Watching(FilterStore(rule));
        using var lifetime = new VeltaZa.BackgroundTaskOwner();
        service.UpdateWatchers(lifetime);

        subscriptions.EndDateUtc = DateTime.UtcNow.AddDays(-1);
        await File.WriteAllTextAsync(Path.Combine(_root, "while-suspended.txt"), "x");
        await Task.Delay(500);
        subscriptions.EndDateUtc = DateTime.UtcNow.AddDays(1);

        await File.WriteAllTextAsync(Path.Combine(_root, "app.log"), "x");
        var after = Path.Combine(_root, "after.txt");
        await File.WriteAllTextAsync(after, "x");

        var items = await WaitForChanges(queue, x => x.Any(c => c.Key == after));
        Assert.DoesNotContain(items, c => c.Key.EndsWith("while-suspended.txt"));
        Assert.DoesNotContain(items, c => c.Key.EndsWith("app.log"));
        service.Dispose();
    }

    [Fact]
    public void The_ignore_rules_leave_out_volatile_files_the_program_data_and_paths_that_change_too_often()
    {
        var rules = new FileSystemChangeIgnoreRules(FilterStore());

        // Modifications of database/lock/temp files are left out, their creation is not.
        Assert.True(rules.IsIgnored(FileSystemChangeType.Modified, Path.Combine(_root, "cache.db")));
        Assert.False(rules.IsIgnored(FileSystemChangeType.Created, Path.Combine(_root, "cache.db")));
        // The program's own data: its profile directory, its folder, a database's WAL.
        Assert.True(rules.IsIgnored(FileSystemChangeType.Created, Path.Combine(ProgramDataDirectory.GetPath(), "logs", "x.log")));
        Assert.True(rules.IsIgnored(FileSystemChangeType.Created, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "x.dll")));
        Assert.True(rules.IsIgnored(FileSystemChangeType.Created, "/srv/Database/data/pg_wal/000001"));

        // A path that changes more than 5 times a minute is left out, but every 100th change still comes.
        var busy = Path.Combine(_root, "busy-" + Guid.NewGuid().ToString("N") + ".txt");
        var results = Enumerable.Range(1, 100).Select(_ => rules.IsIgnored(FileSystemChangeType.Created, busy)).ToArray();
        Assert.All(results.Take(5), Assert.False);
        Assert.All(results.Skip(5).Take(94), Assert.True);
        Assert.False(results[99]);
    }

    [Fact]
    public void The_filter_rules_of_tz_FileSystemIgnore_exclude_by_name_extension_path_regex_and_size()
    {
        var store = FilterStore(
            new FileSystemIgnore { FilterType = "Name", Expression = "keep", FilterFlags = FilterFlags.Include },
            new FileSystemIgnore { FilterType = "Name", Expression = "node_modules" },
            new FileSystemIgnore { FilterType = "ExtensionName", Expression = ".bak" },
            new FileSystemIgnore { FilterType = "AbsolutePath", Expression = "/srv/private" },
            new FileSystemIgnore { FilterType = "RegexName", Expression = "^~\\$" },
            new FileSystemIgnore { FilterType = "FileSize", Expression = "{\"GreaterThan\":1000}" },
            new FileSystemIgnore { FilterType = "Regex", Expression = "([" });
        var rules = new FileSystemChangeIgnoreRules(store);

        // The broken regex is left out; the others are in.
        Assert.Equal(6, store.GetGlobalFilters().Length);
        Assert.True(rules.IsIgnored(FileSystemChangeType.Created, "/data/web/node_modules/lib/a.js"));
        Assert.False(rules.IsIgnored(FileSystemChangeType.Created, "/data/web/my_node_modules_notes.txt"));
        Assert.True(rules.IsIgnored(FileSystemChangeType.Created, "/data/report.bak"));
        Assert.True(rules.IsIgnored(FileSystemChangeType.Created, "/srv/private/a.txt"));
        Assert.True(rules.IsIgnored(FileSystemChangeType.Created, "/data/~$draft.docx"));
        Assert.False(rules.IsIgnored(FileSystemChangeType.Created, "/data/draft.docx"));
        // An include rule that matches before an exclude rule keeps the entry.
        Assert.False(rules.IsIgnored(FileSystemChangeType.Created, "/data/keep/node_modules/a.js"));

        var big = Path.Combine(_root, "big.bin");
        File.WriteAllBytes(big, new byte[2000]);
        var small = Path.Combine(_root, "small.bin");
        File.WriteAllBytes(small, new byte[10]);
        Assert.True(rules.IsIgnored(FileSystemChangeType.Created, big, new FileInfo(big)));
        Assert.False(rules.IsIgnored(FileSystemChangeType.Created, small, new FileInfo(small)));
    }

    [Fact]
    public async Task A_source_removed_from_the_registry_is_no_longer_watched()
    {
        var (service, queue, _, _, registry) = Watching(FilterStore());
        using var lifetime = new VeltaZa.BackgroundTaskOwner();
        service.UpdateWatchers(lifetime);

        registry.SetState(new FileSystemSourceState { AllSources = [], Sources = [] });
        service.UpdateWatchers(lifetime);

        await File.WriteAllTextAsync(Path.Combine(_root, "after-removal.txt"), "x");
        await Task.Delay(1000);
        Assert.Empty(_processor.Snapshot());
    }

    private FileSystemChangeFolderScanner Scanner(FileSystemChangeWatchQueue queue, TestSubscriptions? subscriptions = null)
    {
        return new FileSystemChangeFolderScanner(new FileSystemChangeIgnoreRules(FilterStore()), queue, ChangeIds(), null!, null!,
            NullLogger<FileSystemChangeFolderScanner>.Instance, Gate(subscriptions ?? new TestSubscriptions()));
    }

    /// <summary>The scan manager as the program makes it, with texts that keep their arguments.</summary>
    private IFileSystemChangeScanManager Manager(FileSystemSourceRegistry registry) => new FileSystemChangeScanManager(null!, registry, _services.GetRequiredService<IServiceScopeFactory>(), null!,
        new TaskRunner(_services, NullLogger<TaskRunner>.Instance), new Texts(), NullLogger<FileSystemChangeScanManager>.Instance, new FileSystemChangeScanValidator());

    private sealed class Texts : VeltaZa.ILocalizer<FileSystemChangeScanManager>
    {
        public string Text(string format, params object[] arguments) => string.Format(format, arguments);
    }

    private static VeltaZa.Backend.FileSystem.Manager.SubscriptionFeatureGate Gate(TestSubscriptions subscriptions) => new(new gh_eval_cz(null!, subscriptions));

    [Fact]
    public async Task A_change_scan_is_refused_once_the_subscription_has_expired()
    {
        var (_, queue, _, source, registry) = Watching(FilterStore());
        var expired = new TestSubscriptions { EndDateUtc = DateTime.UtcNow.AddMinutes(-1) };
        var error = await Assert.ThrowsAsync<OperationCanceledException>(() => Scanner(queue, expired).ScanAsync(source, source.Directory, default));
        Assert.Equal(SubscriptionMessages.ChangeScanExpired, error.Message);
    }

    /// <summary>The subscription kept on this machine, in memory (the store keeps it in the user's data folder).</summary>
    internal sealed class TestSubscriptions : ISubscriptionStore
    {
        public DateTime EndDateUtc { get; set; } = DateTime.UtcNow.AddDays(30);
        public string Type { get; set; } = "Free";
        public API.Query.DataModels.Subscription GetSubscription() => new("t", null, Type, DateTime.UtcNow.AddDays(-1), EndDateUtc, null);
        public bool IsExpired() => EndDateUtc <= DateTime.UtcNow;
        public Task InitializeAsync(VeltaZa.Backend.Application.Startup.IStartupContext context) => Task.CompletedTask;
        public void SetSubscription(API.Query.DataModels.Subscription subscription) => EndDateUtc = subscription.EndDateUtc;
    }

    [Fact]
    public void A_change_scan_finds_the_files_created_modified_and_deleted_since_they_were_stored()
    {
        var (_, queue, _, source, registry) = Watching(FilterStore());
        var same = new FileInfo(Path.Combine(_root, "same.txt"));
        File.WriteAllText(same.FullName, "a");
        var changed = new FileInfo(Path.Combine(_root, "changed.txt"));
        File.WriteAllText(changed.FullName, "b");
        var created = new FileInfo(Path.Combine(_root, "created.txt"));
        File.WriteAllText(created.FullName, "c");
        var gone = Path.Combine(_root, "gone.txt");
        var stored = new Dictionary<string, DateTime?>
        {
            [same.FullName] = File.GetLastWriteTimeUtc(same.FullName),
            [changed.FullName] = File.GetLastWriteTimeUtc(changed.FullName).AddMinutes(-5),
            [gone] = DateTime.UtcNow,
        };

        var changes = Scanner(queue).Compare(source, stored, new DirectoryInfo(_root).EnumerateFileSystemInfos());

        Assert.Equal(3, changes.Count);
        Assert.Contains(changes, c => c.ChangeType == FileSystemChangeType.Created && c.Path == created.FullName);
        Assert.Contains(changes, c => c.ChangeType == FileSystemChangeType.Modified && c.Path == changed.FullName);
        Assert.Contains(changes, c => c.ChangeType == FileSystemChangeType.Deleted && c.Path == gone);
        Assert.All(changes, c => Assert.Same(source, c.FileId));
        Assert.Equal(3, changes.Select(c => c.Id).Distinct().Count());
    }

    [Fact]
    public async Task A_change_scan_of_a_folder_that_is_no_source_is_refused()
    {
        var (_, _, _, source, registry) = Watching(FilterStore());

        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => Manager(registry).StartChangeScanAsync("/no/such/source"));
        Assert.Contains("/no/such/source", error.Message);
        // a source still in its setup is not scanned either (the validator's rule)
        source.Status = VeltaZa.FileSystem.FileSystemSourceStatus.Setup;
        error = await Assert.ThrowsAsync<InvalidOperationException>(() => Manager(registry).StartChangeScanAsync(_root));
        Assert.Equal("索引尚未完成，不能执行变更检测", error.Message);
    }

    [Fact]
    public async Task The_watch_service_and_the_change_queue_offer_their_background_tasks()
    {
        var (service, queue, _, _, _) = Watching(FilterStore());
        var ids = new List<string>();
        await foreach (var task in ((IEntrySource)service).GetTasksAsync(null!, null!))
        {
            ids.Add(task.GetTaskDescriptor().TaskId);
        }

        await foreach (var task in ((IEntrySource)queue).GetTasksAsync(null!, null!))
        {
            ids.Add(task.GetTaskDescriptor().TaskId);
        }

        Assert.Equal(["FileSystemChangeWatch", "FileSystemChangeProcess"], ids);
    }

    // the change ids (FileSystemChangeTable) as the start initialization starts them, over an empty tz_FileSystemChange
    private FileSystemChangeTable ChangeIds()
    {
        var ids = new EmptyChangeTable();
        using var context = new ServiceScopeContext(_services.GetRequiredService<IServiceScopeFactory>());
        ids.InitAsync(context).GetAwaiter().GetResult();
        return ids;
    }

    private sealed class EmptyChangeTable() : FileSystemChangeTable(new MySqlCompatibleDialect())
    {
        protected override Task<object?> QueryMaxIdAsync(NHibernate.ISession session) => Task.FromResult<object?>(null);
    }

    public class NoSession : System.Reflection.DispatchProxy
    {
        protected override object? Invoke(System.Reflection.MethodInfo? targetMethod, object?[]? args) => null; // no database: the table above does not query
    }

    private sealed class RecordingProcessor : IFileSystemChangeBatchProcessor
    {
        public List<FileSystemChangeItem> Items { get; } = new();

        public List<FileSystemChangeItem> Snapshot()
        {
            lock (Items)
            {
                return Items.ToList();
            }
        }

        public Task Process(IReadOnlyList<FileSystemChangeItem> changes)
        {
            lock (Items)
            {
                Items.AddRange(changes);
            }

            return Task.CompletedTask;
        }
    }
}
