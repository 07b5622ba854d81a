/*
 * Non-generic pass-through localizer over object; the static constructor creates one shared
 * Instance.
 */
namespace Priravio.Globalization;

internal class Localizer : Localizer<object>
{
	public static Localizer Instance;

	public Localizer()
	{
	}

	static Localizer()
	{
		Instance = new Localizer();
	}
}
