/*
 * Task states from Created (0) through Running and Paused to Completed or Failed.
 */
namespace VeltaZa;

enum TaskStatusKind
{
	Created   = 0,
	Running   = 1,
	Paused    = 2,
	Completed = 3,
	Failed    = 4
}
