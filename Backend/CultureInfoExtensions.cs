/*
 * Temporarily replaces the current formatting and UI cultures, returning a Disposable built with a
 * callback that puts back the saved pair, and also checks culture names and derives neutral names.
 */
using System;
using System.Globalization;

public static class CultureInfoExtensions
{
    public static IDisposable AsCurrentCulture(string culture, string? uiCulture = null)
    {
        ArgumentNullException.ThrowIfNull(culture);
        return AsCurrent(new CultureInfo(culture), uiCulture is null ? null : new CultureInfo(uiCulture));
    }

    public static IDisposable AsCurrent(CultureInfo culture, CultureInfo? uiCulture = null)
    {
        ArgumentNullException.ThrowIfNull(culture);
        // Both cultures are captured before assignment so the callback can restore them; nested
        // scopes must be disposed in reverse order.
        var currentCulture = CultureInfo.CurrentCulture;
        var currentUICulture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentCulture = culture;
        // With no UI culture given, UI text follows the formatting culture as well.
        CultureInfo.CurrentUICulture = uiCulture ?? culture;
        return new Disposable(() =>
        {
            CultureInfo.CurrentCulture = currentCulture;
            CultureInfo.CurrentUICulture = currentUICulture;
        });
    }

    public static bool IsRightToLeft => CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;

    public static bool IsCultureNameValid(string culture)
    {
        if (StringWs.IsNullOrWhitespace(culture))
            return false;

        try
        {
            // An unknown name throws CultureNotFoundException, which is mapped to false; other
            // exceptions propagate.
            CultureInfo.GetCultureInfo(culture);
            return true;
        }
        catch (CultureNotFoundException)
        {
            return false;
        }
    }

    public static string GetNeutralName(string culture)
    {
        // Parent of a specific culture is its neutral culture, so "fr-CA" yields "fr".
        return new CultureInfo(culture).Parent.Name;
    }
}
