namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.Outbox.Repository;

/// <summary>
/// Provides an instance of <typeparamref name="T"/>.
/// </summary>
interface IProvider<T>
{
    T Get();
}
