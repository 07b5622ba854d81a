namespace VeltaZa.Backend.Search.Engine2;

internal enum DirectoryFilterType
{
    Include,
    Exclude
}
