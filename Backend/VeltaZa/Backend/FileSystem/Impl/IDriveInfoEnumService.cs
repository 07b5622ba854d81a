namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The drives of the machine (LuceneIndexService takes it; it calls none of its members).</summary>
internal interface IDriveInfoEnumService
{
}
