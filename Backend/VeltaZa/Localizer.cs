using Priravio.Globalization;

namespace VeltaZa;

/// <summary>The texts of <typeparamref name="T"/> from the localizer factory (ILocalizerFactory) in the current culture.</summary>
class Localizer<T> : ILocalizer<T>
{
	private readonly ILocalize _localizer;

	public Localizer(ILocalizerFactory factory)
	{
		_localizer = factory.CreateLocalizer(Culture.GetCurrent(), typeof(T));
	}

	public string Text(string format, params object[] arguments)
	{
		return _localizer.GetString(format, arguments);
	}
}
