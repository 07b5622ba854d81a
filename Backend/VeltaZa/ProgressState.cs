/*
 * Mutable progress record of current count, total and completion; as a struct it is copied on
 * assignment.
 */
namespace VeltaZa;

struct ProgressState
{
	public int  Current;
	public int  Total;
	public bool Completed;
}
