using System.Diagnostics;
using VeltaZa.Backend.FileSystem.Implementations.Ntfs;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// An NTFS volume image made with mkntfs (ntfs-3g), files copied into it with ntfscp, read in place of the volume device.
/// </summary>
public class NtfsRecordTests
{
    [Fact]
    public void Master_file_table_of_an_ntfs_image_holds_the_files_copied_into_it_by_name()
    {
        var directory = Directory.CreateTempSubdirectory("ntfs-image-");
        try
        {
            var image = Path.Combine(directory.FullName, "volume.img");
            using (var file = File.Create(image)) file.SetLength(16L << 20);
            Run("mkntfs", $"-F -Q -q \"{image}\"");
            var content = Path.Combine(directory.FullName, "content.txt");
            File.WriteAllText(content, "quarterly numbers");
            string[] names = ["quarterly-report.txt", "beach photo.jpg", "会议记录.md"];
            foreach (var name in names) Run("ntfscp", $"-q \"{image}\" \"{content}\" \"{name}\"");

            using var volume = File.OpenRead(image);
            var reader = new MasterFileTableReader(volume);
            var chars = new List<char>();
            using var store = NodeRecordStore.Create(Path.Combine(directory.FullName, "Main.gdb"), "Volume", reader.RecordCount);
            reader.Read((in RawFileRecord record) =>
            {
                var start = chars.Count;
                chars.AddRange(record.Name.ToArray());
                store.Add(new NodeRecord(in record, 0, in start, record.Name.Length, 0, 0, -1, default, default));
            });

            var byName = new Dictionary<string, NodeRecord>();
            for (uint i = 0; i < store.Count; i++)
            {
                var node = store[i];
                byName[new string(chars.GetRange(node.NameStart, node.NameLength).ToArray())] = node;
            }

            Assert.Equal(0u, byName["$MFT"].NodeIndex);
            Assert.True(byName["."].Attributes.HasFlag(RecordAttributes.Directory));
            foreach (var name in names)
            {
                var node = byName[name];
                Assert.Equal(byName["."].NodeIndex, node.ParentNodeIndex);
                Assert.Equal((ulong)"quarterly numbers".Length, node.Size);
                Assert.False(node.Attributes.HasFlag(RecordAttributes.Directory));
                Assert.True(DateTime.FromFileTimeUtc((long)node.StandardInformation.CreationTime) > DateTime.UtcNow.AddHours(-1));
            }
        }
        finally
        {
            directory.Delete(true);
        }
    }

    internal static void Run(string tool, string arguments)
    {
        var path = File.Exists("/usr/sbin/" + tool) ? "/usr/sbin/" + tool : tool;
        using var process = Process.Start(new ProcessStartInfo(path, arguments) { RedirectStandardError = true, RedirectStandardOutput = true })!;
        var error = process.StandardError.ReadToEnd();
        process.WaitForExit();
        Assert.True(process.ExitCode == 0, $"{tool} {arguments}: {error}");
    }
}
