namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The back end's activity (<c>IBackendActivity</c>): whether it idles (<see cref="IsIdle"/>), and <see cref="MarkActive"/> to wake it
/// when work comes in (e.g. a change the watcher saw).
/// </summary>
internal interface IBackendActivity
{
    bool IsIdle();

    void MarkActive();
}
