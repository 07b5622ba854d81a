/*
 * Adds a Localize method to CultureLocalizer and to any ILocalize implementation, which forwards
 * to GetString with or without format arguments.
 */
using Priravio.Globalization;

internal static class LocalizeExtension
{
	public static string Localize(this CultureLocalizer localizer, string name)
	{
		return localizer.GetString(name);
	}

	public static string Localize(this CultureLocalizer localizer, string name, params object[] arguments)
	{
		return localizer.GetString(name, arguments);
	}

	/// <summary>
	/// For a receiver typed as CultureLocalizer or ILocalize, C# picks the matching non-generic
	/// overload over these generic ones when the parameter types are equal.
	/// </summary>
	public static string Localize<T>(this T localizer, string name) where T : ILocalize
	{
		return localizer.GetString(name);
	}

	public static string Localize<T>(this T localizer, string name, params object[] arguments) where T : ILocalize
	{
		return localizer.GetString(name, arguments);
	}

	/// <summary>
	/// These overloads serve receivers whose static type is the ILocalize interface itself.
	/// </summary>
	public static string Localize(this ILocalize localizer, string name)
	{
		return localizer.GetString(name);
	}

	public static string Localize(this ILocalize localizer, string name, params object[] arguments)
	{
		return localizer.GetString(name, arguments);
	}
}
