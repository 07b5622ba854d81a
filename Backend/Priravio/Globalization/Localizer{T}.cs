/*
 * Pass-through localizer that returns the key unchanged, or uses the key as a format string for
 * the arguments.
 */
namespace Priravio.Globalization;

internal class Localizer<T> : ILocalize<T>, ILocalize
{
	public string GetString(string name)
	{
		return name;
	}

	public string GetString(string name, params object[] arguments)
	{
		// The name is the format string, so any braces in it must be valid placeholders, or
		// string.Format throws FormatException.
		return string.Format(name, arguments);
	}

	public string this[string name] => name;

	public string this[string name, params object[] arguments] => string.Format(name, arguments);
}
