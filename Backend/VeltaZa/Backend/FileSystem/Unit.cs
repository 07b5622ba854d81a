namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The result of a job that has no result of its own (a background task, one step of a data provider).
/// </summary>
internal readonly struct Unit
{
}
