using System.Collections.Immutable;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Actions;
using System.Text.RegularExpressions;
using FluentNHibernate.Cfg;
using NHibernate;
using NHibernate.Mapping;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The file system (003): the volume store behind api/Volume/GetVolumes, the volume changes it takes and its change
/// detection.
/// </summary>
public class FileSystemTests
{
    private static ServiceProvider Services()
    {
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSignalR();
        return services.BuildServiceProvider();
    }

    private static VolumeService VolumeService(IServiceProvider services) =>
        new(new OsVolumeStore(NullLogger<OsVolumeStore>.Instance, services.GetRequiredService<IServiceScopeFactory>()),
            new FileSystemDispatcher(),
            NullLogger<VolumeService>.Instance,
            services.GetRequiredService<IServiceScopeFactory>(),
            services.GetRequiredService<IHubContext<AutoStartupHub>>());

    private static VolumeInfo Find(VolumeService service, string name) =>
        service.GetState().Volumes.FirstOrDefault(v => v.Name == name);

    [Fact]
    public void GetVolumes_answers_the_mounted_volumes_with_the_root_volume()
    {
        using var services = Services();
        var controller = new VolumeController(services, VolumeService(services));

        var result = Assert.IsType<OkObjectResult>(controller.GetVolumes());

        var volumes = Assert.IsType<ImmutableArray<VolumeInfo>>(result.Value);
        var root = Assert.Single(volumes, v => v.Name == "/");
        Assert.Equal(VolumeStatus.Valid, root.Status);
        Assert.True(root.TotalSize > 0);
    }

    [Fact]
    public void The_volume_of_a_path_is_the_volume_of_its_root()
    {
        using var services = Services();
        var service = VolumeService(services);

        Assert.Equal("/", service.FindVolume(Path.GetTempPath())?.Name);
        Assert.Equal("/", service.FindVolume(new DirectoryInfo(Path.GetTempPath()))?.Name);
    }

    [Fact]
    public async Task An_added_volume_comes_in_once_and_an_update_only_changes_its_status()
    {
        using var services = Services();
        var service = VolumeService(services);
        var count = service.GetState().Volumes.Length;
        var added = new VolumeInfo { Name = "/mnt/fs-test", Id = "mnt#fs-test", Status = VolumeStatus.Valid };

        await service.ApplyVolumeChangeAsync(new VolumeChanged { Volume = added, Change = VolumeChangeKind.Added });
        await service.ApplyVolumeChangeAsync(new VolumeChanged { Volume = new VolumeInfo { Name = "/mnt/fs-test", Status = VolumeStatus.Valid }, Change = VolumeChangeKind.Mounted });
        Assert.Equal(count + 1, service.GetState().Volumes.Length);

        await service.ApplyVolumeChangeAsync(new VolumeChanged { Volume = new VolumeInfo { Name = "/mnt/fs-test", Status = VolumeStatus.Invalid }, Change = VolumeChangeKind.Updated });
        Assert.Equal(count + 1, service.GetState().Volumes.Length);
        Assert.Equal(VolumeStatus.Invalid, Find(service, "/mnt/fs-test").Status);

        await service.ApplyVolumeChangeAsync(new VolumeChanged { Volume = new VolumeInfo { Name = "/mnt/other", Status = VolumeStatus.Valid }, Change = VolumeChangeKind.Updated });
        Assert.Null(Find(service, "/mnt/other"));
    }

    [Fact]
    public async Task Change_detection_marks_a_volume_that_is_gone_invalid_and_keeps_the_present_ones()
    {
        using var services = Services();
        var service = VolumeService(services);
        await service.ApplyVolumeChangeAsync(new VolumeChanged { Volume = new VolumeInfo { Name = "/mnt/fs-gone", Status = VolumeStatus.Valid }, Change = VolumeChangeKind.Added });

        await service.DetectChangesAsync();

        Assert.Equal(VolumeStatus.Invalid, Find(service, "/mnt/fs-gone").Status);
        Assert.Equal(VolumeStatus.Valid, Find(service, "/").Status);
    }

    [Fact]
    public async Task The_volume_service_offers_the_volume_change_detection_as_a_background_task()
    {
        using var services = Services();
        var tasks = new List<ITaskOperation>();
        await foreach (var task in ((IEntrySource)VolumeService(services)).GetTasksAsync(null, null))
        {
            tasks.Add(task);
        }

        var detection = Assert.Single(tasks);
        Assert.Equal("VolumeChangeDetect", detection.GetTaskDescriptor().TaskId);
    }

