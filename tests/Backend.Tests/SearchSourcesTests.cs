using System.Net;
using System.Text.Json;
using DrasaTec.Backend.Application.Host;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using NHibernate;
using Priravio.ErrorHandling;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.FileSystem;
using VeltaZa.FileSystem;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The search sources (api/search-sources): folders added as sources in tz_FileSystemSource, listed, removed; the refusals.
/// </summary>
public class SearchSourcesTests : IClassFixture<BootedProfile>
{
    private readonly BootedProfile _profile;

    public SearchSourcesTests(BootedProfile profile)
    {
        _profile = profile;
    }

    [Fact]
    public async Task Running_program_adds_lists_and_removes_a_search_source()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "src-test-" + Guid.NewGuid().ToString("N"))).FullName;
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(30));

            var (status, body) = await Post(client, "add", new { path = folder });
            for (var i = 0; i < 60 && status != HttpStatusCode.OK; i++)
            {
                // the database may still be starting
                await Task.Delay(500);
                (status, body) = await Post(client, "add", new { path = folder });
            }
            Assert.True(status == HttpStatusCode.OK, body);

            (_, body) = await Post(client, "get");
            using (var list = JsonDocument.Parse(body))
            {
                var source = Assert.Single(list.RootElement.EnumerateArray(), x => x.GetProperty("path").GetString() == folder);
                var id = source.GetProperty("id").GetString();

                (_, body) = await Post(client, "get-single", new { id });
                Assert.Contains(folder, body);

                (status, body) = await Post(client, "add", new { path = folder });
                Assert.Equal(HttpStatusCode.BadRequest, status);
                Assert.Contains("已存在", body);

                (status, _) = await Post(client, "remove", new { id });
                Assert.Equal(HttpStatusCode.OK, status);
            }

            (_, body) = await Post(client, "get");
            Assert.DoesNotContain(folder, body);

            (status, body) = await Post(client, "submit-ble-file", new { });
            Assert.Equal(HttpStatusCode.BadRequest, status);
            Assert.Contains("\"actionStatusCode\":1", body);
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(folder);
        }
    }

    [Fact]
    public async Task A_folder_that_does_not_exist_or_is_already_a_source_is_refused_and_a_removed_source_leaves_the_registry()
    {
        var factory = SessionFactory();
        var registry = new FileSystemSourceRegistry(new FileSystemDispatcher(), factory, null!, null!, null!, NullLogger<FileSystemSourceRegistry>.Instance);
        await registry.LoadAsync();
        var service = new SearchSourceService(factory, registry, new NoVolumes(), NullLogger<SearchSourceService>.Instance);
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "src-rules-" + Guid.NewGuid().ToString("N"))).FullName;
        try
        {
            await Assert.ThrowsAsync<UserFriendlyException>(() => service.AddAsync(new AddSearchSourceInput { Path = folder + "-missing" }));
            await Assert.ThrowsAsync<UserFriendlyException>(() => service.AddAsync(new AddSearchSourceInput { Path = " " }));

            Assert.True(await service.AddAsync(new AddSearchSourceInput { Path = folder }));
            var added = Assert.Single(await service.GetAllAsync(), x => x.Path == folder);
            Assert.Equal(folder, registry.FindSourceById(added.Id).Directory);

            var again = await Assert.ThrowsAsync<UserFriendlyException>(() => service.AddAsync(new AddSearchSourceInput { Path = folder + "/" }));
            Assert.Contains("已存在", again.Message);

            Assert.True(await service.RemoveAsync(new RemoveSearchSourceInput { Id = added.Id }));
            Assert.Null(await service.GetAsync(new GetSearchSourceInput { Id = added.Id }));
            Assert.Equal(FileSystemSourceStatus.Removing, registry.FindSourceByDirectory(folder, true).Status);

            var removing = await Assert.ThrowsAsync<UserFriendlyException>(() => service.AddAsync(new AddSearchSourceInput { Path = folder }));
            Assert.Contains("正在移除", removing.Message);
            await Assert.ThrowsAsync<UserFriendlyException>(() => service.RemoveAsync(new RemoveSearchSourceInput { Id = added.Id }));
        }
        finally
        {
            Directory.Delete(folder);
        }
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
        using var response = await client.PostAsync("api/search-sources/" + action, content);
        return (response.StatusCode, await response.Content.ReadAsStringAsync());
    }

    private sealed class NoVolumes : VeltaZa.Backend.FileSystem.Contracts.IVolumeService
    {
        public VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo? FindVolume(DirectoryInfo A_0) => null;

        public VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo? FindVolume(string? A_0) => null;

        public VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo[] GetNtfsVolumes() => [];
    }
}
