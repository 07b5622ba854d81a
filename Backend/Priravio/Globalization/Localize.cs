/*
 * Injectable ILocalize<T> that, when it is constructed, asks the factory for T's localizer in the
 * current culture and forwards every lookup to it.
 */
namespace Priravio.Globalization;

internal class Localize<T> : ILocalize<T>, ILocalize
{
	private readonly ILocalize localizer;

	public Localize(ILocalizerFactory factory)
	{
		// The culture is captured here once, so a later change to Culture.Current does not affect
		// an instance that already exists.
		localizer = factory.CreateLocalizerInternal<T>(Priravio.Globalization.Culture.Current);
	}

	public string GetString(string name)
	{
		return localizer.GetString(name);
	}

	public string GetString(string name, params object[] arguments)
	{
		return localizer.GetString(name, arguments);
	}

	public string this[string name] => localizer.GetString(name);

	public string this[string name, params object[] arguments] => localizer.GetString(name, arguments);
}
