/*
 * Ascending or descending order; Asc is 0, so it is the default value.
 */
namespace VeltaZa.FileSystem.SearchEngine.Query;

enum SortDirection
{
	Asc,

	Desc
}
