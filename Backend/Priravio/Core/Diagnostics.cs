/*
 * Holds two compile-time string constants, Primary and Secondary, inlined wherever they are read.
 */
namespace Priravio.Core;

internal class DiagnosticsConstants
{
	public const string Primary = "";

	public const string Secondary = "";
}
