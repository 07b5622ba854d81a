using System.Net;
using System.Text.Json;
using DrasaTec.Backend.Application.Host;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using NHibernate;
using Priravio.ErrorHandling;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.Startup;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The quarantine and the version management (api/quarantine): versions of a file found and moved aside, restored, purged
/// when expired, the log of it; removed search sources restored from the quarantine.
/// </summary>
public class AppLayerTests3 : IClassFixture<BootedProfile>
{
    private readonly BootedProfile _profile;

    public AppLayerTests3(BootedProfile profile)
    {
        _profile = profile;
    }

    [Fact]
    public async Task Running_program_moves_other_versions_into_the_quarantine_and_restores_one()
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
        var registry = new FileSystemSourceRegistry(new FileSystemDispatcher(), factory, NullLogger<FileSystemSourceRegistry>.Instance);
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

    private static string NewFolder()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "app3-test-" + Guid.NewGuid().ToString("N"))).FullName;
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

    private static async Task<(HttpStatusCode, string)> Post(HttpClient client, string action, object input = null)
    {
        using var content = new StringContent(input == null ? "{}" : JsonSerializer.Serialize(input), System.Text.Encoding.UTF8, "application/json");
        using var response = await client.PostAsync("api/quarantine/" + action, content);
        return (response.StatusCode, await response.Content.ReadAsStringAsync());
    }

    private sealed class NoVolumes : VeltaZa.Backend.FileSystem.Contracts.IVolumeService
    {
        public VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo? eval_a(DirectoryInfo A_0) => null;

        public VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo? eval_a(string? A_0) => null;

        public VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo[] a() => [];
    }
}
