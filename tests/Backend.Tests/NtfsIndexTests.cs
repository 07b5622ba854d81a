using VeltaZa.Backend.FileSystem.Entities;
using VeltaZa.Backend.FileSystem.Services;
using VeltaZa.Backend.FileSystem.Implementations.Ntfs;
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
            var image = Path.Combine(directory.FullName, "volume.img");
            using (var file = File.Create(image)) file.SetLength(16L << 20);
            NtfsRecordTests.Run("mkntfs", $"-F -Q -q \"{image}\"");
            var content = Path.Combine(directory.FullName, "content.txt");
            File.WriteAllText(content, "quarterly numbers");
            string[] names = ["quarterly-report.txt", "beach photo.jpg", "会议记录.md"];
            foreach (var name in names) NtfsRecordTests.Run("ntfscp", $"-q \"{image}\" \"{content}\" \"{name}\"");

            using var volume = File.OpenRead(image);
            var reader = new MasterFileTableReader(volume);
            string Gdb(string name) => Path.Combine(directory.FullName, name);
            var state = new gh_eval_azb(directory.FullName, gh_eval_ay6.eval_a(Gdb("Main.gdb"), "main", reader.RecordCount),
                new gh_eval_azj(Gdb("Name.gdb"), "name", reader.RecordCount * 64L), null,
                new gh_eval_azh(Gdb("PinyinFull.gdb"), "PinyinFull", 4096), new Azi2_Backend_v2_ExternalDependencies.MetaBlockFile(Gdb("PinyinAcronym.gdb"), "PinyinAcronym", 4096));
            var (files, _, entries) = gh_eval_azw.eval_a(state, reader, reader.RecordCount);

            using var handle = new NtfsVolumeHandle(state, new gh_eval_bl<gh_eval_azb>(state), new NtfsDatabaseState("test", "T:\\", DateTime.UtcNow));
            using var resolver = new gh_eval_a13(new VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo { Name = "T:\\" }, handle.Acquire());
            var found = new Dictionary<string, gh_eval_a2a>();
            for (uint index = 0; index < reader.RecordCount; index++)
            {
                var node = resolver.a(index);
                if (!node.eval_c()) found[new string(node.eval_b())] = node;
            }

            Assert.True(files >= names.Length && entries > files);
            using var ancestors = new NtfsEntryStore();
            foreach (var name in names)
            {
                Assert.True(found.ContainsKey(name), name);
                Assert.True(resolver.eval_b(found[name]).eval_c());
                var record = new VeltaZa.Backend.FileSystem.gh_eval_a17(found[name], resolver.eval_a(found[name], ancestors), "T:\\");
                Assert.Equal((name, "T:\\" + name, FileSystemEntryKind.File, 17L), (record.Name, record.Path, record.FileType, record.Size));
                Assert.InRange(record.CreatedAtUtc, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddMinutes(1));
            }
            Assert.False(found.ContainsKey("$MFT"));
        }
        finally
        {
            directory.Delete(true);
        }
    }
}
