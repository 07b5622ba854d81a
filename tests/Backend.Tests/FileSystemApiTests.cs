using Lucene.Net.Util;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Priravio.ErrorHandling;
using Priravio.Data.NHibernate;
using Priravio.Globalization;
using VeltaZa.Backend.FileSystem;
using VeltaZa.FileSystem;
using VeltaZa.Backend.FileSystem.Controllers;
using VeltaZa.Backend.FileSystem.Indexing.Lucene;
using VeltaZa.Backend.FileSystem.Models;
using VeltaZa.Backend.FileSystem.Domain.Model.Destination;
using VeltaZa.Backend.FileSystem.Domain.Model.Destination.LocalDisk;
using VeltaZa.Backend.Startup;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The file system's API (003): the data directory's size and clean (DataDirectoryCleanAppService) and the
/// FileSystemSource controller (api/FileSystemSource/*: size, clean, change scan, remove a source, retry its setup).
/// </summary>
[Collection("DataDirectoryClean")] // the app service's clean lock is one for the process: its tests run one at a time
public class FileSystemApiTests : IDisposable
{
    private readonly string dataDirectory = Directory.CreateTempSubdirectory("fsapi-data-").FullName;

    public void Dispose()
    {
        try { Directory.Delete(dataDirectory, true); } catch (IOException) { }
    }

    private ServiceProvider Services(bool demoMode = false)
    {
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSignalR();
        services.AddGlobalization(dataDirectory, typeof(ApplicationServiceBase).Assembly);
        services.AddSingleton<IObjectMapper, UnusedObjectMapper>();
        services.AddSingleton<IOptions<StartupOption>>(Options.Create(new StartupOption { DataDirectory = dataDirectory }));
        services.AddSingleton<DataFileManager>();
        services.AddSingleton(typeof(IServiceAccessor<>), typeof(ServiceAccessor<>));
        services.AddSingleton<IServiceScopeContext>(sp => new ServiceScopeContext(sp.GetRequiredService<IServiceScopeFactory>()));
        services.AddSingleton(Options.Create(new DemoModeOptions { Mode = demoMode ? DemoMode.Default : DemoMode.None }));
        return services.BuildServiceProvider();
    }

    private static DataDirectoryCleanAppService CleanService(IServiceProvider services, FakeIndex index, FakeSources sources) =>
        new(services, null, new SourceRepository(sources), index, services.GetRequiredService<IServiceAccessor<DataFileManager>>(),
            null, index, null, NullLogger<DataDirectoryCleanAppService>.Instance);

    private static FileSystemSourceController Controller(IServiceProvider services, FakeSources sources, FakeQueue queue, FakeIndex index = null)
    {
        var volumes = new VolumeService(new OsVolumeStore(NullLogger<OsVolumeStore>.Instance, services.GetRequiredService<IServiceScopeFactory>()),
            new FileSystemDispatcher(), NullLogger<VolumeService>.Instance, services.GetRequiredService<IServiceScopeFactory>(),
            services.GetRequiredService<IHubContext<AutoStartupHub>>());
        var guard = new DemoModeService(services.GetRequiredService<IOptions<DemoModeOptions>>(),
            services.CreateScope().ServiceProvider.GetRequiredService<ILocalize<DemoModeService>>());
        return new FileSystemSourceController(services, null, queue, volumes, sources, queue,
            CleanService(services, index ?? new FakeIndex(), sources), guard);
    }

    private void WriteFile(string relativePath, int length)
    {
        var path = Path.Combine(dataDirectory, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, new byte[length]);
    }

    [Fact]
    public async Task GetDataDirectorySize_answers_the_bytes_of_all_files_under_the_data_directory()
    {
        WriteFile("a.bin", 100);
        WriteFile("Index/b.bin", 250);
        WriteFile("Log/c/d.log", 50);
        using var services = Services();
        var controller = Controller(services, new FakeSources(), new FakeQueue());

        var size = await controller.GetDataDirectorySize();

        Assert.Equal(400, size.TotalSize);
    }

