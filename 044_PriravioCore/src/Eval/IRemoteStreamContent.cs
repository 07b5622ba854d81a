using System.IO;

/// <summary>
/// A file sent as a stream: name, content type, length and content.
/// </summary>
internal interface IRemoteStreamContent : IDisposable
{
    string eval_gk();

    string eval_gl();

    long? eval_gm();

    Stream eval_gn();
}
