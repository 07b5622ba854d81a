namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// What a part of a query asks for: here the file-name (keyword) search whose fields it names.
/// </summary>
internal enum QueryKind
{
    FileName = 0
}
