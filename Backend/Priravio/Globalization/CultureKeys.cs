using System.Collections.Generic;

namespace Priravio.Globalization;

/// <summary>
/// The text items of a culture by key.
/// </summary>
internal class CultureKeys {
    /// <summary>
    /// Null means no texts, so Translate treats every key as missing.
    /// </summary>
    public Dictionary<string, string>? Items { get; set; }
}
