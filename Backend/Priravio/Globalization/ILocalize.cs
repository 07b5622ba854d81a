namespace Priravio.Globalization;

/// <summary>
/// Texts of one culture for one type.
/// </summary>
internal interface ILocalize
{
    string GetString(string name);

    string GetString(string name, params object[] arguments);

    string this[string name] { get; }

    string this[string name, params object[] arguments] { get; }
}

/// <summary>
/// Texts of the current culture for <typeparamref name="T" />.
/// </summary>
internal interface ILocalize<T> : ILocalize
{
}
