/*
 * Exposes a read-only integer priority for the implementing object.
 */
namespace VeltaZa;

interface IHasPriority
{
	int Priority { get; }
}
