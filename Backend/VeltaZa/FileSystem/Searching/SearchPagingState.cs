#nullable disable

namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// Where the paging of an earlier search stopped (SearchPagingState): a search given it continues from there. The search
/// self-test suite sends it with its search conditions (none on a first search).
/// </summary>
internal class SearchPagingState
{
}
