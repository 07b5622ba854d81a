/*
 * Holds one compile-time string constant, Value, inlined into the code that reads it.
 */
namespace Priravio.Core;

internal class MethodMakerConstants
{
	public const string Value = "";
}
