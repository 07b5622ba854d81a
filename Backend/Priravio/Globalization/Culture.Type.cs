using System.Collections.Concurrent;
using System.Globalization;

namespace Priravio.Globalization;

/// <summary>
/// A culture the program's texts are translated into, named as .NET names cultures ("zh-CN", "en-US").
/// The texts in the code are written in <see cref="Default" />, so a key that no file translates is its own text.
/// </summary>
internal sealed class Culture : IEquatable<Culture>
{
    private static readonly ConcurrentDictionary<string, Culture> s_cultures = new(StringComparer.OrdinalIgnoreCase);

    private Culture(CultureInfo cultureInfo)
    {
        CultureInfo = cultureInfo;
    }

    public static Culture Default { get; } = Get("zh-CN");

    /// <summary>
    /// The culture of the current thread's UI, or <see cref="Default" /> where that is the invariant culture.
    /// </summary>
    public static Culture Current => string.IsNullOrEmpty(CultureInfo.CurrentUICulture.Name) ? Default : Get(CultureInfo.CurrentUICulture.Name);

    public string Name => CultureInfo.Name;

    public CultureInfo CultureInfo { get; }

    public static Culture GetCurrent() => Current;

    public static Culture Get(string name) => s_cultures.GetOrAdd(name, n => new Culture(CultureInfo.GetCultureInfo(n)));

    public static Culture GetCulture(string name) => Get(name);

    /// <summary>The culture of that name, or null when there is none (CultureLookup.GetFirstAvailable tries names in turn).</summary>
    public static Culture GetOrNull(string name)
    {
        try
        {
            return Get(name);
        }
        catch (CultureNotFoundException)
        {
            return null;
        }
    }

    public bool Equals(Culture other) => other != null && string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object obj) => Equals(obj as Culture);

    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Name);

    public override string ToString() => Name;
}
