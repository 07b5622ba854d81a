using System.Net;
using System.Text;
using System.Text.Json;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Util;
using DrasaTec.Backend.Application.Host;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using NHibernate;
using Priravio.ErrorHandling;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.Searching.Domain;
using VeltaZa.eval;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The quarantine and the version management (api/quarantine): versions of a file found and moved aside, restored, purged
/// when expired, the log of it; removed search sources restored from the quarantine. The search quality evaluation
/// (api/search-quality-evaluation): a labelled CSV's queries run with each method over a local index, and measured.
/// </summary>
public class QuarantineEvaluationTests : IClassFixture<BootedProfile>
{
    private readonly BootedProfile _profile;

    public QuarantineEvaluationTests(BootedProfile profile)
    {
        _profile = profile;
    }

    [Fact]
    public async Task Running_program_moves_other_versions_into_the_quarantine_and_restores_one_and_reloads_the_sources()
    {
        var folder = NewFolder();
        File.WriteAllText(Path.Combine(folder, "report.txt"), "current");
        File.WriteAllText(Path.Combine(folder, "report (1).txt"), "older");
        File.WriteAllText(Path.Combine(folder, "other.txt"), "other");
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(30));

            var (status, body) = await Post(client, "versionmanage/start", new { path = Path.Combine(folder, "report.txt") });
            Assert.True(status == HttpStatusCode.OK, body);
            Assert.Contains("report (1).txt", body);
            Assert.DoesNotContain("other.txt", body);

            (status, body) = await Post(client, "versionmanage/selectcurrentfile", new { path = Path.Combine(folder, "report.txt") });
            Assert.True(status == HttpStatusCode.OK, body);
            Assert.False(File.Exists(Path.Combine(folder, "report (1).txt")));
            Assert.True(File.Exists(Path.Combine(folder, "other.txt")));

            (_, body) = await Post(client, "file/list", new { keyword = folder });
            string id;
            using (var list = JsonDocument.Parse(body))
            {
                id = Assert.Single(list.RootElement.EnumerateArray()).GetProperty("id").GetString();
            }

            (status, body) = await Post(client, "file/restore", new { id });
            Assert.Equal("true", body);
            Assert.Equal("older", File.ReadAllText(Path.Combine(folder, "report (1).txt")));

            (_, body) = await Post(client, "log/query", new { keyword = folder });
            Assert.Contains("RestoreFile", body);
            Assert.Contains("QuarantineFile", body);

            (status, body) = await Post(client, "versionmanage/start", new { path = Path.Combine(folder, "missing.txt") });
            Assert.Equal(HttpStatusCode.BadRequest, status);

