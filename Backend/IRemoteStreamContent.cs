using System.IO;

/// <summary>
/// A file sent as a stream: name, content type, length and content.
/// </summary>
internal interface IRemoteStreamContent : IDisposable
{
    string GetFileName();

    string GetContentType();

    long? GetContentLength();

    Stream GetStream();
}
