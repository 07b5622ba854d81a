/*
 * Orders two path strings and returns an integer comparison result.
 */
namespace VeltaZa;

interface IPathComparer
{
	int Compare(string x, string y);
}