    [Fact]
    public async Task CleanDataDirectory_optimizes_the_index_and_deletes_FastChange_and_the_log_files()
    {
        WriteFile("FastChange/x.bin", 300);
        WriteFile("Log/old.log", 200);
        WriteFile("Index/seg.bin", 100);
        using var services = Services();
        var index = new FakeIndex();
        var controller = Controller(services, new FakeSources(), new FakeQueue(), index);

        var result = await controller.CleanDataDirectory(new OptimizeCleanInput { ClearLog = true });

        Assert.Equal(600, result.BeforeSize.TotalSize);
        Assert.Equal(100, result.AfterSize.TotalSize);
        Assert.False(Directory.Exists(Path.Combine(dataDirectory, "FastChange")));
        Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(dataDirectory, "Log")));
        Assert.Equal(["CleanDataDirectory"], index.Optimized);
        Assert.True(index.Released);
    }

    [Fact]
    public async Task CleanDataDirectory_keeps_the_log_when_asked_and_index_documents_of_known_sources()
    {
        WriteFile("Log/today.log", 10);
        using var services = Services();
        var index = new FakeIndex { SourceIds = ["s1"] };
        var service = CleanService(services, index, new FakeSources(Source("s1", dataDirectory)));

        await service.CleanDataDirectory(new OptimizeCleanInput { ClearLog = false });

        Assert.True(File.Exists(Path.Combine(dataDirectory, "Log", "today.log")));
        Assert.Empty(index.DeletedSources);
    }

    [Fact]
    public void A_clean_is_busy_while_the_index_has_entries_to_write()
    {
        using var services = Services();
        Assert.False(CleanService(services, new FakeIndex(), new FakeSources()).IsBusy());
        Assert.True(CleanService(services, new FakeIndex { Pending = 3 }, new FakeSources()).IsBusy());
    }

    [Fact]
    public async Task RemoveSource_queues_a_known_source_for_removal()
    {
        using var services = Services();
        var source = Source("s1", dataDirectory);
        var queue = new FakeQueue();
        var controller = Controller(services, new FakeSources(source), queue);

        var result = await controller.RemoveSource(new RemoveSourceDto { Id = "s1" });

        Assert.Equal(0, result.ActionStatusCode);
        Assert.Equal("已添加到删除队列", result.ActionMessage);
        Assert.Same(source, Assert.Single(queue.Removed));
    }

    [Fact]
    public async Task RemoveSource_and_RetrySetup_of_an_unknown_source_fail_and_queue_nothing()
    {
        using var services = Services();
        var queue = new FakeQueue();
        var controller = Controller(services, new FakeSources(), queue);

        var removed = await controller.RemoveSource(new RemoveSourceDto { Id = "nope" });
        var retried = await controller.RetrySetup(new RetrySetupDto { Id = "nope" });
        var noId = await controller.RetrySetup(new RetrySetupDto());

        Assert.Equal(1, removed.ActionStatusCode);
        Assert.Equal("找不到源 nope", removed.ActionMessage);
        Assert.Equal(400, retried.HttpStatusCode);
        Assert.Equal("找不到 DataSource ", noId.ActionMessage);
        Assert.Empty(queue.Removed);
        Assert.Empty(queue.Retried);
    }

    [Fact]
    public async Task RetrySetup_queues_the_source_setup_again()
    {
        using var services = Services();
        var source = Source("s2", dataDirectory);
        var queue = new FakeQueue();
        var controller = Controller(services, new FakeSources(source), queue);

        var result = await controller.RetrySetup(new RetrySetupDto { Id = "s2" });

        Assert.Equal("已添加到重试队列", result.ActionMessage);
        Assert.Same(source, Assert.Single(queue.Retried));
    }

    [Fact]
    public async Task In_demo_mode_sources_can_be_neither_removed_nor_set_up_again()
    {
        using var services = Services(demoMode: true);
        var queue = new FakeQueue();
        var controller = Controller(services, new FakeSources(Source("s1", dataDirectory)), queue);

        await Assert.ThrowsAsync<BusinessException>(() => controller.RemoveSource(new RemoveSourceDto { Id = "s1" }));
        await Assert.ThrowsAsync<BusinessException>(() => controller.RetrySetup(new RetrySetupDto { Id = "s1" }));
        await Assert.ThrowsAsync<BusinessException>(() => controller.ChangeScan(new ChangeScanDto { Directory = dataDirectory }));
        Assert.Empty(queue.Removed);
    }

    [Fact]
    public async Task ChangeScan_of_a_folder_that_is_not_indexed_fails()
    {
        using var services = Services();
        var queue = new FakeQueue();
        var controller = Controller(services, new FakeSources(), queue);

        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => controller.ChangeScan(new ChangeScanDto { Directory = dataDirectory }));

        Assert.Equal("此文件夹未加入索引", error.Message);
        Assert.Empty(queue.Scanned);
    }

    [Fact]
    public async Task The_PaddleOCR_test_loads_the_model_decodes_the_image_and_says_that_no_OCR_engine_ships()
    {
        string dicts = Path.Combine(AppContext.BaseDirectory, "dicts");
        Directory.CreateDirectory(dicts);
        File.WriteAllLines(Path.Combine(dicts, "ppocr_keys_v1.txt"), ["a", "b", "c"]);
        using var image = new OpenCvSharp.Mat(8, 8, OpenCvSharp.MatType.CV_8UC3, OpenCvSharp.Scalar.White);
        var png = Path.Combine(dataDirectory, "scan.png");
        File.WriteAllBytes(png, image.ImEncode(".png"));
        using var services = Services();
        var service = new VeltaZa.FileSystem.OcrTestAppService(services, new VeltaZa.FileSystem.FileAnalysis.Operations.TesseractOcrEngine());

        var byPath = await Assert.ThrowsAsync<NotSupportedException>(() => service.OcrByPaddleByPath(png));
        await Assert.ThrowsAsync<ArgumentNullException>(() => service.OcrByPaddleByStream(null));

        Assert.Equal(Sdcb.OpenVINO.PaddleOCR.PaddleOcrAll.NoEngineMessage, byPath.Message);
    }

    private static FileSystemSource Source(string id, string directory) => new() { Id = id, Directory = directory, Status = FileSystemSourceStatus.Completed };

    private sealed class FakeSources(params FileSystemSource[] sources) : VeltaZa.Backend.FileSystem.Contracts.IFileSystemSourceRegistry
    {
        public FileSystemSource[] GetSources() => sources;

        public FileSystemSource FindSourceByDirectory(string directory, bool includeRemoving) => sources.FirstOrDefault(s => s.Directory == directory);

        public FileSystemSource FindSourceById(string id) => sources.FirstOrDefault(s => s.Id == id);
    }

    private sealed class FakeQueue : ISourceSetupQueue, VeltaZa.Backend.FileSystem.ChangeScan.IFileSystemChangeScanManager
    {
        public List<FileSystemSource> Removed { get; } = [];
        public List<FileSystemSource> Retried { get; } = [];
        public List<string> Scanned { get; } = [];

        public Task RemoveSourceAsync(FileSystemSource source, IServiceScopeContext context) { Removed.Add(source); return Task.CompletedTask; }

        public Task RetrySetupAsync(FileSystemSource source, IServiceScopeContext context) { Retried.Add(source); return Task.CompletedTask; }

        public Task<VeltaZa.Backend.Tasks.TaskOperation<VeltaZa.Backend.FileSystem.ChangeScan.FileSystemChangeDetecting>> CreateChangeScanAsync(string directory)
        {
            Scanned.Add(directory);
            return Task.FromResult(new VeltaZa.Backend.Tasks.TaskOperation<VeltaZa.Backend.FileSystem.ChangeScan.FileSystemChangeDetecting>("ChangeScan_" + directory,
                VeltaZa.Core.TaskName.FromShortName("scan"), _ => Task.FromResult(new VeltaZa.Backend.FileSystem.ChangeScan.FileSystemChangeDetecting())));
        }

        public IAsyncEnumerable<ITaskOperation> GetOperationsAsync(IServiceScopeContext restoreContext, VeltaZa.BackgroundTaskOwner options) => AsyncEnumerable.Empty<ITaskOperation>();
    }

    private sealed class FakeIndex : IIndexMetadataRepository, IDataFileSourceManager
    {
        public string[] SourceIds { get; set; } = [];
        public int Pending { get; set; }
        public List<string> Optimized { get; } = [];
        public List<string> DeletedSources { get; } = [];
        public bool Released { get; private set; }

        public int Count() => Pending;

        public IEnumerable<IndexTerm> GetTerms(string field, int maxCount) => SourceIds.Select(id => new IndexTerm(id));

        public Task DeleteBySourceAsync(string sourceId) { DeletedSources.Add(sourceId); return Task.CompletedTask; }

        public Task OptimizeAsync(VeltaZa.eval.IndexWriteRequest operation, InfoStream infoStream) { Optimized.Add(operation.Name); return Task.CompletedTask; }

        public void ReleaseResources() => Released = true;
    }
}

