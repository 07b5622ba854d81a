using System.Collections.Generic;
using System.Diagnostics;

namespace Priravio.Globalization;

/// <summary>
/// The translated texts of a <see cref="Globalization.Culture"/>.
/// </summary>
[DebuggerDisplay("Culture = {Culture}, Path = {Path}")]
internal class CultureText : Text {
    private readonly Culture culture;
    private readonly Dictionary<string, string>? items;
    private readonly CultureText? parent;
    private bool throwOnMissingKey;
    internal bool hasFallback;
    internal CultureText? fallback;

    /// <summary>
    /// The default texts without any items.
    /// </summary>
    public static readonly CultureText Default = new(Culture.Default, new CultureKeys(), null, null);

    /// <summary>
    /// Copies culture, items, parent and path of <paramref name="other"/>.
    /// </summary>
    public CultureText(CultureText other) {
        // Fallback and ThrowOnMissingKey are not copied, so the copy starts without them; the
        // items dictionary is shared, not cloned.
        culture = other.culture;
        items = other.items;
        parent = other.parent;
        Path = other.Path;
    }

    public CultureText(Culture culture, CultureKeys? cultureKeys, CultureText? parent, string? path = null) {
        this.culture = culture ?? throw new ArgumentNullException("culture");
        this.parent = parent;
        items = cultureKeys?.Items;
        Path = path;
    }

    /// <summary>
    /// The file the texts were read from.
    /// </summary>
    public string? Path { get; set; }

    /// <summary>
    /// The culture of the texts.
    /// </summary>
    public Culture Culture => culture;

    /// <summary>
    /// Whether a missing key throws a <see cref="KeyNotFoundException"/> instead of returning the key.
    /// </summary>
    public bool ThrowOnMissingKey {
        get => throwOnMissingKey;
        set => throwOnMissingKey = value;
    }

    /// <summary>
    /// The texts searched when a key is missing.
    /// </summary>
    public CultureText? Fallback {
        get => fallback;
        set {
            // hasFallback stays true even when null is assigned.
            fallback = value;
            hasFallback = true;
        }
    }

    /// <summary>
    /// Returns the text for <paramref name="key"/>.
    /// </summary>
    public string Translate(string key) {
        if (items != null && items.TryGetValue(key, out var value)) {
            // A null stored value yields the key itself.
            return value ?? key;
        }

        // Each fallback's own fallback is followed, never parent; a cycle in this chain would loop
        // forever.
        for (var text = fallback; text != null; text = text.fallback) {
            if (text.items != null && text.items.TryGetValue(key, out value)) {
                return value ?? key;
            }
        }

        // Reached only after the own items and every fallback miss.
        if (throwOnMissingKey) {
            throw KeyNotFound(key);
        }

        return key;
    }

    /// <summary>
    /// Returns the text for <paramref name="key"/> formatted with <paramref name="args"/>.
    /// </summary>
    public string Translate(string key, params object[] args) {
        if (items != null && items.TryGetValue(key, out var value)) {
            // Here a null value formats the key with args, while a null found in a fallback
            // returns the key unformatted.
            return string.Format(value ?? key, args);
        }

        for (var text = fallback; text != null; text = text.fallback) {
            if (text.items != null && text.items.TryGetValue(key, out value)) {
                return value == null ? key : string.Format(value, args);
            }
        }

        if (throwOnMissingKey) {
            throw KeyNotFound(key);
        }

        // A missing key becomes the format, e.g. key "Hi {0}" with "Ann" gives "Hi Ann"; with
        // args, stray braces in the key make string.Format throw FormatException.
        return args != null && args.Length > 0 ? string.Format(key, args) : key;
    }

    /// <inheritdoc cref="Translate(string)"/>
    public string this[string key] => Translate(key);

    /// <inheritdoc cref="Translate(string, object[])"/>
    public string this[string key, params object[] args] => Translate(key, args);

    private static KeyNotFoundException KeyNotFound(string key) {
        return new KeyNotFoundException("key '" + key + "' not exists in language dic");
    }

    public override string ToString() {
        return $"Culture = {culture}";
    }

    /// <summary>
    /// Creates empty texts for <paramref name="culture"/>.
    /// </summary>
    public static CultureText Create(Culture culture) {
        return new CultureText(culture, new CultureKeys(), null, null);
    }
}
