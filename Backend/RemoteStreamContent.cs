/*
 * Wraps a stream with a file name, content type and length for transfer, and can dispose the
 * stream along with itself.
 */
using System;
using System.IO;

internal class RemoteStreamContent(Stream stream, string fileName = null, string contentType = null, long? length = null, bool disposeStream = true) : IRemoteStreamContent, IDisposable
{
    private readonly System.IO.Stream stream = stream;
    private readonly bool disposeStream = disposeStream;
    private bool disposed;
    private readonly string fileName = fileName;
    private readonly string contentType = contentType ?? "application/octet-stream";
    /// <summary>
    /// Without an explicit length, a seekable stream reports the bytes left from its current
    /// position, e.g. Length 100 at Position 40 gives 60; a non-seekable one gives null.
    /// </summary>
    private readonly long? length = length ?? (stream.CanSeek ? new long?(stream.Length - stream.Position) : default(long?));

    public virtual string GetFileName() => fileName;

    public virtual string GetContentType() => contentType;

    public virtual long? GetContentLength() => length;

    public virtual Stream GetStream() => stream;

    public virtual void Dispose()
    {
        if (!disposed)
        {
            // With disposeStream false, the stream stays open for its owner to close.
            if (disposeStream)
            {
                stream.Dispose();
            }

            this.disposed = true;
        }
    }
}
