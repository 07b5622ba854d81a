/*
 * Temporarily switches the current culture and UI culture, and answers small questions about
 * culture names. Use sets both values and returns a disposable that puts back the values seen at
 * the call, so nested scopes must be disposed in reverse order.
 */
namespace Priravio.Core;

internal static class CultureHelper
{
    /// <summary>
    /// Both names become CultureInfo objects before anything is switched, so an invalid name throws
    /// while the current settings are untouched.
    /// </summary>
    public static System.IDisposable Use(string culture, string uiCulture = null)
    {
		ArgumentCheck.NotNull<string>(culture, "culture");
		System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(culture);
		System.Globalization.CultureInfo uICulture = uiCulture != null
			? new System.Globalization.CultureInfo(uiCulture)
			: null;
		return Use(cultureInfo, uICulture);
	}

    public static System.IDisposable Use(System.Globalization.CultureInfo culture, System.Globalization.CultureInfo uiCulture = null)
    {
		ArgumentCheck.NotNull<System.Globalization.CultureInfo>(culture, "culture");
		System.Globalization.CultureInfo previousCulture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo previousUICulture = System.Globalization.CultureInfo.CurrentUICulture;
		System.Globalization.CultureInfo.CurrentCulture = culture;
		// With no UI culture given, the UI culture follows the formatting culture, so Use("fr-FR")
		// sets both to fr-FR.
		System.Globalization.CultureInfo.CurrentUICulture = uiCulture ?? culture;
		return new DelegateDisposable(new System.Action(() =>
		{
			System.Globalization.CultureInfo.CurrentCulture = previousCulture;
			System.Globalization.CultureInfo.CurrentUICulture = previousUICulture;
		}));
	}

    public static bool IsRightToLeft
    {
		get
		{
			return System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;
		}
	}

    /// <summary>
    /// Null or whitespace names return false before any lookup, and an unknown name gives false
    /// instead of an exception.
    /// </summary>
    public static bool IsValidCulture(string name)
    {
		if (StringHelper.IsNullOrWhiteSpace(name))
		{
			return false;
		}
		try
		{
			System.Globalization.CultureInfo.GetCultureInfo(name);
			return true;
		}
		catch (System.Globalization.CultureNotFoundException)
		{
			return false;
		}
	}

    public static string GetParentCultureName(string name)
    {
		// For example "en-US" gives "en"; unlike IsValidCulture, an unknown name throws here.
		return new System.Globalization.CultureInfo(name).Parent.Name;
	}
}
