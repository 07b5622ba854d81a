namespace VeltaZa.Backend.Application.Ref.FileSystem;

/// <summary>A field a file search looks in.</summary>
internal enum SearchField
{
    FileName = 0,
    Content = 1
}
