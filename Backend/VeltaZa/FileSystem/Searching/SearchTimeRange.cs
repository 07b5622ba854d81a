namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// The time range a search asks for (SearchTimeRange).
/// </summary>
internal enum SearchTimeRange
{
    Empty = 0,
    Day = 1
}
