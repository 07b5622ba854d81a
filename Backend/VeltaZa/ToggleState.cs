/*
 * Two-state switch; Off is 0, so a default value reads as off.
 */
namespace VeltaZa;

enum ToggleState
{
	Off = 0,
	On  = 1
}
