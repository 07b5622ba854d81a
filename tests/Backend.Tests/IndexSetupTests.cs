using System.Net;
using System.Text.Json;
using DrasaTec.Backend.Application.Host;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using NHibernate;
using Study.SearchEngine;
using Study.SearchEngine.Indexing;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.asset.lucene_n;
using VeltaZa.Backend.FileSystem;
using VeltaZa.FileSystem;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa.FileSystem.FileChange;
using VeltaZa.eval;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// Index setup (003): a folder added as a source is written into the file index (the writer host over the profile's
/// Index folder) by the setup queue, and leaves it when the source is removed; the indexer's and the document mapping's rules.
/// </summary>
public class IndexSetupTests : IClassFixture<BootedProfile>
{
    private readonly BootedProfile _profile;

    public IndexSetupTests(BootedProfile profile)
    {
        _profile = profile;
    }

    private static string NewFolder(string prefix) =>
        Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"))).FullName;

    private static SearchEngineCore Engine() => new(new SynonymDictionary());

    private static VeltaZa.Backend.FileSystem.Impl.LuceneIndexService IndexService(IndexWriterHost host)
    {
        var entries = new VeltaZa.Backend.FileSystem.Impl.EntryAdapter();
        var options = new VeltaZa.Backend.FileSystem.Impl.IndexOptionProvider();
        return new VeltaZa.Backend.FileSystem.Impl.LuceneIndexService(new VeltaZa.Backend.FileSystem.Impl.PhysicalFileSystem(),
            new VeltaZa.Backend.FileSystem.Impl.PathOptionProvider(host.Location), options, null, entries,
            new VeltaZa.Backend.FileSystem.Impl.IndexJobManager(), new VeltaZa.Backend.FileSystem.Impl.DirectoryWalker(),
            new VeltaZa.Backend.FileSystem.Impl.SearchRequestFactory(options), NullLogger<VeltaZa.Backend.FileSystem.Impl.LuceneIndexService>.Instance,
            new VeltaZa.Backend.FileSystem.Impl.IndexWriteCoordinator(entries), new VeltaZa.Backend.FileSystem.Impl.IndexWriterManager(host));
    }