            // the sources' reload (the database may still be starting)
            (status, body) = await Post(client, "reload", new { }, "api/search-sources/internal/");
            for (var i = 0; i < 60 && status != HttpStatusCode.OK; i++)
            {
                await Task.Delay(500);
                (status, body) = await Post(client, "reload", new { }, "api/search-sources/internal/");
            }
            Assert.True(status == HttpStatusCode.OK, body);
            (status, body) = await Post(client, "reload", new { sourceId = "unknown" }, "api/search-sources/internal/");
            Assert.Equal(HttpStatusCode.BadRequest, status);
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(folder, true);
        }
    }

    [Theory]
    [InlineData("report.docx", "report.docx")]
    [InlineData("Report (2).docx", "report.docx")]
    [InlineData("report - 副本.docx", "report.docx")]
    [InlineData("report - Copy (3).docx", "report.docx")]
    [InlineData("report_copy.docx", "report.docx")]
    [InlineData("report_v3.docx", "report.docx")]
    [InlineData("report v1.2.docx", "report.docx")]
    [InlineData("report2.docx", "report2.docx")]
    [InlineData("(1).txt", "(1).txt")]
    public void Versions_share_the_name_without_copy_and_version_marks(string name, string baseName)
    {
        Assert.Equal(baseName, FileVersionName.GetBaseName(name));
    }

    [Fact]
    public async Task A_restore_over_an_existing_file_is_refused_and_only_expired_files_are_purged()
    {
        var folder = NewFolder();
        try
        {
            var options = Options.Create(new StartupOption { DataDirectory = Path.Combine(folder, "data") });
            var store = new QuarantineFileStore(options);
            var log = new QuarantineAuditLog(options);
            var service = new QuarantineAppService(null!, null!, store, log, NullLogger<QuarantineAppService>.Instance);
            var path = Path.Combine(folder, "a.txt");
            File.WriteAllText(path, "a");
            var record = await store.AddAsync(path, "test");
            Assert.False(File.Exists(path));

            File.WriteAllText(path, "new a");
            var refused = await Assert.ThrowsAsync<UserFriendlyException>(() => service.RestoreFileAsync(new RestoreQuarantineFileInput { Id = record.Id }));
            Assert.Contains("已存在", refused.Message);
            Assert.False(await service.RestoreFileAsync(new RestoreQuarantineFileInput { Id = "unknown" }));

            Assert.Equal(0, await service.PurgeExpiredFilesAsync());
            Assert.Empty(await store.PurgeExpiredAsync(DateTime.UtcNow + QuarantineFileStore.RetentionPeriod - TimeSpan.FromHours(1)));
            var purged = Assert.Single(await store.PurgeExpiredAsync(DateTime.UtcNow + QuarantineFileStore.RetentionPeriod + TimeSpan.FromHours(1)));
            Assert.Equal(path, purged.OriginalPath);
            Assert.Empty(await service.ListFilesAsync());
            Assert.Empty(Directory.GetFiles(Path.Combine(folder, "data", "Quarantine", "files")));

            await log.WriteAsync("PurgeFile", path);
            await log.WriteAsync("RestoreSearchSource", "/elsewhere");
            var entries = await log.QueryLogsAsync(new QueryQuarantineAuditLogInput { Operation = "purgefile" });
            Assert.Equal(path, Assert.Single(entries).Target);
            Assert.Single(await log.QueryLogsAsync(new QueryQuarantineAuditLogInput { MaxCount = 1 }), x => x.Operation == "RestoreSearchSource");
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task A_removed_search_source_is_listed_in_the_quarantine_and_restored_once()
    {
        var factory = SessionFactory();
        var registry = new FileSystemSourceRegistry(new FileSystemDispatcher(), factory, null!, null!, null!, NullLogger<FileSystemSourceRegistry>.Instance);
        await registry.LoadAsync();
        var sources = new SearchSourceService(factory, registry, new NoVolumes(), NullLogger<SearchSourceService>.Instance);
        var options = Options.Create(new StartupOption { DataDirectory = _profile.ProfileDirectory });
        var quarantine = new QuarantineAppService(factory, registry, new QuarantineFileStore(options), new QuarantineAuditLog(options), NullLogger<QuarantineAppService>.Instance);
        var folder = NewFolder();
        try
        {
            Assert.True(await sources.AddAsync(new AddSearchSourceInput { Path = folder }));
            var id = Assert.Single(await sources.GetAllAsync(), x => x.Path == folder).Id;
            await sources.RemoveAsync(new RemoveSearchSourceInput { Id = id });

            var quarantined = Assert.Single(await quarantine.ListSearchSourcesAsync(), x => x.Id == id);
            Assert.Equal(folder, quarantined.Path);
            Assert.Equal(0, await quarantine.PurgeExpiredSearchSourcesAsync());

            Assert.True(await quarantine.RestoreSearchSourceAsync(new RestoreSearchSourceInput { Id = id }));
            Assert.Equal(folder, Assert.Single(await sources.GetAllAsync(), x => x.Id == id).Path);
            Assert.False(await quarantine.RestoreSearchSourceAsync(new RestoreSearchSourceInput { Id = id }));
            Assert.DoesNotContain(await quarantine.ListSearchSourcesAsync(), x => x.Id == id);
            await sources.RemoveAsync(new RemoveSearchSourceInput { Id = id });
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task Running_program_lists_the_evaluation_methods_and_refuses_a_missing_data_file()
    {
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(30));

            using var methods = await client.PostAsync("api/search-quality-evaluation/methods", null);
            var body = await methods.Content.ReadAsStringAsync();
            Assert.True(methods.StatusCode == HttpStatusCode.OK, body);
            Assert.Contains("\"id\":\"content\"", body);

            using var form = new MultipartFormDataContent { { new StringContent("5"), "data.TopK" } };
            using var refused = await client.PostAsync("api/search-quality-evaluation/evaluate-with-form-file", form);
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            using var answer = JsonDocument.Parse(await refused.Content.ReadAsStringAsync());
            Assert.Equal("无效的评估数据文件", answer.RootElement.GetProperty("message").GetString());
        }
        finally
        {
            await host.StopAsync();
        }
    }

    [Fact]
    public async Task Evaluation_runs_each_method_over_the_index_and_measures_the_expected_files()
    {
        var folder = Directory.CreateTempSubdirectory("evaluation-");
        try
        {
            var engine = new SearchEngineCore(new SynonymDictionary());
            using var index = new IndexWriterHost(new FileSystemIndexDirectory(folder));
            index.Open(new IndexWriterConfig(LuceneVersion.LUCENE_48, new DictionaryAnalyzer(engine.Segmenter)));
            foreach (var (id, path, text) in new[]
            {
                ("1", "/docs/budget.txt", "the yearly plan"),
                ("2", "/docs/plan.txt", "budget of the year"),
                ("3", "/docs/notes.txt", "meeting notes"),
            })
            {
                index.Writer.AddDocument(new Document
                {
                    new StringField("Id", id, Field.Store.YES),
                    new TextField("Name", Path.GetFileName(path), Field.Store.NO),
                    new TextField("Path", path, Field.Store.YES),
                    new TextField("Content", text, Field.Store.NO),
                });
            }
            index.Writer.Commit();
            var services = new ServiceCollection().AddSingleton(new VeltaZa.Backend.asset.lucene_n.LocalSearchService(index, engine)).BuildServiceProvider();
            var service = new SearchQualityEvaluationService(services, NullLogger<SearchQualityEvaluationService>.Instance);
            var csv = "query,expected\nbudget,/docs/budget.txt\nmeeting,notes.txt|/docs/missing.txt\n";

            var result = await service.EvaluateFromCsvAsync(new EvaluateSearchQualityInput { TopK = 2, Methods = ["name", "content", "all"] },
                new MemoryStream(Encoding.UTF8.GetBytes(csv)));

            Assert.Equal(2, result.QueryCount);
            var name = result.Methods.Single(x => x.MethodId == "name");
            Assert.Equal(0.5, name.HitRate); // budget.txt by its name; notes.txt's name has no "meeting"
            Assert.Equal(1.0, name.Queries[0].FirstRelevantRank);
            var content = result.Methods.Single(x => x.MethodId == "content");
            Assert.Equal(0.5, content.HitRate); // plan.txt holds "budget", not the expected file; notes.txt holds "meeting"
            Assert.Equal(0.25, content.Recall); // 0 of 1, then 1 of 2
            var all = result.Methods.Single(x => x.MethodId == "all");
            Assert.Equal(1.0, all.HitRate);
            Assert.Equal(0.75, all.Recall);

            await Assert.ThrowsAsync<UserFriendlyException>(() => service.EvaluateFromCsvAsync(new EvaluateSearchQualityInput { Methods = ["bm25"] },
                new MemoryStream(Encoding.UTF8.GetBytes(csv))));
        }
        finally
        {
            folder.Delete(true);
        }
    }

    [Fact]
    public async Task The_data_set_is_csv_with_a_header_quotes_and_several_expected_files_merged_per_query()
    {
        var csv = "Query,Expected\r\n\"a, b\",\"/x/\"\"q\"\".txt\"|y.txt\r\na,z.txt,w.txt\r\n\"a, b\",y.txt\r\n,ignored.txt\r\nc";
        var cases = await SearchQualityCsvReader.ReadAsync(new MemoryStream(Encoding.UTF8.GetBytes(csv)));

        Assert.Equal(new[] { "a, b", "a", "c" }, cases.Select(x => x.Query));
        Assert.Equal(new[] { "/x/\"q\".txt", "y.txt" }, cases[0].Expected);
        Assert.Equal(new[] { "z.txt", "w.txt" }, cases[1].Expected);
        Assert.Empty(cases[2].Expected);
        await Assert.ThrowsAsync<UserFriendlyException>(() => SearchQualityCsvReader.ReadAsync(new MemoryStream(Encoding.UTF8.GetBytes("query,expected\n"))));

        var scored = SearchQualityEvaluationService.Score(new SearchQualityCase { Query = "q", Expected = ["b.txt", "/d/a.txt"] },
            ["/d/c.txt", "/d/a.txt", "/e/a.txt", "/f/b.txt"]);
        Assert.Equal(2, scored.FirstRelevantRank);
        Assert.Equal(2, scored.RelevantCount);
        Assert.Equal("Name:(a\\/b) OR Content:(a\\/b)", SearchQualityEvaluationService.BuildQuery(
            new SearchQualityMethodDescriptor { Fields = ["Name", "Content"] }, "a/b"));
    }

    [Fact]
    public async Task A_reload_brings_a_source_row_changed_outside_into_the_registry_and_refuses_an_unknown_source()
    {
        var factory = SessionFactory();
        var registry = new FileSystemSourceRegistry(new FileSystemDispatcher(), factory, null!, null!, null!, NullLogger<FileSystemSourceRegistry>.Instance);
        await registry.LoadAsync();
        var service = new SearchSourceInternalService(factory, registry, NullLogger<SearchSourceInternalService>.Instance);
        var source = new FileSystemSource { Id = Guid.NewGuid().ToString("N"), VolumeId = "", Directory = "/reload-" + Guid.NewGuid().ToString("N"), StatusText = "" };
        source.SetCreationTime(DateTime.UtcNow);
        using (var session = factory.OpenSession())
        using (var transaction = session.BeginTransaction())
        {
            await session.SaveAsync(source);
            await transaction.CommitAsync();
        }

        Assert.Null(registry.FindSourceById(source.Id));
        service.Reload(source.Id);
        Assert.Equal(source.Directory, registry.FindSourceById(source.Id).Directory);
        Assert.Throws<UserFriendlyException>(() => service.Reload("unknown"));
    }

    private static string NewFolder()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "quarantine-test-" + Guid.NewGuid().ToString("N"))).FullName;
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

    private static async Task<(HttpStatusCode, string)> Post(HttpClient client, string action, object input = null, string route = "api/quarantine/")
    {
        using var content = new StringContent(input == null ? "{}" : JsonSerializer.Serialize(input), System.Text.Encoding.UTF8, "application/json");
        using var response = await client.PostAsync(route + action, content);
        return (response.StatusCode, await response.Content.ReadAsStringAsync());
    }

    private sealed class NoVolumes : VeltaZa.Backend.FileSystem.Contracts.IVolumeService
    {
        public VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo? FindVolume(DirectoryInfo A_0) => null;

        public VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo? FindVolume(string? A_0) => null;

        public VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo[] GetNtfsVolumes() => [];
    }
}
