using Microsoft.Extensions.DependencyInjection;
using NHibernate;
using Priravio.Ddd.AppService;
using VeltaZa.Backend;
using VeltaZa.Backend.FileSystem;
using VeltaZa.FileSystem;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The file system's sources (indexed folders, tz_FileSystemSource): the entity, its map and the state that lists them.
/// </summary>
public class FileSystemSourceTests : IClassFixture<BootedProfile>
{
    private readonly BootedProfile _profile;

    public FileSystemSourceTests(BootedProfile profile)
    {
        _profile = profile;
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

    [Fact]
    public async Task A_source_is_stored_in_tz_FileSystemSource_with_its_status_options_and_runtime_state()
    {
        var factory = SessionFactory();
        var id = Guid.NewGuid().ToString("N");
        var source = new FileSystemSource
        {
            Id = id,
            VolumeId = "/",
            Directory = "/tmp/fs2-docs",
            Status = FileSystemSourceStatus.Setup,
            VolumeType = VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeType.Fixed,
            IndexingOptions = new IndexingContext { AnalyzeLevel = 128, SpacePrefer = 2 },
            ContentResolveOptions = new ContentResolveOptions
            {
                UseOcr = true,
                TextLengthFilter = new SkipTruncateRange { SkipGreaterThan = 1000, TruncateGreaterThan = 500 },
                ImageRecognition = new ImageRecognition { Enabled = true, Threshold = 0.4f, ModelTypes = [new ImageClassificationType("wd14", "tagger")] },
            },
            Credential = new Study.Backend.FileSystem.FileSystem.Source.NetworkShareCredential { Username = "user", Password = "secret" },
        };
        source.SetCreationTime(DateTime.UtcNow);

        using (var session = factory.OpenSession())
        {
            await session.SaveAsync(source);
            await session.FlushAsync();
        }

        using (var session = factory.OpenSession())
        {
            var stored = await session.GetAsync<FileSystemSource>(id);
            Assert.Equal("/tmp/fs2-docs", stored.Directory);
            Assert.Equal(FileSystemSourceStatus.Setup, stored.Status);
            Assert.Equal(VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeType.Fixed, stored.VolumeType);
            Assert.Equal(128, stored.IndexingOptions.AnalyzeLevel);
            Assert.True(stored.ContentResolveOptions.UseOcr);
            Assert.Equal(500, stored.ContentResolveOptions.TextLengthFilter.TruncateGreaterThan);
            Assert.Equal(new ImageClassificationType("wd14", "tagger"), Assert.Single(stored.ContentResolveOptions.ImageRecognition.ModelTypes));
            Assert.Equal(FileSystemSourceHealth.Normal, stored.RuntimeState.Status);
            Assert.Equal(SyncRuntimeState.StoppedCode, stored.RuntimeState.StatusCode);
            Assert.Equal("user", stored.Credential.Username);
            Assert.Equal(DateTimeKind.Utc, stored.CreatedAtUtc.Kind);

            var status = await session.CreateSQLQuery("select \"Status\" from \"tz_FileSystemSource\" where \"Id\" = :id")
                .SetParameter("id", id).UniqueResultAsync<string>();
            Assert.Equal("Setup", status);
        }
    }

    [Fact]
    public void A_source_needs_a_creation_time_and_an_unset_change_time_becomes_the_smallest_UTC_time()
    {
        var source = new FileSystemSource { ModifiedAtUtc = default };

        Assert.Throws<ArgumentException>(() => source.SetCreationTime(default));

        source.SetCreationTime(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc));
        Assert.Equal(DateTimeV.MinUtc, source.ModifiedAtUtc);
        Assert.Equal(DateTimeKind.Utc, source.ModifiedAtUtc.Kind);
    }

    [Fact]
    public void An_image_model_is_written_as_its_short_text_and_read_back()
    {
        var options = new System.Text.Json.JsonSerializerOptions { Converters = { new ImageClassificationTypeJsonConverter() } };

        var json = System.Text.Json.JsonSerializer.Serialize(new[] { new ImageClassificationType("wd14", "tagger") }, options);

        Assert.Equal("[\"wd14:tagger\"]", json);
        Assert.Equal(new ImageClassificationType("", "clip"), System.Text.Json.JsonSerializer.Deserialize<ImageClassificationType[]>("[\"clip\"]", options)![0]);
    }

    [Fact]
    public void The_source_state_lists_no_sources_until_it_is_given_some()
    {
        var state = new FileSystemSourceState();
        Assert.Empty(state.Sources);

        var source = new FileSystemSource { Id = "s1", Directory = "/data" };
        var changed = new FileSystemSourceState { AllSources = [source], Sources = [source] };

        Assert.Equal("/data", Assert.Single(changed.Sources).Directory);
        Assert.NotEqual(state, changed);
        Assert.Equal(changed, changed.Clone());
    }

    [Fact]
    public async Task The_registry_loads_the_sources_and_finds_them_by_folder_and_id_leaving_out_those_being_removed()
    {
        var factory = SessionFactory();
        var prefix = "/tmp/fs2-registry-" + Guid.NewGuid().ToString("N");
        var kept = NewSource(prefix + "/docs", FileSystemSourceStatus.Completed);
        var removing = NewSource(prefix + "/old", FileSystemSourceStatus.Removing);
        using (var session = factory.OpenSession())
        {
            await session.SaveAsync(kept);
            await session.SaveAsync(removing);
            await session.FlushAsync();
        }

        var registry = new FileSystemSourceRegistry(new FileSystemDispatcher(), factory, null!, null!, null!, Microsoft.Extensions.Logging.Abstractions.NullLogger<FileSystemSourceRegistry>.Instance);
        Assert.Empty(registry.GetSources());
        await registry.LoadAsync();

        Assert.Contains(registry.GetSources(), x => x.Id == kept.Id);
        Assert.DoesNotContain(registry.GetSources(), x => x.Id == removing.Id);
        Assert.Contains(registry.GetState().AllSources, x => x.Id == removing.Id);
        Assert.Equal(kept.Id, registry.FindSourceByDirectory(prefix + "/docs/", false).Id);
        Assert.Null(registry.FindSourceByDirectory(prefix + "/old", false));
        Assert.Equal(removing.Id, registry.FindSourceByDirectory(prefix + "/old", true).Id);
        Assert.Null(registry.FindSourceByDirectory(prefix + "/docs/sub", false));
        Assert.Equal(kept.Id, registry.FindSourceById(kept.Id).Id);
        Assert.Null(registry.FindSourceById(removing.Id));
        // the loader gives each source its volume: one not mounted (none here) is offline, under the source's volume id
        var volume = registry.FindSourceById(kept.Id).Volume;
        Assert.Equal(("/", VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeStatus.Offline), (volume.Name, volume.Status));
    }

    private static FileSystemSource NewSource(string directory, FileSystemSourceStatus status)
    {
        var source = new FileSystemSource { Id = Guid.NewGuid().ToString("N"), VolumeId = "/", Directory = directory, Status = status };
        source.SetCreationTime(DateTime.UtcNow);
        return source;
    }
}
