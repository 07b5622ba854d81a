/// <summary>An entry of the file index known by its id (the files' <see cref="IFileEntry"/>).</summary>
internal interface IFileIndexEntry
{
    string Id { get; }
}
