using VeltaZa.Backend.FileSystem.Entities;
using VeltaZa.Backend.FileSystem.Services;
using VeltaZa.Backend.FileSystem.Implementations.Ntfs;
using Castle.Windsor;
using Castle.Windsor.MsDependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Data.NHibernate;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The volume index built from an mkntfs image's master file table, read back through 003's node resolver.
/// </summary>
public class NtfsIndexTests
{
    [Fact]
    public void Index_of_an_ntfs_image_resolves_the_files_copied_into_it_by_name()
    {
        var directory = Directory.CreateTempSubdirectory("ntfs-index-");
        try
        {
            var (state, reader, files, entries) = BuildIndex(directory.FullName);
            using var handle = new NtfsVolumeHandle(state, new ReferenceCountedValue<VolumeIndexFiles>(state), new NtfsDatabaseState("test", "T:\\", DateTime.UtcNow));
            using var resolver = new VolumeIndexNodeResolver(new VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo { Name = "T:\\" }, handle.Acquire());
            var found = new Dictionary<string, VolumeIndexNode>();
            for (uint index = 0; index < reader.RecordCount; index++)
            {
                var node = resolver.GetNode(index);
                if (!node.IsEmpty()) found[new string(node.GetNameSpan())] = node;
            }

            Assert.True(files >= Names.Length && entries > files);
            using var ancestors = new NtfsEntryStore();
            foreach (var name in Names)
            {
                Assert.True(found.ContainsKey(name), name);
                Assert.True(resolver.GetParent(found[name]).IsEmpty());
                var record = new VeltaZa.Backend.FileSystem.UsnRecordListItem(found[name], resolver.GetAncestors(found[name], ancestors), "T:\\");
                Assert.Equal((name, "T:\\" + name, FileEntryType.File, 17L), (record.Name, record.Path, record.FileType, record.Size));
                Assert.InRange(record.CreatedAtUtc, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddMinutes(1));
            }
            Assert.False(found.ContainsKey("$MFT"));
        }
        finally
        {
            directory.Delete(true);
        }
    }

