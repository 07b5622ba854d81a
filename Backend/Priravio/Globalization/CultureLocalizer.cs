namespace Priravio.Globalization;

/// <summary>
/// The texts of one culture, read from its localization file.
/// </summary>
internal class CultureLocalizer : ILocalize
{
    public static readonly CultureLocalizer Empty = new(CultureText.Default);

    private readonly CultureText _text;

    public CultureLocalizer(CultureText text)
    {
        _text = text;
    }

    public Culture Culture => _text.Culture;

    public string GetString(string name) => _text.Translate(name);

    public string GetString(string name, params object[] arguments) => _text.Translate(name, arguments);

    public string this[string name] => _text.Translate(name);

    public string this[string name, params object[] arguments] => _text.Translate(name, arguments);
}