/// <summary>
/// The data directory clean against the program's database (PostgreSQL started by the program's own boot): the index
/// documents of a source the program no longer knows are deleted and the source's metadata version (its row's modification
/// time) is raised; the database is vacuumed.
/// </summary>
[Collection("DataDirectoryClean")]
public class FileSystemApiDatabaseTests(BootedProfile profile) : IClassFixture<BootedProfile>
{
    [Fact]
    public async Task CleanDataDirectory_deletes_the_index_documents_of_a_lost_source_and_raises_its_metadata_version()
    {
        Assert.True(profile.Result.IsSuccess, profile.Result.ToString());
        var services = new ServiceCollection();
        var container = new Castle.Windsor.WindsorContainer();
        services.AddSingleton<Castle.Windsor.IWindsorContainer>(container);
        services.AddLogging();
        services.AddGlobalization(profile.ProfileDirectory, typeof(ApplicationServiceBase).Assembly);
        services.AddSingleton<IObjectMapper, UnusedObjectMapper>();
        services.AddSingleton<Priravio.Modular.Base.IDataAccessConfigurationContributor, FileSystemDataAccessContributor>();
        services.AddSingleton<IOptions<StartupOption>>(Options.Create(new StartupOption { DataDirectory = Directory.CreateTempSubdirectory("fsapi-db-").FullName }));
        services.AddSingleton<DataFileManager>();
        services.AddSingleton(typeof(IServiceAccessor<>), typeof(ServiceAccessor<>));
        services.AddNHibernate(profile.DbConfig);
        using var _ = container;
        var provider = Castle.Windsor.MsDependencyInjection.WindsorRegistrationHelper.CreateServiceProvider(container, services);
        var factory = provider.GetRequiredService<NHibernate.ISessionFactory>();
        var before = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        using (var setup = factory.OpenSession())
        using (var transaction = setup.BeginTransaction())
        {
            var row = new FileSystemSource { Id = "lost", VolumeId = string.Empty, Directory = "/gone", Status = FileSystemSourceStatus.Removing, StatusText = string.Empty, ModifiedAtUtc = before };
            row.SetCreationTime(before);
            await setup.SaveAsync(row);
            await transaction.CommitAsync();
        }

        var index = new FileSystemApiIndex { SourceIds = ["kept", "lost"] };
        using (var session = factory.OpenSession())
        {
            var service = new DataDirectoryCleanAppService(provider, session, new SourceRepository(new KnownSources(new FileSystemSource { Id = "kept", Directory = "/kept" })),
                index, provider.GetRequiredService<IServiceAccessor<DataFileManager>>(), null, index, null, NullLogger<DataDirectoryCleanAppService>.Instance);
            await service.CleanDataDirectory(new OptimizeCleanInput());
        }

        Assert.Equal(["lost"], index.DeletedSources);
        using var check = factory.OpenSession();
        Assert.True((await check.GetAsync<FileSystemSource>("lost")).ModifiedAtUtc > before);
    }

    private sealed class KnownSources(params FileSystemSource[] sources) : VeltaZa.Backend.FileSystem.Contracts.IFileSystemSourceRegistry
    {
        public FileSystemSource[] GetSources() => sources;

        public FileSystemSource FindSourceByDirectory(string directory, bool includeRemoving) => null;

        public FileSystemSource FindSourceById(string id) => null;
    }
}

internal sealed class FileSystemApiIndex : IIndexMetadataRepository, IDataFileSourceManager
{
    public string[] SourceIds { get; set; } = [];
    public List<string> DeletedSources { get; } = [];

    public int Count() => 0;

    public IEnumerable<IndexTerm> GetTerms(string field, int maxCount) => SourceIds.Select(id => new IndexTerm(id));

    public Task DeleteBySourceAsync(string sourceId) { DeletedSources.Add(sourceId); return Task.CompletedTask; }

    public Task OptimizeAsync(VeltaZa.eval.IndexWriteRequest operation, InfoStream infoStream) => Task.CompletedTask;

    public void ReleaseResources() { }
}
