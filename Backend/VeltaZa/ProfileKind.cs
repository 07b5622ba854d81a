/*
 * Profile kind; None is 0, so an unset value reads as None.
 */
namespace VeltaZa;

enum ProfileKind
{
	None    = 0,
	Default = 1
}
