/*
 * Read-only pairing of an assembly with the culture localizations gathered for it.
 */
using System.Reflection;

namespace Priravio.Globalization;

internal readonly struct CultureDefinition
{
	public readonly Assembly Assembly;

	/// <summary>
	/// Only the array reference is readonly, so its slots can still be reassigned.
	/// </summary>
	public readonly CultureLocalization[] Cultures;

	public CultureDefinition(Assembly assembly, CultureLocalization[] cultures)
	{
		Assembly = assembly;
		Cultures = cultures;
	}
}
