#nullable enable

/// <summary>
/// Holds the text of a document.
/// </summary>
[global::System.Diagnostics.DebuggerDisplay("ContentLength = {ContentLength}")]
internal class TextContent
{
    private string? value;

    /// <summary>Gets the text of the document.</summary>
    public string? Value
    {
        get => value;
        private set => this.value = value;
    }

    /// <summary>
    /// A null value counts as length zero, so callers can read the length without a null check.
    /// </summary>
    public int ContentLength => Value?.Length ?? 0;

    public TextContent(string? data = null) => Value = data;

    /// <summary>
    /// Replaces the text in place, so every document sharing this instance sees the change.
    /// </summary>
    public void SetValue(string data) => Value = data;

    public static TextContent Create(string? data = null) => new TextContent(data);
}
