/*
 * Fields that results can be sorted by: name, size, or modification time.
 */
namespace VeltaZa;

enum SortField
{
	Name         = 0,
	Size         = 1,
	ModifiedTime = 2
}
