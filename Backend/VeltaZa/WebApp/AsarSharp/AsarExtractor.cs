using System.Buffers.Binary;
using System.Text;
using System.Text.Json;

namespace VeltaZa.WebApp.AsarSharp;

/// <summary>
/// Extracts an Electron asar archive: a pickled JSON header naming each file's offset and size, then the files' bytes.
/// Files marked unpacked are copied from the folder "&lt;archive&gt;.unpacked" beside it.
/// </summary>
internal sealed class AsarExtractor : IDisposable
{
    private readonly string _archivePath;
    private readonly string _outputDirectory;
    private readonly FileStream _stream;

    public AsarExtractor(string archivePath, string outputDirectory)
    {
        _archivePath = archivePath;
        _outputDirectory = outputDirectory;
        _stream = File.OpenRead(archivePath);
    }

    public void Extract()
    {
        Span<byte> sizePickle = stackalloc byte[8];
        _stream.ReadExactly(sizePickle);
        var headerPickleSize = BinaryPrimitives.ReadUInt32LittleEndian(sizePickle[4..]);

        var headerPickle = new byte[headerPickleSize];
        _stream.ReadExactly(headerPickle);
        var jsonLength = BinaryPrimitives.ReadInt32LittleEndian(headerPickle.AsSpan(4));
        var header = Encoding.UTF8.GetString(headerPickle, 8, jsonLength);
        var dataOffset = 8L + headerPickleSize;

        using var document = JsonDocument.Parse(header);
        ExtractDirectory(document.RootElement, _outputDirectory, "", dataOffset);
    }

    private void ExtractDirectory(JsonElement directory, string outputPath, string relativePath, long dataOffset)
    {
        Directory.CreateDirectory(outputPath);
        foreach (var entry in directory.GetProperty("files").EnumerateObject())
        {
            var target = Path.Combine(outputPath, entry.Name);
            var relative = Path.Combine(relativePath, entry.Name);
            if (entry.Value.TryGetProperty("files", out _))
            {
                ExtractDirectory(entry.Value, target, relative, dataOffset);
            }
            else if (entry.Value.TryGetProperty("unpacked", out var unpacked) && unpacked.GetBoolean())
            {
                File.Copy(Path.Combine(_archivePath + ".unpacked", relative), target, true);
            }
            else if (entry.Value.TryGetProperty("offset", out var offset))
            {
                var size = entry.Value.GetProperty("size").GetInt64();
                _stream.Position = dataOffset + long.Parse(offset.GetString()!);
                using var output = File.Create(target);
                CopyBytes(output, size);
            }
        }
    }

    private void CopyBytes(Stream output, long size)
    {
        var buffer = new byte[81920];
        while (size > 0)
        {
            var read = _stream.Read(buffer, 0, (int)Math.Min(buffer.Length, size));
            if (read == 0)
                throw new EndOfStreamException($"asar archive '{_archivePath}' ends inside a file");
            output.Write(buffer, 0, read);
            size -= read;
        }
    }

    public void Dispose() => _stream.Dispose();
}