    [Fact]
    public async Task Running_program_indexes_an_added_folder_keeps_it_fresh_and_drops_it_when_the_source_is_removed()
    {
        var folder = NewFolder("idx-run-");
        File.WriteAllText(Path.Combine(folder, "budget.txt"), "zanzibarquartz annual budget");
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await Started(host);
            await AddSource(client, folder);

            var search = host.Services.GetRequiredService<LocalSearchService>();
            var context = new SearchRequestContext(10);
            var domain = await Until(() => search.SearchDomain("zanzibarquartz", context, null), d => d.TotalHits > 0);
            Assert.Equal(Path.Combine(folder, "budget.txt"), Assert.Single(domain.Hits).Path);
            var registry = host.Services.GetRequiredService<FileSystemSourceRegistry>();
            var source = await Until(() => registry.FindSourceByDirectory(folder, false), s => s.Status == FileSystemSourceStatus.Completed);
            // the startup checks ran after the start (BackendServicesModule's runner): no source then, nothing to report
            Assert.Empty(host.Services.GetRequiredService<StartupCheckRunner>().GetAllResults());
            // the index maintenance task's service (003 LuceneIndexService) finds no duplicated id in the setup's index
            Assert.Equal((0, 0), host.Services.GetRequiredService<VeltaZa.Backend.FileSystem.Impl.LuceneIndexService>().DeleteDuplicateDocuments());
            // the setup recorded the folder's files: a change scan of the unchanged folder finds nothing
            var scanner = (VeltaZa.Backend.FileSystem.ChangeScan.FileSystemChangeFolderScanner)host.Services.GetRequiredService<VeltaZa.Backend.FileSystem.FileChange.IFileSystemChangeScanner>();
            Assert.Empty(await scanner.ScanAsync(source, folder, CancellationToken.None));
            // the folder browse lists the folder's entries with the ids of their rows, the drives when no folder is given
            using (var listed = JsonDocument.Parse(await client.GetStringAsync("api/app/file-system-browse/by-directory?Directory=" + Uri.EscapeDataString(folder))))
            {
                var budget = Assert.Single(listed.RootElement.EnumerateArray());
                Assert.Equal("budget.txt", budget.GetProperty("name").GetString());
                Assert.Equal(source.Id, budget.GetProperty("sourceId").GetString());
                Assert.False(string.IsNullOrEmpty(budget.GetProperty("id").GetString()));
            }

            Assert.Contains("\"fileType\":1", await client.GetStringAsync("api/app/file-system-browse/by-directory"));

            // a file created later comes in through the folder's watcher and the change processor
            var later = Path.Combine(folder, "later.txt");
            for (var i = 0; i < 20 && search.SearchDomain("xylophonequokka", context, null).TotalHits == 0; i++)
            {
                File.WriteAllText(later, "xylophonequokka " + i); // again, in case the watcher was not started yet
                await Task.Delay(1000);
            }
            Assert.Equal(later, Assert.Single(search.SearchDomain("xylophonequokka", context, null).Hits).Path);

            // the FileSystemSource routes: a change scan of the folder, the data directory's size
            var (status, body) = await Post(client, "../FileSystemSource/ChangeScan", new { directory = folder });
            Assert.True(status == HttpStatusCode.OK, body);
            Assert.Matches("\"" + source.Id + "\\.[-0-9a-f]+\\.ChangeScan\"", body);
            (status, body) = await Post(client, "../FileSystemSource/GetDataDirectorySize");
            Assert.True(status == HttpStatusCode.OK && JsonDocument.Parse(body).RootElement.GetProperty("totalSize").GetInt64() > 0, body);

            (status, _) = await Post(client, "remove", new { id = source.Id });
            Assert.Equal(HttpStatusCode.OK, status);
            await Until(() => search.SearchDomain("zanzibarquartz", context, null), d => d.TotalHits == 0);
            await Until(() => registry.FindSourceByDirectory(folder, true), s => s.Status == FileSystemSourceStatus.Removed);
            // the removed source is kept for the quarantine's search sources
            (status, body) = await Post(client, "../quarantine/searchsource/list");
            Assert.True(status == HttpStatusCode.OK && body.Contains(source.Id), body);
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task A_change_scan_the_stop_cancelled_is_resumed_at_the_next_start()
    {
        var folder = NewFolder("idx-resume-");
        File.WriteAllText(Path.Combine(folder, "first.txt"), "first file");
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{StartupTests.FreePort()}" };
        try
        {
            using (var host = ProgramRunner.CreateHostBuilder(args).Build())
            {
                await host.StartAsync();
                using var client = new HttpClient { BaseAddress = new Uri(args[1][6..]) };
                await Started(host);
                await AddSource(client, folder);
                var source = await Until(() => host.Services.GetRequiredService<FileSystemSourceRegistry>().FindSourceByDirectory(folder, false), s => s.Status == FileSystemSourceStatus.Completed);
                // a scan of the folder that the stop cancels stays in tz_FileSystemChangeScanState
                var center = host.Services.GetRequiredService<VeltaZa.Backend.FileSystem.ChangeScan.FileSystemChangeScanCenter>();
                center.Begin(new VeltaZa.Backend.FileSystem.ChangeScan.FileSystemChangeScanRequest(source.Id + ".stopped", source, folder));
                center.End(source.Id + ".stopped", VeltaZa.FileSystem.FileChange.ChangeDetect.FileSystemChangeDetectStatus.Canceled);
                await host.StopAsync();
            }

            // written while the program is down: no watcher sees it, the resumed scan does
            File.WriteAllText(Path.Combine(folder, "second.txt"), "pelicanmarmot second file");
            using (var host = ProgramRunner.CreateHostBuilder(args).Build())
            {
                await host.StartAsync();
                var search = host.Services.GetRequiredService<LocalSearchService>();
                var domain = await Until(() => search.SearchDomain("pelicanmarmot", new SearchRequestContext(10), null), d => d.TotalHits > 0);
                Assert.Equal(Path.Combine(folder, "second.txt"), Assert.Single(domain.Hits).Path);
                await host.StopAsync();
            }
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task Ignore_rules_seeded_at_start_and_added_while_running_keep_files_out_of_a_new_source_setup()
    {
        var folder = NewFolder("idx-ignore-");
        File.WriteAllText(Path.Combine(folder, "keep.txt"), "quillwombat kept");
        File.WriteAllText(Path.Combine(folder, "notes.skipme"), "quillwombat skipped by the added rule");
        Directory.CreateDirectory(Path.Combine(folder, "node_modules", "pkg"));
        File.WriteAllText(Path.Combine(folder, "node_modules", "pkg", "readme.txt"), "quillwombat skipped by a seeded rule");
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await Started(host);
            using var rule = new StringContent(JsonSerializer.Serialize(new { expression = ".skipme", filterType = "ExtensionName" }), System.Text.Encoding.UTF8, "application/json");
            var added = await client.PostAsync("api/app/file-system-ignore", rule);
            Assert.True(added.StatusCode == HttpStatusCode.OK, await added.Content.ReadAsStringAsync());
            var (status, body) = await Post(client, "add", new { path = folder });
            Assert.True(status == HttpStatusCode.OK, body);

            var registry = host.Services.GetRequiredService<FileSystemSourceRegistry>();
            await Until(() => registry.FindSourceByDirectory(folder, false), s => s?.Status == FileSystemSourceStatus.Completed);
            var hits = host.Services.GetRequiredService<LocalSearchService>().SearchDomain("quillwombat", new SearchRequestContext(10), null);
            Assert.Equal(Path.Combine(folder, "keep.txt"), Assert.Single(hits.Hits).Path);
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task A_source_added_with_its_own_filter_leaves_the_excluded_extension_out_of_its_setup()
    {
        var folder = NewFolder("idx-filter-");
        File.WriteAllText(Path.Combine(folder, "keep.txt"), "marmosetlantern kept");
        File.WriteAllText(Path.Combine(folder, "plan.md"), "marmosetlantern excluded by the source's filter");
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await Started(host);
            // added during the start (its sources' load and setup running): the source's filter is in before its setup
            var (status, body) = await Post(client, "add", new { path = folder, customFileFilter = new { excludeExtensions = new[] { ".md" } } });
            Assert.True(status == HttpStatusCode.OK, body);

            var search = host.Services.GetRequiredService<LocalSearchService>();
            var hits = await Until(() => search.SearchDomain("marmosetlantern", new SearchRequestContext(10), null), d => d.TotalHits > 0);
            Assert.Equal(Path.Combine(folder, "keep.txt"), Assert.Single(hits.Hits).Path);
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task Changes_of_a_source_folder_reach_the_index_and_the_stored_files_created_renamed_and_deleted()
    {
        var folder = NewFolder("idx-change-");
        var index = Directory.CreateTempSubdirectory("idx-index-");
        try
        {
            using var host = FileSystemIndexModule.OpenIndex(index.FullName, Engine());
            var indexer = new FileSystemSourceIndexer(host, new DefaultFileContentProvider(NullLogger<DefaultFileContentProvider>.Instance), NullLogger<FileSystemSourceIndexer>.Instance);
            var factory = SessionFactory();
            var processor = new FileSystemChangeIndexProcessor(indexer, new FileSystemEntryStore(factory, Ids(factory)));
            var source = new FileSystemSource { Id = Guid.NewGuid().ToString("N"), Directory = folder };
            var search = new LocalSearchService(host, Engine());
            var context = new SearchRequestContext(20);
            var a = Path.Combine(folder, "a.txt");
            var sub = Directory.CreateDirectory(Path.Combine(folder, "sub")).FullName;
            File.WriteAllText(a, "quokka words");
            File.WriteAllText(Path.Combine(sub, "b.txt"), "wombat words");

            await processor.Process([Change(source, FileSystemChangeType.Created, a), Change(source, FileSystemChangeType.Created, sub)]);
            Assert.Equal(a, Assert.Single(search.SearchDomain("quokka", context, null).Hits).Path);
            Assert.Single(search.SearchDomain("wombat", context, null).Hits); // a created folder brings its files
            Assert.Equal([a, sub, Path.Combine(sub, "b.txt")], StoredPaths(factory, source.Id));

            var renamed = Path.Combine(folder, "c.txt");
            File.Move(a, renamed);
            await processor.Process([Change(source, FileSystemChangeType.Renamed, a, renamed)]);
            Assert.Equal(renamed, Assert.Single(search.SearchDomain("quokka", context, null).Hits).Path);
            Assert.Equal([renamed, sub, Path.Combine(sub, "b.txt")], StoredPaths(factory, source.Id));

            Directory.Delete(sub, true);
            await processor.Process([Change(source, FileSystemChangeType.Deleted, sub)]);
            Assert.Empty(search.SearchDomain("wombat", context, null).Hits); // a deleted folder takes its files along
            Assert.Equal([renamed], StoredPaths(factory, source.Id));
        }
        finally
        {
            Directory.Delete(folder, true);
            index.Delete(true);
        }
    }

    [Fact]
    public async Task Stored_ids_are_numbers_ending_in_F_or_D_and_a_new_start_hands_them_1000_above_the_last_set_up()
    {
        var folder = NewFolder("idx-ids-");
        File.WriteAllText(Path.Combine(folder, "a.txt"), "text");
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        var factory = SessionFactory();
        var source = new FileSystemSource { Id = Guid.NewGuid().ToString("N"), Directory = folder };
        try
        {
            await new FileSystemEntryStore(factory, Ids(factory)).ReplaceAsync(source);
            using var session = factory.OpenSession();
            var rows = session.CreateSQLQuery("select \"Id\", \"Name\" from \"tz_FileSystem\" where \"SourceId\" = :id order by \"Name\"")
                .SetParameter("id", source.Id).List<object[]>();
            Assert.Equal(["a.txt:F", "sub:D"], rows.Select(x => x[1] + ":" + ((string)x[0])[^1..]));
            var last = rows.Max(x => long.Parse(((string)x[0])[..^1]));
            var next = Ids(factory).NextId(FileEntryType.Directory);
            Assert.EndsWith("D", next);
            Assert.True(long.Parse(next[..^1]) > last + 1000, next);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task Realtime_search_walks_the_jobs_realtime_folder_into_the_index_and_answers_its_entries()
    {
        var index = Directory.CreateTempSubdirectory("idx-rt-");
        var folder = Directory.CreateTempSubdirectory("rt-src-");
        try
        {
            File.WriteAllText(Path.Combine(folder.FullName, "a.txt"), "a");
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(folder.FullName, "sub")).FullName, "b.txt"), "b");
            using var host = FileSystemIndexModule.OpenIndex(index.FullName, Engine());
            var service = IndexService(host);
            var providers = new VeltaZa.Backend.FileSystem.Impl.IndexProviderSet(new[] { new VeltaZa.Backend.FileSystem.Impl.IndexProvider(folder.FullName, VeltaZa.Backend.FileSystem.Impl.IndexType.Realtime) });
            var job = await service.StartIndexJobAsync(new VeltaZa.Backend.FileSystem.Impl.IndexStartInfo(providers, false));

            var found = await service.RealtimeSearchAsync(new VeltaZa.Backend.Search.Engine2.SearchContext(), job, new VeltaZa.Backend.FileSystem.Impl.TaskOwner(CancellationToken.None));

            Assert.Equal(new[] { "a.txt", "b.txt", "sub" }, found.Select(x => x.Name).OrderBy(x => x, StringComparer.Ordinal));
        }
        finally
        {
            Directory.Delete(index.FullName, true);
            Directory.Delete(folder.FullName, true);
        }
    }

    [Fact]
    public async Task Index_maintenance_deletes_the_earlier_documents_of_a_duplicated_id_and_the_earlier_rows_of_a_duplicated_path()
    {
        var index = Directory.CreateTempSubdirectory("idx-dup-");
        using var host = FileSystemIndexModule.OpenIndex(index.FullName, Engine());
        foreach (var (id, text) in new[] { ("/d/a.txt", "old"), ("/d/b.txt", "only"), ("/d/a.txt", "new") })
        {
            host.Writer.AddDocument(new Document { new StringField("Id", id, Field.Store.YES), new StringField("Text", text, Field.Store.YES) });
        }
        host.Writer.Commit();

        Assert.Equal((1, 1), IndexService(host).DeleteDuplicateDocuments());
        using (var reader = host.OpenNewReader())
        {
            var searcher = new IndexSearcher(reader);
            var hits = searcher.Search(new TermQuery(new Term("Id", "/d/a.txt")), 10).ScoreDocs;
            Assert.Equal("new", searcher.Doc(Assert.Single(hits).Doc).Get("Text"));
            Assert.Equal(2, reader.NumDocs);
        }

        // the once-run job of the same task source, as the task runner runs it
        var factory = SessionFactory();
        var source = new FileSystemSource { Id = Guid.NewGuid().ToString("N"), Directory = NewFolder("idx-dup-") };
        File.WriteAllText(Path.Combine(source.Directory, "a.txt"), "text");
        var store = new FileSystemEntryStore(factory, Ids(factory));
        await store.ReplaceAsync(source);
        using (var session = factory.OpenSession())
        {
            session.CreateSQLQuery("insert into \"tz_FileSystem\" (\"Id\", \"Path\", \"SourceId\", \"SetupAtUtc\") select 'old' || \"Id\", \"Path\", \"SourceId\", \"SetupAtUtc\" - interval '1 day' from \"tz_FileSystem\" where \"SourceId\" = :id")
                .SetParameter("id", source.Id).ExecuteUpdate();
        }
        var services = new ServiceCollection().AddSingleton(new VeltaZa.Backend.FileSystem.Services.FileRecordService(factory)).BuildServiceProvider();
        var jobs = new List<ITaskOperation>();
        await foreach (var job in new VeltaZa.Backend.FileSystem.Services.IndexMaintenanceJobs().GetTasksAsync(null, null))
        {
            jobs.Add(job);
        }
        Assert.Equal(["DeleteDuplicateRecord", "DeleteDuplicateIndexDocument"], jobs.Select(x => x.GetTaskDescriptor().TaskId));
        using var tracker = new TaskTracker(jobs[0].GetTaskDescriptor());
        await jobs[0].ExecuteAsync(new TaskContext(services, NullLogger.Instance, tracker));
        using (var session = factory.OpenSession())
        {
            var ids = session.CreateSQLQuery("select \"Id\" from \"tz_FileSystem\" where \"SourceId\" = :id").SetParameter("id", source.Id).List<string>();
            Assert.DoesNotContain(ids, x => x.StartsWith("old"));
            Assert.Single(ids);
        }
        Directory.Delete(source.Directory, true);
        index.Delete(true);
    }

    [Fact]
    public async Task Startup_check_reports_an_index_older_than_version_4_and_nothing_when_all_are_newer()
    {
        var factory = SessionFactory();
        var services = new ServiceCollection().AddScoped(_ => factory.OpenSession()).BuildServiceProvider();
        var context = new ServiceScopeContext(services.GetRequiredService<IServiceScopeFactory>());
        using (var session = factory.OpenSession())
        {
            session.CreateSQLQuery("update \"tz_FileSystemSource\" set \"IndexVersion\" = 5").ExecuteUpdate();
        }
        var runner = new StartupCheckRunner([new FileSystemStartup()]);
        await runner.AfterInitAsync(context);
        Assert.Empty(runner.GetReportedResults());

        var source = new FileSystemSource { Id = Guid.NewGuid().ToString("N"), VolumeId = "", Directory = NewFolder("idx-old-"), Status = FileSystemSourceStatus.Completed, StatusText = "", IndexVersion = 3 };
        source.SetCreationTime(DateTime.UtcNow);
        using (var session = factory.OpenSession())
        using (var transaction = session.BeginTransaction())
        {
            await session.SaveAsync(source);
            await transaction.CommitAsync();
        }
        await runner.AfterInitAsync(context);
        Assert.Equal("旧索引需要升级以支持排序搜索", Assert.Single(runner.GetReportedResults()).Message);
        Directory.Delete(source.Directory);
    }

    private static List<string> StoredPaths(ISessionFactory factory, string sourceId)
    {
        using var session = factory.OpenSession();
        return session.CreateSQLQuery("select \"Path\" from \"tz_FileSystem\" where \"SourceId\" = :id order by \"Path\"")
            .SetParameter("id", sourceId).List<string>().ToList();
    }

    // the tz_FileSystem ids as the program's start hands them (FileSystemIdGenerator, a start initializer)
    private static FileSystemIdGenerator Ids(ISessionFactory factory)
    {
        var ids = new FileSystemIdGenerator(new PostgreSqlDialect());
        var services = new ServiceCollection().AddScoped(_ => factory.OpenSession()).BuildServiceProvider();
        ids.InitAsync(new ServiceScopeContext(services.GetRequiredService<IServiceScopeFactory>())).GetAwaiter().GetResult();
        return ids;
    }

    private static FileSystemChangeItem Change(FileSystemSource source, FileSystemChangeType type, string path, string? newPath = null)
        => new() { Entry = source, Context = type, Key = path, Name = newPath };

    [Fact]
    public async Task Indexer_writes_every_visible_file_with_its_text_replaces_the_source_and_removes_only_its_documents()
    {
        var folder = NewFolder("idx-files-");
        var other = NewFolder("idx-other-");
        var index = Directory.CreateTempSubdirectory("idx-index-");
        try
        {
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "a.txt"), "alpha words");
            File.WriteAllText(Path.Combine(folder, "sub", "b.txt"), "beta words");
            File.WriteAllText(Path.Combine(folder, "sub", "image.bin"), "gamma words");
            File.WriteAllText(Path.Combine(folder, ".hidden.txt"), "hidden words");
            FileContentTests.WriteDocx(folder, "docx delta words");
            File.WriteAllText(Path.Combine(other, "c.txt"), "other words");
            using var host = FileSystemIndexModule.OpenIndex(index.FullName, Engine());
            var indexer = new FileSystemSourceIndexer(host, new DefaultFileContentProvider(NullLogger<DefaultFileContentProvider>.Instance), NullLogger<FileSystemSourceIndexer>.Instance);
            var source = new FileSystemSource { Id = "s1", Directory = folder };

            Assert.Equal(4, await indexer.IndexAsync(source));
            Assert.Equal(1, await indexer.IndexAsync(new FileSystemSource { Id = "s2", Directory = other }));

            var search = new LocalSearchService(host, Engine());
            var context = new SearchRequestContext(20);
            Assert.Equal(Path.Combine(folder, "sub", "b.txt"), Assert.Single(search.SearchDomain("beta", context, null).Hits).Path);
            Assert.Equal(Path.Combine(folder, "note.docx"), Assert.Single(search.SearchDomain("delta", context, null).Hits).Path);
            Assert.Empty(search.SearchDomain("gamma", context, null).Hits); // no text read from an unknown type
            Assert.Single(search.SearchDomain("image", context, null).Hits); // but its name is indexed
            Assert.Empty(search.SearchDomain("hidden", context, null).Hits);

            using (var reader = host.OpenNewReader())
            {
                var document = new IndexSearcher(reader).Doc(new IndexSearcher(reader).Search(new TermQuery(new Term("Id", Path.Combine(folder, "a.txt"))), 1).ScoreDocs[0].Doc);
                Assert.Equal("a.txt", document.Get("Name"));
                Assert.Equal(folder, document.Get("Directory"));
                Assert.Equal(".txt", document.Get("Extension"));
                Assert.Equal("alpha words", document.Get("Content"));
                Assert.Equal(4, new IndexSearcher(reader).Search(new TermQuery(new Term("SourceId", "s1")), 10).TotalHits);
            }

            File.Delete(Path.Combine(folder, "a.txt"));
            Assert.Equal(3, await indexer.IndexAsync(source));
            Assert.Empty(search.SearchDomain("alpha", context, null).Hits);
            Assert.Single(search.SearchDomain("beta", context, null).Hits);

            await indexer.RemoveAsync(source);
            Assert.DoesNotContain(search.SearchDomain("words", context, null).Hits, h => h.Path.StartsWith(folder));
            Assert.Single(search.SearchDomain("other", context, null).Hits);

            await Assert.ThrowsAsync<DirectoryNotFoundException>(() => indexer.IndexAsync(new FileSystemSource { Id = "s3", Directory = folder + "-missing" }));
        }
        finally
        {
            Directory.Delete(folder, true);
            Directory.Delete(other, true);
            index.Delete(true);
        }
    }

    [Fact]
    public async Task Indexer_stops_when_its_task_is_cancelled_and_commits_nothing_of_the_source()
    {
        var folder = NewFolder("idx-cancel-");
        var index = Directory.CreateTempSubdirectory("idx-index-");
        try
        {
            File.WriteAllText(Path.Combine(folder, "a.txt"), "cancelled words");
            using var host = FileSystemIndexModule.OpenIndex(index.FullName, Engine());
            var indexer = new FileSystemSourceIndexer(host, new DefaultFileContentProvider(NullLogger<DefaultFileContentProvider>.Instance), NullLogger<FileSystemSourceIndexer>.Instance);

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => indexer.IndexAsync(new FileSystemSource { Id = "s1", Directory = folder }, new CancellationToken(true)));

            Assert.False(DirectoryReader.IndexExists(host.Writer.Directory));
            Assert.Equal(0, host.Writer.NumDocs);
        }
        finally
        {
            Directory.Delete(folder, true);
            index.Delete(true);
        }
    }

    [Fact]
    public void Mapping_keeps_dates_as_numbers_from_version_4_and_as_text_before_and_writes_the_recognition_flags()
    {
        var file = new FileInfo(Path.GetTempFileName());
        try
        {
            var record = new SourceFile(file);
            var recognition = new FileRecognition { Flags = RecognitionFlags.Ocr };

            var current = FileMapping.Map(new FileSystemRecord<SourceFile>(record, "s1", IndexingFieldOptions.Default, "text", recognition), new IndexVersion(0), null).Document;
            var old = FileMapping.Map(new FileSystemRecord<SourceFile>(record, "s1", IndexingFieldOptions.Default), new IndexVersion(3), null).Document;

            Assert.NotNull(current.GetField("Size").GetNumericValue());
            Assert.Null(current.GetField("LastAccessAtUtc"));
            Assert.Equal(new[] { "Ocr" }, current.GetValues("Flags"));
            Assert.Equal(file.FullName, current.Get("Id"));
            Assert.Null(old.GetField("Size"));
            Assert.Equal(DateTools.DateToString(file.LastWriteTimeUtc, DateResolution.MINUTE), old.Get("LastWriteAtUtc"));
            Assert.Null(old.GetField("Content"));
            Assert.Empty(old.GetValues("Flags"));
        }
        finally
        {
            file.Delete();
        }
    }

    [Fact]
    public void File_type_of_an_extension_decides_which_reader_the_content_provider_uses()
    {
        Assert.Equal(FileType.Txt, SourceFile.GetFileType(".TXT"));
        Assert.Equal(FileType.Htm, SourceFile.GetFileType(".html"));
        Assert.Equal(FileType.Docx, SourceFile.GetFileType(".docx"));
        Assert.Equal(FileType.Pptx, SourceFile.GetFileType(".pptx"));
        Assert.Equal(FileType.Pdf, SourceFile.GetFileType(".pdf"));
        Assert.Equal(FileType.Text, SourceFile.GetFileType(".md"));
        Assert.Equal(FileType.Other, SourceFile.GetFileType(null));
    }

    [Fact]
    public async Task Setup_queue_marks_a_source_whose_folder_is_gone_as_failed_and_refuses_retry_or_removal_while_removing()
    {
        var factory = SessionFactory();
        var index = Directory.CreateTempSubdirectory("idx-queue-");
        using var host = FileSystemIndexModule.OpenIndex(index.FullName, Engine());
        var indexer = new FileSystemSourceIndexer(host, new DefaultFileContentProvider(NullLogger<DefaultFileContentProvider>.Instance), NullLogger<FileSystemSourceIndexer>.Instance);
        using var runner = new TaskRunner(new ServiceCollection().BuildServiceProvider(), NullLogger<TaskRunner>.Instance);
        using var queue = new FileSystemSourceRegistry(new FileSystemDispatcher(), factory, indexer, new FileSystemEntryStore(factory, Ids(factory)), runner, NullLogger<FileSystemSourceRegistry>.Instance);
        var registry = queue;
        await registry.LoadAsync();
        var source = new FileSystemSource { Id = Guid.NewGuid().ToString("N"), VolumeId = "", Directory = NewFolder("idx-gone-"), Status = FileSystemSourceStatus.Completed, StatusText = "" };
        source.SetCreationTime(DateTime.UtcNow);
        try
        {
            using (var session = factory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                await session.SaveAsync(source);
                await transaction.CommitAsync();
            }
            await registry.LoadAsync();
            Directory.Delete(source.Directory);

            await queue.RetrySetupAsync(registry.FindSourceById(source.Id), null);
            var failed = await Until(() => registry.FindSourceById(source.Id), s => s.Status == FileSystemSourceStatus.SetupFail);
            Assert.Contains("不存在", failed.StatusText);

            var removing = new FileSystemSource { Id = source.Id, Directory = source.Directory, Status = FileSystemSourceStatus.Removing };
            await Assert.ThrowsAsync<InvalidOperationException>(() => queue.RetrySetupAsync(removing, null));
            await Assert.ThrowsAsync<InvalidOperationException>(() => queue.RemoveSourceAsync(removing, null));

            await queue.RemoveSourceAsync(failed, null);
            await Until(() => registry.FindSourceByDirectory(source.Directory, true), s => s.Status == FileSystemSourceStatus.Removed);
        }
        finally
        {
            index.Delete(true);
        }
    }

    [Fact]
    public async Task Running_program_moves_a_moved_folders_rows_and_index_entries_to_its_new_path()
    {
        var folder = NewFolder("idx-move-");
        var moved = folder + "-moved";
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        File.WriteAllText(Path.Combine(folder, "sub", "plan.txt"), "quillfeatherzebra travel plan");
        File.WriteAllText(Path.Combine(folder, "memo.txt"), "ospreykestrelvulture memo"); // a file of the moved folder itself
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await Started(host);
            await AddSource(client, folder);
            var search = host.Services.GetRequiredService<LocalSearchService>();
            var context = new SearchRequestContext(10);
            await Until(() => host.Services.GetRequiredService<FileSystemSourceRegistry>().FindSourceByDirectory(folder, false), s => s.Status == FileSystemSourceStatus.Completed);

            // the source folder itself is moved (its watcher sees nothing of it); the folder service moves its rows and entries
            Directory.Move(folder, moved);
            var (status, body) = await Post(client, "../app/gh_eval_a0l/change-directory", new { from = folder, to = moved });
            Assert.True(status == HttpStatusCode.OK || status == HttpStatusCode.NoContent, status + ": " + body);
            var hit = Assert.Single((await Until(() => search.SearchDomain("quillfeatherzebra", context, null),
                d => d.TotalHits == 1 && d.Hits.Single().Path.StartsWith(moved))).Hits);
            Assert.Equal(Path.Combine(moved, "sub", "plan.txt"), hit.Path);
            var memo = Assert.Single((await Until(() => search.SearchDomain("ospreykestrelvulture", context, null),
                d => d.TotalHits == 1 && d.Hits.Single().Path.StartsWith(moved))).Hits);
            Assert.Equal(Path.Combine(moved, "memo.txt"), memo.Path);
            using var listed = JsonDocument.Parse(await client.GetStringAsync("api/app/file-system-browse/by-directory?Directory=" + Uri.EscapeDataString(Path.Combine(moved, "sub"))));
            Assert.Equal("plan.txt", Assert.Single(listed.RootElement.EnumerateArray()).GetProperty("name").GetString());
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(Directory.Exists(moved) ? moved : folder, true);
        }
    }