    [Fact]
    public void Only_ready_NTFS_volumes_are_NTFS_volumes()
    {
        using var services = Services();
        var service = VolumeService(services);

        Assert.All(service.GetNtfsVolumes(), v => Assert.Equal("NTFS", v.DriveFormat, ignoreCase: true));
        Assert.DoesNotContain(service.GetNtfsVolumes(), v => v.Name == "/");
    }

    [Fact]
    public void The_file_system_maps_build_a_session_factory_on_the_tables_of_the_schema_sql()
    {
        var configuration = new NHibernate.Cfg.Configuration();
        configuration.SetProperty(NHibernate.Cfg.Environment.Dialect, typeof(NHibernate.Dialect.PostgreSQL83Dialect).AssemblyQualifiedName);
        configuration.SetProperty(NHibernate.Cfg.Environment.ConnectionDriver, typeof(NHibernate.Driver.NpgsqlDriver).AssemblyQualifiedName);
        configuration.SetProperty(NHibernate.Cfg.Environment.ConnectionString, "Host=127.0.0.1;Port=1;Database=none");
        configuration.SetProperty(NHibernate.Cfg.Environment.Hbm2ddlKeyWords, "none");
        Fluently.Configure(configuration)
            .Mappings(m => new FileSystemDataAccessContributor().Configure(configuration, m))
            .BuildConfiguration();
        using var factory = configuration.BuildSessionFactory();

        var schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "App_Data", "db-schema-setup.sql"));
        var tables = configuration.ClassMappings.Select(c => c.Table).ToList();
        Assert.Equal(new[] { "tz_FileSystem", "tz_FileSystemIgnore", "tz_FileSystemSource", "tz_NtfsDatabaseInfo", "tz_Volume" }, tables.Select(t => t.Name.Trim('`', '"')).OrderBy(n => n, StringComparer.Ordinal));
        foreach (var table in tables)
        {
            var name = table.Name.Trim('`', '"');
            var block = Regex.Match(schema, "create table \"" + name + "\"\\s*\\((.*?)\\);", RegexOptions.Singleline);
            Assert.True(block.Success, name + " is not in the schema SQL");
            foreach (Column column in table.ColumnIterator)
            {
                Assert.Contains("\"" + column.Name.Trim('`', '"') + "\"", block.Groups[1].Value);
            }
        }
    }
}

/// <summary>
/// The file system's ignore rules: the object maps of the API model and the rows of tz_FileSystemIgnore in the
/// database the program's boot sets up.
/// </summary>
public class FileSystemIgnoreTests : IClassFixture<BootedProfile>
{
    private readonly BootedProfile _profile;

    public FileSystemIgnoreTests(BootedProfile profile)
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
    public async Task An_added_ignore_rule_is_stored_in_tz_FileSystemIgnore_with_its_flags_and_time()
    {
        var factory = SessionFactory();
        var id = Guid.NewGuid().ToString("N");
        var changes = new VeltaZa.Backend.FileSystem.Services.FileSystemIgnoreChanges();
        changes.Add(new FileSystemIgnore("*.tmp", "ExtensionName")
        {
            Id = id, SourceId = "source-1", FilterFlags = FilterFlags.Exclude, CreatedAt = DomainClock.UtcNow()
        });

        await new VeltaZa.Backend.FileSystem.Services.FileSystemIgnoreRepository(factory).AddImmediateAsync(changes);

        using var session = factory.OpenSession();
        var stored = await session.GetAsync<FileSystemIgnore>(id);
        Assert.Equal("*.tmp", stored.Expression);
        Assert.Equal("ExtensionName", stored.FilterType);
        Assert.Equal(FilterFlags.Exclude, stored.FilterFlags);
        Assert.Equal("source-1", stored.SourceId);
        Assert.Equal(DateTimeKind.Utc, stored.CreatedAt.Kind);
    }

    [Fact]
    public void The_API_model_maps_into_the_rule_and_back()
    {
        var mapper = new AutoMapper.MapperConfiguration(cfg => cfg.AddProfile<MapFromProfile>()).CreateMapper();
        var model = new CustomFilterModel { Expression = "node_modules", FilterType = "Folder", FilterFlags = FilterFlags.Exclude, SourceId = "s" };

        var ignore = mapper.Map<FileSystemIgnore>(model);
        var back = mapper.Map<CustomFilterModel>(ignore);

        Assert.Equal("node_modules", ignore.Expression);
        Assert.Equal(FilterFlags.Exclude, ignore.FilterFlags);
        Assert.Equal("Folder", back.FilterType);
        Assert.Equal("s", back.SourceId);
    }

    [Fact]
    public void An_unset_time_is_refused()
    {
        Assert.Throws<ArgumentException>(() => DateTimeCheck.Require(default, "CreatedAt"));
        var now = DomainClock.UtcNow();
        Assert.Equal(now, DateTimeCheck.Require(now, "CreatedAt"));
    }
}
