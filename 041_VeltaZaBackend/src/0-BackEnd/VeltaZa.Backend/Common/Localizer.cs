using Priravio.Globalization;

namespace VeltaZa;

/// <summary>The texts of <typeparamref name="T"/> from the localizer factory (gh_eval_aie) in the current culture.</summary>
class Localizer<T> : ILocalizer<T>
{
	private readonly gh_eval_ah9 _localizer;

	public Localizer(gh_eval_aie factory)
	{
		_localizer = factory.CreateLocalizer(Culture.eval_a(), typeof(T));
	}

	public string Text(string format, params object[] arguments)
	{
		return _localizer.GetString(format, arguments);
	}
}
