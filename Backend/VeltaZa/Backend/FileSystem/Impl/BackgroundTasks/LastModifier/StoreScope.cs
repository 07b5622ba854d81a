namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;

/// <summary>
/// Who a store's state is for: one user of it, or every service of the program (one instance).
/// </summary>
enum StoreScope
{
    Local,
    Shared,
}
