namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;

/// <summary>
/// How a background task hands its state change to its store: by default in order through the background task queue.
/// </summary>
enum DispatchMode
{
    Default,
}
