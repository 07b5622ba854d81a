using System.Globalization;

namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// Makes a culture the current one until the returned scope is disposed.
/// </summary>
internal static class CultureInfoScopeExtensions
{
    public static IDisposable UsingScope(this CultureInfo culture) => CultureInfoExtensions.AsCurrent(culture);
}
