/*
 * Immutable value that links a Culture to an assembly and its Localization, set through init
 * accessors.
 */
using System.Reflection;

namespace Priravio.Globalization;

internal readonly struct CultureLocalization
{
	public Priravio.Globalization.Culture Culture { get; init; }

	public Assembly Assembly { get; init; }

	public Localization Localization { get; init; }

	/// <summary>
	/// Culture is left out of this text.
	/// </summary>
	public override string ToString()
	{
		return $"Assembly = {Assembly}, Localization = {Localization}";
	}
}