    [Fact]
    public async Task Volume_accessor_finds_the_image_files_by_name_best_first()
    {
        var directory = Directory.CreateTempSubdirectory("ntfs-search-");
        try
        {
            var (state, _, _, _) = BuildIndex(directory.FullName);
            var volume = new VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo { Name = "T:\\" };
            using var index = new UsnIndex(volume, new VeltaZa.QueryLanguage.DataDirectory(directory.FullName), null!, null!, null!, null!,
                Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance);
            var database = new NtfsVolumeHandle(state, new ReferenceCountedValue<VolumeIndexFiles>(state), new NtfsDatabaseState("v1", "T:\\", DateTime.UtcNow));
            // the loaded version (on Windows UsnIndex.eval_r reads it back from tz_NtfsDatabaseInfo and the Ntfs folder)
            typeof(UsnIndex).GetField("_currentDatabase", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.SetValue(index, database);
            ((TaskCompletionSource<NtfsVolumeHandle>)typeof(UsnIndex).GetField("_firstDatabase", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(index)!).SetResult(database);
            var accessor = new VeltaZa.Backend.FileSystem.VolumeIndexAccessor(index);

            var hits = await accessor.SearchByNameAsync(new VeltaZa.Backend.FileSystem.VolumeNameSearchRequest("Photo", new Priravio.Collections.Pagination.Pagination(0, 10)), new VeltaZa.Backend.FileSystem.VolumeSearchScope());
            var report = await accessor.SearchByNameAsync(new VeltaZa.Backend.FileSystem.VolumeNameSearchRequest("Quarterly", new Priravio.Collections.Pagination.Pagination(0, 10)), new VeltaZa.Backend.FileSystem.VolumeSearchScope());
            // words apart in the name: its leading text holds them without the separator
            var words = await accessor.SearchByNameAsync(new VeltaZa.Backend.FileSystem.VolumeNameSearchRequest("quarterly report", new Priravio.Collections.Pagination.Pagination(0, 10)), new VeltaZa.Backend.FileSystem.VolumeSearchScope());
            // inside a word: no hit
            var none = await accessor.SearchByNameAsync(new VeltaZa.Backend.FileSystem.VolumeNameSearchRequest("hoto", new Priravio.Collections.Pagination.Pagination(0, 10)), new VeltaZa.Backend.FileSystem.VolumeSearchScope());
            // only the folders the directory filters let through
            var elsewhere = await accessor.SearchByNameAsync(new VeltaZa.Backend.FileSystem.VolumeNameSearchRequest("Photo", new Priravio.Collections.Pagination.Pagination(0, 10))
                { DirectoryFilters = new SearchDirectoryFilters([new SearchDirectoryFilter { Directory = "T:\\Other", FilterType = VeltaZa.Backend.FileSystem.FilterFlags.Include }]) }, new VeltaZa.Backend.FileSystem.VolumeSearchScope());
            // the USN searcher over the volume provider's accessor, limited to a folder: its scope filters before the page
            var provider = new DordeTo.VolumeProvider(null!, null!, null!, null!, null!, null!, null!);
            var entryType = typeof(DordeTo.VolumeProvider).GetNestedType("VolumeEntry", System.Reflection.BindingFlags.NonPublic)!;
            var entry = Activator.CreateInstance(entryType)!;
            entryType.GetField("Accessor")!.SetValue(entry, accessor);
            var snapshot = (System.Collections.IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeof(string), entryType))!;
            snapshot["T:\\"] = entry;
            typeof(DordeTo.VolumeProvider).GetField("_snapshot", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.SetValue(provider, snapshot);
            using var searcher = new VeltaZa.Backend.FileSystem.Ntfs.UsnSearcher(provider);
            var scoped = await index.SearchAsync(new VeltaZa.Backend.FileSystem.Ntfs.UsnSearchRequest(new VeltaZa.Backend.FileSystem.Ntfs.UsnFileSearchFilter { Query = { Keyword = "Photo" } },
                new VeltaZa.Backend.Application.Ref.FileSystem.PathScope { Directories = ["T:\\Other"] }, new Priravio.Collections.Pagination.Pagination(0, 10)), searcher);

            Assert.Equal(["beach photo.jpg", "photo-index.md"], hits.Select(hit => hit.Item.Name));
            Assert.Equal(("T:\\quarterly-report.txt", 17L), (report.Single().Item.Path, report.Single().Item.Size));
            Assert.Equal("quarterly-report.txt", words.Single().Item.Name);
            Assert.Empty(none);
            Assert.Equal(0, elsewhere.Pagination.Total);
            Assert.Equal(0, scoped!.Pagination.Total);
        }
        finally
        {
            directory.Delete(true);
        }
    }

    /// <summary>An mkntfs image holding four files, and the index version built from its master file table.</summary>
    private static (VolumeIndexFiles, MasterFileTableReader, int, int) BuildIndex(string directory)
    {
        var image = Path.Combine(directory, "volume.img");
        using (var file = File.Create(image)) file.SetLength(16L << 20);
        NtfsRecordTests.Run("mkntfs", $"-F -Q -q \"{image}\"");
        var content = Path.Combine(directory, "content.txt");
        File.WriteAllText(content, "quarterly numbers");
        foreach (var name in Names) NtfsRecordTests.Run("ntfscp", $"-q \"{image}\" \"{content}\" \"{name}\"");

        using var volume = File.OpenRead(image);
        var reader = new MasterFileTableReader(volume);
        string Gdb(string name) => Path.Combine(directory, name);
        var state = new VolumeIndexFiles(directory, MainBlockFile.Create(Gdb("Main.gdb"), "main", reader.RecordCount),
            new NameBlockFile(Gdb("Name.gdb"), "name", reader.RecordCount * 64L), null,
            new LineBlockFile(Gdb("PinyinFull.gdb"), "PinyinFull", reader.RecordCount * 128u), new Azi2_Backend_v2_ExternalDependencies.MetaBlockFile(Gdb("PinyinAcronym.gdb"), "PinyinAcronym", 4096));
        var (files, _, entries) = UsnIndex.FillFromMasterFileTable(state, reader, reader.RecordCount);
        return (state, reader, files, entries);
    }

    private static readonly string[] Names = ["quarterly-report.txt", "beach photo.jpg", "photo-index.md", "会议记录.md"];
}

/// <summary>
/// The volume index's version store: the last-modifier task saves a volume's new version in tz_NtfsDatabaseInfo (in place
/// of the older one) and its store; at the next start the task reads it back into a new store.
/// </summary>
public class LastModifierTaskTests : IClassFixture<BootedProfile>
{
    private readonly BootedProfile _profile;

    public LastModifierTaskTests(BootedProfile profile)
    {
        _profile = profile;
    }

    [Fact]
    public async Task A_saved_version_replaces_the_older_and_is_read_back_at_start()
    {
        var services = new ServiceCollection();
        var container = new WindsorContainer();
        services.AddSingleton<IWindsorContainer>(container);
        services.AddLogging();
        services.AddSingleton<Priravio.Modular.Base.IDataAccessConfigurationContributor, VeltaZa.Backend.FileSystem.FileSystemDataAccessContributor>();
        services.AddNHibernate(_profile.DbConfig);
        var provider = WindsorRegistrationHelper.CreateServiceProvider(container, services);
        using var _ = container;
        var sessions = new VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.Outbox.Repository.SessionProvider(provider.GetRequiredService<NHibernate.ISessionFactory>());
        var queue = new VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.BackgroundTaskQueue();

        var store = new VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.LastModifierStore();
        var task = new VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifierTask(store, queue, sessions);
        foreach (var (id, date) in new[] { ("v1", new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc)), ("v2", new DateTime(2026, 2, 1, 0, 0, 0, DateTimeKind.Utc)) })
        {
            var command = new NtfsDatabaseStateHolder();
            command.SetState(new NtfsDatabaseState(id, "T:\\", date) { EntryCount = 40, FileCount = 30, DirectoryCount = 10 });
            await task.SaveVersionAsync(command);
        }
        Assert.Equal("v2", store.GetVolumeState("T:\\").Volume.Id);

        var restarted = new VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.LastModifierStore();
        await new VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifierTask(restarted, queue, sessions).InitAsync(null);
        var version = restarted.GetVolumeState("T:\\").eval_a;
        Assert.Equal(("v2", 40, 30, 10), (version.Id, version.EntryCount, version.FileCount, version.DirectoryCount));
        Assert.Null(restarted.GetVolumeState("U:\\"));
    }
}