    /// <summary>
    /// The boot, then the start's initialization: the program's StartupReadyFilter holds each request until then, but only
    /// the first host of a process (its "ready" flag is static), so a test host waits itself.
    /// </summary>
    private static async Task Started(IHost host)
    {
        await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(30));
        await host.Services.GetRequiredService<IStartupInitializeManager>().WaitForStartupAsync().WaitAsync(TimeSpan.FromSeconds(60));
    }

    private static async Task<T> Until<T>(Func<T> read, Func<T, bool> done)
    {
        var value = read();
        for (var i = 0; i < 300 && !done(value); i++)
        {
            await Task.Delay(200);
            value = read();
        }
        Assert.True(done(value), "condition not reached");
        return value;
    }

    private ISessionFactory SessionFactory()
    {
        var services = new ServiceCollection();
        var container = new Castle.Windsor.WindsorContainer();
        services.AddSingleton<Castle.Windsor.IWindsorContainer>(container);
        services.AddLogging();
        services.AddSingleton<Priravio.Modular.Base.IDataAccessConfigurationContributor, FileSystemDataAccessContributor>();
        Priravio.Data.NHibernate.NHibernateRegistrationExtensions.AddNHibernate(services, _profile.DbConfig);
        return Castle.Windsor.MsDependencyInjection.WindsorRegistrationHelper.CreateServiceProvider(container, services)
            .GetRequiredService<ISessionFactory>();
    }

    /// <summary>Adds the folder as a source over HTTP, again while the database is still starting.</summary>
    private static async Task AddSource(HttpClient client, string folder)
    {
        var (status, body) = await Post(client, "add", new { path = folder });
        for (var i = 0; i < 60 && status != HttpStatusCode.OK; i++)
        {
            await Task.Delay(500); // the database may still be starting
            (status, body) = await Post(client, "add", new { path = folder });
        }
        Assert.True(status == HttpStatusCode.OK, body);
    }

    private static async Task<(HttpStatusCode, string)> Post(HttpClient client, string action, object input = null)
    {
        using var content = new StringContent(input == null ? "{}" : JsonSerializer.Serialize(input), System.Text.Encoding.UTF8, "application/json");
        using var response = await client.PostAsync("api/search-sources/" + action, content);
        return (response.StatusCode, await response.Content.ReadAsStringAsync());
    }
}
