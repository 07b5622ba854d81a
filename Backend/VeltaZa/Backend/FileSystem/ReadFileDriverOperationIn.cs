/*
 * Opens files as text in the encoding DetectEncodingAsync reports, rewinding after detection so
 * decoding starts at byte zero; one method returns all text, the other a reader or null.
 */
namespace VeltaZa.Backend.FileSystem;

internal partial class DriverOperation
{
    private static async ValueTask<string> ReadAllTextAsync(string path)
    {
        using var stream = new FileStream(path, FileMode.Open, FileAccess.Read);
        var encoding = await DetectEncodingAsync(stream);
        // Rewinds whatever position detection left, so no leading bytes are skipped.
        stream.Seek(0L, SeekOrigin.Begin);
        using var reader = new StreamReader(stream, encoding);
        return await reader.ReadToEndAsync().ConfigureAwait(false);
    }

    private static async ValueTask<TextReader?> OpenTextReaderAsync(string path)
    {
        var stream = new FileStream(path, FileMode.Open, FileAccess.Read);
        _ = stream.Length;
        try
        {
            var encoding = await DetectEncodingAsync(stream);
            stream.Seek(0L, SeekOrigin.Begin);
            var reader = new StreamReader(stream, encoding);
            // Null results dispose the stream here; a returned reader passes the stream's
            // ownership to the caller.
            if (!IsReadableText(reader))
            {
                stream.Dispose();
                return null;
            }

            // Drops anything the check buffered and rewinds, so the caller's first read starts at
            // byte zero.
            reader.DiscardBufferedData();
            stream.Position = 0L;
            stream.Seek(0L, SeekOrigin.Begin);
            return reader;
        }
        catch (Exception)
        {
            stream.Dispose();
            return null;
        }
    }
}
